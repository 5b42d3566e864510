using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardElementDefinition;
using ObdaLixDomain;

/// <summary>
/// The 9x9 playing field of a level: items, tiles, blockers, traps, walls and nectar, the queue of
/// removals, and the listeners told about every change. Rows grow downward.
/// </summary>
public partial class Board : IBoardUnstabilityRequester, IBoardUnstabilityRequestWithdrawer
{
	public static Board inst;

	public const int WIDTH = 9;
	public int height = 9;

	public EdgeModel edgeModel;
	public NectarModel nectarModel = new NectarModel();
	public FallBlocking _fallBlocking = new FallBlocking();
	public ScoreCalculator scoreCalculator = new ScoreCalculator();
	public OldItemFactory itemFactory;
	public int seed;

	Item[,] m_items = new Item[WIDTH, WIDTH];
	IBlocker[,] m_blockers = new IBlocker[WIDTH, WIDTH];
	Trapper[,] m_trappers = new Trapper[WIDTH, WIDTH];
	List<List<ITile>> m_tiles;
	List<List<Dictionary<int, ArrayList>>> m_tileData;
	List<FallingColumn>[] m_fallingColumns = new List<FallingColumn>[WIDTH];
	List<int> m_bottomMostGrids = new List<int>();
	List<IBoardListener> m_listeners = new List<IBoardListener>();
	List<IBoardUnstabilityClient> m_unstabilityClients = new List<IBoardUnstabilityClient>();
	List<Removal> m_removals = new List<Removal>();
	BlockerFactory m_blockerFactory = new BlockerFactory();
	GameView m_gameView = new GameView();
	bool m_initBoard;
	int m_preventFalling;
	int m_unstableRequests;
	float m_boardEnterAnimDelay;

	class Removal
	{
		public int column;
		public int row;
		public float delay;
	}

	/// <summary>
	/// Builds the board of a level: tiles, then traps, blockers, nectar and items from the tile bits.
	/// </summary>
	public Board(Hashtable level)
	{
		inst = this;
		m_initBoard = true;
		seed = Convert.ToInt32(level["seed"]);
		List<int> colors = Utils.ParseHTValueToList<int>(level["colors"] ?? new ArrayList());
		itemFactory = new OldItemFactory((uint)seed, Convert.ToInt32(level["numColors"]), colors);

		m_tiles = TileUtils.ConvertArrayFromBitToTile(level["tiles"] as ArrayList);
		m_tileData = TileUtils.GetEmptyTileDataMap();
		Hashtable defaults = level["tileData"] as Hashtable ?? new Hashtable();
		Hashtable cells = level["cellData"] as Hashtable ?? new Hashtable();
		for (int r = 0; r < height; r++)
		{
			for (int c = 0; c < WIDTH; c++)
			{
				addTileData(m_tileData[r][c], defaults);
				addTileData(m_tileData[r][c], cells[c + "_" + r] as Hashtable);
			}
		}

		Dictionary<IntCoord, int> walls = new Dictionary<IntCoord, int>();
		foreach (ArrayList wall in (level["walls"] as ArrayList) ?? new ArrayList())
		{
			walls[new IntCoord(Convert.ToInt32(wall[0]), Convert.ToInt32(wall[1]))] = Convert.ToInt32(wall[2]);
		}
		edgeModel = new EdgeModel(walls);

		for (int r = 0; r < height; r++)
		{
			for (int c = 0; c < WIDTH; c++)
			{
				initCell(c, r);
			}
		}
		// Once every cell is filled, a random colour that completes a line takes another.
		for (int r = 0; r < height; r++)
		{
			for (int c = 0; c < WIDTH; c++)
			{
				avoidLineAt(c, r);
			}
		}
		for (int c = 0; c < WIDTH; c++)
		{
			rebuildFallingColumnsForColumn(c);
		}
		m_initBoard = false;
	}

	static void addTileData(Dictionary<int, ArrayList> data, Hashtable table)
	{
		if (table == null) return;
		foreach (DictionaryEntry entry in table)
		{
			data[int.Parse(entry.Key.ToString())] = entry.Value as ArrayList;
		}
	}

