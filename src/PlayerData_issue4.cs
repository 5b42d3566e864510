using UnityEngine;

/// <summary>
/// The player's state in PlayerPrefs: the parts the tutorial clip pop reads and writes.
/// </summary>
public static partial class PlayerData
{
	public static int Gold
	{
		get { return PlayerPrefs.GetInt("gold", 0); }
	}

	public static int TopUnlockLevel
	{
		get { return PlayerPrefs.GetInt("top_unlock_level", 1); }
	}

	/// <summary>A once-flag per behaviour, action and level.</summary>
	public static bool IsBehaviourRecorded(string behaviour, string action, int level)
	{
		return PlayerPrefs.HasKey(behaviourKey(behaviour, action, level));
	}

	public static void RecordBehaviour(string behaviour, string action, int level)
	{
		PlayerPrefs.SetInt(behaviourKey(behaviour, action, level), 1);
	}

	/// <summary>True until RecordFreeTutorialBooster for that level.</summary>
	public static bool IsFreeTutorialBoosterAvailable(int level)
	{
		return !PlayerPrefs.HasKey("free_tutorial_booster_" + level);
	}

	public static void RecordFreeTutorialBooster(int level)
	{
		PlayerPrefs.SetInt("free_tutorial_booster_" + level, 1);
	}

	public static void addItemBalance(string itemId, int amount)
	{
		PlayerPrefs.SetInt("item_" + itemId, PlayerPrefs.GetInt("item_" + itemId, 0) + amount);
	}

	static string behaviourKey(string behaviour, string action, int level)
	{
		return "behaviour_" + behaviour + "_" + action + "_" + level;
	}
}
