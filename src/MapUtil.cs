/// <summary>
/// Zone and level look-ups over the map table.
/// </summary>
public static class MapUtil
{
	/// <summary>The zone whose maps hold the level; -1 for a level on no map.</summary>
	public static int getZoneIdByLevel(int level)
	{
		MapTemplate map = LocalDataManager.getSingleton().AllMapTemplate.Find(
			p => p.levelRange.Length >= 2 && p.levelRange[0] <= level && p.levelRange[1] >= level);
		return map == null ? -1 : map.zone;
	}

	/// <summary>The last level of the zone's maps; 0 for a zone with no map.</summary>
	public static int getMaxLevelInZone(int zoneId)
	{
		int maxLevel = 0;
		foreach (MapTemplate map in LocalDataManager.getSingleton().AllMapTemplate)
		{
			if (map.zone == zoneId && map.levelRange.Length >= 2 && map.levelRange[1] > maxLevel)
				maxLevel = map.levelRange[1];
		}
		return maxLevel;
	}

	/// <summary>The Resources path of an animal helper's picture, index 0 to 5.</summary>
	public static string getAnimalIconByIndex(int index)
	{
		return "UITexture/Animals/animal_" + index;
	}
}
