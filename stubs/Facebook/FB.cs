// Stand-in for the Facebook SDK: a sign-in service, signed out unless a host or a test signs in; Graph calls and requests answer through their callback on a later frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Error;
	public string Text;
}

/// <summary>
/// The signed-in account and its friends: those who play the game are listed by id at /me/friends,
/// the others by an invite token at /me/invitable_friends. Posts to /me/feed and app requests are kept
/// in feed and requests. Without a session every call answers an error.
/// </summary>
public static class FB
{
	internal class Friend
	{
		public string id, name, token;
		public bool playing;
	}

	internal static string s_userId;
	static FBAnswers s_answers;
	internal static readonly List<Friend> friends = new List<Friend>();
	internal static readonly List<Dictionary<string, string>> feed = new List<Dictionary<string, string>>();
	internal static readonly List<Dictionary<string, object>> requests = new List<Dictionary<string, object>>();

	public static bool IsLoggedIn { get { return s_userId != null; } }

	/// <summary>Signs in as this account, with no friends yet.</summary>
	internal static void signIn(string userId)
	{
		signOut();
		s_userId = userId;
	}

	internal static void signOut()
	{
		s_userId = null;
		friends.Clear();
		feed.Clear();
		requests.Clear();
	}

	internal static void addFriend(string id, string name, bool playing)
	{
		friends.Add(new Friend { id = id, name = name, token = "token_" + id, playing = playing });
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm formData = null)
	{
		FBResult result = new FBResult();
		string path = query.Split('?')[0];
		if (!IsLoggedIn)
			result.Error = "not signed in";
		else if (method == Facebook.HttpMethod.GET && (path == "/me/friends" || path == "/me/invitable_friends"))
		{
			bool playing = path == "/me/friends";
			ArrayList data = new ArrayList();
			foreach (Friend f in friends)
			{
				if (f.playing != playing) continue;
				Hashtable picture = new Hashtable { { "data", new Hashtable { { "url", "https://graph.example/" + f.id + "/picture" } } } };
				data.Add(new Hashtable { { "id", playing ? f.id : f.token }, { "name", f.name }, { "picture", picture } });
			}
			result.Text = MiniJson.encode(new Hashtable { { "data", data } });
		}
		else if (method == Facebook.HttpMethod.POST && path == "/me/feed")
		{
			feed.Add(formData != null ? new Dictionary<string, string>(formData.fields) : new Dictionary<string, string>());
			result.Text = MiniJson.encode(new Hashtable { { "id", s_userId + "_" + feed.Count } });
		}
		else
			result.Error = "unsupported " + method + " " + path;
		answer(callback, result);
	}

	/// <summary>Sends a request to the friends in to (ids of players or invite tokens); each must be a friend.</summary>
	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		FBResult result = new FBResult();
		if (!IsLoggedIn)
			result.Error = "not signed in";
		else if (to == null || to.Length == 0 || System.Array.Exists(to, r => !friends.Exists(f => f.id == r || f.token == r)))
			result.Error = "unknown recipient";
		else
		{
			requests.Add(new Dictionary<string, object> { { "message", message }, { "to", to }, { "data", data }, { "title", title } });
			result.Text = MiniJson.encode(new Hashtable { { "request", requests.Count.ToString() }, { "to", new ArrayList(to) } });
		}
		answer(callback, result);
	}

	static void answer(FacebookDelegate callback, FBResult result)
	{
		if (callback == null) return;
		if (s_answers == null) s_answers = new GameObject("FB").AddComponent<FBAnswers>();
		s_answers.pending.Add(new KeyValuePair<int, System.Action>(Time.frameCount, () => callback(result)));
	}
}

/// <summary>Delivers the answers on the frame after the call.</summary>
class FBAnswers : MonoBehaviour
{
	internal readonly List<KeyValuePair<int, System.Action>> pending = new List<KeyValuePair<int, System.Action>>();

	void Update()
	{
		foreach (KeyValuePair<int, System.Action> p in pending.ToArray())
		{
			if (p.Key >= Time.frameCount) continue;
			pending.Remove(p);
			p.Value();
		}
	}
}

/// <summary>The Graph answers' JSON: Hashtable, ArrayList, string.</summary>
static class MiniJson
{
	internal static string encode(object o)
	{
		if (o is Hashtable h)
		{
			List<string> parts = new List<string>();
			foreach (DictionaryEntry e in h) parts.Add(encode(e.Key.ToString()) + ":" + encode(e.Value));
			return "{" + string.Join(",", parts) + "}";
		}
		if (o is ArrayList a)
		{
			List<string> parts = new List<string>();
			foreach (object v in a) parts.Add(encode(v));
			return "[" + string.Join(",", parts) + "]";
		}
		return "\"" + o.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
	}
}
