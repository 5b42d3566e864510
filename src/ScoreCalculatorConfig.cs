/*
 * Holds the static score tables and lookup helpers that ScoreCalculator reads: flat scores,
 * per-type blocker, lock and match-pattern scores, and templates giving a base score and a scale
 * rate for one removed item type or for a pair of exchanged types. Keyed lookups log an error and
 * return 0 on a miss, while template lookups return null and leave the fallback to the caller.
 */
using System;
using System.Collections.Generic;

public static class ScoreCalculatorConfig
{
    public static readonly int MoveStepScore = 2500;
    public static readonly int BasicFruitScore = 10;
    public static readonly int NectarScore = 1000;
    public static readonly int ShotGlasseScore = 5000;
    public static readonly int JamJarScore = 1000;
    public static readonly int BeeScore = 1000;
    public static readonly int DonutScore = 100;

    /// <summary>
    /// GetBlockerScore(IBlocker) tests these keys against the blocker's type list.
    /// </summary>
    public static readonly Dictionary<int, int> AllBlockerScore = new Dictionary<int, int>()
    { 
        { 18, 100 },
        { 19, 100 },
        { 26, 100 },
        { 28, 300 }
    };

    public static readonly Dictionary<int, int> AllLockScore = new Dictionary<int, int>()
    {
        { 27, 100 },
        { 35, 100 },
        { 16, 100 },
        { 40, 100 } 
    };

    /// <summary>
    /// Keyed by the match patternId read in calculateBasicScoreForMatchN.
    /// </summary>
    public static readonly Dictionary<int, int> AllMatchBasicScoreTemplate = new Dictionary<int, int>()
    {
        { 3, 30 },
        { 4, 50 },
        { 2, 70 },
        { 5, 90 }
    };

    /// <summary>
    /// Keyed by an item's special value; Find returns the first entry, so a later duplicate
    /// itemType would never be read.
    /// </summary>
    public static readonly List<RemoveItemScoreTemplate> AllRemoveItemScoreTemplate = new List<RemoveItemScoreTemplate>()
    { 
        new RemoveItemScoreTemplate(16, 200, 1.5f),
        new RemoveItemScoreTemplate(32, 200, 1.5f),
        new RemoveItemScoreTemplate(8, 250, 2f),
        new RemoveItemScoreTemplate(64, 300, 2.5f),
        new RemoveItemScoreTemplate(131072, 100, 1f),
        new RemoveItemScoreTemplate(512, 20, 2f),
        new RemoveItemScoreTemplate(524288, 0, 1f),
        new RemoveItemScoreTemplate(1048576, 100, 1f),
    };

    /// <summary>
    /// Pairs match in either order, so one entry per unordered pair covers both; the first matching
    /// entry in the list is used.
    /// </summary>
    public static readonly List<ExchangeItemScoreTemplate> AllExchangeItemScoreTemplate = new List<ExchangeItemScoreTemplate>()
    {
        new ExchangeItemScoreTemplate(16, 16, 500, 3f),
        new ExchangeItemScoreTemplate(16, 32, 500, 3f),
        new ExchangeItemScoreTemplate(32, 32, 500, 3f),
        new ExchangeItemScoreTemplate(16, 8, 1000, 3.5f),
        new ExchangeItemScoreTemplate(32, 8, 1000, 3.5f),
        new ExchangeItemScoreTemplate(8, 8, 1500, 4f),
        new ExchangeItemScoreTemplate(16, 64, 2000, 4f),
        new ExchangeItemScoreTemplate(32, 64, 2000, 4f),
        new ExchangeItemScoreTemplate(8, 64, 2500, 4.5f),
        new ExchangeItemScoreTemplate(64, 64, 5000, 5f),
        new ExchangeItemScoreTemplate(512, 16, 300, 1.5f),
        new ExchangeItemScoreTemplate(512, 32, 300, 1.5f),
        new ExchangeItemScoreTemplate(512, 8, 350, 2f),
        new ExchangeItemScoreTemplate(512, 512, 120, 3f),
        new ExchangeItemScoreTemplate(512, 64, 600, 3f),
        new ExchangeItemScoreTemplate(64, 0, 310, 2f),
        new ExchangeItemScoreTemplate(64, 131072, 400, 2f),
        new ExchangeItemScoreTemplate(64, 524288, 300, 2f)
    };

