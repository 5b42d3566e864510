/// <summary>
/// Where the player is now: the level being played.
/// </summary>
public static partial class CurrentStatus
{
	public static int currentLevel;
}
