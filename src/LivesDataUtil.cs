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

	/// <summary>
	/// A lost level takes one life, none while unlimited lives last; those end once their end time has
	/// passed. The lives grown back are stored, and the growth goes on from the time the last one grew
	/// (from now when the lives were full).
	/// </summary>
	public static void loseLife()
	{
		if (UnlimitedLivesUtil.unlimitedLivesState && Utils.getCurrentUtcSec() >= UnlimitedLivesUtil.unlimitedLivesEndTime)
			UnlimitedLivesUtil.endUnlimitedLives();
		if (UnlimitedLivesUtil.unlimitedLivesState)
			return;
		int now = DateUtils.ConvertDateTimeInt(DateTime.Now);
		int lives = getLives();
		int grown = lives - PlayerPrefs.GetInt(KEY_LIVES, MAX_LIVES);
		PlayerPrefs.SetInt(KEY_LIVES_TS, lives >= MAX_LIVES ? now : PlayerPrefs.GetInt(KEY_LIVES_TS, now) + grown * LIFE_RECOVER_SECONDS);
		PlayerPrefs.SetInt(KEY_LIVES, Math.Max(0, lives - 1));
	}
}