    public static int GetMatchBasicScore(int matchType)
    {
        if (AllMatchBasicScoreTemplate.ContainsKey(matchType))
        {
            return AllMatchBasicScoreTemplate[matchType];
        }
        Debuger.LogError("can not found basic score for matchType : " + matchType);
        return 0;
    }

    public static RemoveItemScoreTemplate GetRemoveItemScoreTemplate(int itemType)
    {
        // Returns null when no entry has that type.
        return AllRemoveItemScoreTemplate.Find(p => p.itemType == itemType);
    }

    public static ExchangeItemScoreTemplate GetExchangeItemScoreTemplate(int itemType1, int itemType2)
    {
        return AllExchangeItemScoreTemplate.Find(p => (p.itemType1 == itemType1 && p.itemType2 == itemType2) 
            || (p.itemType1 == itemType2 && p.itemType2 == itemType1));
    }

    public static int GetLockScore(int lockType)
    {
        if (AllLockScore.ContainsKey(lockType))
        {
            return ScoreCalculatorConfig.AllLockScore[lockType];
        }
        Debuger.LogError("can not find lock score :" + lockType);
        return 0;
    }

    /// <summary>
    /// Returns the value of the first table key found in blocker.type(), or 0 with no log when
    /// nothing matches or type() is null. If a blocker carries several keys, dictionary enumeration
    /// order picks which value is returned.
    /// </summary>
    public static int GetBlockerScore(IBlocker blocker)
    {
        int basicScore = 0;
        foreach (var pair in AllBlockerScore)
        {
            if (blocker.type() != null && blocker.type().Contains(pair.Key))
            {
                basicScore = pair.Value;
                break;
            }
        }
        return basicScore;
    }

    /// <summary>
    /// Unlike the IBlocker overload, a miss here is logged.
    /// </summary>
    public static int GetBlockerScore(int blockType)
    {
        if (AllBlockerScore.ContainsKey(blockType))
        {
            return AllBlockerScore[blockType];
        }
        Debuger.LogError("can not find blocker score:" + blockType);
        return 0;
    }

    /// <summary>
    /// sourceType needs at least two elements. A second value of 0 reads the single-item remove
    /// template and anything else reads the pair template; no template leaves rate 1. So {64, 0}
    /// yields 2.5 from the remove table, not 2 from the (64, 0) exchange entry.
    /// </summary>
    public static float GetScaleRateByDestructionPlan(int[] sourceType)
    {
        float rate = 1f;
        if (sourceType[1] == 0)
        {
            var template = GetRemoveItemScoreTemplate(sourceType[0]);
            if (template != null)
            {
                rate = template.scaleRate;
            }
        }
        else
        {
            var template = GetExchangeItemScoreTemplate(sourceType[0], sourceType[1]);
            if (template != null)
            {
                rate = template.scaleRate;
            }
        }

        return rate;
    }

    /// <summary>
    /// Base score and destruction scale rate for one item type.
    /// </summary>
    public class RemoveItemScoreTemplate
    {
        public int itemType;
        public int basicScore;
        public float scaleRate;

        public RemoveItemScoreTemplate(int itemType, int basicScore, float scaleRate)
        {
            this.itemType = itemType;
            this.basicScore = basicScore;
            this.scaleRate = scaleRate;
        }
    }

    /// <summary>
    /// Base score and scale rate for an exchanged pair of item types, matched in either order.
    /// </summary>
    public class ExchangeItemScoreTemplate
    {
        public int itemType1;
        public int itemType2;
        public int basicScore;
        public float scaleRate;

        public ExchangeItemScoreTemplate(int itemType1, int itemType2, int basicScore, float scaleRate)
        {
            this.itemType1 = itemType1;
            this.itemType2 = itemType2;
            this.basicScore = basicScore;
            this.scaleRate = scaleRate;
        }
    }
}
