using System.Collections;
using UnityEngine;

/// <summary>
/// The game's root behaviour: kept across scenes, it creates and starts the game's managers.
/// </summary>
public class AppManager : MonoBehaviour
{
	/// <summary>
	/// Set once the application quits, so that objects torn down with it skip their clean-up.
	/// </summary>
	public static bool isApplicationQuit = false;

	const string KEY_NEW_USER_REPORTED = "AppManager_NewUserReported";

	void Awake()
	{
		isApplicationQuit = false;
		MapScene.isFirstEnterMap = true;
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<ResMgr>();
		gameObject.AddComponent<SoundMgr>();
		gameObject.AddComponent<PoolsManager>();
		gameObject.AddComponent<DialogManager>();
		gameObject.AddComponent<TutorialHandler>();
		gameObject.AddComponent<FSStoreManager>();
		TimeManager timeManager = gameObject.AddComponent<TimeManager>();
		// As its prefab holds it: the frame rate may drop while nothing moves, as on the map.
		timeManager.PowerMode = TimeManager.EPowerMode.ALLOW_THROTTLING;
		timeManager.PowerState = TimeManager.EPowerState.Low;
		gameObject.AddComponent<StoryMgr>();
		loadLevelIconTypes();
		new GameObject("DynamicMap").AddComponent<DynamicMap>();
		FSNotificationFacade.init();
		Debug.Log("AppManager: started");
		WELVINOFacade.reportEvent(new WELVINOSessionStartEventData());
		if (PlayerPrefs.GetInt(KEY_NEW_USER_REPORTED, 0) == 0)
		{
			WELVINOFacade.reportEvent(new WELVINONewUserEventData());
			PlayerPrefs.SetInt(KEY_NEW_USER_REPORTED, 1);
			PlayerPrefs.Save();
		}
		DailyRewardProxy.GetInstance().Init();
		StartCoroutine(offerDailyReward());
	}

	/// <summary>
	/// The level-type manifest gets its lists (Resources/config/levelIconTypes: level id to type
	/// name) before it wakes and hands them to MapData.
	/// </summary>
	void loadLevelIconTypes()
	{
		GameObject go = new GameObject("LevelIconTypeManifest");
		go.SetActive(false);
		LevelIconTypeManifest manifest = go.AddComponent<LevelIconTypeManifest>();
		TextAsset asset = Resources.Load<TextAsset>("config/levelIconTypes");
		foreach (DictionaryEntry e in (asset == null ? null : JSON.JsonDecode(asset.text) as Hashtable) ?? new Hashtable())
			manifest.setLevelIconType((string)e.Key, (LevelIconType)System.Enum.Parse(typeof(LevelIconType), (string)e.Value));
		manifest.sortLevelIconType();
		go.transform.SetParent(transform, false);
		go.SetActive(true);
	}

	/// <summary>
	/// The start offers the week plan: once the campaign's settings and status are in,
	/// DialogDailyReward opens if the campaign is available and today's reward is unclaimed.
	/// </summary>
	IEnumerator offerDailyReward()
	{
		DailyRewardProxy proxy = DailyRewardProxy.GetInstance();
		while (proxy.isGettingSettings)
			yield return null;
		if (!proxy.IsActivityAvailable() || proxy.IsTodayChecked())
			yield break;
		bool answered = false;
		Callback onAnswer = () => answered = true;
		Messenger.AddListener("daily data ok", onAnswer);
		Messenger.AddListener("daily data fail", onAnswer);
		proxy.RequestDailyRewardStatus();
		while (!answered)
			yield return null;
		Messenger.RemoveListener("daily data ok", onAnswer);
		Messenger.RemoveListener("daily data fail", onAnswer);
		if (proxy.m_curDay > 0 && proxy.listCardsData[proxy.m_curDay - 1].status == RewardCardStatus.Claimable)
		{
			// The campaign's first offer to the player starts its tutorial arrow; the flag's key stays after.
			if (!PlayerPrefs.HasKey("on_daily_reward_activity_start")) proxy.shouldTriggerFTUE = true;
			DialogManager.inst.showDialog("DialogDailyReward");
		}
	}

	/// <summary>
	/// Leaving the game schedules the local notifications; coming back clears them.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (paused)
			FSNotificationFacade.checkAndAddNotifications();
		else
			FSNotificationFacade.clearAllNotification();
	}

	void OnApplicationQuit()
	{
		isApplicationQuit = true;
		Debug.Log("AppManager: quit");
		WELVINOFacade.reportEvent(new WELVINOSessionEndEventData());
		FSNotificationFacade.checkAndAddNotifications();
	}
}
