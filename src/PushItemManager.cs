/*
 * Decides which booster item to offer the player, either before a level after repeated failures or
 * during play when a goal is nearly met. getSingleton creates one instance on first call, loads
 * the failure counter and last level id from PlayerPrefs, and reads a semicolon-separated
 * blacklist of level ids from a Resources text asset. addFailedTime and clearFailedTime keep that
 * counter current and write it back at once, and getPreGameItemNeedPushed reads it to choose one
 * booster name or null. getInGameItemsNeedPushed joins the results of four per-mode checks, each
 * of which returns an empty list unless the level's icon type is its own.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class PushItemManager
{    
    /// <summary>
    /// PlayerPrefs keys for the two persisted fields; renaming them orphans values already saved on
    /// devices.
    /// </summary>
    protected const string Key_FailedTime = "push_item_manager_failedtime";
    protected const string Key_LevelId = "push_item_manager_levelid";

    /// <summary>
    /// Created and filled with saved data by getSingleton.
    /// </summary>
    protected static PushItemManager ms_singleton;

    /// <summary>
    /// Failures counted for the level in m_levelId only; a failure of another level restarts the
    /// count.
    /// </summary>
    protected int m_failedTime = 0;
    /// <summary>
    /// Level ids that never get a pre-game offer; stays empty when the config asset is absent.
    /// </summary>
    protected List<string> m_ignoreIngamePushLevels = new List<string>();
    /// <summary>
    /// Level whose failures m_failedTime counts; "0" until a failure is recorded or a saved value
    /// is read.
    /// </summary>
    protected string m_levelId = "0";

    public PushItemManager()
	{}

    /// <summary>
    /// Data and blacklist are loaded once, on the first call; later calls return the same instance
    /// without rereading PlayerPrefs.
    /// </summary>
    static public PushItemManager getSingleton()
    {
        if (ms_singleton == null)
        {
            ms_singleton = new PushItemManager();
            ms_singleton.readData();
            ms_singleton.loadIgnoreInGamePushLevels();
        }
        return ms_singleton;
    }

    protected void loadIgnoreInGamePushLevels()
    {
        // Resources.Load returns null for a missing asset, and the check below then leaves the
        // blacklist empty.
        TextAsset textAsset = Resources.Load<TextAsset>("config/PushItemBlackList");

        if (textAsset)
        {
            // Empty entries are dropped, so "5;12;;30;" gives ["5","12","30"]; entries keep any
            // surrounding whitespace and must equal level ids exactly.
            string[] ids = textAsset.text.Split(new char[]{ ';' }, StringSplitOptions.RemoveEmptyEntries);
            m_ignoreIngamePushLevels = new List<string>(ids);
        }
    }

    /// <summary>
    /// Save flushes right away, so the count survives the app being closed before the next level.
    /// </summary>
    protected void saveData()
    {
        PlayerPrefs.SetInt(Key_FailedTime, m_failedTime);
        PlayerPrefs.SetString(Key_LevelId, m_levelId);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key leaves the field default (0 or "0") in place.
    /// </summary>
    protected void readData()
    {
        if (PlayerPrefs.HasKey(Key_FailedTime))
        {
            m_failedTime = PlayerPrefs.GetInt(Key_FailedTime);
        }
        if (PlayerPrefs.HasKey(Key_LevelId))
        {
            m_levelId = PlayerPrefs.GetString(Key_LevelId);
        }
    }

    public string getLastLevelId()
    {
        return m_levelId;
    }

    /// <summary>
    /// Switching levels restarts the count: after two failures of "31", a failure of "32" clears to
    /// 0, stores "32" and counts 1. clearFailedTime saves before m_levelId changes, and the final
    /// saveData stores both new values.
    /// </summary>
    public void addFailedTime(string levelId)
    {
        Debuger.Log("add failed time : " + levelId);

        if (m_levelId != levelId)
        {
            clearFailedTime();
            m_levelId = levelId;
        }
        m_failedTime += 1;
        saveData();
    }

    /// <summary>
    /// m_levelId is kept, so the next failure of the same level counts from 1.
    /// </summary>
    public void clearFailedTime()
    {
        m_failedTime = 0;
        saveData();
    }

    /// <summary>
    /// True as soon as any goal item id of the level is in orders; false when the level has no
    /// order list. orders must not be null.
    /// </summary>
    public bool isContainOrder(GameConf gameConf, List<int> orders)
    {
        List<OrderVO> orderVOs = gameConf.getOrderItems();
        if (orderVOs == null)
            return false;
        foreach (OrderVO vo in orderVOs)
        {
            if (orders.Contains(vo.item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gates run in order: not blacklisted, numeric ids above 20, same level as the counted
    /// failures, at least three failures. Then the level type and goals pick the booster. Example:
    /// level "35" failed three times, move limit 20, no listed goal ids, not a bee or nectar level,
    /// gives "booster_move3".
    /// </summary>
    public string getPreGameItemNeedPushed(string levelId, GameConf gameConf)
    {
        if (m_ignoreIngamePushLevels.Contains(levelId))
        {
            return null;
        }
        int id;
        // Ids containing '_' skip the level-number gate; any other id must parse as an int, or
        // int.Parse throws.
        if (!levelId.Contains("_"))
        {
            id = int.Parse(levelId);
            if (id <= 20)
            {
                return null;
            }
        }

        // Failures recorded for a different level do not count toward this one.
        if (levelId != m_levelId)
        {
            return null;
        }

        if (m_failedTime < 3)
        {
            return null;
        }

        // Bee and nectar levels get the butterfly booster whatever their goals are.
        if (gameConf.getLevelIconType() == LevelIconType.BeeMode ||
        gameConf.getLevelIconType() == LevelIconType.NectarMode)
        {
            return "booster_butterfly";
        }
        else
        {
            // Goal ids 9 and 13 are checked first, so a level with either gets the swirl booster
            // even when the later rule would also match.
            List<int> orders = new List<int>() { 9, 13 };
            if (isContainOrder(gameConf, orders))
            {
                return "booster_swirl";
            }
            orders = new List<int>() { 7, 8, 10, 11, 12, 14, 15 };
            // A move limit of 25 or more, or any of these goal ids, selects the striped bubble
            // booster; otherwise the limit is under 25 and "booster_move3" is chosen.
            if (gameConf.moveLimit() >= 25 ||
                isContainOrder(gameConf, orders))
            {
                return "booster_bubble_striped";
            }
            else if (gameConf.moveLimit() < 25)
            {
                return "booster_move3";
            }
        }
        return null;
    }

    /// <summary>
    /// Sums the remaining nectar across orders; with 3 or fewer moves and 1 to 3 nectar left the
    /// slingshot is offered. Example: 2 moves, orders with 1 and 2 left sum to 3, so it is offered;
    /// a sum of 0 is not.
    /// </summary>
    protected List<string> getInGameItemsNeedPushedInNectarMode(string levelId, GameConf gameConf, GameModeMix gameMode)
    {
        List<string> ret = new List<string>();

        if (gameConf.getLevelIconType() == LevelIconType.NectarMode)
        {
            int nectarCount = 0;
            List<RemainOrderVO> remainingOrders = gameMode.gmLightUp.GetRemainingOrders();
            foreach (RemainOrderVO remainingOrder in remainingOrders)
            {
                nectarCount += remainingOrder.remain;
            }
            if (gameMode.getMovesLeft() <= 3 && nectarCount <= 3 && nectarCount > 0)
            {
                ret.Add("booster_slingshot");
            }
        }
        return ret;
    }

    /// <summary>
    /// Ascending y order makes List.Find below return the collector with the smallest y greater
    /// than the item's row.
    /// </summary>
    static private int CompareCollectorByRow(IntCoord a, IntCoord b)
    {
        return a.y.CompareTo(b.y);
    }

    /// <summary>
    /// Cup levels with fewer than 5 moves and one or two shot-glass units left: each unit needs its
    /// own matching ingredient that can reach a collector tile in its column. The scooper needs a
    /// path free of strong blockers; the slingshot needs a distance of at most 3 rows. Both can be
    /// added in one call.
    /// </summary>
    protected List<string> getInGameItemsNeedPushedInCupMode(string levelId, GameConf gameConf, GameModeMix gameMode)
    {
        List<string> ret = new List<string>();

        if (gameConf.getLevelIconType() == LevelIconType.CupMode)
        {
            List<RemainOrderVO> remainingOrders = gameMode.gmShotGlasses.GetRemainingOrders();

            // A remaining count becomes repeated ids: an order with remain 2 adds its id twice, so
            // two distinct ingredients are needed.
            List<int> remainItems = new List<int>();
            foreach (RemainOrderVO remainingOrder in remainingOrders)
            {
                if (OrderCollectItemTypes.isOrderShotGlass(remainingOrder.collectionID))
                {
                    for (int i = 0; i < remainingOrder.remain; ++i)
                        remainItems.Add(remainingOrder.collectionID);
                }
            }

            List<IntCoord> tiles = new List<IntCoord>();
            tiles.AddRange(Board.inst.getCollectorTiles());
            tiles.Sort(CompareCollectorByRow);
            if (gameMode.getMovesLeft() < 5 && remainItems.Count <= 2 && remainItems.Count > 0)
            {
                List<Item> findItems = new List<Item>();
                for (int i = 0; i < remainItems.Count; i++)
                {
                    List<Item> itemList = Board.inst.getItemsOfType(ItemType.INGREDIENT);
                    // An ingredient matches when subType - 1 + 17 equals the entry's id, so
                    // subType 1 pairs with id 17. RemoveAll runs at once, so the captured i is the
                    // current entry.
                    itemList.RemoveAll(p => remainItems[i] != (p.subType - 1 + 17));
                    foreach (Item item in itemList)
                    {
                        // Keeps one ingredient from being counted for two entries with the same
                        // id.
                        if (findItems.Contains(item))
                            continue;

                        IntCoord tileTarget = tiles.Find(p => p.x == item.column && p.y > item.row);

                        if (tileTarget != null)
                        {
                            bool canArrive = true;
                            // Walks from the collector's row back toward the ingredient, excluding
                            // the ingredient's own row. Cells without a blocker pass; an
                            // indestructible blocker or one with strength above 1 blocks the path.
                            for (int pos_y = tileTarget.y; pos_y > item.row; pos_y--)
							{
								Item gridItem = Board.inst.getGridItem(tileTarget.x, pos_y);
								IBlocker blocker = Board.inst.getBlocker(tileTarget.x, pos_y, true);
								if (blocker == null)
								{
									continue;
								}
								if(blocker.isIndestructible || blocker.strength() > 1)
								{
									canArrive = false;
									break;
								}
                            }

                            if (canArrive)
                            {
                                findItems.Add(item);
                                break;//每种颜色选出一个满足的食物就可以了
                            }
                        }
                    }
                }
                // Every remaining unit must have found its own ingredient; with two units, two
                // distinct ingredients are needed.
                if (findItems.Count >= remainItems.Count)
                {
                    ret.Add("booster_fruit_scooper");
                }
            }
            // Same search as above, but blockers are ignored and only the row distance to the
            // collector counts.
            if (gameMode.getMovesLeft() < 5 && remainItems.Count <= 2 && remainItems.Count > 0)
            {
                List<Item> findItems = new List<Item>();
                for (int i = 0; i < remainItems.Count; i++)
                {
                    List<Item> itemList = Board.inst.getItemsOfType(ItemType.INGREDIENT);
                    itemList.RemoveAll(p => remainItems[i] != (p.subType - 1 + 17));
                    foreach (Item item in itemList)
                    {
                        if (findItems.Contains(item))
                            continue;

                        IntCoord tileTarget = tiles.Find(p => p.x == item.column && p.y > item.row);

                        if (tileTarget != null)
                        {
                            if ( tileTarget.y - item.row <= 3)
                            {
                                findItems.Add(item);
                                break;//每种颜色选出一个满足的食物就可以了
                            }
                        }
                    }
                }
                if (findItems.Count >= remainItems.Count)
                {
                    ret.Add("booster_slingshot");
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Collect and special-fruit levels. Finished orders are removed first, so they affect neither
    /// the fruit count nor the single-order test.
    /// </summary>
    protected List<string> getInGameItemsNeedPushedInCollectMode(string levelId, GameConf gameConf, GameModeMix gameMode)
    {
        List<string> ret = new List<string>();

        if (gameConf.getLevelIconType() == LevelIconType.CollectMode ||
            gameConf.getLevelIconType() == LevelIconType.SpecialFruitMode)
        {
            List<RemainOrderVO> remainingOrders = gameMode.gmOrder.GetRemainingOrders();
            remainingOrders.RemoveAll(p => p.remain <= 0);
            int fruitCount = 0;
            foreach (RemainOrderVO remainingOrder in remainingOrders)
            {
                // Special-merge orders are left out of fruitCount but still count in
                // remainingOrders.Count below.
                if (!OrderCollectItemTypes.isOrderSpecialMerge(remainingOrder.collectionID))
                {
                    fruitCount += remainingOrder.remain;
                }
            }
            // Slingshot with fewer than 3 moves and 1 or 2 ordinary units left.
            if (gameMode.getMovesLeft() < 3 && fruitCount <= 2 && fruitCount > 0)
            {
                ret.Add("booster_slingshot");
            }
            // Swirl cannon with fewer than 3 moves and one unfinished order holding more than 6
            // units; 7 left qualifies, 6 does not.
            if (gameMode.getMovesLeft() < 3 && remainingOrders.Count == 1 && remainingOrders[0].remain > 0 && remainingOrders[0].remain > 6)
            {
                ret.Add("booster_swirl_cannon");
            }
        }
        return ret;
    }

    /// <summary>
    /// Jam levels: every jam-jar order must have at least its remaining count of jars on the board.
    /// With fewer than 4 moves, 1 or 2 units left gives the slingshot and 3 or more the swirl
    /// cannon.
    /// </summary>
    protected List<string> getInGameItemsNeedPushedInJamMode(string levelId, GameConf gameConf, GameModeMix gameMode)
    {
        List<string> ret = new List<string>();
        if (gameConf.getLevelIconType() == LevelIconType.JamMode)
        {
            List<RemainOrderVO> remainingOrders = gameMode.gmOrder.GetRemainingOrders();
            remainingOrders.RemoveAll(p => p.remain <= 0);
            bool isEnough = true;
            int jamCount = 0;
            foreach (RemainOrderVO remainingOrder in remainingOrders)
            {
                if (OrderCollectItemTypes.isOrderJamJar(remainingOrder.collectionID))
                {
                    // Each order is compared with the board's total jar count on its own: orders
                    // with 2 and 2 left and 3 jars on the board pass, giving jamCount 4.
                    List<Item> items = Board.inst.getItemsOfType(ItemType.JAM_JAR);
                    if (items.Count < remainingOrder.remain)
                    {
                        // jamCount is partial after the break, but isEnough false blocks both
                        // offers below.
                        isEnough = false;
                        break;
                    }
                    jamCount += remainingOrder.remain;
                }
            }
            // No jam units left means nothing is offered.
            if (jamCount <= 0)
                return ret;

            if (gameMode.getMovesLeft() < 4)
            {
                if (isEnough && jamCount <= 2)
                {
                    ret.Add("booster_slingshot");
                }
            }
            if (gameMode.getMovesLeft() < 4)
            {
                if (isEnough && jamCount >= 3)
                {
                    ret.Add("booster_swirl_cannon");
                }
            }

        }
        return ret;
    }

    /// <summary>
    /// Each method checks a different icon type, so at most one adds names; cup levels can add two.
    /// Results follow the order nectar, cup, collect, jam.
    /// </summary>
    public List<string> getInGameItemsNeedPushed(string levelId, GameConf gameConf, GameModeMix gameMode)
    {
        List<string> ret = new List<string>();
        ret.AddRange(getInGameItemsNeedPushedInNectarMode(levelId, gameConf, gameMode));
        ret.AddRange(getInGameItemsNeedPushedInCupMode(levelId, gameConf, gameMode));
        ret.AddRange(getInGameItemsNeedPushedInCollectMode(levelId, gameConf, gameMode));
        ret.AddRange(getInGameItemsNeedPushedInJamMode(levelId, gameConf, gameMode));
        return ret;
    }

}
