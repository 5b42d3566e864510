using UnityEngine;

/// <summary>
/// The player's state, kept in PlayerPrefs.
/// </summary>
public static class PlayerData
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
		PlayerPrefs.SetInt("PlayerData_Item_" + itemId, getItemBalance(itemId) + amount);
	}

	/// <summary>
	/// The player's stock of the item; until one is saved, a new player's stock from the catalogue.
	/// </summary>
	public static int getItemBalance(string itemId)
	{
		return PlayerPrefs.GetInt("PlayerData_Item_" + itemId, Inventory.inst.getStartAmount(itemId));
	}

	/// <summary>
	/// Adds acorns without telling the acorn counter; the caller broadcasts "gold changed" when the
	/// acorns are shown arriving.
	/// </summary>
	public static void addGoldNotUpdateUI(int gold)
	{
		setGold(Gold + gold);
	}

	/// <summary>1 once the player has paid in the store.</summary>
	public static int isPayer
	{
		get { return PlayerPrefs.GetInt("PlayerData_IsPayer", 0); }
		set { PlayerPrefs.SetInt("PlayerData_IsPayer", value); }
	}

	public static void setSuperSaleShown()
	{
		PlayerPrefs.SetInt("PlayerData_SuperSaleShown", 1);
	}

	public static void SetBought50offGift()
	{
		PlayerPrefs.SetInt("PlayerData_Bought50offGift", 1);
	}

	public static void SetActivityState_50off(bool active)
	{
		PlayerPrefs.SetInt("PlayerData_ActivityState50off", active ? 1 : 0);
	}

	public static bool GetUnlimitedLivesState()
	{
		return PlayerPrefs.GetInt("PlayerData_UnlimitedLivesState", 0) == 1;
	}

	public static void SetUnlimitedLivesState(bool state)
	{
		PlayerPrefs.SetInt("PlayerData_UnlimitedLivesState", state ? 1 : 0);
	}

	/// <summary>UTC seconds; -1 while none was set.</summary>
	public static double GetUnlimitedLivesEndTime()
	{
		return double.Parse(PlayerPrefs.GetString("PlayerData_UnlimitedLivesEndTime", "-1"), System.Globalization.CultureInfo.InvariantCulture);
	}

	public static void SetUnlimitedLivesEndTime(double endTime)
	{
		PlayerPrefs.SetString("PlayerData_UnlimitedLivesEndTime", endTime.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
	}

	public static bool GetUnlimitedLivesUsed()
	{
		return PlayerPrefs.GetInt("PlayerData_UnlimitedLivesUsed", 0) == 1;
	}

	public static void SetUnlimitedLivesUsed(bool used)
	{
		PlayerPrefs.SetInt("PlayerData_UnlimitedLivesUsed", used ? 1 : 0);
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

	/// <summary>
	/// 1 once the free acorns were granted, 0 while they may still be asked for.
	/// </summary>
	public static int freeAcorn
	{
		get { return PlayerPrefs.GetInt("PlayerData_FreeAcorn", 0); }
		set { PlayerPrefs.SetInt("PlayerData_FreeAcorn", value); }
	}

	const string KEY_ZONE_DATA = "PlayerData_ZoneData";

	static ZoneDataModule s_zoneDataModule;
	static string s_zoneDataJson;

	/// <summary>
	/// The player's zone progress, loaded from its saved table (empty when none was saved). It is
	/// loaded again when the saved table is no longer the one it was loaded from or saved as.
	/// </summary>
	public static ZoneDataModule TheZoneDataModule
	{
		get
		{
			string json = PlayerPrefs.GetString(KEY_ZONE_DATA, null);
			if (s_zoneDataModule == null || json != s_zoneDataJson)
			{
				s_zoneDataJson = json;
				s_zoneDataModule = new ZoneDataModule(json == null ? null : JSON.JsonDecode(json) as System.Collections.Hashtable);
			}
			return s_zoneDataModule;
		}
	}

	/// <summary>
	/// Saves the zone progress as it stands. It runs inside ZoneDataModule.CurrentZone, so it reads
	/// only the module's table, never CurrentZone.
	/// </summary>
	public static void saveZoneDataModule()
	{
		if (s_zoneDataModule == null)
			return;
		s_zoneDataJson = JSON.JsonEncode(s_zoneDataModule.toHashTable());
		PlayerPrefs.SetString(KEY_ZONE_DATA, s_zoneDataJson);
	}

	/// <summary>The stars won on the level, 0 while it was never won.</summary>
	public static int getLevelStarNum(int level)
	{
		return PlayerPrefs.GetInt("PlayerData_LevelStar_" + level, 0);
	}

	/// <summary>
	/// A won level keeps its best stars; winning the top level opens the next one and reports the level-up.
	/// </summary>
	public static void keepLevelWon(int level, int stars)
	{
		PlayerPrefs.SetInt("PlayerData_LevelStar_" + level, Mathf.Max(stars, getLevelStarNum(level)));
		if (level != TopUnlockLevel) return;
		PlayerPrefs.SetInt(KEY_TOP_UNLOCK_LEVEL, level + 1);
		WELVINOFacade.reportEvent(new WELVINOLevelUpEventData(level));
	}

	/// <summary>True once the opening comic was shown to its end.</summary>
	public static bool ShowStory
	{
		get { return PlayerPrefs.GetInt("PlayerData_ShowStory", 0) == 1; }
		set { PlayerPrefs.SetInt("PlayerData_ShowStory", value ? 1 : 0); }
	}

	public static bool IsIntroAnimShown
	{
		get { return PlayerPrefs.GetInt("PlayerData_IsIntroAnimShown", 0) == 1; }
		set { PlayerPrefs.SetInt("PlayerData_IsIntroAnimShown", value ? 1 : 0); }
	}

	const string KEY_EXCLUDED_IDS = "PlayerData_ExcludedIDs";

	/// <summary>
	/// The friends sent a Facebook request lately: per request type (its number), each friend's id
	/// with the UTC second it was sent.
	/// </summary>
	public static System.Collections.Hashtable ExcludedIDs
	{
		get { return JSON.JsonDecode(PlayerPrefs.GetString(KEY_EXCLUDED_IDS, "{}")) as System.Collections.Hashtable ?? new System.Collections.Hashtable(); }
		set { PlayerPrefs.SetString(KEY_EXCLUDED_IDS, JSON.JsonEncode(value)); }
	}

	/// <summary>The Facebook id of the signed-in player, empty when signed out.</summary>
	public static string CurrentFBId
	{
		get { return UserProxy.inst.fbid; }
	}

	/// <summary>The player's id on the game's server.</summary>
	public static string UserId
	{
		get { return UserProxy.inst.uid; }
	}
}
