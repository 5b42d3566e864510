// Stand-in for the game's server: the endpoints the client calls, answered in process from each player's state kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Each endpoint takes the request's arguments and computes its answer from them and from the
/// player's state. Requests and answers are plain Hashtables, as the client's JSON gives them.
/// A new endpoint is one more entry in s_endpoints.
/// </summary>
public static class GameServer
{
	/// <summary>False: no request reaches the server, and each one fails as a lost connection.</summary>
	public static bool reachable = true;

	public const string ERROR_UNREACHABLE = "connection failed";

	/// <summary>Length of one day of the daily-bonus campaign, in seconds.</summary>
	public const int DAY = 86400;

	/// <summary>An answer: the data, or the error when the request was refused.</summary>
	public class Reply
	{
		public object data;
		public string error;
	}

	/// <summary>One player's daily-bonus campaign: day 1 opens at start (UTC seconds), each day lasts DAY.</summary>
	public class DailyCampaign
	{
		public long start;
		public readonly HashSet<int> claimedDays = new HashSet<int>();
		public readonly HashSet<int> claimedTiers = new HashSet<int>();
	}

	/// <summary>One player's sign-in: the group, the days signed in it, and the UTC day of the last sign-in.</summary>
	public class SignIn
	{
		public int group = 1;
		public int days;
		public long lastDay = -1;
	}

	/// <summary>The campaign's reward per day (day i is entry i-1) and the rewards of each tier, keyed by the days it needs.</summary>
	static readonly string[] s_dayProducts = { "acorns", "booster_swirl", "acorns", "booster_bubble_striped", "acorns", "booster_butterfly", "acorns" };
	static readonly int[] s_dayAmounts = { 10, 1, 20, 1, 30, 2, 50 };
	static readonly Dictionary<int, object[]> s_tiers = new Dictionary<int, object[]>
	{
		{ 3, new object[] { "acorns", 30, "booster_swirl", 1 } },
		{ 7, new object[] { "acorns", 50, "booster_butterfly", 2, "booster_bubble_striped", 2 } },
	};
	/// <summary>Sign-in groups of seven days: the acorns of each day; a day without acorns gives one booster.</summary>
	static readonly int[][] s_signInAcorns = { new[] { 5, 0, 10, 0, 15, 0, 30 }, new[] { 10, 0, 15, 0, 20, 0, 40 }, new[] { 15, 0, 20, 0, 30, 0, 50 } };

	static readonly Dictionary<string, DailyCampaign> s_campaigns = new Dictionary<string, DailyCampaign>();
	static readonly Dictionary<string, SignIn> s_signIns = new Dictionary<string, SignIn>();
	/// <summary>The reasons each player was granted free acorns for.</summary>
	static readonly HashSet<string> s_freeAcornsGranted = new HashSet<string>();

	static readonly Dictionary<string, Func<Hashtable, Reply>> s_endpoints = new Dictionary<string, Func<Hashtable, Reply>>
	{
		{ "getConfig", getConfig },
		{ "getAllDailyStatus", getAllDailyStatus },
		{ "getDailyBorners", getDailyBorners },
		{ "getFreeAcorn", getFreeAcorn },
		{ "unlockZone", unlockZone },
	};

	public static Reply request(string endpoint, Hashtable args)
	{
		if (!reachable)
			return refuse(ERROR_UNREACHABLE);
		Func<Hashtable, Reply> handler;
		if (!s_endpoints.TryGetValue(endpoint, out handler))
			return refuse("unknown endpoint " + endpoint);
		return handler(args);
	}

	/// <summary>Forgets every player and makes the server reachable again.</summary>
	public static void reset()
	{
		reachable = true;
		s_campaigns.Clear();
		s_signIns.Clear();
		s_freeAcornsGranted.Clear();
		acorns.Clear();
	}

