using UnityEngine;

/// <summary>
/// The player's state, kept in PlayerPrefs.
/// </summary>
public static partial class PlayerData
{
	const string KEY_GOLD = "PlayerData_Gold";
	const string KEY_TOP_UNLOCK_LEVEL = "PlayerData_TopUnlockLevel";

	/// <summary>
	/// The acorns the player holds.
	/// </summary>
	public static int Gold
	{
		get { return PlayerPrefs.GetInt(KEY_GOLD, 0); }
	}

	public static void setGold(int gold)
	{
		PlayerPrefs.SetInt(KEY_GOLD, gold);
	}

	/// <summary>
	/// The highest level the player may play; the first level is open from the start.
	/// </summary>
	public static int TopUnlockLevel
	{
		get { return PlayerPrefs.GetInt(KEY_TOP_UNLOCK_LEVEL, 1); }
	}

	/// <summary>
	/// A once-flag per behaviour, action and level.
	/// </summary>
	public static bool IsBehaviourRecorded(string behaviour, string action, int level)
	{
		return PlayerPrefs.HasKey(behaviourKey(behaviour, action, level));
	}

	public static void RecordBehaviour(string behaviour, string action, int level)
	{
		PlayerPrefs.SetInt(behaviourKey(behaviour, action, level), 1);
	}

	static string behaviourKey(string behaviour, string action, int level)
	{
		return "PlayerData_Behaviour_" + behaviour + "_" + action + "_" + level;
	}

	/// <summary>
	/// True until RecordFreeTutorialBooster for that level.
	/// </summary>
	public static bool IsFreeTutorialBoosterAvailable(int level)
	{
		return !PlayerPrefs.HasKey("PlayerData_FreeTutorialBooster_" + level);
	}

	public static void RecordFreeTutorialBooster(int level)
	{
		PlayerPrefs.SetInt("PlayerData_FreeTutorialBooster_" + level, 1);
	}

	public static void addItemBalance(string itemId, int amount)
	{
		PlayerPrefs.SetInt("PlayerData_Item_" + itemId, PlayerPrefs.GetInt("PlayerData_Item_" + itemId, 0) + amount);
	}

	public static void addGold(int amount)
	{
		setGold(Gold + amount);
	}

	const string KEY_DAILY_REWARD_USER_DATA = "PlayerData_DailyRewardUserData";

	/// <summary>
	/// The player's daily-reward record as the server synced it (lastCheckTS and the like), or
	/// null when none was kept.
	/// </summary>
	public static System.Collections.Hashtable GetDailyRewardUserData()
	{
		if (!PlayerPrefs.HasKey(KEY_DAILY_REWARD_USER_DATA))
			return null;
		return JSON.JsonDecode(PlayerPrefs.GetString(KEY_DAILY_REWARD_USER_DATA)) as System.Collections.Hashtable;
	}
}
