using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of Facebook: the session, the friend lists it fetches into FriendsProxy, and the
/// requests it sends; friends asked lately are kept in PlayerData.ExcludedIDs per request type.
/// </summary>
public class FBProxy
{
	/// <summary>A friend stays excluded from a request type for a day after being sent one.</summary>
	public const double EXCLUDE_SECONDS = 86400;

	static FBProxy s_inst;

	public static FBProxy inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new FBProxy();
			return s_inst;
		}
	}

	public bool isSessionValid
	{
		get { return FB.IsLoggedIn; }
	}

	/// <summary>
	/// Fetches the friends who play and those who may be invited; a failure broadcasts
	/// "failed fetch invitable friends".
	/// </summary>
	public void FetchInvitableFriends()
	{
		FriendsProxy.inst.beginFetch();
		FB.API("/me/friends?fields=id,name,picture", Facebook.HttpMethod.GET, onGameFriends);
		FB.API("/me/invitable_friends?fields=id,name,picture", Facebook.HttpMethod.GET, onInvitableFriends);
	}

	void onGameFriends(FBResult result)
	{
		if (result.Error == null)
			FriendsProxy.inst.setGameFriends(parseFriends(result.Text, true));
	}

	void onInvitableFriends(FBResult result)
	{
		if (result.Error != null)
		{
			Debuger.Log("fetch invitable friends failed: " + result.Error);
			Messenger.Broadcast("failed fetch invitable friends");
			return;
		}
		FriendsProxy.inst.setInvitableFriends(parseFriends(result.Text, false));
	}

	static List<FriendVO> parseFriends(string text, bool isInGame)
	{
		List<FriendVO> list = new List<FriendVO>();
		Hashtable answer = JSON.JsonDecode(text) as Hashtable;
		ArrayList data = answer == null ? null : answer["data"] as ArrayList;
		if (data == null)
			return list;
		foreach (Hashtable item in data)
		{
			FriendVO vo = new FriendVO();
			vo.id = item["id"].ToString();
			vo.name = item["name"].ToString();
			Hashtable picture = item["picture"] as Hashtable;
			Hashtable pictureData = picture == null ? null : picture["data"] as Hashtable;
			vo.pic = pictureData == null ? "" : pictureData["url"].ToString();
			vo.isInGame = isInGame;
			list.Add(vo);
		}
		return list;
	}

	public string GetRequestMessgaeByType(FBRequestType type)
	{
		return Localization.Get("fb_request_message_" + type);
	}

	public string GetRequestTitleByType(FBRequestType type)
	{
		return Localization.Get("fb_request_title_" + type);
	}

	/// <summary>Adds to result the ids sent a request of this type within EXCLUDE_SECONDS.</summary>
	public void ParseHashtableToIDs(Hashtable excludedIDs, ref List<string> result, FBRequestType type)
	{
		Hashtable sent = excludedIDs[((int)type).ToString()] as Hashtable;
		if (sent == null)
			return;
		double now = Utils.getCurrentUtcSec();
		foreach (DictionaryEntry e in sent)
		{
			if (now - System.Convert.ToDouble(e.Value) < EXCLUDE_SECONDS)
				result.Add(e.Key.ToString());
		}
	}

	/// <summary>
	/// Sends the request to the ids and tokens, at most maxPerBatch recipients a request; the type
	/// and the user data travel as the request's data. Recipients of a sent batch become excluded.
	/// </summary>
	public void SendFBRequest(FBRequestData data, int maxPerBatch)
	{
		List<string> to = new List<string>(data.listIDs);
		to.AddRange(data.listTokens);
		Hashtable extra = new Hashtable();
		extra["type"] = (int)data.requestType;
		extra["data"] = data.userData;
		string json = JSON.JsonEncode(extra);
		for (int i = 0; i < to.Count; i += maxPerBatch)
		{
			string[] batch = to.GetRange(i, Mathf.Min(maxPerBatch, to.Count - i)).ToArray();
			FB.AppRequest(data.requestMessage, batch, null, null, null, json, data.requestTitle, r => onRequestSent(r, batch, data.requestType));
		}
	}

	void onRequestSent(FBResult result, string[] batch, FBRequestType type)
	{
		if (result.Error != null)
		{
			Debuger.Log("fb request failed: " + result.Error);
			return;
		}
		Hashtable excluded = PlayerData.ExcludedIDs;
		string key = ((int)type).ToString();
		Hashtable sent = excluded[key] as Hashtable ?? new Hashtable();
		foreach (string id in batch)
		{
			sent[id] = Utils.getCurrentUtcSec();
			WELVINOFacade.reportEvent(new WELVINOMessageSendEventData(id));
		}
		excluded[key] = sent;
		PlayerData.ExcludedIDs = excluded;
	}
}