	public static long nowUtc()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>The player's campaign; a new one starts at the beginning of today (UTC).</summary>
	public static DailyCampaign dailyCampaign(string uid)
	{
		DailyCampaign c;
		if (!s_campaigns.TryGetValue(uid, out c))
		{
			c = new DailyCampaign { start = nowUtc() / DAY * DAY };
			s_campaigns[uid] = c;
		}
		return c;
	}

	public static SignIn signIn(string uid)
	{
		SignIn s;
		if (!s_signIns.TryGetValue(uid, out s))
		{
			s = new SignIn();
			s_signIns[uid] = s;
		}
		return s;
	}

	static Reply ok(object data)
	{
		return new Reply { data = data };
	}

	static Reply refuse(string error)
	{
		return new Reply { error = error };
	}

	static Hashtable reward(string productID, int amount)
	{
		Hashtable r = new Hashtable();
		r["productID"] = productID;
		r["amount"] = amount;
		return r;
	}

	static Reply getConfig(Hashtable args)
	{
		string name = (string)args["name"];
		Hashtable config = new Hashtable();
		if (name == "dailybonus")
		{
			Hashtable days = new Hashtable();
			for (int i = 0; i < s_dayProducts.Length; i++)
				days[(i + 1).ToString()] = reward(s_dayProducts[i], s_dayAmounts[i]);
			Hashtable tiers = new Hashtable();
			foreach (KeyValuePair<int, object[]> t in s_tiers)
			{
				ArrayList rewards = new ArrayList();
				for (int i = 0; i < t.Value.Length; i += 2)
					rewards.Add(reward((string)t.Value[i], (int)t.Value[i + 1]));
				tiers[t.Key.ToString()] = rewards;
			}
			Hashtable bonus = new Hashtable();
			bonus["interval"] = DAY;
			bonus["reward"] = days;
			bonus["accumulate_reward"] = tiers;
			config["bonus"] = bonus;
		}
		else if (name == "signin")
		{
			for (int g = 0; g < s_signInAcorns.Length; g++)
			{
				ArrayList days = new ArrayList();
				for (int d = 0; d < s_signInAcorns[g].Length; d++)
				{
					Hashtable day = new Hashtable();
					day["acorns"] = s_signInAcorns[g][d];
					ArrayList boosters = new ArrayList();
					if (s_signInAcorns[g][d] == 0)
						boosters.Add(reward(s_dayProducts[d], g + 1));
					day["boosters"] = boosters;
					days.Add(day);
				}
				config[(g + 1).ToString()] = days;
			}
		}
		else
			return refuse("unknown config " + name);
		Hashtable answer = new Hashtable();
		answer[name] = config;
		return ok(answer);
	}

	/// <summary>Day status as the client numbers it: 1 claimed, 2 missed, 3 open now, 4 not yet open.</summary>
	static int dayStatus(DailyCampaign c, int day, long now)
	{
		long start = c.start + (long)(day - 1) * DAY;
		if (c.claimedDays.Contains(day)) return 1;
		if (now >= start + DAY) return 2;
		return now >= start ? 3 : 4;
	}

	static Reply getAllDailyStatus(Hashtable args)
	{
		string uid = (string)args["uid"];
		DailyCampaign c = dailyCampaign(uid);
		long now = nowUtc();
		Hashtable days = new Hashtable();
		for (int i = 1; i <= s_dayProducts.Length; i++)
		{
			Hashtable d = new Hashtable();
			d["start"] = c.start + (long)(i - 1) * DAY;
			d["end"] = c.start + (long)i * DAY;
			d["status"] = dayStatus(c, i, now);
			days[i.ToString()] = d;
		}
		Hashtable tiers = new Hashtable();
		foreach (int need in s_tiers.Keys)
		{
			Hashtable t = new Hashtable();
			t["status"] = c.claimedTiers.Contains(need) ? 1 : 0;
			tiers[need.ToString()] = t;
		}
		SignIn s = signIn(uid);
		Hashtable sign = new Hashtable();
		sign["group"] = s.group;
		sign["days"] = s.days;
		sign["signedToday"] = s.lastDay == now / DAY;
		Hashtable answer = new Hashtable();
		answer["bonus"] = days;
		answer["accumulate"] = tiers;
		answer["signin"] = sign;
		return ok(answer);
	}

