using System;

/// <summary>
/// The tutorial's steps and tips: what the clip pop and its analytics record read.
/// </summary>
public partial class TutorialConstants
{
	/// <summary>The splash steps before the story; none are known to this part.</summary>
	public static string[] Splashs = new string[0];

	static readonly string[] STEPS = new string[0];

	/// <summary>The step of a tutorial type, or -1 for a type not in the table.</summary>
	public static int GetStep(string type)
	{
		return Array.IndexOf(STEPS, type);
	}

	/// <summary>The tip text of a tutorial type, localized by the type.</summary>
	public static string getTip(string type)
	{
		return Localization.Get(type);
	}
}
