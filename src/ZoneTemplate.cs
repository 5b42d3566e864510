/// <summary>
/// One zone of the map and what it takes to unlock the zone after it: the days after entering or
/// after completing it, the friends who help, or the acorns paid.
/// </summary>
public class ZoneTemplate
{
	public int id;
	/// <summary>False for a zone not open to players yet.</summary>
	public bool opened;
	public int unlockDaysAfterEnterZone;
	public int unlockDaysAfterCompleteZone;
	public int unlockNeedFriendCount;
	public int unlockNeedAcorn;
}