	void initCell(int c, int r)
	{
		ITile tile = m_tiles[r][c];
		Dictionary<int, ArrayList> data = m_tileData[r][c];
		foreach (int bit in new int[] { (int)BoardEnum.QUICKSAND, (int)BoardEnum.TAR_PIT })
		{
			if (tile.hasProperty(bit)) m_trappers[c, r] = TrapperFactory.create(c, r, bit);
		}
		foreach (int bit in new int[] { (int)BoardEnum.BLOCKER, (int)BoardEnum.MULTICOOKIE, (int)BoardEnum.BLOCKER_2, (int)BoardEnum.ICE_BUCKET })
		{
			BaseElementDef def = tile.hasProperty(bit) ? ElementDefFactory.CreateDef(bit, data) : null;
			if (def != null)
			{
				m_blockers[c, r] = m_blockerFactory.CreateBlocker(c, r, def);
				notify(l => l.addBlocker(m_blockers[c, r], c, r));
			}
		}
		if (tile.hasProperty((int)BoardEnum.NECTAR))
		{
			BaseElementDef def = ElementDefFactory.CreateDef((int)BoardEnum.NECTAR, data);
			nectarModel.AddNectar(new TileLight(c, r, def == null ? 1 : def.life));
		}
		Item item = itemFactory.CreateItemFromTile(c, r, tile, data) ?? itemFactory.createSpecialFromTile(c, r, tile);
		if (item != null)
		{
			if (tile.hasProperty((int)BoardEnum.LOCK_A)) item.numLocks = ElementDefFactory.CreateDef((int)BoardEnum.LOCK_A, data).life;
			setItemAtGridPos(c, r, item);
			notify(l => l.addItem(item, c, r));
		}
	}

	void notify(Action<IBoardListener> call)
	{
		foreach (IBoardListener l in m_listeners.ToArray())
		{
			call(l);
		}
	}

	// ------------------------------------------------------------------ queries

	public bool isInitBoard()
	{
		return m_initBoard;
	}

	public ITile getTile(int c, int r)
	{
		return (c >= 0 && c < WIDTH && r >= 0 && r < height) ? m_tiles[r][c] : TileUtils.createTile();
	}

	/// <summary>
	/// A playable cell of the board.
	/// </summary>
	public bool inRange(int c, int r)
	{
		return !getTile(c, r).isVoid();
	}

	public bool isStaticTile(int c, int r)
	{
		return getTile(c, r).hasProperty((int)BoardEnum.STATIC);
	}

	public bool isStickyTile(int c, int r)
	{
		return getTile(c, r).hasProperty((int)BoardEnum.STICKY);
	}

	public bool isNullRowAt(int r)
	{
		for (int c = 0; c < WIDTH; c++)
		{
			if (inRange(c, r)) return false;
		}
		return true;
	}

	/// <summary>
	/// The middle of the rows that hold playable cells.
	/// </summary>
	public int getCenterRowIndex()
	{
		int top = -1;
		int bottom = -1;
		for (int r = 0; r < height; r++)
		{
			if (isNullRowAt(r)) continue;
			if (top < 0) top = r;
			bottom = r;
		}
		return top < 0 ? height / 2 : (top + bottom) / 2;
	}

	public Item getGridItem(int c, int r)
	{
		if (c < 0 || c >= WIDTH || r < 0 || r >= height) return null;
		return m_items[c, r];
	}

	public IBlocker getBlocker(int c, int r, bool includeIndestructible = true)
	{
		if (c < 0 || c >= WIDTH || r < 0 || r >= height) return null;
		IBlocker blocker = m_blockers[c, r];
		return (blocker != null && (includeIndestructible || !blocker.isIndestructible)) ? blocker : null;
	}

	public Trapper getTrapper(int c, int r)
	{
		if (c < 0 || c >= WIDTH || r < 0 || r >= height) return null;
		return m_trappers[c, r];
	}

	public List<Item> getAllItems()
	{
		List<Item> list = new List<Item>();
		for (int r = 0; r < height; r++)
		{
			for (int c = 0; c < WIDTH; c++)
			{
				if (m_items[c, r] != null) list.Add(m_items[c, r]);
			}
		}
		return list;
	}

