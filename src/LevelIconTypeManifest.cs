/*
 * Maps level ids to icon types through two parallel lists that are edited in place and kept
 * aligned index by index. The manifest that awakes last becomes the static current one. It copies
 * its lists into MapData unless MapData is already marked initialised. Static helpers turn a type
 * into a sprite name or a target key, and sorting orders levels numerically by the parts of their
 * ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelIconTypeManifest: MonoBehaviour
{
    /// <summary>
    /// Set by Awake or setCurrent; static lookups fall back to CollectMode while it is null.
    /// </summary>
    protected static LevelIconTypeManifest ms_current;

    /// <summary>
    /// Index i here pairs with index i of m_allLevelKeys; every edit below changes both lists
    /// together.
    /// </summary>
    public List<LevelIconType> m_allLevelIcons = new List<LevelIconType>();
    public List<string> m_allLevelKeys = new List<string>();

    void Awake(){
        ms_current = this;
        if (!MapData.instance().isInit)
        {
            MapData.instance().SetAllLevelType(m_allLevelKeys, m_allLevelIcons);
        }
    }

    /// <summary>
    /// Types not listed fall back to the popsicle sprite, the same as CollectMode.
    /// </summary>
    public static string GetTypeSpriteName(LevelIconType type) 
    {
        switch(type)
        {
            case LevelIconType.BeeMode:
                return "bee";
            case LevelIconType.CollectMode:
                return "popsicle";
            case LevelIconType.CupMode:
                return "cafecups";
            case LevelIconType.JamMode:
                return "jam";
            case LevelIconType.NectarMode:
                return "nectar";
            case LevelIconType.SpecialFruitMode:
                return "special";
            default:
                return "popsicle";
        }
    }

    /// <summary>
    /// Types not listed map to target_1, the CollectMode key.
    /// </summary>
    public static string GetTypeKey(LevelIconType type) 
    {
        string prefix = "target_";
        switch(type)
        {
            case LevelIconType.BeeMode:
                return prefix + "5";
            case LevelIconType.CollectMode:
                return prefix + "1";
            case LevelIconType.CupMode:
                return prefix + "2";
            case LevelIconType.JamMode:
                return prefix + "4";
            case LevelIconType.NectarMode:
                return prefix + "3";
            case LevelIconType.SpecialFruitMode:
                return prefix + "6";
            default:
                return prefix + "1";
        }
    }

    #region Interface
    public static bool IsNull()
    {
        return ms_current == null;
    }

    public static void setCurrent(LevelIconTypeManifest current)
    {
        ms_current = current;
    }

    public static LevelIconType getLevelIconTypeFromCurrent(string levelId)
    {
        // Uses Unity's object bool test, so a destroyed manifest also counts as absent.
        if (ms_current)
        {
            return ms_current.getLevelIconType(levelId);
        }
        return LevelIconType.CollectMode;
    }

    public LevelIconType getLevelIconType(string levelId)
    {
        int index = m_allLevelKeys.IndexOf(levelId);
        if (index != -1)
        {
            return m_allLevelIcons[index];
        }
        return LevelIconType.CollectMode;
    }

    //delete the level and the type
    public void removeLevelIconType(string levelId)
    {
        int index = m_allLevelKeys.IndexOf(levelId);
        if (index != -1)
        {
            m_allLevelIcons.RemoveAt(index);
            m_allLevelKeys.RemoveAt(index);
        }
    }
    //just set the level and the type
    public void setLevelIconType(string levelId, LevelIconType levelIconType)
    {
        // An existing id is updated in place, so this method never adds a duplicate pair.
        int index = m_allLevelKeys.IndexOf(levelId);
        if (index != -1)
        {
            m_allLevelIcons[index] = levelIconType;
        }
        else
        {
            m_allLevelKeys.Add(levelId);
            m_allLevelIcons.Add(levelIconType);
        }
    }

    public void clearAllLevelIconType()
    {
        m_allLevelKeys.Clear();
        m_allLevelIcons.Clear();
    }

    /// <summary>
    /// Ids are "major" or "major_minor". For example, "3_12" gives 3*100000+12 = 300012 and "4"
    /// gives 400000, so minor parts below 100000 keep the major part first in the order. int.Parse
    /// throws on non-numeric parts, and parts after a second underscore are ignored.
    /// </summary>
    protected static int getLevelCompareValue(string levelId)
    {
        int bigLevelId = 0, subLevelId = 0;
        if (levelId.Contains("_"))
        {
            string[] levelId4Compare = levelId.Split('_');
            bigLevelId = int.Parse(levelId4Compare[0]);
            subLevelId = int.Parse(levelId4Compare[1]);
        }
        else
        {
            bigLevelId = int.Parse(levelId);
        }
        return bigLevelId * 100000 + subLevelId;
    }
    public static int LevelIconTypeContainerComparer(LevelIconTypeContainer a, LevelIconTypeContainer b)
    {
        int levelAValue = getLevelCompareValue(a.levelId);
        int levelBValue = getLevelCompareValue(b.levelId);
        return levelAValue.CompareTo(levelBValue);
    }

    /// <summary>
    /// Pairs are copied into containers before sorting so each key stays with its icon type, and
    /// then both lists are rebuilt in the sorted order.
    /// </summary>
    public void sortLevelIconType()
    {
        List<LevelIconTypeContainer> levelIconTypeContainerList = new List<LevelIconTypeContainer>();
        for (int index = 0 ; index < m_allLevelKeys.Count ; ++index)
        {
            levelIconTypeContainerList.Add(new LevelIconTypeContainer(m_allLevelKeys[index], 
                                                                      m_allLevelIcons[index]));
        }
        // List.Sort is not stable, so equal values such as "2" and "2_0" may end up in either
        // order.
        levelIconTypeContainerList.Sort(LevelIconTypeContainerComparer);

        m_allLevelIcons.Clear();
        m_allLevelKeys.Clear();
        foreach (LevelIconTypeContainer levelIconTypeContainer in levelIconTypeContainerList)
        {
            m_allLevelKeys.Add(levelIconTypeContainer.levelId);
            m_allLevelIcons.Add(levelIconTypeContainer.levelIconType);
        }
    }
    #endregion
}
