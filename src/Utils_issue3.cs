/// <summary>
/// Utils members the analytics files call (Utils is the board's).
/// </summary>
public static partial class Utils
{
	/// <summary>
	/// "1" and "true" (any case) are true; anything else is false.
	/// </summary>
	public static bool isTrue(string value)
	{
		return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
	}
}
