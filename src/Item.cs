using System.Collections.Generic;

/// <summary>
/// Item specials: single bits, so a mask (IS_*) tests a kind with &amp;.
/// </summary>
public static class ItemType
{
	public const int NOT_SPECIAL = 0;
	public const int BUBBLE_1 = 8;
	public const int STRIPER_1 = 16;
	public const int STRIPER_2 = 32;
	public const int COLOR_FRUIT_1 = 64;
	public const int LICQUERICE_SQUARE = 128;
	public const int MOVE_ALL = 256;
	public const int BUTTERFLY = 512;
	public const int SPECIAL_LAZY_MONSTER = 1024;
	public const int ITEM_MONSTER_MUD = 2048;
	public const int TYPE_DROPDOWNMONSTER = 4096;
	public const int TYPE_3SPECIAL_MONSTER_SNOW = 8192;
	public const int ITEM_TIMEBOMBFRUIT = 16384;
	public const int TYPE_3SPECIAL_MONSTER_FIRE = 32768;
	public const int INGREDIENT = 65536;
	public const int POPSICLE_LIFE = 131072;
	public const int BEE = 262144;
	public const int JAM_JAR = 524288;
	public const int DONUT = 1048576;
	public const int TYPE_COCOLIQ = 2097152;

	public const int IS_BUBBLE = BUBBLE_1;
	public const int IS_LINE = STRIPER_1;
	public const int IS_COLUMN = STRIPER_2;
	public const int IS_COLOR = COLOR_FRUIT_1;
	public const int IS_BUTTERFLY = BUTTERFLY;

	public static bool isNormalFruit(int special) { return special == NOT_SPECIAL; }
	public static bool isBubble(int special) { return (special & IS_BUBBLE) != 0; }
	public static bool isLine(int special) { return (special & IS_LINE) != 0; }
	public static bool isColumn(int special) { return (special & IS_COLUMN) != 0; }
	public static bool isColor(int special) { return (special & IS_COLOR) != 0; }
	public static bool isButterfly(int special) { return (special & IS_BUTTERFLY) != 0; }
	public static bool isPopsicle(int special) { return (special & POPSICLE_LIFE) != 0; }
	public static bool isBee(int special) { return (special & BEE) != 0; }
	public static bool isJamJar(int special) { return (special & JAM_JAR) != 0; }
	public static bool isLicoriceSquare(int special) { return (special & LICQUERICE_SQUARE) != 0; }
	public static bool isShotGlass(int special) { return (special & INGREDIENT) != 0; }
	public static bool isTimeBombFruit(int special) { return (special & ITEM_TIMEBOMBFRUIT) != 0; }

	/// <summary>
	/// The element definition of an item special, the inverse of DefUtility.ToOldItemType.
	/// </summary>
	public static BoardElementDefinition.ItemElementDef ToItemDef(int special, int subType)
	{
		BoardElementDefinition.ItemElementDef def = ElementDefFactory.CreateDefaultItemDef();
		def.subType = subType;
		switch (special)
		{
			case STRIPER_1: def.specialFX = BoardElementDefinition.SpecialFX.STRIPE_ROW; break;
			case STRIPER_2: def.specialFX = BoardElementDefinition.SpecialFX.STRIPE_COLUMN; break;
			case BUBBLE_1: def.specialFX = BoardElementDefinition.SpecialFX.BUBBLE; break;
			case BUTTERFLY: def.elementType = (int)BoardEnum.BUTTERFLY; break;
			case INGREDIENT: def.elementType = (int)BoardEnum.SHOT_GLASS; break;
			case POPSICLE_LIFE: def.elementType = (int)BoardEnum.POPSICLE; break;
			case JAM_JAR: def.elementType = (int)BoardEnum.JAM_JAR; break;
		}
		return def;
	}
}

/// <summary>
/// The item specials under the names the item views use.
/// </summary>
public static class ItemSpecial
{
	public const int NONE = ItemType.NOT_SPECIAL;
	public const int STRIPED_HORISONTAL = ItemType.STRIPER_1;
	public const int STRIPED_VERTICAL = ItemType.STRIPER_2;
	public const int BUBBLE = ItemType.BUBBLE_1;
	public const int SCRAMBLER = ItemType.COLOR_FRUIT_1;
	public const int LIQ_FRUIT = ItemType.LICQUERICE_SQUARE;
	public const int MYSTERY_ITEM = ItemType.MOVE_ALL;
	public const int LAZY_MONSTER = ItemType.SPECIAL_LAZY_MONSTER;
	public const int MUD_MONSTER = ItemType.ITEM_MONSTER_MUD;
	public const int DROP_DOWN_MONSTER = ItemType.TYPE_DROPDOWNMONSTER;
	public const int RANDOM_MOVE_MONSTER = ItemType.TYPE_3SPECIAL_MONSTER_SNOW;
	public const int TIME_BOMB = ItemType.ITEM_TIMEBOMBFRUIT;
	public const int FIRE_MONSTER = ItemType.TYPE_3SPECIAL_MONSTER_FIRE;
	public const int SHOT_GLASSE = ItemType.INGREDIENT;
	public const int BUTTERFLY = ItemType.BUTTERFLY;
	public const int POPSICLE = ItemType.POPSICLE_LIFE;
	public const int BEE = ItemType.BEE;
	public const int JAM_JAR = ItemType.JAM_JAR;
	public const int DONUT = ItemType.DONUT;
}