	/// <summary>
	/// Items whose special has any bit of the flag.
	/// </summary>
	public List<Item> getItemsOfType(int flag)
	{
		return getAllItems().FindAll(item => (item.special & flag) != 0);
	}

	public List<IntCoord> getCollectorTiles()
	{
		List<IntCoord> list = new List<IntCoord>();
		for (int r = 0; r < height; r++)
		{
			for (int c = 0; c < WIDTH; c++)
			{
				if (getTile(c, r).hasProperty((int)BoardEnum.COLLECTOR)) list.Add(new IntCoord(c, r));
			}
		}
		return list;
	}

	/// <summary>
	/// The lowest playable cell of each column, as EncodeCoord(c, r, WIDTH).
	/// </summary>
	public List<int> getBottomMostGrids()
	{
		return m_bottomMostGrids;
	}

	public GameView getGameView()
	{
		return m_gameView;
	}

	public void setBoardEnterAnimDelay(float delay)
	{
		m_boardEnterAnimDelay = delay;
	}

	public float getBoardEnterAnimDelay()
	{
		return m_boardEnterAnimDelay;
	}

	// ------------------------------------------------------------------ listeners

	/// <summary>
	/// A listener that can hold the board unstable also joins the unstability polling.
	/// </summary>
	public void addListener(IBoardListener listener)
	{
		m_listeners.Add(listener);
		IBoardUnstabilityClient client = listener as IBoardUnstabilityClient;
		if (client != null) m_unstabilityClients.Add(client);
	}

	public List<IBoardListener> getListeners()
	{
		return m_listeners;
	}

	public void notifyListenersThatEdgeRemoved(int key)
	{
		notify(l => l.removeEdge(key));
	}

	// ------------------------------------------------------------------ changes

	/// <summary>
	/// Puts the item in the cell (null empties it) and moves the item's column/row there.
	/// </summary>
	public void setItemAtGridPos(int c, int r, Item item)
	{
		m_items[c, r] = item;
		if (item != null)
		{
			item.column = c;
			item.row = r;
		}
	}

	/// <summary>
	/// Takes the item off the board at once.
	/// </summary>
	public void removeItem(Item item)
	{
		if (getGridItem(item.column, item.row) == item)
		{
			m_items[item.column, item.row] = null;
		}
		item.markDestroyed();
	}

	/// <summary>
	/// Builds a new item from the definition in the cell; listeners hear remove, then add.
	/// </summary>
	public Item ReplaceItem(int c, int r, ItemElementDef def)
	{
		Item old = getGridItem(c, r);
		Item item = itemFactory.CreateItem(c, r, def);
		if (old != null)
		{
			removeItem(old);
			notify(l => l.removeItem(old, c, r));
		}
		setItemAtGridPos(c, r, item);
		if (item != null) notify(l => l.addItem(item, c, r));
		return item;
	}

	/// <summary>
	/// Turns the item in the cell into a special of the given colour; src is the cause for scoring.
	/// </summary>
	public Item transform(int c, int r, int special, int color, int[] src)
	{
		Item old = getGridItem(c, r);
		Item item = itemFactory.createSpecial(c, r, color, special);
		if (item == null) return null;
		if (item.getDestructionPlan() != null) item.getDestructionPlan().setSourceType(src);
		if (old != null)
		{
			old.markDestroyed();
			notify(l => l.replaceItem(old, item, c, r));
		}
		setItemAtGridPos(c, r, item);
		return item;
	}

	public void addForRemoval(int c, int r, float delay = 0)
	{
		Removal removal = new Removal();
		removal.column = c;
		removal.row = r;
		removal.delay = delay;
		m_removals.Add(removal);
		Item item = getGridItem(c, r);
		if (item != null) item.markToBeRemoved();
	}

	public void breakItemLock(Item item, int damage)
	{
		item.numLocks = Math.Max(0, item.numLocks - damage);
		notify(l => l.damageLock(item, damage));
		if (item.numLocks == 0) notify(l => l.removeLock(new IntCoord(item.column, item.row)));
	}

