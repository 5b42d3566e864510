/*
 * Computes scores for removed items, blockers, locks, nectar, donuts, merges and collections from
 * the static tables in ScoreCalculatorConfig, returns each score to its caller and queues it for
 * display at a board position. Every calculate method goes through addScore, which sums scores
 * that land on the same position in m_allCachedAddScore. tick then sends each summed entry to
 * Board.inst's game view and empties the cache, so scores added between two ticks show as one
 * popup per position.
 */
using System;
using System.Collections.Generic;

public class ScoreCalculator
{
    /// <summary>
    /// Pending display scores keyed by board position; keys are compared as exact Vector2 values,
    /// so two scores merge only when both x and y are identical.
    /// </summary>
    private Dictionary<UnityEngine.Vector2, int> m_allCachedAddScore = new Dictionary<UnityEngine.Vector2,int>();

    public ScoreCalculator()
    {
    }

    /// <summary>
    /// Nothing queued is shown until this runs; each entry goes out with color 0 and null for the
    /// two trailing arguments.
    /// </summary>
    public void tick()
    {
        foreach (var item in m_allCachedAddScore)
        {
            Board.inst.getGameView().addScoreNew(item.Key.x, item.Key.y, 0, item.Value, null, null);
        }
        // Clearing after the loop means the next tick starts empty; without it every popup would
        // be shown again on each later tick.
        m_allCachedAddScore.Clear();
    }

    /// <summary>
    /// The color argument is not stored. Example: (1, 2.5, 100) then (1, 2.5, 50) leaves one entry
    /// of 150.
    /// </summary>
    protected void addScore(float x, float y, int color, int scoreAdded)
    {
        var pos = new UnityEngine.Vector2(x, y);
        if (m_allCachedAddScore.ContainsKey(pos))
        {
            m_allCachedAddScore[pos] += scoreAdded;
        }
        else
        {
            m_allCachedAddScore.Add(pos, scoreAdded);
        }
    }

    public int calculateBasicScoreForLockMatchN(int x, int y, int lockType, int N)
    {
        int basicScore = ScoreCalculatorConfig.GetLockScore(lockType);
        // N below 1 counts as 1, so a lock scored 100 gives 300 with N = 3 and 100 with N = 0. The
        // half-row offset on y, used by most methods here, shifts the popup by half a cell from
        // the given row.
        basicScore *= (N > 0 ? N : 1);
        addScore(x, y + 0.5f, 0, basicScore);
        return basicScore;
    }

    public int calculateBasicScoreForBlockerMatchN(IBlocker blocker, int N)
    {
        int basicScore = ScoreCalculatorConfig.GetBlockerScore(blocker);
        basicScore *= (N > 0 ? N : 1);
        addScore(blocker.column, blocker.row + 0.5f, 0, basicScore);
        return basicScore;
    }

    /// <summary>
    /// With a plan, the score is the plan's scale rate times NectarScore and N is ignored (rate 1.5
    /// gives 1500); without one it is N times NectarScore.
    /// </summary>
    public int calculateScoreForRemoveNectar(int x, int y, IDestructionPlan destructionPlan, int N)
    {
        int basicScore = 0;
        if (destructionPlan != null)
        {
            float rate = ScoreCalculatorConfig.GetScaleRateByDestructionPlan(destructionPlan.getSourceType());
            basicScore = (int)(rate * ScoreCalculatorConfig.NectarScore);
        }
        else
        {
            basicScore += (N > 0 ? N : 1) * ScoreCalculatorConfig.NectarScore;
        }

        addScore(x, y + 0.5f, 0, basicScore);
        return basicScore;
    }

    public int calculateScoreForRemoveNectar(int x, int y, int[] sourceType, int N)
    {
        int basicScore = 0;
        float rate = ScoreCalculatorConfig.GetScaleRateByDestructionPlan(sourceType);
        // A rate of 1 or less takes the N branch, so a source with no template and N = 2 scores
        // 2000, while a rate of 2.5 scores 2500 whatever N is.
        if (rate > 1f)
        {
            basicScore = (int)(rate * ScoreCalculatorConfig.NectarScore);
        }
        else
        {
            basicScore += (N > 0 ? N : 1) * ScoreCalculatorConfig.NectarScore;
        }

        addScore(x, y + 0.5f, 0, basicScore);
        return basicScore;
    }

    public int CalculateScoreForRemoveDonut(int x, int y)
    {
        int basicScore = ScoreCalculatorConfig.DonutScore;
        addScore(x, y + 0.5f, 0, basicScore);
        return basicScore;
    }

    public int calculateBasicScoreForBoosterAffectItem(Item item)
    {
        var basicScore = ScoreCalculatorConfig.BasicFruitScore;
        ScoreCalculatorConfig.RemoveItemScoreTemplate template = ScoreCalculatorConfig.GetRemoveItemScoreTemplate(item.special);
        if (template != null)
        {
            basicScore = template.basicScore;
        }

        // A template basicScore of 0 returns 0 and queues nothing.
        if (basicScore > 0)
        {
            addScore(item.column, item.row + 0.5f, 0, basicScore);
        }

        return basicScore;
    }

    /// <summary>
    /// The booster variants for blockers and locks apply no N multiplier.
    /// </summary>
    public int calculateBasicScoreForBoosterAffectBlocker(IBlocker blocker)
    {
        int basicScore = ScoreCalculatorConfig.GetBlockerScore(blocker);
        addScore(blocker.column, blocker.row + 0.5f, 0, basicScore);
        return basicScore;
    }

    public int calculateBasicScoreForBoosterAffectLock(int x, int y, int lockType)
    {
        int basicScore = ScoreCalculatorConfig.GetLockScore(lockType);
        addScore(x, y + 0.5f, 0, basicScore);
        return basicScore;
    }