	/// <summary>
	/// A claim. "daily": the day must be open now and unclaimed. "accumulate": the tier must exist,
	/// be reached by the claimed days and be unclaimed. "signin": the next day of the group, once
	/// per UTC day; the seventh moves the player to the next group.
	/// </summary>
	static Reply getDailyBorners(Hashtable args)
	{
		string uid = (string)args["uid"];
		int tier = (int)args["tier"];
		string kind = (string)args["kind"];
		long now = nowUtc();
		DailyCampaign c = dailyCampaign(uid);
		Hashtable answer = new Hashtable();
		if (kind == "daily")
		{
			if (tier < 1 || tier > s_dayProducts.Length || dayStatus(c, tier, now) != 3)
				return refuse("day " + tier + " cannot be claimed");
			c.claimedDays.Add(tier);
			answer["reward"] = reward(s_dayProducts[tier - 1], s_dayAmounts[tier - 1]);
		}
		else if (kind == "accumulate")
		{
			if (!s_tiers.ContainsKey(tier) || c.claimedDays.Count < tier || c.claimedTiers.Contains(tier))
				return refuse("tier " + tier + " cannot be claimed");
			c.claimedTiers.Add(tier);
		}
		else if (kind == "signin")
		{
			SignIn s = signIn(uid);
			if (s.lastDay == now / DAY || tier != s.days + 1)
				return refuse("day " + tier + " cannot be signed");
			s.lastDay = now / DAY;
			s.days++;
			if (s.days == 7)
			{
				s.days = 0;
				s.group = Math.Min(s.group + 1, s_signInAcorns.Length);
			}
		}
		else
			return refuse("unknown kind " + kind);
		answer["status"] = 1;
		return ok(answer);
	}

	/// <summary>Free acorns, granted once per player and reason; a second claim is refused.</summary>
	static Reply getFreeAcorn(Hashtable args)
	{
		if (!s_freeAcornsGranted.Add(args["uid"] + "/" + args["reason"]))
			return refuse("free acorns already granted for " + args["reason"]);
		Hashtable answer = new Hashtable();
		answer["status"] = 1;
		return ok(answer);
	}

	/// <summary>Each player's acorns as the server keeps them (none for a player it does not know).</summary>
	public static readonly Dictionary<string, int> acorns = new Dictionary<string, int>();

	/// <summary>Unlock by acorns: the zone's price comes off the player's acorns (as the client reports them, else as kept), and the answer is the new balance under "acorns".</summary>
	static Reply unlockZone(Hashtable args)
	{
		string uid = (string)args["uid"];
		int zone = (int)args["zone"];
		int price = zoneAcornPrice(zone);
		if (price < 0)
			return refuse("unknown zone " + zone);
		int balance;
		if (args.ContainsKey("acorns"))
			acorns[uid] = (int)args["acorns"];
		acorns.TryGetValue(uid, out balance);
		if (balance < price)
			return refuse("not enough acorns");
		acorns[uid] = balance - price;
		Hashtable answer = new Hashtable();
		answer["acorns"] = balance - price;
		return ok(answer);
	}

	/// <summary>The zone's unlockNeedAcorn in the zone table the game ships (Resources/zones); -1 for a zone not in it.</summary>
	static int zoneAcornPrice(int zone)
	{
		UnityEngine.TextAsset table = UnityEngine.Resources.Load<UnityEngine.TextAsset>("zones");
		if (table == null)
			return -1;
		using (JsonDocument doc = JsonDocument.Parse(table.text))
		{
			foreach (JsonElement z in doc.RootElement.GetProperty("zones").EnumerateArray())
				if (z.GetProperty("id").GetInt32() == zone)
					return z.GetProperty("unlockNeedAcorn").GetInt32();
		}
		return -1;
	}
}