/// <summary>
/// A piece on the board: its cell, colour (0 none), special kind and destruction plan.
/// </summary>
public class Item : IImmutableGridItem
{
	public int id;
	public int special;
	public int color;
	public int subType;
	public bool hasInitialColor;
	public bool removeBlockersOnDestroy = true;
	public bool triggerLightOnDestroy = true;
	public int destructionColor;
	public float yVelocity;
	public bool isInDestructible;
	public float destroyDelay;
	public bool hasDependent;
	public int numLocks;
	public bool canSlide = true;
	public bool canShowParticle = true;

	protected bool _busy;
	protected ItemView _view = new ItemView();
	IDestructionPlan m_destructionPlan;
	bool m_toBeRemoved;
	bool m_destroyed;

	public Item(float col, float row, int color)
	{
		this.column = (int)col;
		this.row = (int)row;
		this.color = color;
	}

	public int column { get; set; }
	public int row { get; set; }

	public ItemView view
	{
		get { return _view; }
	}

	public void ForbidSliding()
	{
		canSlide = false;
	}

	/// <summary>
	/// A null source stands for the item itself: {special, 0}.
	/// </summary>
	public void setDestructionPlan(IDestructionPlan plan, int[] sourceType)
	{
		m_destructionPlan = plan;
		if (plan != null)
		{
			plan.setSourceType(sourceType ?? new int[] { special, 0 });
		}
	}

	public IDestructionPlan getDestructionPlan()
	{
		return m_destructionPlan;
	}

	public bool hasDestructionItem()
	{
		return m_destructionPlan != null;
	}

	public bool hasLock()
	{
		return numLocks > 0;
	}

	public void setCanShowParticle(bool can, int delayMs)
	{
		canShowParticle = can;
	}

	public void markToBeRemoved()
	{
		m_toBeRemoved = true;
	}

	public bool isToBeRemoved()
	{
		return m_toBeRemoved;
	}

	/// <summary>
	/// A locked item hit for removal only loses its lock and stays.
	/// </summary>
	public void unmarkToBeRemoved()
	{
		m_toBeRemoved = false;
	}

	public void markDestroyed()
	{
		m_destroyed = true;
	}

	public bool isDestroyed()
	{
		return m_destroyed;
	}

	public bool isBusy()
	{
		return _busy;
	}

	public virtual bool prepareToBeHammered()
	{
		return !isInDestructible;
	}

	public virtual void tick(float deltaTime)
	{
	}

	public virtual void swapComplete()
	{
	}

	/// <summary>
	/// Gives the item its look on the board: a view from the item pool (ItemViewFactory).
	/// </summary>
	public void createView()
	{
		_view = ItemViewFactory.createView(this);
	}

	/// <summary>
	/// A mine bug holds the item like a lock; no level piece places one on an item, so none has it.
	/// </summary>
	public bool hasMineBug()
	{
		return false;
	}

	/// <summary>
	/// The jar a fruit is absorbed into: the board fills it when the fruit arrives and goes.
	/// </summary>
	public ItemJamJar targetJamJar;

	/// <summary>
	/// The item's look flies to the cell (e.g. a fruit into a jar); the item is busy meanwhile.
	/// </summary>
	public void beginMove(int c, int r, float seconds, iTween.EaseType easeType)
	{
		beginSwapWithEaseType(c, r, seconds, true, null, easeType);
	}

	/// <summary>
	/// The item's look moves to the cell with the ease, then the callback runs once; with markBusy
	/// the item is busy until then. The grid is not changed: the caller places the item.
	/// </summary>
	public void beginSwapWithEaseType(int c, int r, float seconds, bool markBusy, System.Action callback, iTween.EaseType easeType)
	{
		if (markBusy) _busy = true;
		System.Action done = () =>
		{
			if (markBusy) _busy = false;
			if (callback != null) callback();
		};
		if (_view == null || _view.gameObject == null)
		{
			done();
			return;
		}
		_view.gameObject.GetComponent<ItemTweener>().beginMove(c, r, seconds, done, null, easeType);
	}
}

public class ItemButterfly : Item
{
	public ItemButterfly(int col, int row, int color) : base(col, row, color) { }
}

/// <summary>
/// A shot glass; its type is the subtype, it has no colour.
/// </summary>
public class ItemIngredient : Item
{
	public ItemIngredient(int col, int row, int type) : base(col, row, 0)
	{
		subType = type;
	}
}

public class ItemTimeBombFruit : Item
{
	public int moves;

	public ItemTimeBombFruit(int col, int row, int color, int moves) : base(col, row, color)
	{
		this.moves = moves;
	}
}

public interface IMonster
{
}

public class MudMonster : Item, IMonster
{
	public MudMonster(int col, int row) : base(col, row, 0) { }
}

public class MonsterDropDown : Item, IMonster
{
	public MonsterDropDown(int col, int row, int color) : base(col, row, color) { }
}

public class FireMonster : Item, IMonster
{
	public FireMonster(int col, int row) : base(col, row, 0) { }
}

public class MonsterRandomMove : Item, IMonster
{
	public MonsterRandomMove(int col, int row) : base(col, row, 0) { }
}

/// <summary>
/// A bubble that lives for a number of ticks to give a second blast; bombOnce means no companion.
/// </summary>
public class TempBubble : Item
{
	public int lifeTicks;
	public bool bombOnce;

	public TempBubble(int col, int row, int color, int lifeTicks, bool bombOnce) : base(col, row, color)
	{
		special = ItemType.BUBBLE_1;
		this.lifeTicks = lifeTicks;
		this.bombOnce = bombOnce;
	}
}

/// <summary>
/// An empty stand-in that keeps a cell taken for a while during a combo.
/// </summary>
public class TempBlank : Item
{
	public float duration;

	public TempBlank(int col, int row, float duration) : base(col, row, 0)
	{
		this.duration = duration;
	}
}
