/// <summary>
/// The story's steps, numbered after the splash steps in the tutorial record.
/// </summary>
public partial class StoryPanel
{
	public static string[] STORY_STEPS = new string[0];
}
