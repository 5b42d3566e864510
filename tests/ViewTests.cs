/*
 * Checks how board items, blockers, traps, edges and effects are drawn: which view class and
 * sprite each gets, where it sits under the item parent, and how pooled views, tweens, animator
 * states and trail effects behave over frames. Most tests start through load or startApp, which
 * reset the engine host and add an AppManager. They then read views through the board or
 * BoardViews and step time with EngineHost.Frame or run. Sprite names come from the tk2d sprite
 * behind each GameObjAdapter's main sprite, and private fields are reached with field and
 * setField.
 */
using System;
using System.Collections.Generic;
using BoardElementDefinition;
using UnityEngine;
using Xunit;

public class ViewTests : GameTest
{
    /// <summary>
    /// Starts the level but runs no frame, so views are checked as built at the start.
    /// </summary>
    static Board load(int level)
    {
        EngineHost.Reset();
        new GameObject("AppManager").AddComponent<AppManager>();
        return Logic.startLevel(level).getBoard();
    }

    /// <summary>
    /// Only the reset and a fresh AppManager, so a test can change prefabs before starting its
    /// level.
    /// </summary>
    static void startApp()
    {
        EngineHost.Reset();
        new GameObject("AppManager").AddComponent<AppManager>();
    }

    static string sprite(GameObject mainSprite)
    {
        return mainSprite.GetComponent<tk2dBaseSprite>().spriteName;
    }

    /// <summary>
    /// Goes from the view through its main sprite's adapter to the object that holds the tk2d
    /// sprite.
    /// </summary>
    static string sprite(ItemView view)
    {
        return sprite(view.getMainSprite().GetComponent<GameObjAdapter>().mainSprite);
    }

    /// <summary>
    /// Uses Unity's Vector3 ==, which allows a tiny difference, and puts both vectors into the
    /// failure message.
    /// </summary>
    static void near(Vector3 expected, Vector3 actual)
    {
        Assert.True(expected == actual, expected + " != " + actual);
    }

