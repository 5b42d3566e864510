/// <summary>
/// Until the jam jar (ItemJamJar.cs, issue 8) is in the build: no item here is an ItemJamJar, so none
/// is a full jar, as ItemJamJar.cs's JamJarExtension answers. The lead drops this file when
/// ItemJamJar.cs comes in.
/// </summary>
public static class JamJarExtension
{
	public static bool IsJamJarAndIsFull(this Item itemToCheck)
	{
		return false;
	}
}