	/// <summary>
	/// Hits the blocker in the cell; at zero strength it goes and listeners hear removeBlocker.
	/// </summary>
	public void damageBlocker(int c, int r, int damage)
	{
		IBlocker blocker = getBlocker(c, r);
		if (blocker == null) return;
		int taken = blocker.decreaseStrength(damage);
		notify(l => l.damageBlocker(blocker, taken));
		if (blocker.strength() <= 0)
		{
			m_blockers[c, r] = null;
			notify(l => l.removeBlocker(blocker, c, r));
		}
	}

	// ------------------------------------------------------------------ falling

	public void pushPreventAllItemsFromFalling()
	{
		m_preventFalling++;
	}

	public void popPreventAllItemsFromFalling()
	{
		if (m_preventFalling > 0) m_preventFalling--;
	}

	public bool isFallingPrevented()
	{
		return m_preventFalling > 0;
	}

	/// <summary>
	/// Splits the column into runs items fall through, and refreshes its bottom-most cell.
	/// </summary>
	public void rebuildFallingColumnsForColumn(int c)
	{
		m_fallingColumns[c] = new RebuildFallingColumnsRemovingItemsThatDontFit().rebuild(this, c);
		m_bottomMostGrids.RemoveAll(key => key % WIDTH == c);
		for (int r = height - 1; r >= 0; r--)
		{
			if (inRange(c, r))
			{
				m_bottomMostGrids.Add(Utils.EncodeCoord(c, r, WIDTH));
				break;
			}
		}
	}

	public FallingColumn getFallingColumnByCoordinate(int c, int r)
	{
		if (c < 0 || c >= WIDTH || m_fallingColumns[c] == null) return null;
		return m_fallingColumns[c].Find(fc => fc.contains(r));
	}

	// ------------------------------------------------------------------ frame

	/// <summary>
	/// One frame: runs due removals (with their destruction plans and scores), lets items fall into
	/// the gaps unless falling is held, then settles a move under way.
	/// </summary>
	public void tick(float deltaTime)
	{
		_fallBlocking.tick(deltaTime);
		bool held = isHeldUnstable();
		List<Removal> due = new List<Removal>();
		foreach (Removal removal in m_removals)
		{
			removal.delay -= deltaTime;
			if (removal.delay <= 0) due.Add(removal);
		}
		m_removals.RemoveAll(due.Contains);
		foreach (Removal removal in due)
		{
			removeAt(removal.column, removal.row);
		}
		fall();
		for (int r = 0; r < height; r++)
		{
			for (int c = 0; c < WIDTH; c++)
			{
				if (m_items[c, r] != null) m_items[c, r].tick(deltaTime);
			}
		}
		foreach (TempBubble companion in getAllItems().OfType<TempBubble>())
		{
			if (companion.lifeTicks > 0 && --companion.lifeTicks == 0) addForRemoval(companion.column, companion.row);
		}
		pollUnstabilityClients();
		// When the last client lets go, the board fills before it settles.
		if (held && !isHeldUnstable()) fall();
		settleMove(due.Count > 0);
	}

	/// <summary>
	/// Unless falling is held, items fall into the gaps and the level's spawners fill those left.
	/// </summary>
	void fall()
	{
		if (isFallingPrevented()) return;
		for (int c = 0; c < WIDTH; c++)
		{
			foreach (FallingColumn fc in m_fallingColumns[c])
			{
				fc.settle(this);
			}
		}
		if (spawnerManager != null) spawnerManager.FillGapsBelowSpawnerBySpawningNewItems();
	}

	/// <summary>
	/// Once no removal is pending, clients may hold the board unstable; while any hold it, they are
	/// asked each frame whether they withdraw.
	/// </summary>
	void pollUnstabilityClients()
	{
		if (m_removals.Count > 0) return;
		bool held = isHeldUnstable();
		foreach (IBoardUnstabilityClient client in m_unstabilityClients.ToArray())
		{
			if (held) client.chanceToWithdrawRequestForUnstableBoard(this);
			else client.chanceToRequestUnstableBoard(this);
		}
	}

