using System;
using System.Collections.Generic;

/// <summary>
/// A board cell; a class, so a missing coordinate can be null.
/// </summary>
public class IntCoord
{
	public int x;
	public int y;

	public IntCoord(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public override bool Equals(object obj)
	{
		IntCoord other = obj as IntCoord;
		return other != null && other.x == x && other.y == y;
	}

	public override int GetHashCode()
	{
		return x * 31 + y;
	}
}

/// <summary>
/// Two swapped items: item_a came from (x0,y0), item_b from (x1,y1).
/// </summary>
public class SwapInfo
{
	public Item item_a;
	public Item item_b;
	public int x0;
	public int y0;
	public int x1;
	public int y1;
	public bool isFreeSwap;

	public SwapInfo(Item a, Item b)
	{
		item_a = a;
		item_b = b;
		x0 = a.column;
		y0 = a.row;
		x1 = b.column;
		y1 = b.row;
	}

	public bool isHorizontal()
	{
		return y0 == y1;
	}
}

public enum SwitchState
{
	SUCCESS,
	FAIL
}

/// <summary>
/// Pattern ids of a match; the numbers are the keys of the score table.
/// </summary>
public static class MatchType
{
	public const int STRIPER = 4;
	public const int THREE = 3;
	public const int BUBBLE = 2;
	public const int COLORBOMB = 5;
}

/// <summary>
/// A match of one colour: its pattern, cell (x,y), size and bounding box (north is the smaller row).
/// </summary>
public class Match
{
	public int patternId;
	public int x;
	public int y;
	public int width;
	public int color;
	public int west;
	public int east;
	public int north;
	public int south;
}

/// <summary>
/// Kinds of special+special mix told to IBoardListener.specialMixed.
/// </summary>
public static class ComboType
{
	public const int COLOR_COLOR = 1;
	public const int COLOR_COLORBUBBLE = 2;
	public const int COLOR_COLORSTRIPE = 3;
	public const int STRIPE_BUBBLE = 4;
	public const int STRIPE_STRIPE = 5;
	public const int BUTTERFLY_STRIP = 7;
	public const int BUTTERFLY_BUBBLE = 8;
	public const int BUTTERFLY_COLOR = 9;
	public const int BUTTERFLY_BUTTERFLY = 10;
	public const int BOMB_VISUAL_ONLY = 11;
}

public interface IBoardListener
{
	void switchMade(SwapInfo swap, SwitchState switchState);
	void addItem(Item item, int column, int row);
	void removeItem(Item item, int column, int row);
	void removeBlocker(IBlocker blocker, int column, int row);
	void removeLock(IntCoord coord);
	void removeEdge(int key);
	void damageBlocker(IBlocker blocker, int damage);
	void damageLock(Item lockedItem, int damage);
	void damageEdge(int key, int damage);
	void addBlocker(IBlocker blocker, int column, int row);
	void replaceItem(Item oldItem, Item newItem, int column, int row);
	void destroyItem(Item item);
	void specialMixed(int mixType, SwapInfo swap, List<Item> items = null, IntCoord coord = null);
	void boardStabilized(int matchWaves);
}

/// <summary>
/// The board's own listener: turns swap, add and remove notices into events others subscribe to.
/// </summary>
public class BoardListener : BoardListenerAdapter
{
	public static BoardListener inst;

	public event Action<SwapInfo, SwitchState> switchMadeEvent;
	public event Action<Item, int, int> addItemEvent;
	public event Action<Item, int, int> removeItemEvent;

	public override void switchMade(SwapInfo swap, SwitchState switchState)
	{
		if (switchMadeEvent != null) switchMadeEvent(swap, switchState);
	}

	public override void addItem(Item item, int column, int row)
	{
		if (addItemEvent != null) addItemEvent(item, column, row);
	}

	public override void removeItem(Item item, int column, int row)
	{
		if (removeItemEvent != null) removeItemEvent(item, column, row);
	}

	/// <summary>
	/// A removal made outside the board's queue: every board listener hears it, this one too.
	/// </summary>
	public void OnRemoveItemHandler(Item item, int column, int row)
	{
		foreach (IBoardListener l in Board.inst.getListeners().ToArray()) l.removeItem(item, column, row);
	}
}

public interface IBoardUnstabilityRequester
{
	void requestUnstableBoard();
}

public interface IBoardUnstabilityRequestWithdrawer
{
	void withdrawRequestForUnstableBoard();
}

/// <summary>
/// A listener that may hold the board unstable (e.g. while jars move) until it withdraws.
/// </summary>
public interface IBoardUnstabilityClient
{
	void chanceToRequestUnstableBoard(IBoardUnstabilityRequester request);
	void chanceToWithdrawRequestForUnstableBoard(IBoardUnstabilityRequestWithdrawer withdrawReq);
}

public interface ITickable
{
	void tick(float deltaTime);
	bool isDone();
}

/// <summary>
/// Anything that sits on one board cell.
/// </summary>
public interface IImmutableGridItem
{
	int column { get; }
	int row { get; }
}

public enum ParticleEventType
{
	NONE,
	COLOR_COLOR_MERGE_BEGIN,
	COLOR_STRIPE_MERGE_BEGIN,
	COLORSTRIPE_BUBBLE_MERGE_BEGIN
}

/// <summary>
/// Debug trace of board events; keeps the last events for inspection.
/// </summary>
public static class DbgMgr
{
	public enum EventType
	{
		SWIRL,
		MERGE_SWIRL_STRIPE,
		MERGE_STRIPE_BUBBLE,
		MERGE_STRIPE_STRIPE,
		MERGE_BUBBLE_BUBBLE
	}

