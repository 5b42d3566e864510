using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's looks: a view for each item (ItemViewFactory), blocker, trap and wall, spawned from
/// PrefabMgr's prefabs through PoolsManager under the item parent and placed on their cells. Made by
/// the level set-up for the board it loaded (which already holds its pieces), then kept in step as
/// the board tells it of changes.
/// </summary>
public class BoardViews : BoardListenerAdapter
{
	public static BoardViews inst;

	private Board r_board;
	private TrapperView[,] m_trapperViews = new TrapperView[Board.WIDTH, Board.WIDTH];
	private Dictionary<int, EdgeView> m_edgeViews = new Dictionary<int, EdgeView>();

	public BoardViews(Board board)
	{
		inst = this;
		r_board = board;
		for (int r = 0; r < board.height; r++)
		{
			for (int c = 0; c < Board.WIDTH; c++)
			{
				if (board.getTrapper(c, r) != null) addTrapper(board.getTrapper(c, r), c, r);
				if (board.getBlocker(c, r) != null) addBlocker(board.getBlocker(c, r), c, r);
				if (board.getGridItem(c, r) != null) addItem(board.getGridItem(c, r), c, r);
			}
		}
		foreach (int key in board.edgeModel.GetAllEdgeKeys())
		{
			addEdge(key);
		}
	}

	public EdgeView getEdgeView(int key)
	{
		EdgeView view;
		m_edgeViews.TryGetValue(key, out view);
		return view;
	}

	private static GameObject spawn(GameObject prefab, string key, double x, double y)
	{
		GameObject go = PoolsManager.inst.Spawn(prefab, PrefabMgr.inst.itemParent, key);
		go.transform.localPosition = LayoutHelper.GetItemLocalPositionFrom(x, y);
		return go;
	}

	private void addTrapper(Trapper trapper, int c, int r)
	{
		GameObject go = spawn(PrefabMgr.inst.Trapper, trapper.name, c, r);
		TrapperView view = trapper is TrapperTarPit ? new TarPitView(trapper, go) : new TrapperView(trapper, go);
		view.init();
		m_trapperViews[c, r] = view;
	}

	private void addEdge(int key)
	{
		EdgeViewInitParam param = r_board.edgeModel.ConstructViewParam(key);
		// Walls sit between cells: edge-grid (7, 4) is half-way between cells (3, 2) and (4, 2).
		GameObject go = spawn(PrefabMgr.inst.Wall, "wall", param.matX / 2.0, param.matY / 2.0);
		m_edgeViews[key] = new EdgeView(go, param);
	}

	public override void addItem(Item item, int column, int row)
	{
		item.createView();
		if (item.view != null) item.view.gameObject.transform.localPosition = LayoutHelper.GetItemLocalPositionFrom(column, row);
	}

	public override void removeItem(Item item, int column, int row)
	{
		if (item.view != null && item.view.gameObject != null) PoolsManager.inst.Unspawn(item.view.gameObject, 0, 0f);
	}

	public override void replaceItem(Item oldItem, Item newItem, int column, int row)
	{
		removeItem(oldItem, column, row);
		addItem(newItem, column, row);
	}

	public override void addBlocker(IBlocker blocker, int column, int row)
	{
		Blocker b = blocker as Blocker;
		if (b == null) return;
		GameObject go = spawn(PrefabMgr.inst.Blocker, b.GetType().Name, column, row);
		BlockerView view;
		if (b is Snow) view = new SnowView(b, go);
		else if (b is Fudge) view = new FudgeView(b, go);
		else if (b is Mud) view = new MudView(b, go);
		else if (b is IceBucket) view = new IceBucketView(b, go);
		else view = new BlockerView(b, go);
		view.init();
		b.view = view;
	}

	public override void removeBlocker(IBlocker blocker, int column, int row)
	{
		BlockerView view = (blocker as Blocker) == null ? null : (blocker as Blocker).view as BlockerView;
		if (view != null) view.remove();
	}

	public override void damageEdge(int key, int damage)
	{
		EdgeView view = getEdgeView(key);
		if (view != null) view.damage(damage);
	}

	public override void removeEdge(int key)
	{
		EdgeView view = getEdgeView(key);
		if (view != null) view.crush();
		m_edgeViews.Remove(key);
	}

	/// <summary>
	/// Swirl+swirl: a bolt flies from each swirl's view over the cells the combo clears.
	/// </summary>
	public override void specialMixed(int mixType, SwapInfo swap, List<Item> items = null, IntCoord coord = null)
	{
		if (mixType != ComboType.COLOR_COLOR) return;
		foreach (Item swirl in new Item[] { swap.item_a, swap.item_b })
		{
			new DoubleSwirlEffect(swap.item_a.getDestructionPlan().getCoords(), null, null).PlayTrailEffect(ParticlePlayer.Effect.DoubleSwirlEffect, swirl.view.gameObject);
		}
	}

	/// <summary>
	/// Once the board settles, every item's view stands on its item's cell.
	/// </summary>
	public override void boardStabilized(int matchWaves)
	{
		foreach (Item item in r_board.getAllItems())
		{
			if (item.view != null && item.view.gameObject != null) item.view.gameObject.transform.localPosition = LayoutHelper.GetItemLocalPositionFrom(item.column, item.row);
		}
	}
}

/// <summary>
/// The look of a wall: its prefab's Animator, driven through the SMBEdge of the wall's controller
/// (direction, lives, damage and crush).
/// </summary>
public class EdgeView
{
	public GameObject edgeObj;
	private Animator r_animator;
	private SMBEdge r_smbEdge;
	private int m_lives;

	public EdgeView(GameObject go, EdgeViewInitParam param)
	{
		edgeObj = go;
		m_lives = param.lives;
		r_animator = go.GetComponent<Animator>();
		r_smbEdge = r_animator.GetBehaviour<SMBEdge>();
		if (r_smbEdge == null) return;
		r_smbEdge.CacheDirection(EdgeModel.IsHorizontal(param.matX, param.matY) ? SMBEdge.Direction.Horizontal : SMBEdge.Direction.Vertical);
		r_smbEdge.SetCurrentLives(r_animator, m_lives);
	}

	public void damage(int amount)
	{
		m_lives = Mathf.Max(0, m_lives - amount);
		if (r_smbEdge == null) return;
		r_smbEdge.SetCurrentLives(r_animator, m_lives);
		r_smbEdge.SetDamage(r_animator);
	}

	public void crush()
	{
		m_lives = 0;
		if (r_smbEdge == null) return;
		r_smbEdge.SetCurrentLives(r_animator, 0);
		r_smbEdge.SetCrush(r_animator);
	}
}
