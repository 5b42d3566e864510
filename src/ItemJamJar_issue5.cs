/// <summary>
/// Stands in for ItemJamJar.cs until that file builds (it needs the jar's view, SMBJamJar's tuning
/// and iTween); delete this file when ItemJamJar.cs comes into the build.
/// </summary>
public partial class ItemJamJar : Item
{
	public ItemJamJar(int col, int row, int color) : base(col, row, color)
	{
	}
}
