using System;
using UnityEngine;

/// <summary>
/// Lives: a stored count that grows back by one every LIFE_RECOVER_SECONDS from the stored time,
/// up to MAX_LIVES.
/// </summary>
public static class LivesDataUtil
{
	public const int MAX_LIVES = 5;
	public const int LIFE_RECOVER_SECONDS = 30 * 60;

	const string KEY_LIVES = "LivesDataUtil_Lives";
	const string KEY_LIVES_TS = "LivesDataUtil_LivesTs";

	static int secondsSinceStored()
	{
		int now = DateUtils.ConvertDateTimeInt(DateTime.Now);
		return Math.Max(0, now - PlayerPrefs.GetInt(KEY_LIVES_TS, now));
	}

	public static int getLives()
	{
		int lives = PlayerPrefs.GetInt(KEY_LIVES, MAX_LIVES);
		if (lives >= MAX_LIVES)
			return lives;
		return Math.Min(MAX_LIVES, lives + secondsSinceStored() / LIFE_RECOVER_SECONDS);
	}

	/// <summary>
	/// Seconds until the lives are full again; 0 when they are.
	/// </summary>
	public static int getTimeToBeFull()
	{
		int lives = PlayerPrefs.GetInt(KEY_LIVES, MAX_LIVES);
		if (lives >= MAX_LIVES)
			return 0;
		return Math.Max(0, (MAX_LIVES - lives) * LIFE_RECOVER_SECONDS - secondsSinceStored());
	}
}
