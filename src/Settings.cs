/// <summary>
/// Build settings.
/// </summary>
public static class Settings
{
	public const string VERSION = "1.0.0";
}
