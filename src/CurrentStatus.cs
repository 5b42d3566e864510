/// <summary>
/// The level being played now.
/// </summary>
public static class CurrentStatus
{
	/// <summary>
	/// The level being played; set when Logic loads it.
	/// </summary>
	public static int currentLevel = 1;
	/// <summary>
	/// Unix seconds at which the current level (mission) started.
	/// </summary>
	public static int messionTs = 0;
	/// <summary>
	/// True right after the player completed the current zone, while the map has yet to show it;
	/// the zone's lock stays shown locked until then.
	/// </summary>
	public static bool isJustZoneCompleted = false;
}
