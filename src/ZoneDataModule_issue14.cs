/// <summary>
/// Until ZoneDataModule.cs comes into the build with the zones: the current zone a friend request
/// carries, and the player's zone module. This file goes when ZoneDataModule.cs comes in.
/// </summary>
public partial class ZoneDataModule
{
	public int CurrentZone = 1;
}

public static partial class PlayerData
{
	static ZoneDataModule s_zoneDataModule;

	public static ZoneDataModule TheZoneDataModule
	{
		get { return s_zoneDataModule ?? (s_zoneDataModule = new ZoneDataModule()); }
	}
}
