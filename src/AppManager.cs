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
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<ResMgr>();
		gameObject.AddComponent<SoundMgr>();
		gameObject.AddComponent<PoolsManager>();
		gameObject.AddComponent<DialogManager>();
		gameObject.AddComponent<TutorialHandler>();
		gameObject.AddComponent<FSStoreManager>();
		Debug.Log("AppManager: started");
		WELVINOFacade.reportEvent(new WELVINOSessionStartEventData());
		if (PlayerPrefs.GetInt(KEY_NEW_USER_REPORTED, 0) == 0)
		{
			WELVINOFacade.reportEvent(new WELVINONewUserEventData());
			PlayerPrefs.SetInt(KEY_NEW_USER_REPORTED, 1);
			PlayerPrefs.Save();
		}
	}

	void OnApplicationQuit()
	{
		isApplicationQuit = true;
		Debug.Log("AppManager: quit");
		WELVINOFacade.reportEvent(new WELVINOSessionEndEventData());
	}
}
