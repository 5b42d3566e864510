using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's tables shipped with it: the zones and the maps, read once from Resources/zones
/// ({"zones": [...], "maps": [...]}).
/// </summary>
public class LocalDataManager
{
	static LocalDataManager s_singleton;

	private List<ZoneTemplate> m_allZoneTemplate = new List<ZoneTemplate>();
	private List<MapTemplate> m_allMapTemplate = new List<MapTemplate>();

	public static LocalDataManager getSingleton()
	{
		if (s_singleton == null)
		{
			s_singleton = new LocalDataManager();
			s_singleton.load();
		}
		return s_singleton;
	}

	public List<ZoneTemplate> AllZoneTemplate
	{
		get { return m_allZoneTemplate; }
	}

	public List<MapTemplate> AllMapTemplate
	{
		get { return m_allMapTemplate; }
	}

	private void load()
	{
		TextAsset asset = Resources.Load<TextAsset>("zones");
		Hashtable data = asset == null ? null : JSON.JsonDecode(asset.text) as Hashtable;
		if (data == null)
		{
			Debug.LogError("LocalDataManager: no zone table");
			return;
		}
		foreach (Hashtable z in (ArrayList)data["zones"])
		{
			ZoneTemplate zone = new ZoneTemplate();
			zone.id = toInt(z["id"]);
			zone.opened = (bool)z["opened"];
			zone.unlockDaysAfterEnterZone = toInt(z["unlockDaysAfterEnterZone"]);
			zone.unlockDaysAfterCompleteZone = toInt(z["unlockDaysAfterCompleteZone"]);
			zone.unlockNeedFriendCount = toInt(z["unlockNeedFriendCount"]);
			zone.unlockNeedAcorn = toInt(z["unlockNeedAcorn"]);
			m_allZoneTemplate.Add(zone);
		}
		foreach (Hashtable m in (ArrayList)data["maps"])
		{
			MapTemplate map = new MapTemplate();
			ArrayList range = (ArrayList)m["levelRange"];
			map.levelRange = new int[range.Count];
			for (int i = 0; i < range.Count; i++)
				map.levelRange[i] = toInt(range[i]);
			map.zone = toInt(m["zone"]);
			m_allMapTemplate.Add(map);
		}
	}

	static int toInt(object value)
	{
		return System.Convert.ToInt32(value);
	}
}