	public static List<string> events = new List<string>();

	public static void Log(EventType type, int value = 0)
	{
		events.Add(type + ":" + value);
		if (events.Count > 100) events.RemoveAt(0);
	}
}

/// <summary>
/// The board runs at 30 ticks a second.
/// </summary>
public static class Ticks
{
	public const int TICKS_PER_SEC = 30;

	public static float ticks2Sec(int ticks)
	{
		return ticks / (float)TICKS_PER_SEC;
	}
}

public enum GameState
{
	STATE_GAME_PREPARE,
	STATE_GAME,
	STATE_GAME_OVER
}

/// <summary>
/// Tile property bits of the level data (a tile's value is the sum of 2^bit).
/// </summary>
public enum BoardEnum
{
	OPEN = 0,
	SCRATCH = 1,
	ICE_PACK = 2,
	NECTAR = 3,
	FRUIT_SPAWNER_1 = 4,
	FRUIT = 5,
	BUTTERFLY = 6,
	ICE_LEVEL_1 = 7,
	HONEY_LEVEL_1 = 8,
	JELLYFISH = 9,
	SPECIAL_BUBBLE = 10,
	SPECIAL_LINE = 11,
	SPECIAL_COLUMN = 12,
	SPECIAL_COLOR = 14,
	COLLECTOR = 15,
	LOCK_A = 16,
	STATIC = 17,
	BLOCKER = 18,
	MULTICOOKIE = 19,
	STICKY = 20,
	TELEPORTER = 21,
	BLOCKER_2 = 26,
	ICE_BUCKET = 28,
	QUICKSAND = 31,
	TAR_PIT = 32,
	POPSICLE = 33,
	JAM_JAR = 38,
	SHOT_GLASS = 39
}

/// <summary>
/// Legacy item values; each equals the matching ItemType constant.
/// </summary>
public enum BoardBinaryNumEnum
{
	FRUIT = ItemType.NOT_SPECIAL,
	DOUBLE_YUMMOD = ItemType.BUBBLE_1,
	SPECIAL_CIRCUMSTANCE_COLORED = ItemType.STRIPER_1,
	SPECIAL_CIRCUMSTANCE_WRAPPED = ItemType.STRIPER_2,
	SCRATCH = ItemType.TYPE_COCOLIQ,
	BUTTERFLY = ItemType.BUTTERFLY,
	SHOT_GLASS = ItemType.INGREDIENT,
	POPSICLE = ItemType.POPSICLE_LIFE,
	SUGAR_ICING = ItemType.LICQUERICE_SQUARE,
	JAM_JAR = ItemType.JAM_JAR
}

namespace BoardElementDefinition
{
	public enum SpecialFX
	{
		NORMAL = 0,
		STRIPE_ROW = 1,
		STRIPE_COLUMN = 2,
		BUBBLE = 3
	}

	/// <summary>
	/// The name two files alias as BoardDef.
	/// </summary>
	public class Def : BaseElementDef
	{
	}
}

public static class TileMapConstants
{
	public const int BIT_SPECIAL_COLOR = (int)BoardEnum.SPECIAL_COLOR;
	public const int BIT_SPECIAL_BUTTERFLY = (int)BoardEnum.BUTTERFLY;
	public static int BIT_SPECIAL_BUBBLE = (int)BoardEnum.SPECIAL_BUBBLE;
	public static int BIT_SPECIAL_LINE = (int)BoardEnum.SPECIAL_LINE;
	public static int BIT_SPECIAL_COLUMN = (int)BoardEnum.SPECIAL_COLUMN;

	/// <summary>
	/// The tile bits whose element definition puts an item on a cell, in the order they are looked for;
	/// the special bits above are read by createSpecialFromTile.
	/// </summary>
	public static readonly int[] BITLIST_FRUIT = new int[] {
		(int)BoardEnum.FRUIT, BIT_SPECIAL_BUTTERFLY, (int)BoardEnum.SHOT_GLASS, (int)BoardEnum.POPSICLE, (int)BoardEnum.JAM_JAR };
}

public interface ITile
{
	List<int> properties { get; set; }
	bool hasProperty(int bit);
	int getShotGlass();
	void removeValueHard(int bit);
	void copyProperties(ITile other);
	void addPropertiesArray(string binaryDigits);
	bool isVoid();
}

/// <summary>
/// One cell of the level map: the set of its property bits. A tile with none is no cell.
/// </summary>
public class Tile : ITile
{
	List<int> m_properties = new List<int>();

	public List<int> properties
	{
		get { return m_properties; }
		set { m_properties = value; }
	}

	public bool hasProperty(int bit)
	{
		return m_properties.Contains(bit);
	}

	public int getShotGlass()
	{
		return hasProperty((int)BoardEnum.SHOT_GLASS) ? 0 : -1;
	}

	public void removeValueHard(int bit)
	{
		m_properties.Remove(bit);
	}

	public void copyProperties(ITile other)
	{
		m_properties = new List<int>(other.properties);
	}

	/// <summary>
	/// Binary digits, most significant first: "101" sets bits 0 and 2.
	/// </summary>
	public void addPropertiesArray(string binaryDigits)
	{
		for (int i = 0; i < binaryDigits.Length; i++)
		{
			int bit = binaryDigits.Length - 1 - i;
			if (binaryDigits[i] == '1' && !hasProperty(bit))
			{
				m_properties.Add(bit);
			}
		}
	}

	public bool isVoid()
	{
		return m_properties.Count == 0;
	}
}
