/// <summary>
/// The opening story.
/// </summary>
public class StoryPanel
{
	public static readonly string[] STORY_STEPS = { "story_comic" };
}
