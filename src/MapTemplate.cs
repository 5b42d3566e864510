/// <summary>
/// One map of levels: levelRange is [first, last] level, and the zone it belongs to.
/// </summary>
public class MapTemplate
{
	public int[] levelRange;
	public int zone;
}