    [Fact]
    public void EachSpecialGetsItsViewOnItsCellAndAPooledViewShowsTheNextItem()
    {
        Board board = load(1);
        Item plain = board.getGridItem(4, 2);
        Assert.IsType<BasicItemView>(plain.view);
        // A plain item's sprite is "nor_" followed by its colour, and its view sits under the item
        // parent at its cell.
        Assert.Equal("nor_" + plain.color, sprite(plain.view));
        Assert.Same(PrefabMgr.inst.itemParent, plain.view.gameObject.transform.parent);
        Assert.Equal(LayoutHelper.GetItemLocalPositionFrom(4, 2), plain.view.gameObject.transform.localPosition);
        Assert.IsType<StripedItemView>(board.getGridItem(2, 2).view);
        Assert.Equal("line_h_3", sprite(board.getGridItem(2, 2).view));
        Assert.IsType<StripedItemView>(board.getGridItem(3, 2).view);
        Assert.IsType<ButterflyView>(board.getGridItem(0, 5).view);
        Assert.IsType<SwirlItemView>(board.getGridItem(5, 5).view);
        Assert.IsType<JamJarItemView>(board.getGridItem(8, 8).view);
        Assert.StartsWith(PrefabMgr.inst.JamJar.name, board.getGridItem(8, 8).view.gameObject.name);
        // Every view points back to its own item.
        Assert.All(board.getAllItems(), item => Assert.Same(item, item.view.item));

        // Pooled reuse: the view is first marked as crushed by a colour-colour merge. Replacing
        // the item with a plain one of another colour keeps the same view and GameObject, repoints
        // the view, resets crushedBy to NONE and redraws the sprite.
        ItemView view = plain.view;
        GameObject go = view.gameObject;
        view.willBeCrushedBy(ParticleEventType.COLOR_COLOR_MERGE_BEGIN);
        ItemElementDef def = ElementDefFactory.CreateDefaultItemDef();
        // For colours 1 to 4 this steps to the next colour and wraps: 2 gives 3, and 4 gives 1.
        def.subType = plain.color % 4 + 1;
        Item next = board.ReplaceItem(4, 2, def);
        Assert.Same(view, next.view);
        Assert.Same(go, next.view.gameObject);
        Assert.Same(next, view.item);
        Assert.Equal("nor_" + next.color, sprite(view));
        Assert.NotEqual(plain.color, next.color);
        Assert.Equal(ParticleEventType.NONE, view.crushedBy);

        // Transforming to STRIPER_2 needs a striped view with a vertical sprite, and the plain
        // view's GameObject is deactivated.
        next = board.transform(4, 2, ItemType.STRIPER_2, next.color, null);
        Assert.IsType<StripedItemView>(next.view);
        Assert.Equal("line_v_" + next.color, sprite(next.view));
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void AfterAPlayedMoveEachItemOnTheBoardHasOneShownViewOnItsCell()
    {
        Board board = load(3);
        EngineHost.Frame(0.1f);
        Assert.Equal(SwitchState.SUCCESS, board.switchItems(2, 6, 2, 7));
        // Allows up to 100 frames of 0.1 s for the move and refills to settle.
        for (int i = 0; i < 100 && !board.isStable(); i++) EngineHost.Frame(0.1f);
        Assert.True(board.isStable());
        // Counts active children of the item parent that hold an item view. The total must equal
        // the item count, so no stale shown view is left behind.
        int shown = 0;
        foreach (Transform t in PrefabMgr.inst.itemParent)
            if (t.gameObject.activeSelf && t.GetComponent<GameObjAdapter>().itemView != null) shown++;
        Assert.Equal(board.getAllItems().Count, shown);
        foreach (Item item in board.getAllItems())
        {
            Assert.True(item.view.gameObject.activeSelf);
            Assert.Same(item, item.view.item);
            near(LayoutHelper.GetItemLocalPositionFrom(item.column, item.row), item.view.gameObject.transform.localPosition);
        }
    }

    [Fact]
    public void BlockersAndTrapsShowTheirLooksAndDependentIceFreezesItsItemThenThaws()
    {
        Board board = load(1);
        BlockerView snow = (BlockerView)((Blocker)board.getBlocker(2, 6)).view;
        Assert.IsType<SnowView>(snow);
        // Snow shows frosting at its cell, while fudge at (6,6) is built with its sprite inactive.
        GameObject snowSprite = snow.blockerObj.GetComponent<GameObjAdapter>().mainSprite;
        Assert.Equal("frosting", sprite(snowSprite));
        Assert.True(snowSprite.activeSelf);
        Assert.Equal(LayoutHelper.GetItemLocalPositionFrom(2, 6), snow.blockerObj.transform.localPosition);
        BlockerView fudge = (BlockerView)((Blocker)board.getBlocker(6, 6)).view;
        Assert.IsType<FudgeView>(fudge);
        GameObject fudgeSprite = fudge.blockerObj.GetComponent<GameObjAdapter>().mainSprite;
        Assert.Equal("fudge", sprite(fudgeSprite));
        Assert.False(fudgeSprite.activeSelf);

        // One point of damage removes the snow at (2,6) and hides its object.
        board.damageBlocker(2, 6, 1);
        Assert.Null(board.getBlocker(2, 6));
        Assert.False(snow.blockerObj.activeSelf);

        // Mud added by hand gets a MudView. Removing it hides only the mud sprite while the
        // blocker object stays active.
        Mud mud = new Mud(2, 6, 18, 1);
        BoardViews.inst.addBlocker(mud, 2, 6);
        MudView mudView = Assert.IsType<MudView>(mud.view);
        GameObject mudSprite = mudView.blockerObj.GetComponent<GameObjAdapter>().mainSprite;
        Assert.Equal("mud", sprite(mudSprite));
        BoardViews.inst.removeBlocker(mud, 2, 6);
        Assert.False(mudSprite.activeSelf);
        Assert.True(mudView.blockerObj.activeSelf);

        // The private trap grid holds a tar pit with sprite ls_6 at [7,8], and something else at
        // [7,7].
        TrapperView[,] traps = field<TrapperView[,]>(BoardViews.inst, "m_trapperViews");
        TrapperView tarPit = traps[7, 8];
        Assert.IsType<TarPitView>(tarPit);
        GameObject pitSprite = field<GameObject>(tarPit, "r_trapperObj").GetComponent<GameObjAdapter>().mainSprite;
        Assert.Equal("ls_6", sprite(pitSprite));
        Assert.True(pitSprite.activeSelf);
        Assert.IsNotType<TarPitView>(traps[7, 7]);

        // Ice hooked to the item by reflection swaps in the frozen sprite. After destroy the item
        // has no dependent, but the sprite is still frozen after one frame and plain after three.
        Item item = board.getGridItem(4, 3);
        DependentIce ice = new DependentIce();
        setField(ice, "_item", item);
        ice.changeView(item.view);
        Assert.Equal("frozen_nor_" + item.color, sprite(item.view));
        ice.destroy();
        Assert.False(item.hasDependent);
        EngineHost.Frame(0.02f);
        Assert.Equal("frozen_nor_" + item.color, sprite(item.view));
        EngineHost.Frame(0.02f);
        EngineHost.Frame(0.02f);
        Assert.Equal("nor_" + item.color, sprite(item.view));
    }

    [Fact]
    public void DropDownMonsterShowsItsMovesBadgeOnlyWhenToldTheMoves()
    {
        Board board = load(1);
        // A monster created with 2 shows drop_monster_2. Its number badge is a child of the main
        // sprite at (0, -0.15, -0.01), hidden until setMoreMovesNum shows it with the number, and
        // hidden again by hideNum.
        Item monster = board.itemFactory.createDropDownMonster(4, 3, 2);
        monster.createView();
        DropDownMonsterItemView view = Assert.IsType<DropDownMonsterItemView>(monster.view);
        Assert.Equal("drop_monster_2", sprite(view));
        GameObject mainSprite = view.gameObject.GetComponent<GameObjAdapter>().mainSprite;
        NumberComponent badge = mainSprite.GetComponentInChildren<NumberComponent>(true);
        Assert.Same(mainSprite.transform, badge.transform.parent);
        Assert.Equal(new Vector3(0f, -0.15f, -0.01f), badge.transform.localPosition);
        Assert.False(badge.gameObject.activeSelf);
        view.setMoreMovesNum(5);
        Assert.True(badge.gameObject.activeSelf);
        Assert.Equal(5, badge.number);
        view.hideNum();
        Assert.False(badge.gameObject.activeSelf);
    }

    [Fact]
    public void WallDamageAndCrushStatesSpawnTheEffectForTheLivesLeftBesideTheWall()
    {
        // Gives the Wall prefab an Animator with an SMBEdge before the level builds its edges. Its
        // four state names and ten effect prefabs, five layers for each of the horizontal and
        // vertical groups, are set by reflection.
        startApp();
        GameObject wallPrefab = Resources.Load<GameObject>("prefab/Wall");
        Animator controller = wallPrefab.AddComponent<Animator>();
        SMBEdge smb = new SMBEdge();
        setField(smb, "m_stateNames.stateCreation", "Creation");
        setField(smb, "m_stateNames.stateIdle", "Idle");
        setField(smb, "m_stateNames.stateDamage", "Damage");
        setField(smb, "m_stateNames.stateCrush", "Crush");
        foreach (string group in new[] { "Hor", "Ver" })
            foreach (string layer in new[] { "layer5To4", "layer4To3", "layer3To2", "layer2To1", "layer1To0" })
                setField(smb, "m_FXGroup" + group + "." + layer, Resources.Load<GameObject>("effects/wall" + group + "_" + layer));
        controller.behaviours.Add(smb);
        Board board = Logic.startLevel(1).getBoard();
        Transform parent = PrefabMgr.inst.itemParent;

        // Level 1: a vertical wall of 2 lives at edge (1,4), a horizontal one of 1 life at (4,1).
        EdgeView vertical = BoardViews.inst.getEdgeView(Utils.EncodeCoord(1, 4, EdgeModel.WIDTH));
        Assert.Equal(LayoutHelper.GetItemLocalPositionFrom(0.5, 2), vertical.edgeObj.transform.localPosition);
        Assert.Equal(2, vertical.edgeObj.GetComponent<Animator>().GetInteger("CurrLives"));
        // At 2 lives, playing Crush and then Damage yields a single wall effect: layer3To2, placed
        // at the wall's own position.
        vertical.edgeObj.GetComponent<Animator>().Play("Crush");
        EngineHost.Frame(0.02f);
        vertical.edgeObj.GetComponent<Animator>().Play("Damage");
        EngineHost.Frame(0.02f);
        Transform fx = parent.Find("wallVer_layer3To2(Clone)");
        Assert.NotNull(fx);
        Assert.Equal(vertical.edgeObj.transform.localPosition, fx.localPosition);
        Assert.Equal(1, countClones(parent));

        EdgeView horizontal = BoardViews.inst.getEdgeView(Utils.EncodeCoord(4, 1, EdgeModel.WIDTH));
        // One point of damage drops the 1-life edge to 0 lives and sets the Crush trigger. Playing
        // Damage then adds no effect, while Crush adds layer1To0, bringing the wall clones to 2.
        board.edgeModel.DamageEdge(4, 1, 1);
        Assert.Equal(0, horizontal.edgeObj.GetComponent<Animator>().GetInteger("CurrLives"));
        Assert.Contains(Animator.StringToHash("Crush"), horizontal.edgeObj.GetComponent<Animator>().triggers);
        horizontal.edgeObj.GetComponent<Animator>().Play("Damage");
        EngineHost.Frame(0.02f);
        Assert.Equal(1, countClones(parent));
        horizontal.edgeObj.GetComponent<Animator>().Play("Crush");
        EngineHost.Frame(0.02f);
        Assert.NotNull(parent.Find("wallHor_layer1To0(Clone)"));
        Assert.Equal(2, countClones(parent));
    }

    /// <summary>
    /// Counts children whose name starts with "wall", the prefix of both effect groups' clones.
    /// </summary>
    static int countClones(Transform parent)
    {
        int n = 0;
        foreach (Transform t in parent) if (t.name.StartsWith("wall")) n++;
        return n;
    }

    [Fact]
    public void ItemTweensMoveTheViewAndCallBackOnce()
    {
        Board board = load(1);
        GameObject go = board.getGridItem(4, 2).view.gameObject;
        ItemTweener tweener = go.GetComponent<ItemTweener>();
        // z is set to -0.3 first. The move to cell (4,5) changes only x and y, so z is still -0.3
        // at the end.
        go.transform.localPosition = new Vector3(0f, 0f, -0.3f);
        int calls = 0;
        int updates = 0;
        // The done callback has not fired after 0.1 s of the 0.3 s move, but has fired exactly
        // once by 0.6 s. The update callback runs on several frames.
        tweener.beginMove(4f, 5f, 0.3f, () => calls++, () => updates++);
        run(0.1f);
        Assert.Equal(0, calls);
        run(0.5f);
        Vector3 target = LayoutHelper.GetItemLocalPositionFrom(4, 5);
        near(new Vector3(target.x, target.y, -0.3f), go.transform.localPosition);
        Assert.Equal(1, calls);
        Assert.True(updates > 1);

        // A teleport jumps at once to (0,0), then ends on (1,0) with one more callback.
        tweener.beginTeleport(0, 0, 1, 0, 0.2f, () => calls++);
        Assert.Equal(LayoutHelper.GetItemLocalPositionFrom(0, 0), go.transform.localPosition);
        run(0.4f);
        near(LayoutHelper.GetItemLocalPositionFrom(1, 0), go.transform.localPosition);
        Assert.Equal(2, calls);

        // The scale loops, so its callback never fires before stop and calls stays at 2.
        tweener.scaleTo(Vector3.one * 2f, 0.1f, iTween.LoopType.loop, () => calls++);
        run(0.5f);
        tweener.stop();
        Assert.Equal(2, calls);
    }

    [Fact]
    public void DoubleSwirlBoltHitsItsCellsInOrderThenCallsDoneAndGoes()
    {
        Board board = load(1);
        List<IntCoord> targets = new List<IntCoord> { new IntCoord(1, 1), new IntCoord(3, 4), new IntCoord(6, 2) };
        List<string> heard = new List<string>();
        DoubleSwirlEffect effect = new DoubleSwirlEffect(targets, c => heard.Add(c.x + "," + c.y), () => heard.Add("done"));
        GameObject emitter = board.getGridItem(5, 5).view.gameObject;
        effect.PlayTrailEffect(ParticlePlayer.Effect.DoubleSwirlEffect, emitter);
        DoubleSwirlBolt bolt = UnityEngine.Object.FindObjectOfType<DoubleSwirlBolt>();
        // The bolt starts one unit nearer the camera than the emitter, since Vector3.back is -z.
        Assert.Equal(emitter.transform.position + Vector3.back, bolt.transform.position);
        Assert.True(bolt.lineRenderer.enabled);
        // No cell is hit in the first 0.45 s, and the next 0.1 s frame brings the first hit.
        // Within another 0.5 s the other two follow in list order, then done.
        run(0.45f);
        Assert.Empty(heard);
        EngineHost.Frame(0.1f);
        Assert.Equal(new[] { "1,1" }, heard);
        run(0.5f);
        Assert.Equal(new[] { "1,1", "3,4", "6,2", "done" }, heard);
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see.
        EngineHost.Frame(0.05f);
        Assert.True(bolt == null);
    }

    [Fact]
    public void BeeIconFliesItsPathToTheOrderAndCallsBackOnlyWhenTheOrderIsComplete()
    {
        Board board = load(1);
        GameObject prefab = Resources.Load<GameObject>("prefab/CollectionIconBee");
        // The 0.5 s route time is set on the prefab's component, so every bee spawned from it uses
        // that time.
        setField(prefab.AddComponent<CollectionIconBee>(), "m_timeRoute", 0.5f);
        ConditionItem order = new GameObject("order").AddComponent<ConditionItem>();
        order.count = 2;
        order.transform.position = new Vector3(1f, 4f, 0f);
        List<Vector3> finished = new List<Vector3>();
        Item item = board.getGridItem(4, 2);
        Vector3 from = LayoutHelper.GetItemWorldPositionFromGrid(new IntCoord(4, 2));

        // The first bee reaches the order within 0.8 s and lowers its count from 2 to 1 without
        // calling back, then is deactivated.
        GameObject first = PoolsManager.inst.Spawn(prefab, null, "bee");
        CollectionIconBee bee = first.GetComponent<CollectionIconBee>();
        bee.Init(from, order, (origin, icon) => finished.Add(origin));
        bee.CacheBoardItem(item);
        near(new Vector3(from.x, from.y, 0f), first.transform.position);
        run(0.8f);
        near(order.transform.position, first.transform.position);
        Assert.Equal(1, order.count);
        Assert.Empty(finished);
        Assert.False(first.activeSelf);

        // Spawning again returns the same pooled object. Its second flight completes the order and
        // calls back once, with the start point at z 0.
        GameObject second = PoolsManager.inst.Spawn(prefab, null, "bee");
        Assert.Same(first, second);
        bee.Init(from, order, (origin, icon) => finished.Add(origin));
        run(1f);
        Assert.True(order.isComplete);
        near(new Vector3(from.x, from.y, 0f), Assert.Single(finished));
    }

    [Fact]
    public void GridCellsMapToPositionsAndBack()
    {
        startApp();
        Logic.startLevel(2);
        // Each cell's centre, and a point 0.3 across and down from it, map back to that cell: 0.3
        // is inside half a cell, 0.345 of 0.69.
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                Vector3 local = LayoutHelper.GetItemLocalPositionFromGrid(new IntCoord(x, y));
                Assert.Equal(new IntCoord(x, y), LayoutHelper.GetGridCoordFromItemLocalPosition(local));
                Assert.Equal(new IntCoord(x, y), LayoutHelper.GetGridCoordFromItemLocalPosition(local + new Vector3(0.3f, -0.3f, 0f)));
            }
        }
        // The cell is 0.69 wide, so cell (0,0) lies 4 cells from the centre: 4 × 0.69 = 2.76 left
        // and up.
        near(new Vector3(-2.76f, 2.76f, 0f), LayoutHelper.GetItemLocalPositionFrom(0, 0));
        Assert.True(new Vector2(0.69f, 0.69f) == LayoutHelper.GetCellSizeInLocalCoord());
        // With the item parent moved to (1, -2), the centre cell (4,4) sits exactly at the
        // parent's world position.
        PrefabMgr.inst.itemParent.position = new Vector3(1f, -2f, 0f);
        near(new Vector3(1f, -2f, 0f), LayoutHelper.GetItemWorldPositionFromGrid(new IntCoord(4, 4)));
    }
}
