/// <summary>
/// The map scene.
/// </summary>
public partial class MapScene
{
	/// <summary>True while the player is on the map for the first time since the start.</summary>
	public static bool isFirstEnterMap;
}