	public void requestUnstableBoard()
	{
		m_unstableRequests++;
	}

	public void withdrawRequestForUnstableBoard()
	{
		if (m_unstableRequests > 0) m_unstableRequests--;
	}

	public bool isHeldUnstable()
	{
		return m_unstableRequests > 0;
	}

	void removeAt(int c, int r)
	{
		Item item = getGridItem(c, r);
		if (item == null || item.isDestroyed()) return;
		if (item.hasLock())
		{
			scoreCalculator.calculateBasicScoreForLockMatchN(c, r, (int)BoardEnum.LOCK_A, 1);
			breakItemLock(item, 1);
			item.unmarkToBeRemoved();
			return;
		}
		removeItem(item);
		notify(l => l.removeItem(item, c, r));
		notify(l => l.destroyItem(item));
		if (item.targetJamJar != null) item.targetJamJar.Fill();
		if (item.triggerLightOnDestroy) damageNectarBeneath(c, r, item.getDestructionPlan());
		damageWallsBeside(c, r);
		if (getBlocker(c, r) != null && item.removeBlockersOnDestroy)
		{
			scoreCalculator.calculateBasicScoreForBlockerMatchN(getBlocker(c, r), 1);
			damageBlocker(c, r, 1);
		}
		if (item.removeBlockersOnDestroy) hitIceBucketsBeside(c, r);
		IDestructionPlan plan = item.getDestructionPlan();
		if (plan == null) return;
		foreach (IntCoord coord in plan.getCoords())
		{
			// A blocker with no piece on it takes the blast itself, and a locked piece loses its lock
			// and keeps its cell; shot glasses are left to their collectors.
			Item target = getGridItem(coord.x, coord.y);
			IBlocker blocker = getBlocker(coord.x, coord.y);
			if (target == null && blocker != null && (coord.x != c || coord.y != r))
			{
				scoreCalculator.calculateBasicScoreForBlockerInDestructionPlan(plan, blocker);
				damageBlocker(coord.x, coord.y, 1);
			}
			else if (target != null && target.hasLock() && !target.isToBeRemoved())
			{
				scoreCalculator.calculateBasicScoreForLockInDestructionPlan(plan, coord.x, coord.y, (int)BoardEnum.LOCK_A);
				breakItemLock(target, 1);
			}
			else if (target != null && !target.isToBeRemoved() && !target.isInDestructible && !ItemType.isShotGlass(target.special))
			{
				scoreCalculator.calculateBasicScoreForItemInDestructionPlan(plan, target);
				addForRemoval(coord.x, coord.y);
			}
		}
		enterCompanion(plan, c, r);
	}

	/// <summary>
	/// The companion of a bubble's plan drops into the lowest empty cell of the column the bubble went
	/// off in, as a spawned piece does; that of a bubble pair's plan takes the cell its bubble left. It
	/// lives for its life ticks, then goes with a blast of its own.
	/// </summary>
	void enterCompanion(IDestructionPlan plan, int c, int r)
	{
		DPlan_Bubble bubble = plan as DPlan_Bubble;
		Item companion = bubble != null ? bubble.companion : plan is DPlan_Bomb_5x5 ? ((DPlan_Bomb_5x5)plan).companion : null;
		if (companion == null) return;
		if (bubble == null)
		{
			c = companion.column;
			r = companion.row;
		}
		else
		{
			FallingColumn fc = getFallingColumnByCoordinate(c, r);
			if (fc == null) return;
			r = lowestEmptyRow(fc);
			if (r < fc.top) return;
		}
		setItemAtGridPos(c, r, companion);
		notify(l => l.addItem(companion, c, r));
	}

	/// <summary>
	/// The lowest cell of the falling column with neither item nor blocker; above its top when all are taken.
	/// </summary>
	int lowestEmptyRow(FallingColumn fc)
	{
		int r = fc.bottom;
		while (r >= fc.top && (getGridItem(fc.column, r) != null || getBlocker(fc.column, r) != null)) r--;
		return r;
	}

	static readonly IntCoord[] s_sides = { new IntCoord(0, -1), new IntCoord(0, 1), new IntCoord(-1, 0), new IntCoord(1, 0) };

