/*
 * Shared definitions used across the program: generic callback delegates taking zero to four
 * arguments, enums for config, scene, board, level mode and tween direction, and serializable
 * reward structs.
 */
using System;

public delegate void Callback();

public delegate void Callback<T>(T arg1);

public delegate void Callback<T, U>(T arg1, U arg2);

public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public delegate void Callback<T, U, V, W>(T arg1, U arg2, V arg3, W arg4);

public enum ConfigType
{
	Config_NONE,
	Config_ABTest,
	Config_Signup,
	Config_Setting,
	Config_String,
	Config_CupExchange
}

public enum SCENETYPE
{
	SCENETYPE_NONE,
	SCENETYPE_BOOT,
	SCENETYPE_MAP,
	SCENETYPE_LEVEL
}

public enum GiftBoxColor
{
	/// <summary>
	/// Numbering starts at 1, so a default zero value matches no named color.
	/// </summary>
	yellow = 1,
	blue
}

public enum RewarGroup
{
	Group_1 = 1,
	Group_2,
	Group_3
}

public enum BOARDSTATUS
{
	STATE_IDLE,
	STATE_DYNAMIC
}

public enum LevelIconType
{
	CollectMode,
	CupMode,
	NectarMode,
	JamMode,
	BeeMode,
	SpecialFruitMode
}

public enum ButterflyTriggerReason
{
	DAMAGE,
	NORMAL,
	STRIPE_COLUMN,
	STRIPE_ROW,
	BUBBLE,
	SWIRL,
	SWIRL_REPLACE,
	BUTTERFLY
}

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward
	}

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}

	public enum DisableCondition
	{
		/// <summary>
		/// DisableAfterReverse is -1 and DisableAfterForward is 1, matching the Reverse and Forward
		/// values of Direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}

[Serializable]
public struct RewardData
{
	public string productID;

	public int amount;
}

public enum RewardCardStatus
{
	/// <summary>
	/// Numbering starts at 1, so a default zero status names no state.
	/// </summary>
	Claimed = 1,
	Missed,
	Claimable,
	Locked
}

[Serializable]
public struct RewardCardData
{
	public RewardData reward;

	public int day;

	/// <summary>
	/// Start and end times are stored as int timestamps; this struct does not fix their unit.
	/// </summary>
	public int startTimeTS;

	public int endTimeTS;

	public RewardCardStatus status;
}
