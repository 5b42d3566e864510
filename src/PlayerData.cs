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
}