	/// <summary>
	/// An item going next to an ice bucket charges it one stage.
	/// </summary>
	void hitIceBucketsBeside(int c, int r)
	{
		foreach (IntCoord d in s_sides)
		{
			if (getBlocker(c + d.x, r + d.y) is IceBucket) damageBlocker(c + d.x, r + d.y, 1);
		}
	}

	/// <summary>
	/// A jar beside the match, of its colour and not full, that the matched fruits fly into.
	/// </summary>
	ItemJamJar jarBeside(List<IntCoord> coords, int color)
	{
		foreach (IntCoord coord in coords)
		{
			foreach (IntCoord d in s_sides)
			{
				Item item = getGridItem(coord.x + d.x, coord.y + d.y);
				if (item.IsJamJarAndIsNotFull() && item.color == color) return (ItemJamJar)item;
			}
		}
		return null;
	}

	/// <summary>
	/// A spawner standing on a teleporter leaves the filling of its cell to the teleporter.
	/// </summary>
	public bool IsTeleporterPrior(ItemSpawner spawner)
	{
		return getTile(spawner.column, spawner.row).hasProperty((int)BoardEnum.TELEPORTER);
	}

	/// <summary>
	/// Puts one new item per request into the lowest empty cells of the falling column. The list is
	/// copied, so the caller may clear it afterwards.
	/// </summary>
	public void CreateItemFromSpawnerRequests(FallingColumn fc, List<ItemSpawnRequest> requests)
	{
		List<ItemSpawnRequest> copy = new List<ItemSpawnRequest>(requests);
		foreach (ItemSpawnRequest request in copy)
		{
			int r = lowestEmptyRow(fc);
			if (r < fc.top) return;
			Item item = itemFactory.CreateItem(fc.column, r, request.itemDef);
			setItemAtGridPos(fc.column, r, item);
			notify(l => l.addItem(item, fc.column, item.row));
		}
	}

	/// <summary>
	/// The level's spawners and stocks, set by the level set-up; they fill the gaps after each fall.
	/// </summary>
	public ItemSpawnerManager spawnerManager;

	/// <summary>
	/// The tile data of a cell (bit to config values).
	/// </summary>
	public Dictionary<int, ArrayList> getTileData(int c, int r)
	{
		return m_tileData[r][c];
	}
}

/// <summary>
/// A cell that drops new items into its column.
/// </summary>
public class ItemSpawner : IImmutableGridItem
{
	IItemSpawnerAmmunitionPack m_ammunitionPack = new ItemSpawnerAmmunitionPackEmpty();

	/// <summary>
	/// The spawner's pack holds the plain fruit when it may drop it, and each ammo of its definition.
	/// </summary>
	public ItemSpawner(int col, int row, SpawnerElementDef def)
	{
		column = col;
		this.row = row;
		if (def.canSpawnNormalFruit) m_ammunitionPack = new ItemSpawnerAmmuitionVariant(ElementDefFactory.CreateDefaultItemDef(), m_ammunitionPack);
		foreach (ItemElementDef ammo in def.ammoDefs) m_ammunitionPack = new ItemSpawnerAmmuitionVariant(ammo, m_ammunitionPack);
	}

	public int column { get; set; }
	public int row { get; set; }

	public bool CanSpawnItemOfType(ItemElementDef def)
	{
		return m_ammunitionPack.CanSpawnItemOfType(def);
	}
}

/// <summary>
/// One item a spawner is asked to drop.
/// </summary>
public class ItemSpawnRequest
{
	public ItemElementDef itemDef;
	public bool isHandled;
	/// <summary>
	/// Given by the stock that ships the request; the board does not read it.
	/// </summary>
	public int priority;

	public ItemSpawnRequest()
	{
	}

	public ItemSpawnRequest(ItemElementDef def, int priority)
	{
		itemDef = def;
		this.priority = priority;
	}

	/// <summary>
	/// A plain fruit of a random colour.
	/// </summary>
	public static ItemSpawnRequest CreateDefaultRequest()
	{
		ItemSpawnRequest request = new ItemSpawnRequest();
		request.itemDef = ElementDefFactory.CreateDefaultItemDef();
		return request;
	}
}

