using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoardElementDefinition;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest
{
    /// <summary>
    /// Records only the two callbacks these tests check.
    /// </summary>
    class Recorder : BoardListenerAdapter
    {
        public List<string> heard = new List<string>();
        public override void removeEdge(int key) { heard.Add("removeEdge " + key); }
        public override void specialMixed(int mixType, SwapInfo swap, List<Item> items = null, IntCoord coord = null) { heard.Add("specialMixed " + mixType); }
    }

    class Countdown : ITickable
    {
        public int left = 2;
        public int ticks;
        public void tick(float deltaTime) { ticks++; left--; }
        /// <summary>
        /// Done after two ticks; the test expects exactly two ticks over three frames.
        /// </summary>
        public bool isDone() { return left <= 0; }
    }

    static Board load(int level)
    {
        // Reset before each load, because a test may load twice and static state from the first
        // load must not carry over.
        EngineHost.Reset();
        new GameObject("AppManager").AddComponent<AppManager>();
        Logic logic = Logic.startLevel(level);
        Assert.Same(logic, Logic.inst);
        return logic.getBoard();
    }

    [Fact]
    public void LevelLoadsItsItemsBlockersWallsAndNectarAndTheSeedGivesTheSameBoard()
    {
        Board board = load(1);
        Assert.Equal(1, CurrentStatus.currentLevel);
        Assert.Equal(GameState.STATE_GAME_PREPARE, Logic.inst.state);
        Countdown countdown = new Countdown();
        Logic.inst.addTickable(countdown);
        EngineHost.Frame(0.1f);
        Assert.True(Logic.inst.isStateGame());
        EngineHost.Frame(0.1f);
        EngineHost.Frame(0.1f);
        Assert.Equal(2, countdown.ticks);

        Assert.Null(board.getGridItem(0, 0));
        // (0,0) is outside the playable area, so it has no item.
        Assert.False(board.inRange(0, 0));
        Assert.Null(board.getGridItem(9, 0));
        Assert.Equal(ItemType.STRIPER_1, board.getGridItem(2, 2).special);
        Assert.Equal(3, board.getGridItem(2, 2).color);
        Assert.Equal(ItemType.STRIPER_2, board.getGridItem(3, 2).special);
        Assert.Equal(ItemType.BUBBLE_1, board.getGridItem(6, 5).special);
        Assert.Equal(ItemType.COLOR_FRUIT_1, board.getGridItem(5, 5).special);
        Assert.IsType<ItemButterfly>(board.getGridItem(0, 5));
        Assert.Single(board.getItemsOfType(ItemType.JAM_JAR));
        Assert.Equal(75, board.getAllItems().Count);

        Assert.IsType<MultiLayerCookie>(board.getBlocker(4, 4));
        Assert.Equal(2, board.getBlocker(4, 4).strength());
        Assert.IsType<Snow>(board.getBlocker(2, 6));
        Assert.IsType<Fudge>(board.getBlocker(6, 6));
        Assert.Equal(3, ((IceBucket)board.getBlocker(1, 8)).popsicleColor);
        Assert.IsType<TrapperQuicksand>(board.getTrapper(7, 7));
        Assert.IsType<TrapperTarPit>(board.getTrapper(7, 8));
        Assert.True(board.edgeModel.HasEdge(2, 0, new IntCoord(0, 1)));
        Assert.True(board.edgeModel.HasEdge(0, 2, new IntCoord(1, 0)));
        Assert.Equal(2, board.nectarModel.GetNectar(3, 3).lives);
        Assert.Equal(1, board.nectarModel.GetNectar(5, 3).lives);
        // 9 is the board width used to encode coordinates.
        Assert.Contains(Utils.EncodeCoord(4, 8, 9), board.getBottomMostGrids());

        int[] colors = board.getAllItems().Select(i => i.color).ToArray();
        // A second load of the same level must draw the same colours, because they come from the
        // level seed.
        int[] again = load(1).getAllItems().Select(i => i.color).ToArray();
        Assert.Equal(colors, again);
        // Guards against the equality check passing only because every item has one colour.
        Assert.True(colors.Distinct().Count() > 2);
        // Level 42 has no data, so loadLevel reports failure instead of throwing.
        Assert.False(Logic.startLevel(42).loadLevel(42));
    }

    [Fact]
    public void AwardsOnOneCellShowAsOnePopupOnTheNextFrame()
    {
        Board board = load(2);
        Item item = board.getGridItem(3, 3);
        Assert.Equal(10, board.scoreCalculator.calculateBasicScoreForBoosterAffectItem(item));
        Assert.Equal(10, board.scoreCalculator.calculateBasicScoreForBoosterAffectItem(item));
        Assert.Equal(100, board.scoreCalculator.CalculateScoreForRemoveDonut(5, 5));
        Item stripe = board.itemFactory.createLine(3, 2, 1);
        Item bubble = board.itemFactory.createBubble(3, 4, 1);
        Assert.Equal(1000, board.scoreCalculator.calculateBasicScoreForMergeItem(stripe, bubble));
        EngineHost.Frame(0.1f);
        List<GameView.ScorePopup> popups = board.getGameView().popups;
        Assert.Equal(2, popups.Count);
        // Both booster hits on (3,3) and the merge add up on one popup: 10 + 10 + 1000 = 1020. The
        // donut's 100 makes the second popup, for a total of 1120.
        Assert.Equal(1020, popups[0].score);
        Assert.Equal(3.5, popups[0].y);
        Assert.Equal(1120, ScoreHolder.inst.getScore());
        EngineHost.Frame(0.1f);
        // The next frame adds no popups, so each award is shown once.
        Assert.Equal(2, popups.Count);
    }

    [Fact]
    public void AWallDamagedToZeroGoesRebuildsItsColumnAndTellsListeners()
    {
        Board board = load(1);
        Recorder recorder = new Recorder();
        board.addListener(recorder);
        // Before the wall goes, the column from (2,0) bottoms out at row 0. With the wall gone it
        // reaches row 8.
        Assert.Equal(0, board.getFallingColumnByCoordinate(2, 0).bottom);

        // One point of damage leaves the wall at (1,4) standing but removes the one at (4,1), so
        // the two walls differ in strength.
        board.edgeModel.DamageEdge(1, 4, 1);
        Assert.True(board.edgeModel.HasEdge(1, 4));
        board.edgeModel.DamageEdge(4, 1, 1);
        Assert.False(board.edgeModel.HasEdge(4, 1));
        Assert.Equal(new[] { "removeEdge " + Utils.EncodeCoord(4, 1, EdgeModel.WIDTH) }, recorder.heard);
        Assert.Equal(8, board.getFallingColumnByCoordinate(2, 0).bottom);
    }

    [Fact]
    public void AnUnstabilityClientListenerHoldsTheBoardUntilItWithdraws()
    {
        Board board = load(2);
        Holder holder = new Holder();
        holder.hold = true;
        board.addListener(holder);
        board.addForRemoval(3, 3);
        EngineHost.Frame(0.1f);
        // The listener is asked once per frame while a removal is pending; while hold is true, the
        // board stays held.
        Assert.Equal(1, holder.asked);
        Assert.True(board.isHeldUnstable());
        holder.hold = false;
        EngineHost.Frame(0.1f);
        Assert.False(board.isHeldUnstable());
    }

    [Fact]
    public void ElementDefinitionsAreBuiltFromTileData()
    {
        // The string "2" is taken as subtype 2, and 1L as the row stripe.
        ItemElementDef fruit = (ItemElementDef)ElementDefFactory.CreateDef(5, new ArrayList { "2", 1L });
        Assert.Equal(2, fruit.subType);
        Assert.Equal(SpecialFX.STRIPE_ROW, fruit.specialFX);
        Assert.Equal((int)BoardBinaryNumEnum.SPECIAL_CIRCUMSTANCE_COLORED, fruit.ToOldItemType());

        Hashtable ammo = new Hashtable { { "5", new ArrayList { 1L, 2L } } };
        SpawnerElementDef spawner = (SpawnerElementDef)ElementDefFactory.CreateDef((int)BoardEnum.FRUIT_SPAWNER_1, new ArrayList { 1L, ammo });
        Assert.True(spawner.canSpawnNormalFruit);
        Assert.Equal(new[] { 1, 2 }, spawner.ammoDefs.Select(d => d.subType));

        IceBucketElementDef bucket = (IceBucketElementDef)ElementDefFactory.CreateDef(28, new ArrayList { 4L });
        Assert.Equal(3, bucket.life);
        Assert.Equal(4, bucket.subType);

        // Type 5 needs two data entries; one entry, or data that is not a list, gives null rather
        // than an exception.
        Assert.Null(ElementDefFactory.CreateDef(5, new ArrayList { 1L }));
        Assert.Null(ElementDefFactory.CreateDef(5, new Dictionary<int, ArrayList>()));

        // The id is type_subtype_fx, and parsing it back must give an equal definition.
        Assert.Equal("5_2_1", fruit.GetUniqueID());
        ItemElementDef back = DefUtility.GetItemElementDef(fruit.GetUniqueID());
        Assert.True(back.IsSameDef(fruit));
    }

    [Fact]
    public void FactoryDrawsItsPaletteFromTheSeedAndMakesEverySpecial()
    {
        Board board = load(2);
        // Same seed, four colours, two of them required: both factories must agree on the draws of
        // the required colours.
        OldItemFactory a = new OldItemFactory(7, 4, new List<int> { 2, 5 });
        OldItemFactory b = new OldItemFactory(7, 4, new List<int> { 2, 5 });
        int[] drawsA = Enumerable.Range(0, 50).Select(i => a.GetRandomColor()).ToArray();
        Assert.Equal(4, drawsA.Distinct().Count());
        Assert.Contains(2, drawsA);
        Assert.Contains(5, drawsA);
        int[] drawsB = Enumerable.Range(0, 50).Select(i => b.GetRandomColor()).ToArray();
        // Only draws of the two required colours are compared between the factories.
        Assert.Equal(drawsA.Where(c => c == 2 || c == 5), drawsB.Where(c => c == 2 || c == 5));

        ITile tile = TileUtils.ConvertArrayFromBitToTile(new ArrayList { new ArrayList { "32" } })[0][0];
        Item fromTile = a.CreateItemFromTile(1, 1, tile, new Dictionary<int, ArrayList>());
        Assert.Equal(ItemType.NOT_SPECIAL, fromTile.special);
        Assert.True(fromTile.color > 0);

        OldItemFactory f = board.itemFactory;
        Assert.IsType<ObdaLixDomain.DPlan_Bubble>(f.createSpecial(1, 1, 3, ItemType.BUBBLE_1).getDestructionPlan());
        Assert.IsType<ObdaLixDomain.DPlan_Line>(f.createSpecial(1, 1, 3, ItemType.STRIPER_1).getDestructionPlan());
        Assert.IsType<ObdaLixDomain.DPlan_Column>(f.createSpecial(1, 1, 3, ItemType.STRIPER_2).getDestructionPlan());
        Assert.Equal(0, f.createSpecial(1, 1, 3, ItemType.COLOR_FRUIT_1).color);
        Assert.Equal(ItemType.POPSICLE_LIFE, f.createSpecial(1, 1, 3, ItemType.POPSICLE_LIFE).special);
        Assert.Equal(ItemType.BEE, f.createSpecial(1, 1, 3, ItemType.BEE).special);
        Assert.IsType<ItemJamJar>(f.createSpecial(1, 1, 3, ItemType.JAM_JAR));
        Assert.Equal(0, f.createSpecial(1, 1, 3, ItemType.LICQUERICE_SQUARE).color);
        // A butterfly is created even with colour -1, while a popsicle with -1 is not.
        Assert.IsType<ItemButterfly>(f.createSpecial(1, 1, -1, ItemType.BUTTERFLY));
        Assert.Equal(2, f.createSpecial(1, 1, 3, ItemType.INGREDIENT, new Hashtable { { "shotGlassType", 2 } }).subType);
        Assert.Equal(3, ((ItemTimeBombFruit)f.createSpecial(1, 1, 3, ItemType.ITEM_TIMEBOMBFRUIT, 3)).moves);
        // Donuts are not made by createSpecial, so it returns null.
        Assert.Null(f.createSpecial(1, 1, 3, ItemType.DONUT));
        Assert.Null(f.createPopsicle(1, 1, -1));
    }

    [Fact]
    public void PowerUpGoesToTheSwappedCellOfTheMatch()
    {
        Board board = load(2);
        SwapInfo swap = new SwapInfo(board.getGridItem(3, 3), board.getGridItem(3, 4));
        List<IntCoord> match = new List<IntCoord> { new IntCoord(1, 4), new IntCoord(2, 4), new IntCoord(3, 4) };
        // The power-up goes to the swapped cell when it lies in the match.
        IntCoord coord = board.itemFactory.getPowerupCoord(board, match, swap);
        Assert.Equal(3, coord.x);
        Assert.Equal(4, coord.y);

        // With the swapped cell already special and (1,4) locked, the middle cell (2,4) is chosen.
        board.getGridItem(3, 4).special = ItemType.STRIPER_1;
        board.getGridItem(1, 4).numLocks = 1;
        Assert.Equal(new IntCoord(2, 4), board.itemFactory.getPowerupCoord(board, match, swap));
    }

    [Fact]
    public void TwoStripesSwappedBecomeARowAndAColumnStripeAndClearTheirLines()
    {
        Board board = load(1);
        Recorder recorder = new Recorder();
        board.addListener(recorder);
        Item row = board.getGridItem(2, 2);
        Item column = board.getGridItem(3, 2);
        SwapInfo swap = new SwapInfo(row, column);

        Assert.True(board.itemFactory.categorizeAndHandleSwap(swap, board.getListeners()));
        // A row stripe swapped with a column stripe raises the STRIPE_STRIPE combo once.
        Assert.Equal(new[] { "specialMixed " + ComboType.STRIPE_STRIPE }, recorder.heard);
        Assert.Equal(ItemType.STRIPER_1, board.getGridItem(2, 2).special);
        Assert.Equal(ItemType.STRIPER_2, board.getGridItem(3, 2).special);
        Assert.Equal(ParticleEventType.COLOR_STRIPE_MERGE_BEGIN, row.view.crushedBy);

        EngineHost.Frame(0.1f);
        EngineHost.Frame(0.1f);
        Assert.True(ScoreHolder.inst.getScore() > 0);
        // After the lines clear, the refill brings the board back to 75 items.
        Assert.Equal(75, board.getAllItems().Count);
    }

    [Fact]
    public void TwoSwirlsClearTheWholeBoard()
    {
        Board board = load(2);
        OldItemFactory f = board.itemFactory;
        Item a = board.transform(3, 3, ItemType.COLOR_FRUIT_1, 0, null);
        Item b = board.transform(4, 3, ItemType.COLOR_FRUIT_1, 0, null);
        Recorder recorder = new Recorder();
        board.addListener(recorder);
        // Falling is stopped so no refill arrives, and only then can an empty board be asserted.
        board.pushPreventAllItemsFromFalling();

        Assert.True(f.categorizeAndHandleSwap(new SwapInfo(a, b), board.getListeners()));
        Assert.Equal(new[] { "specialMixed " + ComboType.COLOR_COLOR }, recorder.heard);
        EngineHost.Frame(0.1f);
        EngineHost.Frame(0.1f);
        Assert.Empty(board.getAllItems());
    }

    [Fact]
    public void BlockersGetTheirStrengthAndScoreAndTrapsOnlyKnowTheirTwoTypes()
    {
        BlockerFactory factory = new BlockerFactory();
        List<Blocker> blockers = new[] { 18, 19, 26, 28 }
            .Select(t => factory.CreateBlocker(1, 2, ElementDefFactory.CreateDef(t, new ArrayList { 2L })))
            .ToList();
        // Each type gets strength data 2L; only 19 uses it, and 28 cannot be broken by hits.
        Assert.Equal(new[] { 1, 2, 1, int.MaxValue }, blockers.Select(b => b.strength()));
        Assert.Equal(100, ScoreCalculatorConfig.GetBlockerScore(blockers[0]));
        Assert.Equal(300, ScoreCalculatorConfig.GetBlockerScore(blockers[3]));

        Assert.IsType<TrapperQuicksand>(TrapperFactory.create(1, 1, 31));
        Assert.IsType<TrapperTarPit>(TrapperFactory.create(1, 1, 32));
        // Unknown trapper types throw a plain Exception, not a typed one.
        Assert.Equal("type of trapper not found!", Assert.Throws<Exception>(() => TrapperFactory.create(1, 1, 33)).Message);
    }

    [Fact]
    public void NectarMonstersMudAndColourlessItems()
    {
        NectarModel nectars = new NectarModel();
        nectars.AddNectar(new TileLight(2, 3, 1));
        // A second nectar on the same cell throws; GetNectar(3,2) shows that coordinate order
        // matters.
        Assert.Throws<ArgumentException>(() => nectars.AddNectar(new TileLight(2, 3, 1)));
        Assert.Null(nectars.GetNectar(3, 2));
        Assert.Equal(new[] { Utils.EncodeCoord(2, 3, 9) }, nectars.GetAllNectarKeys());

        // The position list is static and shared between tests, so it is cleared first.
        MonsterRandomPosUtil.clearPos();
        MonsterRandomPosUtil.addPos(4, 5);
        Assert.True(MonsterRandomPosUtil.checkHasPos(4, 5));
        Assert.False(MonsterRandomPosUtil.checkHasPos(5, 4));
        MonsterRandomPosUtil.setOriginalMud(new List<Item> { new MudMonster(1, 1) });
        Assert.False(MonsterRandomPosUtil.checkCanSwapWhitMud(new Item(1, 1, 2)));
        Assert.True(MonsterRandomPosUtil.checkCanSwapWhitMud(new Item(1, 2, 2)));
        Assert.Equal("<COL:1ROW:1>", MonsterRandomPosUtil.toString());
        // The mud list is static too; emptying it keeps later tests from seeing this monster.
        MonsterRandomPosUtil.setOriginalMud(new List<Item>());

        Board board = load(2);
        Item licorice = board.itemFactory.createLicoriceSquare(2, 2);
        LazyMonster lazy = new LazyMonster(2, 2);
        Assert.Equal(0, licorice.color);
        Assert.False(licorice.removeBlockersOnDestroy);
        Assert.Equal(0, lazy.color);
        Assert.False(lazy.prepareToBeHammered());
        Assert.Equal("lazyMonster", lazy.name);
        Assert.Equal(6, new ItemMysteryFruit(1, 1, 6).color);
    }

    [Fact]
    public void BadBlockerDataAndStockParamsAreLeftOutAndTheLevelStillStarts()
    {
        // A cookie whose data has two entries instead of one; a stock with two params instead of three.
        string[] rows = { "123123123", "231231231", "312312312", "123123123", "231#31231", "312312312", "123123123", "231231231", "312312312" };
        writeLevel(92, rows, ",\"tileData\":{\"5\":[0,0],\"19\":[1,2]},\"stocks\":[{\"ammo\":\"5_1_3\",\"amount\":3,\"params\":[1,2]}]");
        Board board = load(92);
        Assert.Null(board.getBlocker(3, 4));
        // 9×9 = 81 cells, less the '#' cell, gives 80 items. The bad cookie and stock data are
        // left out without stopping the level.
        Assert.Equal(80, board.getAllItems().Count);
        EngineHost.Frame(0.1f);
        Assert.True(Logic.inst.isStateGame());
    }

    [Fact]
    public void ReplayButtonsHideWithoutReplayAndSetTheReplayFlags()
    {
        // With no level loaded and replay disabled, the replay buttons hide themselves on the
        // first frame.
        EngineHost.Reset();
        GameObject off = new GameObject("replay");
        off.AddComponent<ReplayEvent>();
        EngineHost.Frame(0.1f);
        Assert.False(off.activeSelf);

        ReplayLog.replayEnabled = true;
        try
        {
            // Swapping (3,4) and (3,5) lines up three of colour 3.
            string[] rows = { "123123123", "231231231", "312312312", "123123123", "233121231", "312312312", "123123123", "231231231", "312312312" };
            writeLevel(90, rows);
            Board board = load(90);
            GameObject on = new GameObject("replay");
            ReplayEvent buttons = on.AddComponent<ReplayEvent>();
            EngineHost.Frame(0.1f);
            Assert.True(on.activeSelf);
            // A unique temp folder keeps the saved replay apart from other runs; it is deleted at
            // the end.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "board-tests-" + Guid.NewGuid());
            Assert.Equal(SwitchState.SUCCESS, board.switchItems(3, 4, 3, 5));
            buttons.Save();
            Assert.True(ReplayLog.inst.save);
            EngineHost.Frame(0.1f);
            Assert.True(File.Exists(ReplayLog.inst.filePath));
            buttons.LoadFromFile();
            Assert.True(ReplayLog.inst.loadFromFile);
            EngineHost.Frame(0.1f);
            // On the level started again, the next recorded swap is made on the board.
            board = load(90);
            buttons = new GameObject("replay").AddComponent<ReplayEvent>();
            EngineHost.Frame(0.1f);
            Item moved = board.getGridItem(3, 5);
            buttons.SwapNext();
            Assert.Same(moved, board.getGridItem(3, 4));
            Assert.Equal(1, gameMode().getMovesUsed());
            buttons.SwapNext();
            // There is only one recorded swap, so a second SwapNext changes nothing and uses no
            // move.
            Assert.Same(moved, board.getGridItem(3, 4));
            Assert.Equal(1, gameMode().getMovesUsed());
            buttons.Load();
            Assert.True(ReplayLog.inst.load);
            Directory.Delete(Application.persistentDataPath, true);
        }
        finally
        {
            // Replay flag, log and engine are static; they are restored here even if an assertion
            // fails.
            ReplayLog.replayEnabled = false;
            ReplayLog.inst = new ReplayLog();
            EngineHost.Reset();
        }
    }

    [Fact]
    public void ClosingTheRemoveDialogPutsTheLevelBackInPreparation()
    {
        Board board = load(1);
        EngineHost.Frame(0.1f);
        Logic.inst.setState(GameState.STATE_GAME);
        var dialog = (DialogRemove)DialogManager.inst.showDialog("DialogRemove");
        dialog.onClose();
        EngineHost.Frame(0.1f);
        Assert.Equal(GameState.STATE_GAME_PREPARE, Logic.inst.state);
        // Compared with ==, because a destroyed Unity object still exists as a reference but
        // equals null.
        Assert.True(dialog == null);
        EngineHost.Run(0.3f, 0.1f);
        // After 0.3 s the level leaves preparation and is playing again.
        Assert.True(Logic.inst.isStateGame());
    }
}
