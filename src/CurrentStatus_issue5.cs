public static partial class CurrentStatus
{
	/// <summary>
	/// The level being played; set when Logic loads it.
	/// </summary>
	public static int currentLevel;
}