/// <summary>
/// A run of cells in one column that items fall through, top row to bottom row.
/// </summary>
public class FallingColumn
{
	public int column;
	public int top;
	public int bottom;

	public FallingColumn(int column, int top, int bottom)
	{
		this.column = column;
		this.top = top;
		this.bottom = bottom;
	}

	public bool contains(int row)
	{
		return row >= top && row <= bottom;
	}

	/// <summary>
	/// Items on their way down in this column: none, as a fall lands at once.
	/// </summary>
	public int getSize()
	{
		return 0;
	}

	/// <summary>
	/// Drops items onto the empty cells below them (a blocker, a locked piece, or a piece waiting for its
	/// removal, holds up what is above it); the level's spawners fill the gaps left at the top.
	/// </summary>
	public void settle(Board board)
	{
		int target = bottom;
		for (int r = bottom; r >= top; r--)
		{
			if (board._fallBlocking.IsPositionBlocked(column, r)) return;
			if (board.getBlocker(column, r) != null)
			{
				target = r - 1;
				continue;
			}
			Item item = board.getGridItem(column, r);
			if (item == null) continue;
			if ((!item.canSlide || item.hasLock() || item.isToBeRemoved()) && r != target)
			{
				target = r - 1;
				continue;
			}
			if (r != target)
			{
				board.setItemAtGridPos(column, r, null);
				board.setItemAtGridPos(column, target, item);
			}
			target--;
		}
	}
}

/// <summary>
/// Splits a column into falling columns at void and static cells and at walls below a cell.
/// </summary>
public class RebuildFallingColumns
{
	public List<FallingColumn> rebuild(Board board, int c)
	{
		List<FallingColumn> list = new List<FallingColumn>();
		int top = -1;
		for (int r = 0; r < board.height; r++)
		{
			bool open = board.inRange(c, r) && !board.isStaticTile(c, r);
			if (open && top < 0) top = r;
			bool ends = !open || r == board.height - 1 || board.edgeModel.HasEdge(c, r, new IntCoord(0, 1));
			if (top >= 0 && ends)
			{
				list.Add(new FallingColumn(c, top, open ? r : r - 1));
				top = -1;
			}
		}
		return list;
	}
}

/// <summary>
/// Holds items from falling in parts of a column for a while.
/// </summary>
public class FallBlocking
{
	public class FallBlocker
	{
		public enum EType
		{
			All,
			Above
		}

		public EType type;
		public int column;
		public int row;
		public float timeLeft;
	}

	List<FallBlocker> m_blockers = new List<FallBlocker>();

	/// <summary>
	/// All blocks the column down to the row, Above only the cells above it; row 9 is the whole column.
	/// </summary>
	public void PushFallBlocker(FallBlocker.EType type, int col, int row, float duration)
	{
		FallBlocker blocker = new FallBlocker();
		blocker.type = type;
		blocker.column = col;
		blocker.row = row;
		blocker.timeLeft = duration;
		m_blockers.Add(blocker);
	}

	public bool IsPositionBlocked(int col, int row)
	{
		return m_blockers.Exists(b => b.column == col && (b.type == FallBlocker.EType.All ? row <= b.row : row < b.row));
	}

	public void tick(float deltaTime)
	{
		m_blockers.RemoveAll(b => (b.timeLeft -= deltaTime) <= 0);
	}

	public bool isBlocking()
	{
		return m_blockers.Count > 0;
	}
}

/// <summary>
/// The score view of the board: one floating score per award, added to the level's score.
/// </summary>
public class GameView
{
	public class ScorePopup
	{
		public double x;
		public double y;
		public int score;
	}

	public List<ScorePopup> popups = new List<ScorePopup>();

	public void addScoreNew(double x, double y, int color, int score, Item item, IDestructionPlan plan)
	{
		ScorePopup popup = new ScorePopup();
		popup.x = x;
		popup.y = y;
		popup.score = score;
		popups.Add(popup);
		ScoreHolder.inst.addScore(score);
	}
}
