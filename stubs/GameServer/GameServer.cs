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
		{ "getGFCRank", getGFCRank },
		{ "getCupExchange", getCupExchange },
		{ "claimCupExchange", claimCupExchange },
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
		s_challengePlayers.Clear();
		s_cupPlayers.Clear();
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
	/// per UTC day; the seventh moves the player to the next group. A sign-in answers the group
	/// ("section"), the day, its reward ("items") and the acorns then held ("remainAcorns").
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
			int dayAcorns = s_signInAcorns[s.group - 1][tier - 1];
			int balance;
			if (args.ContainsKey("acorns"))
				acorns[uid] = (int)args["acorns"];
			acorns.TryGetValue(uid, out balance);
			acorns[uid] = balance + dayAcorns;
			answer["section"] = s.group;
			answer["day"] = tier;
			answer["items"] = new Hashtable { { dayAcorns > 0 ? "acorns" : s_dayProducts[tier - 1], dayAcorns > 0 ? dayAcorns : s.group } };
			answer["remainAcorns"] = balance + dayAcorns;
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

	/// <summary>One player's totals in a challenge.</summary>
	public class ChallengePlayer
	{
		public string uid, name, locale, picture;
		public int stars, points;
	}

	/// <summary>One player's cup exchange: stars per level and the rows claimed.</summary>
	public class CupPlayer
	{
		public readonly Dictionary<int, int> levelStars = new Dictionary<int, int>();
		public readonly HashSet<int> claimed = new HashSet<int>();
	}

	/// <summary>The most rows a rank list gives.</summary>
	public const int RANK_ROWS = 50;

	/// <summary>The cup exchange's prize per row (row i holds levels 3i-2 to 3i).</summary>
	static readonly object[][] s_cupPrizes = { new object[] { "acorns", 20 }, new object[] { "booster_swirl", 1 }, new object[] { "acorns", 40 }, new object[] { "booster_butterfly", 1 }, new object[] { "booster_bubble_striped", 2 }, new object[] { "acorns", 60 }, new object[] { "booster_swirl", 2 }, new object[] { "acorns", 80 } };

	static readonly Dictionary<int, Dictionary<string, ChallengePlayer>> s_challengePlayers = new Dictionary<int, Dictionary<string, ChallengePlayer>>();
	static readonly Dictionary<string, CupPlayer> s_cupPlayers = new Dictionary<string, CupPlayer>();

	/// <summary>Sets a player's totals in a challenge; locale as "en_US".</summary>
	public static void setChallengePlayer(int challenge, string uid, string name, string locale, int stars, int points)
	{
		Dictionary<string, ChallengePlayer> players;
		if (!s_challengePlayers.TryGetValue(challenge, out players))
			s_challengePlayers[challenge] = players = new Dictionary<string, ChallengePlayer>();
		players[uid] = new ChallengePlayer { uid = uid, name = name, locale = locale, stars = stars, points = points, picture = "https://graph.example/" + uid + "/picture" };
	}

	public static CupPlayer cupPlayer(string uid)
	{
		CupPlayer p;
		if (!s_cupPlayers.TryGetValue(uid, out p))
			s_cupPlayers[uid] = p = new CupPlayer();
		return p;
	}

	static Hashtable rankRow(ChallengePlayer p, int rank, bool withLocale)
	{
		Hashtable row = new Hashtable();
		row["uid"] = p.uid;
		row["name"] = p.name;
		row["total_stars"] = p.stars;
		row["total_points"] = p.points;
		row["rank"] = rank;
		row["picture"] = p.picture;
		if (withLocale) row["locale"] = p.locale;
		return row;
	}

	/// <summary>
	/// "world": the challenge's best players by points, then stars; "local": the same among players whose
	/// locale has the request's language; "me": the requester's totals, when the requester has played it.
	/// </summary>
	static Reply getGFCRank(Hashtable args)
	{
		int challenge = (int)args["challenge"];
		string lang = (string)args["lang"];
		string uid = (string)args["uid"];
		Dictionary<string, ChallengePlayer> players;
		List<ChallengePlayer> all = s_challengePlayers.TryGetValue(challenge, out players) ? new List<ChallengePlayer>(players.Values) : new List<ChallengePlayer>();
		all.Sort((a, b) => a.points != b.points ? b.points.CompareTo(a.points) : b.stars.CompareTo(a.stars));
		ArrayList world = new ArrayList();
		ArrayList local = new ArrayList();
		foreach (ChallengePlayer p in all)
		{
			if (world.Count < RANK_ROWS) world.Add(rankRow(p, world.Count + 1, true));
			if (local.Count < RANK_ROWS && p.locale.Split('_')[0] == lang) local.Add(rankRow(p, local.Count + 1, false));
		}
		Hashtable answer = new Hashtable();
		answer["world"] = world;
		answer["local"] = local;
		ChallengePlayer me = all.Find(p => p.uid == uid);
		if (me != null)
		{
			Hashtable row = new Hashtable();
			row["total_stars"] = me.stars;
			row["total_points"] = me.points;
			row["locale"] = me.locale;
			answer["me"] = row;
		}
		return ok(answer);
	}

	/// <summary>The rows (idx from 1, three levels, the prize), the player's stars on those levels and the rows claimed.</summary>
	static Reply getCupExchange(Hashtable args)
	{
		CupPlayer p = cupPlayer((string)args["uid"]);
		ArrayList rows = new ArrayList();
		Hashtable stars = new Hashtable();
		for (int idx = 1; idx <= s_cupPrizes.Length; idx++)
		{
			Hashtable row = new Hashtable();
			row["idx"] = idx;
			ArrayList levels = new ArrayList();
			for (int level = idx * 3 - 2; level <= idx * 3; level++)
			{
				levels.Add(level);
				int n;
				stars[level.ToString()] = p.levelStars.TryGetValue(level, out n) ? n : 0;
			}
			row["levels"] = levels;
			row["items"] = new Hashtable { { s_cupPrizes[idx - 1][0], s_cupPrizes[idx - 1][1] } };
			rows.Add(row);
		}
		Hashtable answer = new Hashtable();
		answer["rows"] = rows;
		answer["stars"] = stars;
		answer["claimed"] = new ArrayList(new List<int>(p.claimed));
		return ok(answer);
	}

	/// <summary>A row's prize, once, and only when each of its levels has three stars.</summary>
	static Reply claimCupExchange(Hashtable args)
	{
		CupPlayer p = cupPlayer((string)args["uid"]);
		int idx = (int)args["idx"];
		if (idx < 1 || idx > s_cupPrizes.Length || p.claimed.Contains(idx))
			return refuse("row " + idx + " cannot be claimed");
		for (int level = idx * 3 - 2; level <= idx * 3; level++)
		{
			int n;
			if (!p.levelStars.TryGetValue(level, out n) || n < 3)
				return refuse("level " + level + " has not three stars");
		}
		p.claimed.Add(idx);
		Hashtable answer = new Hashtable();
		answer["items"] = new Hashtable { { s_cupPrizes[idx - 1][0], s_cupPrizes[idx - 1][1] } };
		return ok(answer);
	}
}
