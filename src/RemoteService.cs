using System.Collections;
using IxneLix;
using UnityEngine;

/// <summary>
/// The client of the game's server. Each call hands its request to the server and delivers the
/// answer through onOK (the data) or onFail (the error) on a later frame, never inside the call.
/// </summary>
public class RemoteService
{
	static RemoteService s_inst;

	public static RemoteService inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new RemoteService();
			return s_inst;
		}
	}

	public void getConfig(Callback<object> onOK, Callback<string> onFail, string name, string[] keys)
	{
		Hashtable args = new Hashtable();
		args["name"] = name;
		args["keys"] = new ArrayList(keys);
		send("getConfig", args, onOK, onFail);
	}

	public void getAllDailyStatus(string uid, Callback<object> onOK, Callback<string> onFail)
	{
		Hashtable args = new Hashtable();
		args["uid"] = uid;
		send("getAllDailyStatus", args, onOK, onFail);
	}

	/// <summary>Claims a daily-bonus reward: kind "daily" with the day, "accumulate" with a tier's days, "signin" with the sign-in day; the request reports the acorns the player holds.</summary>
	public void getDailyBorners(string uid, int tier, string kind, int nowUtc, Callback<object> onOK, Callback<string> onFail)
	{
		Hashtable args = new Hashtable();
		args["uid"] = uid;
		args["acorns"] = PlayerData.Gold;
		args["tier"] = tier;
		args["kind"] = kind;
		args["ts"] = nowUtc;
		send("getDailyBorners", args, onOK, onFail);
	}

	void send(string endpoint, Hashtable args, Callback<object> onOK, Callback<string> onFail)
	{
		GameServer.Reply reply = GameServer.request(endpoint, args);
		FrameEventDispatcher.inst.StartCoroutine(deliver(Time.frameCount, reply, onOK, onFail));
	}

	IEnumerator deliver(int sentFrame, GameServer.Reply reply, Callback<object> onOK, Callback<string> onFail)
	{
		while (Time.frameCount <= sentFrame)
			yield return null;
		if (reply.error != null)
			onFail(reply.error);
		else
			onOK(reply.data);
	}

	/// <summary>Claims the free acorns granted once for a reason, such as "levelup_reward".</summary>
	public void getFreeAcorn(string uid, string reason, Callback<object> onOK, Callback<string> onFail)
	{
		Hashtable args = new Hashtable();
		args["uid"] = uid;
		args["reason"] = reason;
		send("getFreeAcorn", args, onOK, onFail);
	}

	/// <summary>Pays the zone's acorn price from the acorns the player holds, which the request reports; the answer holds the new balance under "acorns".</summary>
	public void unlockZone(int zone, Callback<object> onOK, Callback<string> onFail)
	{
		Hashtable args = new Hashtable();
		args["uid"] = UserProxy.inst.uid;
		args["zone"] = zone;
		args["acorns"] = PlayerData.Gold;
		send("unlockZone", args, onOK, onFail);
	}

	/// <summary>A challenge's ranks: the world's, the local ones of this language, and the player's own row ("me").</summary>
	public void getGFCRank(int challenge, string lang, Callback<object> onOK, Callback<string> onFail)
	{
		Hashtable args = new Hashtable();
		args["uid"] = UserProxy.inst.uid;
		args["challenge"] = challenge;
		args["lang"] = lang;
		send("getGFCRank", args, onOK, onFail);
	}

	/// <summary>The cup exchange's rows, the player's stars on their levels and the rows claimed.</summary>
	public void getCupExchange(string uid, Callback<object> onOK, Callback<string> onFail)
	{
		Hashtable args = new Hashtable();
		args["uid"] = uid;
		send("getCupExchange", args, onOK, onFail);
	}

	/// <summary>Claims the prize of the cup exchange's row idx; the answer lists the items given.</summary>
	public void claimCupExchange(string uid, int idx, Callback<object> onOK, Callback<string> onFail)
	{
		Hashtable args = new Hashtable();
		args["uid"] = uid;
		args["idx"] = idx;
		send("claimCupExchange", args, onOK, onFail);
	}
}
