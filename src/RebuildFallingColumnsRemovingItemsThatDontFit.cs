/// <summary>
/// Subclass of RebuildFallingColumns that only declares an empty constructor.
/// </summary>
public class RebuildFallingColumnsRemovingItemsThatDontFit : RebuildFallingColumns
{
	public RebuildFallingColumnsRemovingItemsThatDontFit()
	{
	}
}
