using UnityEngine;

/// <summary>
/// The player's lives, kept in PlayerPrefs; a new player has full lives.
/// </summary>
public static partial class LivesDataUtil
{
	public static int getLives()
	{
		return PlayerPrefs.GetInt("lives", 5);
	}
}
