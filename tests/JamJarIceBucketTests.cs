using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class JamJarIceBucketTests : GameTest
{
    static Board load(int level)
    {
        EngineHost.Reset();
        // Cascades place their specials with the engine's random numbers: the same each run.
        UnityEngine.Random.InitState(8);
        new GameObject("AppManager").AddComponent<AppManager>();
        Board board = Logic.startLevel(level).getBoard();
        EngineHost.Frame(0.1f);
        Assert.True(Logic.inst.isStateGame());
        return board;
    }

    static void settle(Board board)
    {
        for (int i = 0; i < 200 && !board.isStable(); i++) EngineHost.Frame(0.05f);
        Assert.True(board.isStable());
    }

    static Animator animator(ItemView view)
    {
        return view.gameObject.GetComponent<Animator>();
    }

    static JamJarWater water(ItemView view)
    {
        return view.gameObject.GetComponent<JamJarWater>();
    }

    static List<string> played(Animation animation)
    {
        return (List<string>)typeof(Animation).GetField("played", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(animation);
    }

    [Fact]
    public void EachPaidSwapMovesTheJarsOneRowDownTheBottomJarIsCollectedAndWallsStopJars()
    {
        // Level 81: jars at (1,2), (4,7) and (7,3), walls under (1,2) and (7,3); swapping (5,1) and (6,1) lines up column 6.
        Board board = load(81);
        ItemJamJar walledLeft = (ItemJamJar)board.getGridItem(1, 2);
        ItemJamJar jar = (ItemJamJar)board.getGridItem(4, 7);
        ItemJamJar walledRight = (ItemJamJar)board.getGridItem(7, 3);
        Item below = board.getGridItem(4, 8);

        Assert.Equal(SwitchState.SUCCESS, board.switchItems(5, 1, 6, 1));
        for (int i = 0; i < 20 && !Logic.inst.jamjarMoving; i++) EngineHost.Frame(0.05f);
        Assert.True(board.isHeldUnstable());
        Assert.Contains(Animator.StringToHash("Swap"), animator(jar.view).triggers);
        Assert.DoesNotContain(Animator.StringToHash("Swap"), animator(walledLeft.view).triggers);
        // While the jar is in the air the grid keeps it where it was.
        EngineHost.Frame(0.35f);
        Assert.True(jar.isBusy());
        Assert.Same(jar, board.getGridItem(4, 7));
        Assert.False(board.isStable());
        settle(board);
        Assert.False(Logic.inst.jamjarMoving);
        Assert.Same(jar, board.getGridItem(4, 8));
        Assert.Same(below, board.getGridItem(4, 7));
        Assert.Equal(LayoutHelper.GetItemLocalPositionFrom(4, 8), jar.view.gameObject.transform.localPosition);
        Assert.Same(walledLeft, board.getGridItem(1, 2));
        Assert.Same(walledRight, board.getGridItem(7, 3));

        // The next paid swap collects the jar on the bottom row; no jar moves, and the move is over.
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(3, 2, 2, 2));
        settle(board);
        Assert.True(jar.isDestroyed());
        Assert.DoesNotContain(jar, board.getAllItems());
        Assert.True(animator(jar.view).GetBool(Animator.StringToHash("IsStolen")));
        Assert.Same(walledLeft, board.getGridItem(1, 2));
        Assert.Same(walledRight, board.getGridItem(7, 3));
        Assert.False(Logic.inst.jamjarMoving);
        Assert.False(Logic.inst.waitForJamjar);
    }

    [Fact]
    public void AMatchBesideAJarOfItsColourFillsItToThreeAndAFailedSwapOnlyShakesIt()
    {
        // Level 81: swapping (3,2) and (2,2) lines up colour 1 in column 2, beside the colour-1 jar at (1,2).
        Board board = load(81);
        ItemJamJar jar = (ItemJamJar)board.getGridItem(1, 2);
        List<Item> fruits = new[] { board.getGridItem(2, 1), board.getGridItem(3, 2), board.getGridItem(2, 3) }.ToList();

        Assert.Equal(SwitchState.SUCCESS, board.switchItems(3, 2, 2, 2));
        Assert.All(fruits, fruit => Assert.Same(jar, fruit.targetJamJar));
        Assert.All(fruits, fruit => Assert.True(fruit.isBusy()));
        Assert.Equal(0, jar.currFullness);
        settle(board);
        Assert.Equal(3, jar.currFullness);
        Assert.True(jar.IsFull());
        Assert.True(jar.IsJamJarAndIsFull());
        Assert.All(fruits, fruit => Assert.True(fruit.isDestroyed()));
        Assert.Contains("Liquid@Match02", played(getWaterAnimation(jar.view)));

        // A swap with no line swaps back: the jar's liquid shakes, no jar moves.
        int row = jar.row;
        Item left = board.getGridItem(0, row);
        Assert.Equal(SwitchState.FAIL, board.switchItems(0, row, 1, row));
        EngineHost.Frame(0.05f);
        Assert.Contains("Liquid@Shake02", played(getWaterAnimation(jar.view)));
        Assert.False(Logic.inst.jamjarMoving);
        Assert.True(board.isStable());
        Assert.Same(jar, board.getGridItem(1, row));
        Assert.Same(left, board.getGridItem(0, row));
    }

    [Fact]
    public void AJarAboveALineFillsAndSurvivesWhileALineBelowFallsAway()
    {
        // Swapping (2,4) and (2,5) lines up colour 1 under the colour-1 jar at (2,1) and colour 2 on row 5.
        writeLevel(90, new[] { "123412341", "34j234123", "121412341", "341234123", "122412341", "341224123", "123412341", "341234123", "123412341" }, fourColours(90, 20));
        Board board = load(90);
        ItemJamJar jar = (ItemJamJar)board.getGridItem(2, 1);
        List<Item> fruits = new[] { board.getGridItem(2, 2), board.getGridItem(2, 3), board.getGridItem(2, 5) }.ToList();

        Assert.Equal(SwitchState.SUCCESS, board.switchItems(2, 4, 2, 5));
        EngineHost.Frame(0.05f);
        // The pieces flying into the jar hold their cells: the jar does not fall into one.
        Assert.Same(jar, board.getGridItem(2, 1));
        settle(board);
        Assert.False(jar.isDestroyed());
        Assert.Contains(jar, board.getAllItems());
        Assert.Equal(3, jar.currFullness);
        Assert.All(fruits, fruit => Assert.True(fruit.isDestroyed()));
        Assert.DoesNotContain(board.getAllItems(), item => item.isToBeRemoved());
    }

    [Fact]
    public void OnlyAFullJarTakenAtTheBottomCountsForItsOrderAndItsIconLandsOnTheOrderIcon()
    {
        // Jars of colour 1 at (2,8) and colour 2 at (6,8); swapping (3,7) and (2,7) lines up colour 1 above the first.
        writeLevel(91, new[] { "123412341", "341234123", "123412341", "341234123", "123412341", "341234123", "121412341", "343134123", "12j412k41" },
            fourColours(91, 20) + ",\"orders\":[[23,1],[24,1]]");
        Board board = load(91);
        ItemJamJar full = (ItemJamJar)board.getGridItem(2, 8);
        ItemJamJar empty = (ItemJamJar)board.getGridItem(6, 8);
        List<ConditionItem> icons = GOUtils.UI_ROOT.GetComponentsInChildren<ConditionItem>().OrderBy(c => c.TypeId).ToList();
        Assert.Equal(new[] { 23, 24 }, icons.Select(c => c.TypeId));
        Assert.All(icons, c => Assert.Equal(1, c.count));

        Assert.Equal(SwitchState.SUCCESS, board.switchItems(3, 7, 2, 7));
        for (int i = 0; i < 40 && !full.isDestroyed(); i++) EngineHost.Frame(0.05f);
        Assert.True(full.isDestroyed());
        Assert.True(empty.isDestroyed());
        EngineHost.Frame(0.05f);
        Assert.Contains(board.getGameView().popups, p => p.score == ScoreCalculatorConfig.JamJarScore && p.x == 2 && p.y == 8.5);
        GameModeMix mode = gameMode();
        Assert.Equal(new[] { 0, 1 }, mode.gmOrder.GetRemainingOrders().Select(o => o.remain));
        CollectionIconJamJar icon = GOUtils.UI_ROOT.GetComponentsInChildren<CollectionIconJamJar>().Single();
        Assert.Equal("collectIcon_23", field<UISprite>(icon, "m_sprite").spriteName);
        Assert.Equal(1, icons[0].count);
        EngineHost.Run(1f, 0.05f);
        Assert.Equal(icons[0].transform.position, icon.transform.position);
        Assert.Equal(new[] { 0, 1 }, icons.Select(c => c.count));
        Assert.False(icon.gameObject.activeSelf);
    }

    [Fact]
    public void AJarCollectedAtTheBottomLeavesAFullBoardWhoseNewLineMatchesInTheSameMove()
    {
        // Swapping (2,0) and (2,1) lines up colour 1 on the top row; the jar at (4,8) is collected and the
        // colour-1 piece above it falls between two others of colour 1.
        writeLevel(92, new[] { "113412341", "341234123", "123412341", "341234123", "123412341", "341234123", "123412341", "341214123", "4131j1341" },
            fourColours(92, 20));
        Board board = load(92);
        ItemJamJar jar = (ItemJamJar)board.getGridItem(4, 8);
        Item above = board.getGridItem(4, 7);
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(2, 0, 2, 1));
        settle(board);
        Assert.True(jar.isDestroyed());
        Assert.True(above.isDestroyed());
        Assert.Equal(81, board.getAllItems().Count);
    }

    [Fact]
    public void AShotGlassBroughtDownOntoACollectorLeavesTheBoardAndCountsForItsOrder()
    {
        // Glasses at (2,7) and (6,6) over collectors at (2,8) and (6,8); swapping (3,7) and (4,7) lines up the
        // row stripe at (4,8), which clears the bottom row.
        writeLevel(91, new[] { "123412341", "341234123", "123412341", "341234123", "123412341", "341234123", "123412g41", "34g134113", "12@4A2@41" },
            fourColours(91, 20) + ",\"orders\":[[17,2]]");
        Board board = load(91);
        Item first = board.getGridItem(2, 7);
        Item second = board.getGridItem(6, 6);
        GameModeMix mode = gameMode();

        Assert.Equal(SwitchState.SUCCESS, board.switchItems(3, 7, 4, 7));
        settle(board);
        Assert.True(first.isDestroyed());
        Assert.False(first.view.gameObject.activeSelf);
        Assert.Contains(board.getGameView().popups, p => p.score == ScoreCalculatorConfig.ShotGlasseScore && p.x == 2 && p.y == 8.5);
        Assert.Same(second, board.getGridItem(6, 7));
        Assert.Equal(1, mode.gmShotGlasses.GetRemainingOrders().Single().remain);
        Assert.False(mode.isWon());

        // (8,7) into (8,8) lines up (6,8) to (8,8); the glass falls onto its collector and the last order is in.
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(8, 7, 8, 8));
        settle(board);
        Assert.True(second.isDestroyed());
        Assert.Equal(0, mode.gmShotGlasses.GetRemainingOrders().Single().remain);
        Assert.True(mode.isWon());
    }

    static Animation getWaterAnimation(ItemView view)
    {
        return (Animation)typeof(JamJarWater).GetField("m_waterAnimation", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(water(view));
    }

    [Fact]
    public void AFullyChargedIceBucketLightsItsFuseThenTurnsItsTargetsIntoPopsiclesByPriority()
    {
        // Level 82: a colour-2 bucket at (4,8) under a colour-2 bubble; swapping (5,6) and (5,7) lines the bubble up.
        Board board = load(82);
        IceBucket bucket = (IceBucket)board.getBlocker(4, 8);
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(5, 6, 5, 7));
        for (int i = 0; i < 20 && bucket.bucketView.GetMissileTargets().Count == 0; i++) EngineHost.Frame(0.05f);

        Assert.True(bucket.isFullCharged);
        Assert.True(board.isHeldUnstable());
        Animator bucketAnimator = bucket.bucketView.blockerObj.GetComponent<AnimController>().animator;
        Assert.Contains(Animator.StringToHash("lightFuse"), bucketAnimator.triggers);
        Assert.Equal(3, bucketAnimator.GetInteger("stage"));
        List<Item> targets = bucket.bucketView.GetMissileTargets().Select(key =>
        {
            int c, r;
            Utils.DecodeCoord(key, out c, out r, 9);
            return board.getGridItem(c, r);
        }).ToList();
        // 25 pieces per colour-2 bucket: the 22 plain ones, then the stripe, then the bubbles (the companion of
        // the one that went off, at (4,7), and the one at (6,8)); the swirl, the butterfly and the popsicles
        // stay, the colour-2 popsicle (2,8) above all.
        Assert.Equal(25, targets.Distinct().Count());
        Assert.Equal(22, targets.Count(t => t.special == ItemType.NOT_SPECIAL));
        Assert.Equal(new[] { ItemType.COLOR_FRUIT_1, ItemType.BUTTERFLY, ItemType.POPSICLE_LIFE, ItemType.POPSICLE_LIFE },
            board.getAllItems().Except(targets).Select(i => i.special).OrderBy(s => s));
        Assert.DoesNotContain(board.getGridItem(2, 8), targets);

        EngineHost.Frame(1.0f);
        Assert.Same(targets[0], board.getGridItem(targets[0].column, targets[0].row));
        EngineHost.Frame(0.6f);
        Assert.All(targets, t => Assert.True(t.isDestroyed()));
        Assert.All(targets, t =>
        {
            Item popsicle = board.getGridItem(t.column, t.row);
            Assert.True(ItemType.isPopsicle(popsicle.special));
            Assert.Equal(2, popsicle.color);
        });
        Assert.Equal(0, bucket.currStage);
        Assert.Empty(bucket.bucketView.GetMissileTargets());
        EngineHost.Frame(0.05f);
        Assert.False(board.isHeldUnstable());
    }

    [Fact]
    public void EachBatchOfBucketsPicksItsTargetsAndABucketFilledWhileAFuseBurnsFiresNext()
    {
        // The cookie cells become buckets at (4,8) and (5,8); swapping (5,6) and (5,7) sets off the bubble at (4,7),
        // whose blast fills the first bucket and charges the second twice; its companion fills the second later.
        writeLevel(94, new[] { "123412341", "341234123", "123412341", "341234123", "123412341", "341234123", "123413341", "3412c4323", "1234##241" },
            fourColours(25, 20) + ",\"tileData\":{\"5\":[0,0],\"28\":[2]},\"iceBucketAmmo\":{\"2\":25}");
        string path = Path.Combine(Resources.root, "levels", "level94.txt");
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"524288\"", "\"268435456\""));
        Board board = load(94);
        IceBucket first = (IceBucket)board.getBlocker(4, 8);
        IceBucket second = (IceBucket)board.getBlocker(5, 8);
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(5, 6, 5, 7));
        EngineHost.Run(0.04f, 0.02f);
        // The pick shuffles some seventy pieces with the level's seed and takes 25 of them.
        Assert.Equal(25, first.bucketView.GetMissileTargets().Count);
        Assert.Equal(2, second.currStage);
        EngineHost.Run(0.6f, 0.02f);
        Assert.True(second.isFullCharged);
        Assert.Empty(second.bucketView.GetMissileTargets());

        // Once the first batch is swapped, the second bucket fires a batch of its own.
        for (int i = 0; i < 100 && second.bucketView.GetMissileTargets().Count == 0; i++) EngineHost.Frame(0.02f);
        Assert.Equal(0, first.currStage);
        Assert.Equal(25, second.bucketView.GetMissileTargets().Count);
    }
}
