/// <summary>
/// The board's particle effects; Creator.Type names the effect prefabs (Resources effects/&lt;Type&gt;).
/// </summary>
public static class ParticleMG
{
	public static class Creator
	{
		public enum Type
		{
			JamJarAbsorb,
			FruitMovesToJamJar
		}
	}
}