    /// <summary>
    /// Only items flagged for removal score. Templated specials add N times their basicScore each;
    /// the rest are gathered as plain fruit and scored below.
    /// </summary>
    public int calculateBasicScoreForMatchN(Match match, List<Item> allItems, int N)
    {
        int basicScore = 0;
        var basicFruitItems = new List<Item>();
        foreach (var item in allItems)
        {
            ScoreCalculatorConfig.RemoveItemScoreTemplate template = ScoreCalculatorConfig.GetRemoveItemScoreTemplate(item.special);
            if (item.isToBeRemoved())
            {
                if (template != null)
                {
                    int score = (N > 0 ? N : 1) * template.basicScore;
                    basicScore += score;
                }
                else
                {
                    basicFruitItems.Add(item);
                }
            }
        }

        // With N above 1 both branches give N times BasicFruitScore per fruit, e.g. three fruit
        // with N = 2 give 3 × 10 × 2 = 60.
        if (N > 1)
        {
            if (basicFruitItems.Count == allItems.Count)
            {
                basicScore += basicFruitItems.Count * ScoreCalculatorConfig.BasicFruitScore * N;
            }
            else
            {
                foreach (var basicItem in basicFruitItems)
                {
                    basicScore += N * ScoreCalculatorConfig.BasicFruitScore;
                }
            }
        }
        else
        {
            // When every item in allItems is removed plain fruit, the pattern table replaces
            // per-fruit scores: patternId 3 gives 30. An unknown pattern logs an error and adds 0.
            if (basicFruitItems.Count == allItems.Count)
            {
                basicScore += ScoreCalculatorConfig.GetMatchBasicScore(match.patternId);
            }
            else
            {
                foreach (var basicItem in basicFruitItems)
                {
                    basicScore += ScoreCalculatorConfig.BasicFruitScore;
                }
            }
        }

        // The popup sits at the centre of the match's column span plus half a row: west 2, east 4,
        // north 1, south 1 gives (3, 1.5).
        addScore(0.5f * (match.west + match.east), 0.5f * (match.north + match.south + 1), 0, basicScore);
        return basicScore;
    }

    /// <summary>
    /// The pair is looked up in either order; no template scores 0 and queues nothing. Items at (2,
    /// 5) and (3, 5) put the popup at (2.5, 5.5).
    /// </summary>
    public int calculateBasicScoreForMergeItem(Item item1, Item item2)
    {
        ScoreCalculatorConfig.ExchangeItemScoreTemplate template = ScoreCalculatorConfig.GetExchangeItemScoreTemplate(item1.special, item2.special);
        if (template != null)
        {
            int basicScore = template.basicScore;
            addScore(0.5f * (item1.column + item2.column), 0.5f * (item1.row + item2.row) + 0.5f, 0, basicScore);
            return basicScore;
        }

        return 0;
    }

    /// <summary>
    /// The base score is scaled by the destroying source's rate and truncated toward zero: a plain
    /// fruit (10) under rate 3.5 scores 35.
    /// </summary>
    public int calculateBasicScoreForItemInDestructionPlan(int[] sourceType, Item item)
    {
        float rate = ScoreCalculatorConfig.GetScaleRateByDestructionPlan(sourceType);
        ScoreCalculatorConfig.RemoveItemScoreTemplate template = ScoreCalculatorConfig.GetRemoveItemScoreTemplate(item.special);
        int basicScore = (template == null ? ScoreCalculatorConfig.BasicFruitScore : template.basicScore);
        basicScore = (int)(basicScore * rate);
        if (basicScore > 0)
        {
            addScore(item.column, item.row + 0.5f, 0, basicScore);
        }
        return basicScore;
    }

    public int calculateBasicScoreForItemInDestructionPlan(IDestructionPlan destructionPlan, Item item)
    {
        return calculateBasicScoreForItemInDestructionPlan(destructionPlan.getSourceType(), item); 
    }

    /// <summary>
    /// Unlike the item version, the blocker score is queued even when it is 0.
    /// </summary>
    public int calculateBasicScoreForBlockerInDestructionPlan(int[] sourceType, IBlocker blocker)
    {
        float rate = ScoreCalculatorConfig.GetScaleRateByDestructionPlan(sourceType);
        int basicScore = ScoreCalculatorConfig.GetBlockerScore(blocker);
        basicScore = (int)(basicScore * rate);
        addScore(blocker.column, blocker.row + 0.5f, 0, basicScore);
        return basicScore;
    }

    public int calculateBasicScoreForBlockerInDestructionPlan(IDestructionPlan destructionPlan, IBlocker blocker)
    {
        return calculateBasicScoreForBlockerInDestructionPlan(destructionPlan.getSourceType(), blocker);
    }

    /// <summary>
    /// An unknown lock type logs an error and scores 0 whatever the rate.
    /// </summary>
    public int calculateBasicScoreForLockInDestructionPlan(int[] sourceType, int x, int y, int lockType)
    {
        int basicScore = ScoreCalculatorConfig.GetLockScore(lockType);
        float rate = ScoreCalculatorConfig.GetScaleRateByDestructionPlan(sourceType);
        basicScore = (int)(basicScore * rate);
        addScore(x, y + 0.5f, 0, basicScore);
        return basicScore;
    }

    public int calculateBasicScoreForLockInDestructionPlan(IDestructionPlan destructionPlan, int x, int y, int lockType)
    {
        return calculateBasicScoreForLockInDestructionPlan(destructionPlan.getSourceType(), x, y, lockType);
    }

    /// <summary>
    /// The caller supplies the score; it is only queued and returned.
    /// </summary>
    public int calculateScoreForCollectItem(int x, int y, int score)
    {
        addScore(x, y + 0.5f, 0, score);
        return score;
    }
}
