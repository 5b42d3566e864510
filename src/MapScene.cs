/// <summary>
/// The map scene's state across visits.
/// </summary>
public static class MapScene
{
	/// <summary>
	/// True while the map shown is the first one since the game started; false once the player
	/// has left the map (to play a level).
	/// </summary>
	public static bool isFirstEnterMap = true;
}
