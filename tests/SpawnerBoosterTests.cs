/*
 * Drives whole levels through the engine host to check how ingredient and jam stocks refill
 * through their spawners, how the arrow booster locks the board, clears a row and hands the board
 * back, and how repeated losses bring up a booster promotion. Each test rebuilds the engine with
 * open or start, plays swaps or booster input, and steps frames until the board is stable. It then
 * asserts on items, score, balances and queued analytics records. Balances and the promotion's
 * failure count carry over between levels started within one test, so the order of starts matters.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SpawnerBoosterTests : GameTest
{
    /// <summary>
    /// Clears the failure times held by the PushItemManager singleton before the base teardown, so
    /// that losses recorded in one test do not count toward a promotion in the next.
    /// </summary>
    public override void Dispose()
    {
        PushItemManager.getSingleton().clearFailedTime();
        base.Dispose();
    }

    /// <summary>A fresh start opens the level and runs its first frame.</summary>
    static Board open(int level)
    {
        // The reset comes first, so the new AppManager and the level start in an empty scene. A
        // promotion dialog can still hold play after this frame, which is why open does not check
        // the state itself.
        EngineHost.Reset();
        new GameObject("AppManager").AddComponent<AppManager>();
        Board board = Logic.startLevel(level).getBoard();
        EngineHost.Frame(0.1f);
        return board;
    }

    /// <summary>
    /// Like open, but requires the level to be in play at once, so it fails whenever something such
    /// as a promotion dialog holds the start.
    /// </summary>
    static Board start(int level)
    {
        Board board = open(level);
        Assert.True(Logic.inst.isStateGame());
        return board;
    }

    /// <summary>
    /// Steps 0.02 s frames until the board reports stable, giving up after 100 frames (2 s of game
    /// time). The final assert makes a board that is still moving fail the test instead of passing
    /// silently.
    /// </summary>
    static void settle(Board board)
    {
        for (int i = 0; i < 100 && !board.isStable(); i++)
            EngineHost.Frame(0.02f);
        Assert.True(board.isStable());
    }

    /// <summary>
    /// Matches on the special field rather than on the item's class, across every item on the
    /// board.
    /// </summary>
    static List<Item> ofType(Board board, int special)
    {
        return board.getAllItems().Where(item => item.special == special).ToList();
    }

    [Fact]
    public void AShotGlassStockShipsEveryTwoMovesBelowItsCapAndOnlyThroughASpawnerThatMayDropIt()
    {
        Board board = start(22);
        // The initial glass replaces the fruit on the one spawner that may drop glasses.
        Assert.Equal(new[] { "5,0" }, ofType(board, ItemType.INGREDIENT).Select(g => g.column + "," + g.row));

        // First move: the stock ships nothing yet, so there is still one glass and the board stays
        // full at 81 items.
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(2, 6, 2, 7));
        settle(board);
        Assert.Single(ofType(board, ItemType.INGREDIENT));
        Assert.Equal(81, board.getAllItems().Count);

        // The second move ships a unit of two; the column-5 spawner drops one, the cap holds the other.
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(6, 3, 7, 3));
        settle(board);
        // Both glasses end in column 5: the one already there and the one just dropped by the only
        // spawner allowed to drop glasses.
        Assert.Equal(new[] { 5, 5 }, ofType(board, ItemType.INGREDIENT).Select(g => g.column));
        Assert.Equal(81, board.getAllItems().Count);
    }

    [Fact]
    public void AStockShippingMoreThanTheBoardTakesLeavesTheRestWaitingWhileEveryGapIsFilled()
    {
        // Level 22's glass stock ships twenty at the first move here and the board takes at most one more; every fill
        // shuffles the pool of the others.
        string path = Path.Combine(ownResources(), "levels", "level22.txt");
        // Rewrites the stock's entry in the level file so that it ships twenty at once. The
        // Replace must match the text exactly; otherwise the file is written back unchanged and
        // the overflow case is no longer covered.
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"amount\":5,\"params\":[2,2,2,1]", "\"amount\":40,\"params\":[20,1,2,1]"));
        // Anything thrown while the board fills is checked through the captured log after the run,
        // not only through the asserts inside it.
        string log = captureLog(() =>
        {
            EngineHost.Reset();
            // A fixed seed makes the shuffles of the waiting pool the same on every run.
            UnityEngine.Random.InitState(37);
            new GameObject("AppManager").AddComponent<AppManager>();
            Board board = Logic.startLevel(22).getBoard();
            EngineHost.Frame(0.1f);
            Assert.Equal(SwitchState.SUCCESS, board.switchItems(2, 6, 2, 7));
            settle(board);
            Assert.Equal(81, board.getAllItems().Count);
        });
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void TheArrowClearsItsRowHitsBlockersAndNectarOnceThenUnlocksAndTheRemovedJarIsShippedAgain()
    {
        Board board = start(23);
        Item jar = board.getGridItem(3, 4);
        Assert.Equal(ItemType.JAM_JAR, jar.special);

        // Taking the arrow stops falling while it is aimed, and a second request returns null
        // while the first is still live.
        IngamePowerUp arrow = Logic.inst.useBoosterArrow();
        Assert.True(board.isFallingPrevented());
        Assert.Null(Logic.inst.useBoosterArrow());
        BoosterArrow view = UnityEngine.Object.FindObjectOfType<BoosterArrow>();
        // The prefab's clip, as the host gives it.
        view._animation.AddClip(new AnimationClip { length = 1f }, "arrowAnimation");

        // The drag sets the aimed row, not the release point below the board: pressed at row 2 and
        // moved by 3, the arrow sits at row 4. It is still not done, so this press and release
        // only aimed it.
        Logic.inst.boardPressed(new IntCoord(4, 2));
        EngineHost.Frame(0.02f);
        Logic.inst.boardDragged(new Vector3(0f, 3f, 0f));
        Logic.inst.boardReleased(new IntCoord(4, 11));
        Assert.Equal(4, view.GetBoosterGridPos().y);
        Assert.False(arrow.isDone());

        // A press and release on the aimed cell fires the shot and starts the clip added above.
        Logic.inst.boardPressed(new IntCoord(4, 4));
        EngineHost.Frame(0.02f);
        Logic.inst.boardReleased(new IntCoord(4, 4));
        Assert.True(view._animation.isPlaying);
        // The clip carries the arrow across the row.
        view.arrow_transform.localPosition = LayoutHelper.GetItemLocalPositionFromGrid(new IntCoord(8, 4));
        // Allows up to 50 frames (1 s) for the arrow to finish once it has reached the row's last
        // cell.
        for (int i = 0; i < 50 && !arrow.isDone(); i++)
            EngineHost.Frame(0.02f);

        // The arrow is consumed, not just done: the balance drops from the starting 3 to 2. The
        // blocker at (2,4) is gone and both nectar cells are at zero lives.
        Assert.True(arrow.isConsumed());
        Assert.False(board.isFallingPrevented());
        Assert.Equal(2, PlayerData.getItemBalance("booster_arrow"));
        Assert.Null(board.getBlocker(2, 4));
        Assert.Equal(0, board.nectarModel.GetNectar(1, 4).lives);
        Assert.Equal(0, board.nectarModel.GetNectar(2, 4).lives);
        Assert.True(jar.isDestroyed());

        // Three seconds let the board refill after the unlock before the count is checked.
        EngineHost.Run(3f, 0.02f);
        Assert.Equal(81, board.getAllItems().Count);
        // The jar was not full, so its stock ships a new one through the column's jar spawner.
        Assert.Equal(new[] { "3,0" }, ofType(board, ItemType.JAM_JAR).Select(j => j.column + "," + j.row));
        // The view is removed and the private upper-camera flag, read by reflection, is back to
        // false.
        Assert.Null(UnityEngine.Object.FindObjectOfType<BoosterArrow>());
        Assert.False(field<bool>(Logic.inst, "m_upperCameraShown"));
    }

    [Fact]
    public void TheArrowScoresEachPieceBlockerAndLockItHitsThenTheBoardSettlesAsAfterAMoveAndEndsTheLevel()
    {
        // Row 4 holds a cookie at (2,4), a locked piece at (4,4) and the one colour-1 piece that the order
        // asks for at (8,4); once the row is gone, colour 1 lines up from (0,3) to (0,5).
        writeLevel(93, new[] { "123412341", "341234123", "123412341", "141234123", "23#4%2341", "141234123", "323412341", "341234123", "123412341" },
            fourColours(93, 20) + ",\"tileData\":{\"5\":[0,0],\"19\":[1]},\"orders\":[[1,1]]");
        Board board = start(93);
        // These three colour-1 pieces form the line from (0,3) to (0,5) once row 4 is gone, and
        // all of them must end up destroyed.
        List<Item> line = new[] { board.getGridItem(0, 2), board.getGridItem(0, 3), board.getGridItem(0, 5) }.ToList();
        IngamePowerUp arrow = Logic.inst.useBoosterArrow();
        BoosterArrow view = UnityEngine.Object.FindObjectOfType<BoosterArrow>();
        view._animation.AddClip(new AnimationClip { length = 1f }, "arrowAnimation");
        Logic.inst.boardPressed(new IntCoord(4, 4));
        EngineHost.Frame(0.02f);
        Logic.inst.boardReleased(new IntCoord(4, 4));
        view.arrow_transform.localPosition = LayoutHelper.GetItemLocalPositionFromGrid(new IntCoord(8, 4));
        for (int i = 0; i < 50 && !arrow.isDone(); i++)
            EngineHost.Frame(0.02f);
        EngineHost.Frame(0.02f);
        // Eight pieces at 10, the cookie at 100 and the lock at 100.
        Assert.Equal(280, ScoreHolder.inst.getScore());

        // Three seconds for the settle after the shot. As after a normal move, the column-0 line
        // clears and the level ends in game over, won.
        EngineHost.Run(3f, 0.02f);
        Assert.All(line, item => Assert.True(item.isDestroyed()));
        Assert.Equal(GameState.STATE_GAME_OVER, Logic.inst.state);
        Assert.True(gameMode().isWon());
    }

    [Fact]
    public void PuttingTheArrowAwayUnusedUnlocksTheBoardKeepsTheBoosterAndTakesTheArrowOff()
    {
        Board board = start(23);
        IngamePowerUp arrow = Logic.inst.useBoosterArrow();
        UnityEngine.Object.FindObjectOfType<BoosterArrow>()._animation.AddClip(new AnimationClip { length = 1f }, "arrowAnimation");
        // After 1.5 s the unused arrow is still up while it waits to be aimed.
        EngineHost.Run(1.5f, 0.02f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BoosterArrow>());
        // Cancelling ends the booster without consuming it: falling is allowed again and the
        // balance stays at 3.
        arrow.cancel();
        Assert.True(arrow.isDone());
        Assert.False(arrow.isConsumed());
        Assert.False(board.isFallingPrevented());
        Assert.Equal(3, PlayerData.getItemBalance("booster_arrow"));
        // The view leaves after a further 1.5 s, and a new arrow can then be taken.
        EngineHost.Run(1.5f, 0.02f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BoosterArrow>());
        Assert.NotNull(Logic.inst.useBoosterArrow());
    }

    [Fact]
    public void TheArrowButtonWorksFromLevel19WhereADragAndReleaseClearARowAndTheRecordsCarryTheBoosterBoughtAndSpent()
    {
        // Swapping (2,7) and (2,8) lines up colour 1 on the bottom row.
        string[] rows = { "123412341", "341234123", "123412341", "341234123", "123412341", "341234123", "123412341", "341234123", "113412341" };
        // Levels 12 and 19 get the same one-move board. The price file sets the arrow at 30 gold,
        // the amount later checked in the transaction record.
        writeLevel(12, rows, fourColours(12, 1));
        writeLevel(19, rows, fourColours(19, 1));
        File.WriteAllText(Path.Combine(m_dir, "res", "boosterPrices.txt"), "{\"booster_arrow\": 30}");
        Resources.root = Resources.root;
        Board board = start(12);
        // On level 12 the button does nothing: no arrow appears and falling stays allowed.
        GameObject.Find("BoosterArrowButton").SendMessage("OnClick");
        Assert.Null(UnityEngine.Object.FindObjectOfType<BoosterArrow>());
        Assert.False(board.isFallingPrevented());

        // A new player takes the arrow out of the starting stock.
        board = start(19);
        GameObject button = GameObject.Find("BoosterArrowButton");
        // The button toggles. A second click puts the arrow away and unlocks the board, and once
        // the view has gone after 1.5 s, a third click takes it out again.
        button.SendMessage("OnClick");
        Assert.True(board.isFallingPrevented());
        button.SendMessage("OnClick");
        Assert.False(board.isFallingPrevented());
        EngineHost.Run(1.5f, 0.02f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BoosterArrow>());
        button.SendMessage("OnClick");
        Assert.True(board.isFallingPrevented());
        BoosterArrow view = UnityEngine.Object.FindObjectOfType<BoosterArrow>();
        view._animation.AddClip(new AnimationClip { length = 1f }, "arrowAnimation");
        List<Item> row = board.getAllItems().Where(item => item.row == 4).ToList();

        // Pressed at row 2, dragged to row 4 and released there.
        Input.mouseButton[0] = true;
        touch(4, 2, Input.mouseButtonDown);
        Input.mousePosition = PrefabMgr.inst.tk2dCamera.WorldToScreenPoint(LayoutHelper.GetItemWorldPositionFromGrid(new IntCoord(4, 4)));
        EngineHost.Frame(0.02f);
        Assert.Equal(4, view.GetBoosterGridPos().y);
        // The clip carries the arrow across the row.
        view.arrow_transform.localPosition = LayoutHelper.GetItemLocalPositionFromGrid(new IntCoord(8, 4));
        // Releasing over (4,4) fires the shot, and frames run until the board unlocks, for at most
        // 50.
        Input.mouseButton[0] = false;
        touch(4, 4, Input.mouseButtonUp);
        for (int i = 0; i < 50 && board.isFallingPrevented(); i++)
            EngineHost.Frame(0.02f);
        // The shot spent one of the starting 3. Buying one at 30 with 100 gold puts the balance
        // back at 3.
        Assert.Equal(2, PlayerData.getItemBalance("booster_arrow"));
        PlayerData.setGold(100);
        Assert.True(PaymentMgr.inst.buyBooster("booster_arrow", 1));
        Assert.Equal(3, PlayerData.getItemBalance("booster_arrow"));
        EngineHost.Run(3f, 0.02f);
        Assert.All(row, item => Assert.True(item.isDestroyed()));
        // Two presses on neighbouring cells make the swap that spends the level's single move.
        touch(2, 7, Input.mouseButtonDown);
        touch(2, 8, Input.mouseButtonDown);
        settle(board);
        Assert.Equal(GameState.STATE_GAME_OVER, Logic.inst.state);
        // The single transaction record carries level 19 as its mission key, 30 spent and one
        // arrow received. The last mission record lists one arrow spent, and the first level-19
        // mission record lists none.
        Hashtable bought = (Hashtable)queued("transaction").Single().getProperty("collections");
        Assert.Equal("19", queued("transaction").Single().getProperty("properties/mission_unique_key"));
        Assert.Equal(30, Convert.ToInt32(((Hashtable)((ArrayList)bought["resource_spent"])[0])["resource_amount"]));
        Assert.Equal("booster_arrow", ((Hashtable)((ArrayList)bought["items_received"])[0])["item_id"]);
        BIEventData end = queued("mission").Last();
        Hashtable spent = (Hashtable)((ArrayList)end.getProperty("collections/items_spent")).Cast<Hashtable>().Single();
        Assert.Equal("booster_arrow", spent["item_id"]);
        Assert.Equal(1, Convert.ToInt32(spent["item_amount"]));
        Assert.Null(queued("mission").First(r => (string)r.getProperty("properties/mission_id") == "19").getProperty("collections/items_spent"));
    }

    /// <summary>The player starts the level after losing it three times: the booster promotion shows and play waits for it.</summary>
    static DialogPushItem promoted(int level, string booster)
    {
        // Uses open rather than start because the dialog holds play. The offered booster is read
        // from the dialog's private field.
        open(level);
        Assert.False(Logic.inst.isStateGame());
        DialogPushItem dialog = UnityEngine.Object.FindObjectOfType<DialogPushItem>();
        Assert.Equal(booster, field<string>(dialog, "m_boosterType"));
        return dialog;
    }

    /// <summary>The player loses the level three times, each with one swap.</summary>
    static void loseThreeTimes(int level, int c0, int r0, int c1, int r1)
    {
        // Each start asserts that no dialog is shown, so the promotion must not appear before the
        // third loss has been recorded.
        for (int i = 0; i < 3; i++)
        {
            Board board = start(level);
            Assert.Null(UnityEngine.Object.FindObjectOfType<DialogPushItem>());
            Assert.Equal(SwitchState.SUCCESS, board.switchItems(c0, r0, c1, r1));
            settle(board);
            Assert.Equal(GameState.STATE_GAME_OVER, Logic.inst.state);
            Assert.False(gameMode().isWon());
        }
    }

    [Fact]
    public void ThreeFailuresOnALevelAboveTwentySuggestWhatItsOrdersCallForTheBoosterTakenActsAsPlayBeginsAndInGameTheRemainingOrdersDecide()
    {
        loseThreeTimes(21, 2, 6, 2, 7);
        DialogPushItem dialog = promoted(21, "booster_swirl");
        Board board = Logic.inst.getBoard();
        int swirls = ofType(board, ItemType.COLOR_FRUIT_1).Count;
        // A swirl the player was given is taken.
        PlayerData.addItemBalance("booster_swirl", 1);
        dialog.onButtonUseItemClicked();
        // The booster acts as play begins. Two 0.05 s frames later the level is in play with one
        // more COLOR_FRUIT_1 item, no swirl is left, and the mission record with status 0 lists
        // the swirl as spent.
        EngineHost.Run(0.1f, 0.05f);
        Assert.True(Logic.inst.isStateGame());
        Assert.Equal(swirls + 1, ofType(board, ItemType.COLOR_FRUIT_1).Count);
        Assert.Equal(0, Inventory.inst.getItemAmount("booster_swirl"));
        BIEventData begun = queued("mission").Last();
        Assert.Equal(0L, begun.getProperty("properties/mission_status"));
        Assert.Equal("booster_swirl", ((ArrayList)begun.getProperty("collections/items_spent")).Cast<Hashtable>().Single()["item_id"]);

        // One move left and two fruit of colour 1 still to collect.
        GameModeMix mode = gameMode();
        // In game, the orders still open on level 21 decide the push, which gives the slingshot.
        Assert.Equal(new[] { "booster_slingshot" }, PushItemManager.getSingleton().getInGameItemsNeedPushed("21", mode.conf, mode));
        // Level 22 starts with no booster taken, so its mission record has no items spent and
        // nothing is pushed there.
        start(22);
        Assert.Null(queued("mission").Last().getProperty("collections/items_spent"));
        mode = gameMode();
        Assert.Empty(PushItemManager.getSingleton().getInGameItemsNeedPushed("22", mode.conf, mode));

        // Level 22 reads as a cup level, 23 as a jam level, and the id 999 as collect mode.
        Assert.Equal(LevelIconType.CupMode, MapData.instance().GetLevelType("22"));
        Assert.Equal(LevelIconType.JamMode, LevelIconTypeManifest.getLevelIconTypeFromCurrent("23"));
        Assert.Equal(LevelIconType.CollectMode, MapData.instance().GetLevelType("999"));
    }

    [Fact]
    public void TheExtraMovesFromTheStartingStockGiveALevelThreeMoreMoves()
    {
        // One move, no orders; swapping (2,7) and (2,8) lines up colour 1 on the bottom row.
        writeLevel(998, new[] { "123412341", "341234123", "123412341", "341234123", "123412341", "341234123", "123412341", "341234123", "113412341" }, ",\"moves\":1");
        // The one allowed move is spent on the swap, so each of the three runs ends lost.
        loseThreeTimes(998, 2, 7, 2, 8);
        promoted(998, "booster_move3").onButtonUseItemClicked();
        EngineHost.Run(0.1f, 0.05f);
        Assert.True(Logic.inst.isStateGame());
        // Worked number: 1 move from the level plus 3 from the booster gives 4 moves left, and the
        // move booster from the starting stock is used up.
        Assert.Equal(4, gameMode().getMovesLeft());
        Assert.Equal(0, Inventory.inst.getItemAmount("booster_move3"));
    }
}
