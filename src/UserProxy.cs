using UnityEngine;

/// <summary>
/// The player as the server and Facebook know it.
/// </summary>
public class UserProxy
{
	const string KEY_UID = "UserProxy_uid";
	const string KEY_FBID = "UserProxy_fbid";

	static UserProxy s_inst;

	public static UserProxy inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new UserProxy();
			return s_inst;
		}
	}

	/// <summary>
	/// The player's id; the device's id until the server gives another.
	/// </summary>
	public string uid
	{
		get { return PlayerPrefs.GetString(KEY_UID, SystemInfo.deviceUniqueIdentifier); }
	}

	/// <summary>
	/// The Facebook id of the signed-in player, empty when signed out.
	/// </summary>
	public string fbid
	{
		get { return PlayerPrefs.GetString(KEY_FBID, string.Empty); }
	}

	public int getTopLevel()
	{
		return PlayerData.TopUnlockLevel;
	}
}
