/*
 * Plays moves on real and generated levels and checks the results through board events, score,
 * moves used and grid contents. Each board gets the same Recorder, which turns listener calls into
 * strings so tests can assert the exact order of switches, removals, mixes and edge damage. settle
 * steps frames until the board is stable or fails the test. Some tests write level files with
 * writeLevel or copy level 3 through ownLevels. play and swapByTouch go through the start dialog
 * and touch input the way a player does. Later tests follow a level to its end, covering stars,
 * lives, unlock progress and the queued mission and level_up records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MoveTests : GameTest
{
    /// <summary>
    /// Only these six callbacks add entries; every other listener call falls through to the
    /// adapter, so the lists asserted below hold only these kinds of event.
    /// </summary>
    class Recorder : BoardListenerAdapter
    {
        public List<string> heard = new List<string>();
        public override void switchMade(SwapInfo swap, SwitchState switchState) { heard.Add("switchMade " + switchState); }
        public override void removeItem(Item item, int column, int row) { heard.Add("removeItem " + column + "," + row); }
        public override void specialMixed(int mixType, SwapInfo swap, List<Item> items = null, IntCoord coord = null) { heard.Add("specialMixed " + mixType); }
        public override void boardStabilized(int matchWaves) { heard.Add("boardStabilized"); }
        public override void damageEdge(int key, int damage) { heard.Add("damageEdge " + key + " " + damage); }
        public override void removeEdge(int key) { heard.Add("removeEdge " + key); }
    }

    /// <summary>
    /// One Recorder exists per test instance, and load adds it to every board a test loads. Its
    /// list therefore keeps growing across loads unless it is cleared.
    /// </summary>
    Recorder m_recorder = new Recorder();

    Board load(int level)
    {
        // The host is reset before AppManager is created, so nothing from an earlier test or an
        // earlier load in the same test is still running.
        EngineHost.Reset();
        new GameObject("AppManager").AddComponent<AppManager>();
        Board board = Logic.startLevel(level).getBoard();
        // The listener is added before the first frame, so no event from that frame is missed.
        board.addListener(m_recorder);
        EngineHost.Frame(0.1f);
        Assert.True(Logic.inst.isStateGame());
        return board;
    }

    /// <summary>
    /// A board of three colours with no line; swapping (3,4) and (3,5) lines up (1,4) to (3,4) in colour 3.
    /// </summary>
    static string[] rows(int change = -1, string row = null)
    {
        // Every row repeats 1-2-3 with a shift, so none of the eight unchanged rows and columns
        // holds three alike.
        string[] rows = { "123123123", "231231231", "312312312", "123123123", "233121231", "312312312", "123123123", "231231231", "312312312" };
        // A whole row is replaced; with the default change of -1 the board stays as it is.
        if (change >= 0) rows[change] = row;
        return rows;
    }

    static void settle(Board board)
    {
        // The limit is 300 frames of 0.1 s, which is 30 s of game time. The assert afterwards
        // fails the test instead of waiting forever.
        for (int i = 0; i < 300 && !board.isStable(); i++)
        {
            EngineHost.Frame(0.1f);
        }
        Assert.True(board.isStable());
    }

    [Fact]
    public void ASwapMakingALineOfThreeRemovesItTheColumnFallsTheTopRefillsAndAMoveIsUsed()
    {
        Board board = load(3);
        Item above = board.getGridItem(0, 5);
        Item top = board.getGridItem(0, 0);
        SwitchState? evented = null;
        // The static switchMadeEvent is expected to receive the same state that switchItems
        // returns.
        BoardListener.inst.switchMadeEvent += (swap, state) => evented = state;

        Assert.Equal(SwitchState.SUCCESS, board.switchItems(2, 6, 2, 7));
        Assert.Equal(SwitchState.SUCCESS, evented);
        Assert.Equal(1, gameMode().getMovesUsed());
        EngineHost.Frame(0.1f);
        // After one frame the three removals on row 6 follow the switch, in column order 0, 1, 2.
        Assert.Equal(new[] { "switchMade SUCCESS", "removeItem 0,6", "removeItem 1,6", "removeItem 2,6" }, m_recorder.heard);
        // Three plain pieces at 10 points each make 30.
        Assert.Equal(30, ScoreHolder.inst.getScore());
        // Column 0 has dropped one cell: the piece from (0,5) now sits at (0,6), the old top piece
        // at (0,1), and a new piece fills (0,0), keeping all 81 cells full.
        Assert.Same(above, board.getGridItem(0, 6));
        Assert.Same(top, board.getGridItem(0, 1));
        Assert.NotSame(top, board.getGridItem(0, 0));
        Assert.Equal(81, board.getAllItems().Count);
        settle(board);
        Assert.Equal("boardStabilized", m_recorder.heard.Last());
    }

    [Fact]
    public void TouchesOnTwoNeighbouringCellsSwapThemButNotThroughADialogOverTheBoard()
    {
        Board board = load(3);
        // Taps on a dialog that holds the board (its prefab's clips drawn) pick and swap nothing.
        var clips = Resources.Load<GameObject>("dialog/BuySuperSalePanel").GetComponent<Animation>();
        foreach (string clip in new[] { "enter", "loading_off", "loading_on", "success" }) clips.AddClip(new AnimationClip { length = 0.5f }, clip);
        MonoDialog dialog = DialogManager.inst.showDialog("BuySuperSalePanel");
        // While the dialog is open, neither tap reaches the board, so nothing is heard and no move
        // is used.
        touch(2, 6, Input.mouseButtonDown);
        touch(2, 7, Input.mouseButtonDown);
        Assert.Empty(m_recorder.heard);
        dialog.onClose();
        touch(2, 6, Input.mouseButtonDown);
        touch(2, 7, Input.mouseButtonDown);
        Assert.Equal("switchMade SUCCESS", m_recorder.heard[0]);
        Assert.Equal(1, gameMode().getMovesUsed());
    }

    [Fact]
    public void ASwapWithoutALineFailsAndSwapsBackAndABadSwapIsNotMade()
    {
        Board board = load(3);
        Item a = board.getGridItem(4, 0);
        Item b = board.getGridItem(5, 0);

        // Neighbours that make no line fail and swap back with no move used, but the failure is
        // still reported as a switchMade FAIL event.
        Assert.Equal(SwitchState.FAIL, board.switchItems(4, 0, 5, 0));
        Assert.Same(a, board.getGridItem(4, 0));
        Assert.Same(b, board.getGridItem(5, 0));
        Assert.Equal(0, gameMode().getMovesUsed());
        Assert.Equal(new[] { "switchMade FAIL" }, m_recorder.heard);

        // This swap and the locked one fail without any event; the list at the end shows a single
        // FAIL.
        Assert.Equal(SwitchState.FAIL, board.switchItems(4, 0, 6, 0));
        b.numLocks = 1;
        Assert.Equal(SwitchState.FAIL, board.switchItems(4, 0, 5, 0));
        b.numLocks = 0;
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(2, 6, 2, 7));
        // No frame has run since the successful swap, so this swap fails during the cascade and
        // adds no event.
        Assert.Equal(SwitchState.FAIL, board.switchItems(6, 3, 6, 4));
        Assert.Equal(new[] { "switchMade FAIL", "switchMade SUCCESS" }, m_recorder.heard);
        Assert.Equal(1, gameMode().getMovesUsed());
    }

    [Fact]
    public void ALineOfFourGivesAStripeAtTheSwappedCellAndTwoStripesSwappedRunTheirCombo()
    {
        Board board = load(3);
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(6, 3, 6, 4));
        Item stripe = board.getGridItem(6, 3);
        // The line of four leaves a STRIPER_2 of the line's colour 3 in the swapped cell, which
        // stays in place while the rest of the line clears.
        Assert.Equal(ItemType.STRIPER_2, stripe.special);
        Assert.Equal(3, stripe.color);
        EngineHost.Frame(0.1f);
        // The line of four scores 50.
        Assert.Equal(50, ScoreHolder.inst.getScore());
        Assert.Same(stripe, board.getGridItem(6, 3));
        settle(board);

        // The settled board has a STRIPER_1 at (6,2), next to the first stripe, so swapping the
        // two runs the stripe-and-stripe combo. That combo is reported as specialMixed and adds at
        // least 500.
        Assert.Equal(ItemType.STRIPER_1, board.getGridItem(6, 2).special);
        int before = ScoreHolder.inst.getScore();
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(6, 2, 6, 3));
        Assert.Contains("specialMixed " + ComboType.STRIPE_STRIPE, m_recorder.heard);
        EngineHost.Frame(0.1f);
        Assert.True(ScoreHolder.inst.getScore() >= before + 500);
    }

    [Fact]
    public void CrossingLinesMakeABubbleAndALineOfFiveASwirl()
    {
        Board board = load(3);
        // Recolouring two cells to 2 makes a second line cross the swapped line at (2,6). That
        // gives a colour-2 bubble there and 70 points.
        board.getGridItem(2, 4).color = 2;
        board.getGridItem(2, 5).color = 2;
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(2, 6, 2, 7));
        Assert.Equal(ItemType.BUBBLE_1, board.getGridItem(2, 6).special);
        Assert.Equal(2, board.getGridItem(2, 6).color);
        EngineHost.Frame(0.1f);
        Assert.Equal(70, ScoreHolder.inst.getScore());
        settle(board);

        // Loading again gives a fresh board and score. Making (8,3) colour 3 extends the line to
        // five, which leaves a swirl and scores 90.
        board = load(3);
        board.getGridItem(8, 3).color = 3;
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(6, 3, 6, 4));
        Assert.Equal(ItemType.COLOR_FRUIT_1, board.getGridItem(6, 3).special);
        EngineHost.Frame(0.1f);
        Assert.Equal(90, ScoreHolder.inst.getScore());
    }

    [Fact]
    public void ALockFromTheFileHoldsItsPieceInItsCellAndTakesTheFirstRemovalAndANectarBeneathLosesALife()
    {
        // A random piece under a lock at (2,2).
        writeLevel(90, rows(2, "31%312312"));
        Board board = load(90);
        Item locked = board.getGridItem(2, 2);
        Item above = board.getGridItem(2, 1);
        // Removing the two cells under the lock drops nothing into them from column 2: both the
        // locked piece and the piece above it keep their cells, and the score stays 0.
        board.addForRemoval(2, 3);
        board.addForRemoval(2, 4);
        EngineHost.Frame(0.1f);
        Assert.Same(locked, board.getGridItem(2, 2));
        Assert.Same(above, board.getGridItem(2, 1));
        Assert.Equal(0, ScoreHolder.inst.getScore());

        // The first removal aimed at the locked piece takes only the lock and scores 100. The
        // second one destroys the piece.
        board.addForRemoval(2, 2);
        EngineHost.Frame(0.1f);
        Assert.Same(locked, board.getGridItem(2, 2));
        Assert.False(locked.hasLock());
        Assert.False(locked.isToBeRemoved());
        Assert.Equal(100, ScoreHolder.inst.getScore());
        board.addForRemoval(2, 2);
        EngineHost.Frame(0.1f);
        Assert.True(locked.isDestroyed());

        // On level 1, removing (3,3) takes the nectar under it down to 1 life and scores 1000.
        board = load(1);
        board.addForRemoval(3, 3);
        EngineHost.Frame(0.1f);
        Assert.Equal(1, board.nectarModel.GetNectar(3, 3).lives);
        Assert.Equal(1000, ScoreHolder.inst.getScore());
        Assert.Contains("removeItem 3,3", m_recorder.heard);
    }

    [Fact]
    public void AStripeHitsALoneCookieOnceUnlocksALockedPieceAndPassesAShotGlassBy()
    {
        // Row stripes at (0,3) and (0,4), a locked piece at (2,4), a 2-layer cookie alone at (4,4), a glass at (6,4).
        string[] level = rows(4, "A2%1#1g31");
        // Row 3 also starts with a row stripe. Once the stripe at (0,4) goes off, this one falls
        // into (0,4) for the second pass.
        level[3] = "A23123123";
        // The single order of [17,1] is asserted below through gmShotGlasses.
        writeLevel(90, level, ",\"tileData\":{\"5\":[0,0],\"19\":[2]},\"orders\":[[17,1]]");
        Board board = load(90);
        IBlocker cookie = board.getBlocker(4, 4);
        Item glass = board.getGridItem(6, 4);
        Item locked = board.getGridItem(2, 4);
        board.addForRemoval(0, 4);
        EngineHost.Frame(0.1f);
        EngineHost.Frame(0.1f);
        // One pass of the stripe takes the two-layer cookie down to strength 1. The second pass
        // removes it.
        Assert.Equal(1, cookie.strength());
        Assert.Same(locked, board.getGridItem(2, 4));
        Assert.False(locked.hasLock());
        // Five fruits at 10, the lock at 100 and the cookie at 100, each at the stripe's rate of 1.5.
        Assert.Equal(375, ScoreHolder.inst.getScore());
        // The shot glass in the stripe's path stays in its cell, and its order is still 1.
        Assert.Same(glass, board.getGridItem(6, 4));
        Assert.Equal(1, gameMode().gmShotGlasses.GetRemainingOrders().Single().remain);

        // The second stripe has fallen into (0,4).
        board.addForRemoval(0, 4);
        EngineHost.Frame(0.1f);
        EngineHost.Frame(0.1f);
        Assert.Null(board.getBlocker(4, 4));
        // The second pass adds 240 to the 375, for 615.
        Assert.Equal(615, ScoreHolder.inst.getScore());
    }

    [Fact]
    public void AWallBetweenTwoCellsStopsTheirSwap()
    {
        Board board = load(1);
        Item a = board.getGridItem(0, 2);
        // A wall blocks the swap before anything is reported, unlike a swap without a line, which
        // still sends switchMade FAIL.
        Assert.Equal(SwitchState.FAIL, board.switchItems(0, 2, 1, 2));
        Assert.Same(a, board.getGridItem(0, 2));
        Assert.Empty(m_recorder.heard);
    }

    [Fact]
    public void ATurnDoesNotEndWhileAClientHoldsTheBoard()
    {
        Board board = load(3);
        Holder holder = new Holder();
        // While hold is true, 20 frames (2 s) pass without boardStabilized and the board stays
        // unstable. Releasing it lets the turn end.
        holder.hold = true;
        board.addListener(holder);
        board.switchItems(2, 6, 2, 7);
        for (int i = 0; i < 20; i++) EngineHost.Frame(0.1f);
        Assert.DoesNotContain("boardStabilized", m_recorder.heard);
        Assert.False(board.isStable());
        holder.hold = false;
        settle(board);
        Assert.Equal("boardStabilized", m_recorder.heard.Last());
    }

    [Fact]
    public void ALevelPlayedToItsEndIsWonOrFailedWithItsStarsAndMissionRecords()
    {
        Board board = load(3);
        board.switchItems(2, 6, 2, 7);
        settle(board);
        // Level 3 allows 2 moves, so the game is still running after the first.
        Assert.Equal(GameState.STATE_GAME, Logic.inst.state);
        board.switchItems(6, 3, 6, 4);
        settle(board);
        GameModeMix mode = gameMode();
        Assert.Equal(GameState.STATE_GAME_OVER, Logic.inst.state);
        Assert.True(mode.isWon());
        Assert.Equal(mode.conf.CalcNumStarsForScore(ScoreHolder.inst.getScore()), Logic.inst.stars);
        // 30 + 50 = 80 points, and CalcNumStarsForScore gives 2 stars for that.
        Assert.Equal(2, Logic.inst.stars);
        // Once the game is over, any further swap fails.
        Assert.Equal(SwitchState.FAIL, board.switchItems(4, 0, 4, 1));

        board = load(4);
        board.switchItems(2, 6, 2, 7);
        settle(board);
        Assert.Equal(GameState.STATE_GAME_OVER, Logic.inst.state);
        Assert.False(gameMode().isWon());
        Assert.Equal(0, Logic.inst.stars);

        List<BIEventData> records = queued("mission");
        // Four mission records in order: level 3 start (0), its win (10), level 4 start (0) and
        // its loss (-10). The start record carries no moves_used.
        Assert.Equal(new object[] { 0L, 10L, 0L, -10L }, records.Select(r => r.getProperty("properties/mission_status")));
        Assert.Equal("3", records[1].getProperty("properties/mission_id"));
        Assert.Equal("3", records[1].getProperty("properties/mission_unique_key"));
        Assert.Equal("0", records[1].getProperty("properties/moves_remaining"));
        Assert.Equal("2", records[1].getProperty("properties/star"));
        Assert.Null(records[0].getProperty("properties/moves_used"));
        Assert.Equal("1", records[3].getProperty("properties/moves_used"));
        Assert.Equal("0", records[3].getProperty("properties/star"));
    }

    /// <summary>
    /// The game's Resources in a temp folder with levels of the test's own: each holds the data of level 3
    /// (a line at 2,6-2,7 and one at 6,3-6,4, 30 then 50 points for stars at 20 and 60) with the moves given.
    /// </summary>
    void ownLevels(params (int level, int moves)[] levels)
    {
        // ownResources gives the test its own copy of Resources. Each copy's moves are set by
        // replacing the exact text "moves":2; if that text is absent, the copy keeps level 3's
        // moves.
        string root = ownResources();
        string level3 = File.ReadAllText(Path.Combine(root, "levels", "level3.txt"));
        foreach (var (level, moves) in levels)
            File.WriteAllText(Path.Combine(root, "levels", "level" + level + ".txt"), level3.Replace("\"moves\":2", "\"moves\":" + moves));
    }

    /// <summary>The player opens a level from the map and waits for play to begin.</summary>
    static Board play(int level)
    {
        // One frame after the start dialog is enough for play to begin. The board returned is
        // whatever Logic holds afterwards, which is null when nothing opened.
        DialogManager.inst.showDlgStart(level, 0, false, false);
        EngineHost.Frame(0.1f);
        return Logic.inst.getBoard();
    }

    /// <summary>The player touches a cell, then its neighbour, and the board settles.</summary>
    static void swapByTouch(int c0, int r0, int c1, int r1)
    {
        touch(c0, r0, Input.mouseButtonDown);
        touch(c1, r1, Input.mouseButtonDown);
        settle(Logic.inst.getBoard());
    }

    [Fact]
    public void ASecondLevelTakesAwayTheFirstAndEndsTheMapsFirstVisit()
    {
        new GameObject("AppManager").AddComponent<AppManager>();
        EngineHost.Frame(0.1f);
        Assert.True(MapScene.isFirstEnterMap);
        Board first = play(1);
        Logic firstLogic = Logic.inst;
        Assert.False(MapScene.isFirstEnterMap);
        // A level with no file opens nothing and stands in the way of no later level.
        Assert.Null(play(999));

        Board board = play(3);
        // Unity's == treats a destroyed object as null, so the first Logic must be gone after the
        // second level opens.
        Assert.True(firstLogic == null);
        Assert.Same(board, Board.inst);
        Assert.Same(Logic.inst.gameObject, GameObject.Find("Logic"));
        // Every view from the first board is destroyed. Exactly 81 active item views remain, those
        // of the new 9x9 board.
        Assert.All(first.getAllItems(), item => Assert.True(item.view.gameObject == null));
        Assert.Equal(81, PrefabMgr.inst.itemParent.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        // The camera, the booster button and the map and dialog singletons each exist once after
        // the second level opens.
        Assert.Same(PrefabMgr.inst.tk2dCamera.gameObject, GameObject.Find("tk2dCamera"));
        Assert.Single(GOUtils.UI_ROOT.GetComponentsInChildren<Transform>(), t => t.name == "BoosterArrowButton");
        Assert.True(DynamicMap.inst != null && DialogManager.inst != null);
        swapByTouch(2, 6, 2, 7);
        Assert.Equal(1, gameMode().getMovesUsed());
    }

    [Fact]
    public void Level10OpensWithItsVideoTutorialAndLevel12WithNone()
    {
        ownLevels((10, 2), (12, 2));
        new GameObject("AppManager").AddComponent<AppManager>();
        play(12);
        // Level 12 shows no tutorial, so the current name is empty and no popup exists. Level 10
        // shows "fish" with a video inside the popup.
        Assert.Equal("", TutorialHandler.instance.getCurrentTutorial());
        Assert.Null(GameObject.Find("TutorialPop(Clone)"));

        play(10);
        Assert.Equal("fish", TutorialHandler.instance.getCurrentTutorial());
        Assert.NotNull(GameObject.Find("TutorialPop(Clone)").transform.Find("dialog_video"));
    }

    [Fact]
    public void AWonLevelKeepsItsBestStarsAndTheWonTopLevelOpensTheNextAndItsZone()
    {
        ownLevels((1, 1), (2, 2));
        // Saved progress: levels up to 2 unlocked and a best of 3 stars on level 1.
        PlayerPrefs.SetInt("PlayerData_TopUnlockLevel", 2);
        PlayerPrefs.SetInt("PlayerData_LevelStar_1", 3);
        new GameObject("AppManager").AddComponent<AppManager>();
        play(1);
        swapByTouch(2, 6, 2, 7);
        // Level 1 here allows 1 move, so the game ends on 30 points with 1 star. The saved best of
        // 3 is kept, and replaying a level below the top unlocks nothing.
        Assert.Equal(1, Logic.inst.stars);
        Assert.Equal(3, PlayerData.getLevelStarNum(1));
        Assert.Equal(2, PlayerData.TopUnlockLevel);
        Assert.Empty(queued("level_up"));

        play(2);
        swapByTouch(2, 6, 2, 7);
        swapByTouch(6, 3, 6, 4);
        Assert.True(gameMode().isWon());
        Assert.Equal(2, PlayerData.getLevelStarNum(2));
        // Winning level 2, the top unlocked level, raises the top to 3 and queues one level_up
        // record from 2 to 3.
        Assert.Equal(3, PlayerData.TopUnlockLevel);
        BIEventData levelUp = Assert.Single(queued("level_up"));
        Assert.Equal(2L, levelUp.getProperty("properties/from_level"));
        Assert.Equal(3L, levelUp.getProperty("properties/level"));
        EngineHost.Frame(0.02f);
        // One frame later, zone lock 1 plays its unlockable state. Sending OnClick to its button
        // completes zone 1 and opens the unlock dialog.
        Assert.True(GameObject.Find("ZoneLock_1").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("tech_test_zoneunlockable"));
        field<tk2dButton>(GameObject.Find("ZoneLock_1").GetComponent<ZoneLock>(), "m_button").SendMessage("OnClick");
        Assert.True(PlayerData.TheZoneDataModule.getZoneData(1).isCompleted());
        Assert.NotNull(GameObject.Find("DialogUnlockZone"));
    }

    [Fact]
    public void ALostLevelTakesALifeNoneWhileUnlimitedLivesLastAndOneOnceTheyEnd()
    {
        new GameObject("AppManager").AddComponent<AppManager>();
        play(4);
        swapByTouch(2, 6, 2, 7);
        Assert.False(gameMode().isWon());
        // The loss leaves 4 lives. The range allows for one second passing before the refill time
        // is read.
        Assert.Equal(4, LivesDataUtil.getLives());
        Assert.InRange(LivesDataUtil.getTimeToBeFull(), 1799, 1800);

        UnlimitedLivesUtil.startUnlimitedLives(2f);
        play(4);
        swapByTouch(2, 6, 2, 7);
        // While unlimited lives last, the loss leaves the count at 4.
        Assert.Equal(4, LivesDataUtil.getLives());

        // With the end time one second in the past, the next play finds unlimited lives over, and
        // the loss costs a life.
        UnlimitedLivesUtil.unlimitedLivesEndTime = Utils.getCurrentUtcSec() - 1;
        play(4);
        swapByTouch(2, 6, 2, 7);
        Assert.False(UnlimitedLivesUtil.unlimitedLivesState);
        Assert.Equal(3, LivesDataUtil.getLives());
        // Two lives are missing, so the refill time doubles from 1800 to 3600.
        Assert.InRange(LivesDataUtil.getTimeToBeFull(), 3599, 3600);
    }

    [Fact]
    public void ASwapCountsOnlyThroughALineOfItsOwnCellsAndRandomColoursStartWithNoLine()
    {
        // Row 8 holds a line the level file gives; the swap in row 0 makes none of its own.
        writeLevel(90, rows(8, "111312312"));
        Board board = load(90);
        Assert.Equal(SwitchState.FAIL, board.switchItems(4, 0, 5, 0));
        Assert.Equal(0, gameMode().getMovesUsed());
        // The line given in the file is left in place at load instead of being cleared.
        Assert.Equal(1, board.getGridItem(0, 8).color);

        // Given pairs with random cells beside them, between them and above them, in four colours.
        writeLevel(91, new[] { "011022011", "100000002", "100000002", "000000000", "022033022", "000000000", "303000000", "000000000", "000000000" }, fourColours(7, 10));
        board = load(91);
        Func<int, int, int> color = (c, r) => board.getGridItem(c, r).color;
        // Every cell is checked against the two cells to its left and the two above, which covers
        // every run of three in rows and columns.
        Action noLine = () =>
        {
            for (int r = 0; r < 9; r++)
            {
                for (int c = 0; c < 9; c++)
                {
                    Assert.False(c >= 2 && color(c, r) == color(c - 1, r) && color(c, r) == color(c - 2, r), "row line at " + c + "," + r);
                    Assert.False(r >= 2 && color(c, r) == color(c, r - 1) && color(c, r) == color(c, r - 2), "column line at " + c + "," + r);
                }
            }
        };
        noLine();
        Assert.Equal(4, board.getAllItems().Select(i => i.color).Distinct().Count());
        // Given digits keep their colours while the zeros around them are filled with random
        // colours.
        Assert.Equal(new[] { 1, 1, 2, 2, 3, 3 }, new[] { color(1, 0), color(0, 1), color(8, 1), color(1, 4), color(4, 4), color(2, 6) });

        // All-random boards of three colours and of four.
        string[] random = Enumerable.Repeat("000000000", 9).ToArray();
        // Eight boards in all: three colours with the default seed and two set seeds, then five
        // four-colour seeds.
        foreach (string more in new[] { "", ",\"seed\":1234", ",\"seed\":99991" }.Concat(new[] { 98, 545, 699, 2065, 2777 }.Select(seed => fourColours(seed, 10))))
        {
            writeLevel(92, random, more);
            board = load(92);
            noLine();
        }
    }

    [Fact]
    public void EachPieceClearedBesideAWallTakesOneOfItsLivesAndTheLastGoes()
    {
        // A wall of two lives under (1,4), one of one life right of (3,4).
        writeLevel(90, rows(), ",\"walls\":[[2,9,2],[7,8,1]]");
        Board board = load(90);
        // Edge keys are built with EdgeModel.WIDTH, the same way the listener reports them, so the
        // strings can be compared.
        int below = Utils.EncodeCoord(2, 9, EdgeModel.WIDTH);
        int right = Utils.EncodeCoord(7, 8, EdgeModel.WIDTH);
        Animator view = BoardViews.inst.getEdgeView(below).edgeObj.GetComponent<Animator>();
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(3, 4, 3, 5));
        EngineHost.Frame(0.1f);
        // The two-life wall is damaged once. The one-life wall is damaged, then removed.
        Assert.Equal(new[] { "damageEdge " + below + " 1", "damageEdge " + right + " 1", "removeEdge " + right },
            m_recorder.heard.Where(h => h.Contains("Edge")));
        Assert.Equal(1, board.edgeModel.GetEdgeNode(below).lives);
        Assert.False(board.edgeModel.HasEdge(7, 8));
        // The wall's view shows the lives left and gets a Damage trigger.
        Assert.Equal(1, view.GetInteger("CurrLives"));
        Assert.Contains(Animator.StringToHash("Damage"), view.triggers);
    }

    [Fact]
    public void ABubbleAndABubblePairBlastAgainWhereTheirCompanionLandsAndTheCompanionCountsForNoOrder()
    {
        // A bubble at (4,3) set off: its 3x3, then its companion drops into the gap and blasts the 3x3 around (4,4).
        writeLevel(90, rows(3, "1231b3123"), ",\"orders\":[[8,2]]");
        Board board = load(90);
        board.addForRemoval(4, 3);
        EngineHost.Frame(0.1f);
        EngineHost.Frame(0.1f);
        TempBubble companion = board.getAllItems().OfType<TempBubble>().Single();
        Assert.Equal(new[] { 4, 4 }, new[] { companion.column, companion.row });
        // The first blast removes the 3x3 around (4,3), which is nine pieces on rows 2 to 4, so
        // (4,5) is still untouched.
        Assert.Equal(9, m_recorder.heard.Count(h => h.StartsWith("removeItem")));
        Assert.DoesNotContain("removeItem 4,5", m_recorder.heard);
        // Within 4 s the companion blasts the 3x3 around (4,4), bringing the removals to 18 and
        // reaching (4,5).
        EngineHost.Run(4f, 0.1f);
        Assert.True(companion.isDestroyed());
        Assert.Equal(18, m_recorder.heard.Count(h => h.StartsWith("removeItem")));
        Assert.Contains("removeItem 4,5", m_recorder.heard);
        // The order of [8,2] has gone down by only one, so the companion's blast counts for
        // nothing.
        Assert.Equal(1, gameMode().gmOrder.GetRemainingOrders().Single().remain);

        // Two bubbles swapped: the 5x5 around (5,4), then again from its companion, fallen to (5,6).
        writeLevel(91, rows(4, "2331ba231"));
        board = load(91);
        // The recorder is cleared because it is shared with the board loaded before.
        m_recorder.heard.Clear();
        board.switchItems(4, 4, 5, 4);
        EngineHost.Frame(0.1f);
        EngineHost.Frame(0.1f);
        companion = board.getAllItems().OfType<TempBubble>().Single();
        Assert.Equal(new[] { 5, 6 }, new[] { companion.column, companion.row });
        // The 5x5 around (5,4) covers rows 2 to 6, so (3,8) is out of reach until the companion's
        // 5x5 around (5,6) covers rows 4 to 8.
        Assert.DoesNotContain("removeItem 3,8", m_recorder.heard);
        EngineHost.Run(3.1f, 0.1f);
        Assert.True(companion.isDestroyed());
        Assert.Contains("removeItem 3,8", m_recorder.heard);

        // A bubble made at (4,4) and swapped into a line at (5,4): its companion comes down column 5.
        writeLevel(92, rows(4, "2331b1221"));
        board = load(92);
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(4, 4, 5, 4));
        EngineHost.Frame(0.1f);
        companion = board.getAllItems().OfType<TempBubble>().Single();
        Assert.Equal(5, companion.column);
        EngineHost.Run(4f, 0.1f);
        Assert.True(companion.isDestroyed());
    }

    [Fact]
    public void TwoBubblesSwappedLeaveNoViewBehindAndTwoSwirlsFireABoltFromEach()
    {
        writeLevel(90, rows(4, "2331ba231"));
        Board board = load(90);
        Item second = board.getGridItem(5, 4);
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(4, 4, 5, 4));
        // The second bubble's view is hidden at once. After settling, the number of active views
        // equals the number of items, so no view is left behind.
        Assert.False(second.view.gameObject.activeSelf);
        settle(board);
        Assert.Equal(board.getAllItems().Count, PrefabMgr.inst.itemParent.Cast<Transform>().Count(t => t.gameObject.activeSelf));

        writeLevel(91, rows(4, "2331**231"));
        board = load(91);
        Vector3[] from = { board.getGridItem(4, 4).view.gameObject.transform.position, board.getGridItem(5, 4).view.gameObject.transform.position };
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(4, 4, 5, 4));
        DoubleSwirlBolt first = UnityEngine.Object.FindObjectOfType<DoubleSwirlBolt>();
        // FindObjectOfType returns only active objects, so hiding the first bolt lets the second
        // search find the other one.
        first.gameObject.SetActive(false);
        DoubleSwirlBolt other = UnityEngine.Object.FindObjectOfType<DoubleSwirlBolt>();
        // Each bolt starts one unit toward the camera (Vector3.back) from the view of one of the
        // two swirls.
        Assert.Equal(from.Select(p => p + Vector3.back), new[] { first.transform.position, other.transform.position });
    }

    [Fact]
    public void ASwirlWithAStripeOrABubbleTurnsEachPieceOfItsColourIntoThatKindWhichGoesOff()
    {
        // 'A' gives STRIPER_1 and 'a' gives BUBBLE_1, and each kind is swapped into the swirl at
        // (4,4).
        foreach (char kind in new[] { 'A', 'a' })
        {
            writeLevel(90, rows(4, "2331*" + kind + "231"));
            Board board = load(90);
            List<Item> ones = board.getAllItems().Where(i => i.color == 1).ToList();
            Item two = board.getGridItem(1, 0);
            Assert.Equal(SwitchState.SUCCESS, board.switchItems(4, 4, 5, 4));
            EngineHost.Frame(0.1f);
            int special = kind == 'A' ? ItemType.STRIPER_1 : ItemType.BUBBLE_1;
            Assert.All(ones, i => Assert.True(i.isDestroyed()));
            // After one frame every colour-1 piece is destroyed, and its cell holds a colour-1
            // special of the chosen kind that is marked for removal.
            Assert.Equal(ones.Count, board.getAllItems().Count(i => i.special == special && i.color == 1 && i.isToBeRemoved()));
            EngineHost.Frame(0.1f);
            EngineHost.Frame(0.1f);
            // The colour-2 piece at (1,0) is caught when those specials go off two frames later.
            Assert.True(two.isDestroyed());
        }
    }
}
