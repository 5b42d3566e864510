/*
 * A lazily created singleton holds level keys and their icon types. It is filled from a manifest's
 * lists and looked up by level id.
 */
using System;
using System.Collections.Generic;

public class MapData
{
	private static MapData _instance;

	private List<LevelIconType> m_allLevelType;
	private List<string> m_allLevelKeys;

    public MapData() { }

    public static MapData instance()
    {
        if (_instance == null)
        {
            _instance = new MapData();
            _instance.Init();
        }
        return _instance;
    }

	private void Init()
	{
		m_allLevelType = new List<LevelIconType>();
		m_allLevelKeys = new List<string>();
		isInit = false;
	}

	public bool isInit
	{
		get;
		set;
	}

	public void SetAllLevelType(List<string> allLevelKeys, List<LevelIconType> levelList)
	{
		// Copies both lists, so later edits to the caller's lists do not change this data.
		m_allLevelKeys = new List<string>(allLevelKeys);
		m_allLevelType = new List<LevelIconType>(levelList.ToArray());
		
		isInit = true;
	}	

	public LevelIconType GetLevelType(string _level)
	{
		int index = m_allLevelKeys.IndexOf(_level);
		if (index != -1)
		{
			return m_allLevelType[index];
		}
		// Unknown ids fall back to CollectMode, as in the manifest.
		return LevelIconType.CollectMode;
	}
}
