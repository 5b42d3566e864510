/// <summary>
/// The build's settings.
/// </summary>
public static partial class Settings
{
	public const string VERSION = "1.0";
}
