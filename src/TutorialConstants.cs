using System;

/// <summary>
/// The tutorial steps the analytics records number: splash screens first, then the story, then the
/// tutorials.
/// </summary>
public static class TutorialConstants
{
	public static readonly string[] Splashs = { "splash_logo", "splash_loading" };

	static readonly string[] TUTORIALS = { "daily_reward" };

	/// <summary>
	/// The index of a tutorial type, or -1 for a type that is not a tutorial.
	/// </summary>
	public static int GetStep(string type)
	{
		return Array.IndexOf(TUTORIALS, type);
	}

	/// <summary>
	/// The tip text of a tutorial type, localized by the type.
	/// </summary>
	public static string getTip(string type)
	{
		return Localization.Get(type);
	}

	/// <summary>
	/// The tutorial of the arrow booster, which aims the arrow at a fixed row.
	/// </summary>
	public static bool isTutorialForArrow(string type)
	{
		return type == "booster_arrow";
	}
}
