/*
 * Builds board items and works out what happens when two special items are swapped. Each factory
 * fixes a colour palette at construction: the specified colours first, then random extra colours
 * from one to six until the level's colour count is reached. Later random colours come from the
 * seeded MtRandom, so resetting the seed replays the same picks. Tile definitions
 * (CreateItemFromTile, CreateItem), special-type codes (createSpecial and its siblings) and
 * matches (createSpecial2) all lead to small builders. These builders take an id from a static
 * counter, set the special type and, for stripes, bubbles and colour bombs, attach a destruction
 * plan through AddDestructionPlan. categorizeAndHandleSwap tests a swapped pair against combo
 * kinds in a fixed order, sets destruction plans, queues removals on Board.inst and notifies
 * listeners, while getPowerupCoord picks which matched cell becomes the new power-up.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;
using System;
using ObdaLixDomain;
public class OldItemFactory
{
	/// <summary>
	/// Static, so destruction-plan ids are unique across every factory instance and resetRandom
	/// never rewinds them; getNextDPlanId pre-increments, so the first id is 1.
	/// </summary>
	static int _DPlanIdCounter;
    /// <summary>
    /// Also static and shared by all instances; getNextItemId pre-increments it, so the first item
    /// id is 1 and ids keep rising across factories and seed resets.
    /// </summary>
    static int _itemIdCounter;
	/// <summary>
	/// The palette GetRandomColor draws from: the specified colours in their given order, followed
	/// by whatever ComfirmColorRange adds.
	/// </summary>
	private List<int> m_randomColorRange;
	private int m_numColors; //number of colors this level supports
	private MtRandom _rnd;
	/// <summary>
	/// Captured from the latest categorizeAndHandleSwap call so the showVisualEffect callback,
	/// which the bomb plans receive, can reach the same listeners later.
	/// </summary>
	private List<IBoardListener> _boardListeners;
	private uint _ffRate = 0;
	/// <summary>
	/// Starts true, is cleared at the start of every categorizeAndHandleSwap, and is set true again
	/// only when a swirl is swapped with a plain fruit, popsicle or jam jar.
	/// </summary>
	public bool isFruitColor = true;

	public OldItemFactory(uint seed, int numColors, List<int> specifiedColors)
	{
		_rnd = new MtRandom(seed);
		m_numColors = numColors;
		// GetRange copies the caller's list, so later edits to specifiedColors don't change the
		// palette; the palette is then topped up to numColors.
		m_randomColorRange = specifiedColors.GetRange(0, specifiedColors.Count);
		ComfirmColorRange();
	}

	public void resetRandom(uint seed)
	{
		// Only the seeded generator is reset; the palette and the static id counters keep their
		// values, so replaying a seed repeats colour picks but not ids.
		_rnd.setSeed(seed);
	}

	public void setFFRate(uint val)
	{
		_ffRate = val;
	}

	private void ComfirmColorRange()
	{
		// The candidate pool is colours one to six; any colour already specified is removed so it
		// can't be added twice.
		List<int> colorList = new List<int>(6) { 1, 2, 3, 4, 5, 6 };
		colorList.RemoveAll(color => m_randomColorRange.Contains(color));
		var availableColors = colorList.Count;

		int colorCountTomake = Mathf.Max(0, this.m_numColors - m_randomColorRange.Count); // number of colors to gen
		// A partial Fisher–Yates draw: take the colour at a random index below availableColors,
		// then move the last still-available entry into that slot and shrink the range. Example:
		// specified {2,5} with numColors 4 gives pool {1,3,4,6}; rand 1 takes 3 and copies 6 into
		// slot 1, leaving {1,6,4} for the second pick. The loop assumes numColors minus the
		// specified count is no larger than the pool.
		while (colorCountTomake > 0)
		{
			// Uses UnityEngine.Random, not _rnd, so the extra palette colours don't depend on the
			// seed and resetRandom doesn't change them.
			int rand = UnityEngine.Random.Range(0, availableColors);
			int rndcolor = colorList[rand];
			m_randomColorRange.Add(rndcolor);
			availableColors--;
			colorCountTomake--;
			colorList[rand] = colorList[availableColors];
		}

	}

	private bool IsColorAllowed(int color)
	{
		// Only positive values count as a real colour; zero and negatives mean no preset colour
		// and send callers to GetRandomColor.
		return (color > 0);
	}

	public int GetRandomColor()
	{
		// Drawn from the seeded MtRandom, so the same seed and the same call order give the same
		// colours; any extra call, even one whose result is thrown away, shifts every later pick.
		int colorIndex = (int)_rnd.nextInt((uint)m_randomColorRange.Count);
		return m_randomColorRange[colorIndex];
	}

	/// <summary>
	/// A random palette colour that is none of the given ones; with no such colour, any of the palette.
	/// </summary>
	public int GetRandomColorExcept(List<int> colors)
	{
		List<int> others = m_randomColorRange.FindAll(color => !colors.Contains(color));
		return others.Count == 0 ? GetRandomColor() : others[(int)_rnd.nextInt((uint)others.Count)];
	}

	/// <summary>
	/// Walks the fruit property bits in BITLIST_FRUIT order and builds from the first one the tile
	/// has, so a tile with several uses only the earliest; a tile with none yields null. When the
	/// definition factory returns something other than an item definition, the default item
	/// definition is used instead.
	/// </summary>
	public Item CreateItemFromTile(int col, int row, ITile tile, Dictionary<int, ArrayList> tileData) 
	{
		Item resultItem = null;
		foreach (int type in TileMapConstants.BITLIST_FRUIT)
		{
			if (tile.hasProperty(type))
			{
				BoardElementDefinition.ItemElementDef itemDef = ElementDefFactory.CreateDef(type, tileData) as BoardElementDefinition.ItemElementDef;
				if (itemDef == null) itemDef = ElementDefFactory.CreateDefaultItemDef();
				resultItem = CreateItem(col, row, itemDef);
				break;
			}
		}
		return resultItem;
	}

	public Item CreateItem(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		Item item = null;
		// Fruit definitions branch again on their special effect, while other element types go
		// straight to a builder; an unmatched type or effect leaves item null, and that null is
		// returned.
		switch (def.elementType)
		{
			case (int)BoardEnum.FRUIT:
				switch (def.specialFX)
				{
					case BoardElementDefinition.SpecialFX.NORMAL	  : item = CreateNormal(col, row, def)		; break;
					case BoardElementDefinition.SpecialFX.STRIPE_ROW  : item = CreateStripeRow(col, row, def)	; break;
					case BoardElementDefinition.SpecialFX.STRIPE_COLUMN: item = CreateStripeColumn(col, row, def); break;
					case BoardElementDefinition.SpecialFX.BUBBLE	  : item = CreateBubble(col, row, def)		; break;
				}
				break;
			case TileMapConstants.BIT_SPECIAL_COLOR		: item = CreateSwirl(col, row, def)		; break;
			case TileMapConstants.BIT_SPECIAL_BUTTERFLY	: item = CreateButterfly(col, row, def)	; break;
			case (int)BoardEnum.SHOT_GLASS			: item = CreateShotGlass(col, row, def)	; break;
			case (int)BoardEnum.POPSICLE			: item = CreatePopsicle(col, row, def)	; break;
			case 36										: item = CreateBee(col, row, def)		; break;
			case (int)BoardEnum.JAM_JAR			: item = CreateJamJar(col, row, def)	; break;
			case 29										: item = CreateDonut(col, row, def)		; break;
		}
		return item;
	}

	private Item CreateNormal(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		// A positive subType is used as the colour; otherwise a palette colour is drawn, and
		// hasInitialColor records which case applied. The stripe, bubble, butterfly, popsicle and
		// jam-jar builders repeat this pattern.
		int color = IsColorAllowed(def.subType) ? def.subType : GetRandomColor();
		Item item = new Item(col, row, color);
		item.hasInitialColor = IsColorAllowed(def.subType);
		item.id = getNextItemId();
		return item;
	}

	private Item CreateStripeRow(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		int color = IsColorAllowed(def.subType) ? def.subType : GetRandomColor();
		Item item = new Item(col, row, color);
		item.hasInitialColor = IsColorAllowed(def.subType);
		item.id = getNextItemId();
		item.special = ItemType.STRIPER_1;
		// Stripes get their destruction plan at creation, so a later swap combo can read or
		// replace it.
		AddDestructionPlan(item);
		// Sounds play only once the initial board is built, so filling the board at level start is
		// silent.
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playStripedFruitForms();
		}
		return item;
	}

	private Item CreateStripeColumn(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		int color = IsColorAllowed(def.subType) ? def.subType : GetRandomColor();
		Item item = new Item(col, row, color);
		item.hasInitialColor = IsColorAllowed(def.subType);
		item.id = getNextItemId();
		item.special = ItemType.STRIPER_2;
		AddDestructionPlan(item);
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playStripedFruitForms();
		}
		return item;
	}

	private Item CreateBubble(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		int color = IsColorAllowed(def.subType) ? def.subType : GetRandomColor();
		Item item = new Item(col, row, color);
		item.hasInitialColor = IsColorAllowed(def.subType);
		item.id = getNextItemId();
		item.special = ItemType.BUBBLE_1;
		AddDestructionPlan(item);
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playBubbleFruitForms();
		}
		return item;
	}

	private Item CreateSwirl(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		// Swirls take subType as their colour with no positivity check and no palette fallback,
		// and they record no hasInitialColor.
		Item item = new Item(col, row, def.subType);
		item.id = getNextItemId();
		item.special = ItemType.COLOR_FRUIT_1;
		AddDestructionPlan(item);
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playColorSwirlForms();
		}
		return item;
	}

	private ItemButterfly CreateButterfly(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		int color = IsColorAllowed(def.subType) ? def.subType : GetRandomColor();
		ItemButterfly item = new ItemButterfly(col, row, color);
		item.hasInitialColor = IsColorAllowed(def.subType);
		item.id = getNextItemId();
		item.special = ItemType.BUTTERFLY;
		return item;
	}

	private ItemIngredient CreateShotGlass(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		ItemIngredient shotGlass = new ItemIngredient(col, row, def.subType);
		shotGlass.id = getNextItemId();
		shotGlass.special = ItemType.INGREDIENT;
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playShotGlassSpawned();
		}
		return shotGlass;
	}

	private Item CreatePopsicle(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		int type = IsColorAllowed(def.subType) ? def.subType : GetRandomColor();
		Item item = new Item(col, row, type);
		item.hasInitialColor = IsColorAllowed(def.subType);
		item.id = getNextItemId();
		item.special = ItemType.POPSICLE_LIFE;
		return item;
	}

	private Item CreateBee(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		// The bee keeps subType as its colour unchecked, and sliding is forbidden from creation
		// on.
		Item bee = new Item(col, row, def.subType);
		bee.id = getNextItemId();
		bee.special = ItemType.BEE;
		bee.ForbidSliding();
		return bee;
	}

	private ItemJamJar CreateJamJar(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		int color = IsColorAllowed(def.subType) ? def.subType : GetRandomColor();
		ItemJamJar jar = new ItemJamJar(col, row, color);
		jar.hasInitialColor = IsColorAllowed(def.subType);
		jar.id = getNextItemId();
		jar.special = ItemType.JAM_JAR;
		return jar;
	}

	private Item CreateDonut(int col, int row, BoardElementDefinition.ItemElementDef def)
	{
		Item donut = new Item(col, row, def.subType);
		// Built with subType, but the colour is then forced to zero, which IsColorAllowed treats
		// as no colour.
		donut.color = 0;
		donut.removeBlockersOnDestroy = false;
		donut.id = getNextItemId();
		donut.special = ItemType.DONUT;
		return donut;
	}

	//--------------------------
	// Normal creation functions
	//--------------------------
	public Item create(int x, int y, int colorVal = (-1), int forceHasBlocker = 0)
	{
		// A colorVal of -1, the default, draws a palette colour; any other value, zero included,
		// is used as given.
		int randomColor = (colorVal != -1) ? colorVal : this.GetRandomColor();
		Item item = new Item(x, y, randomColor);
		item.id = getNextItemId();
		return item;
	}

	public Item createSpecial(int w, int h, int color, int special, System.Object param = null)
	{
		// The fallback colour is drawn before the branch is known, so a non-positive colour
		// advances _rnd even when the chosen builder ignores colour, as for colour bombs, bees,
		// licorice squares and shot glasses.
		int allowedColor = (IsColorAllowed(color)) ? color : GetRandomColor();
		// The first matching branch returns. The predicate checks come before the exact-code
		// checks further down, so a code that passes both is handled by the earlier branch.
		if (ItemType.isBubble(special))
		{
			return createBubble(w, h, allowedColor);
		}
		else if (ItemType.isLine(special))
		{
			return createLine(w, h, allowedColor);
		}
		else if (ItemType.isColumn(special))
		{
			return createColumn(w, h, allowedColor);
		}
		else if (ItemType.isColor(special))
		{
			return createColor(w, h);
		}
		else if (ItemType.isPopsicle(special))
		{
			return createPopsicle(w, h, allowedColor);
		}
		else if (ItemType.isBee(special))
		{
			return createBee(w, h);
		}
		else if (ItemType.isJamJar(special))
		{
			// Jam jars get the raw colour rather than allowedColor, so a non-positive colour
			// reaches ItemJamJar unchanged.
			return createJamJar(w, h, color);
		}
		else if (ItemType.isLicoriceSquare(special))
		{
			return createLicoriceSquare(w, h);
		}
		else if (special == ItemType.BUBBLE_1)
		{
			return createBubble(w, h, allowedColor);
		}
		else if (special == TileMapConstants.BIT_SPECIAL_LINE)
		{
			return createLine(w, h, allowedColor);
		}
		else if (special == TileMapConstants.BIT_SPECIAL_COLUMN)
		{
			return createColumn(w, h, allowedColor);
		}
		else if (special == TileMapConstants.BIT_SPECIAL_COLOR)
		{
			return createColor(w, h);
		}
		else if (special == TileMapConstants.BIT_SPECIAL_BUTTERFLY)
		{
			return createButterfly(w, h, allowedColor);
		}
		else if (ItemType.isShotGlass(special))
		{
			// param has to be a Hashtable holding an int under "shotGlassType"; the value is cast
			// directly.
			Hashtable paramTable = param as Hashtable;
			return createShotGlasse(w, h, (int)paramTable["shotGlassType"]);
		}
		else if (ItemType.isTimeBombFruit(special))
		{
			// Five moves when no param is given; a non-null param is unboxed as an int.
			int moves = 5;
			if (param != null)
			{
				moves = (int)param;
			}
			return createTimeBombFruit(w, h, allowedColor, moves);
		}
		else if (ItemType.isButterfly(special))
		{
			return createButterfly(w, h, allowedColor);
		}
		return null;
	}

	/// <summary>
	/// presetColor of 0 or less means a random colour. The first matching property wins, and shot
	/// glasses are checked last. Returns null when nothing matches.
	/// </summary>
	public Item createSpecialFromTile(int x, int y, ITile tile, int presetColor = 0)
	{
		// This colour is drawn even when the matched builder ignores it, such as for colour bombs
		// and shot glasses, which advances _rnd.
		int color = presetColor > 0 ? presetColor : GetRandomColor();
		if (tile.hasProperty(TileMapConstants.BIT_SPECIAL_BUBBLE))
		{
			return createBubble(x, y, color);
		}
		else if (tile.hasProperty(TileMapConstants.BIT_SPECIAL_LINE))
		{
			return createLine(x, y, color);
		}
		else if (tile.hasProperty(TileMapConstants.BIT_SPECIAL_COLUMN))
		{
			return createColumn(x, y, color);
		}
		else if (tile.hasProperty(TileMapConstants.BIT_SPECIAL_COLOR))
		{
			return createColor(x, y);
		}
		else if (tile.hasProperty(TileMapConstants.BIT_SPECIAL_BUTTERFLY))
		{
			return createButterfly(x, y, color);
		}
		else if (tile.getShotGlass() >= 0)
		{
			return createShotGlasse(x, y, tile.getShotGlass());
		}
		return null;
	}

	public Item createTimeBombFruit(int w, int h, int color, int moves)
	{
		Item bombItem = new ItemTimeBombFruit(w, h, color, moves);
		bombItem.id = getNextItemId();
		bombItem.special = ItemType.ITEM_TIMEBOMBFRUIT;
		return bombItem;
	}

	private Item createLazyMonster(int _w, int _h)
	{
		Item lazyMonster = new LazyMonster(_w, _h);
		lazyMonster.id = getNextItemId();
		lazyMonster.special = ItemType.SPECIAL_LAZY_MONSTER;
		return lazyMonster;
	}

	private Item createMudMonster(int _w, int _h)
	{
		Item mudMonster = new MudMonster(_w, _h);
		mudMonster.id = getNextItemId();
		mudMonster.special = ItemType.ITEM_MONSTER_MUD;
		return mudMonster;
	}

	private Item createMysteryFruit(int _w, int _h)
	{
		Item mysteryFruit = new ItemMysteryFruit(_w, _h, GetRandomColor());
		mysteryFruit.id = getNextItemId();
		mysteryFruit.special = ItemType.MOVE_ALL;
		return mysteryFruit;
	}

	public Item createLicoriceSquare(int _w, int _h)
	{
		Item licoriceSquare = new ItemLicoriceSquare(_w, _h);
		licoriceSquare.id = getNextItemId();
		licoriceSquare.special = ItemType.LICQUERICE_SQUARE;
		return licoriceSquare;
	}

	public Item createSpecialWithRandomAllowedColor(int w, int h, int special, object param = null)
	{
		// The palette colour is drawn here; when it is positive, createSpecial uses it as is and
		// draws no second colour.
		return createSpecial(w, h, GetRandomColor(), special, param);
	}

	public Item createSpecial2(Match match)
	{
		Item item = null;
		// Every item goes to row 0 at the match's x, and an unknown pattern id gives null. A
		// striper match of width 1 becomes a row stripe and any other width a column stripe, so
		// width 3 calls createColumn.
		switch (match.patternId)
		{
			case MatchType.COLORBOMB: item = createColor(match.x, 0); break;
			case MatchType.STRIPER: item = match.width != 1 ? createColumn(match.x, 0, match.color) : createLine(match.x, 0, match.color); break;
			case MatchType.BUBBLE: item = createBubble(match.x, 0, match.color); break;
		}
		return item;
	}

	/// <summary>
	/// The category checks are separate ifs, not else-ifs, so a special that passes more than one
	/// gets each matching plan set in turn: colour, then column, line and bubble. sourceType is
	/// passed to setDestructionPlan unchanged.
	/// </summary>
	public void AddDestructionPlan(Item item, int[] sourceType = null)
	{
		Item bubbleTop;
		if (ItemType.isColor(item.special))
		{
			item.setDestructionPlan(new DPlan_Color(item), sourceType);
		}
		if (ItemType.isColumn(item.special))
		{
			item.setDestructionPlan(new DPlan_Column(item), sourceType);
		}
		if (ItemType.isLine(item.special))
		{
			item.setDestructionPlan(new DPlan_Line(item), sourceType);
		}
		if (ItemType.isBubble(item.special))
		{
			// A bubble gets a companion bubble in its column at row 0 that can't be destroyed,
			// with yVelocity raised by half of ItemMaxVelocity. The companion takes an id even
			// when it ends up unused.
			bubbleTop = new TempBubble(item.column, 0, item.color, 30, false);
			bubbleTop.id = getNextItemId();
			bubbleTop.yVelocity += TuningMgr.inst.ItemMaxVelocity / 2;
			bubbleTop.isInDestructible = true;
			// A TempBubble marked bombOnce gets a plan with no companion, and bubbleTop is
			// discarded.
			if (item is TempBubble && (item as TempBubble).bombOnce)
			{
				item.setDestructionPlan(new DPlan_Bubble(item), sourceType);
				return;
			}
			// Otherwise the bubble's plan carries bubbleTop, and bubbleTop's own plan has no
			// companion, so the chain ends after one extra bubble.
			item.setDestructionPlan(new DPlan_Bubble(item, bubbleTop), sourceType);
			bubbleTop.setDestructionPlan(new DPlan_Bubble(bubbleTop), sourceType);
		}
	}

	public Item createColor(int x, int y)
	{
		// Colour bombs carry colour 0; a swap combo gives them a destructionColor instead.
		Item item = new Item(x, y, 0);
		item.id = getNextItemId();
		item.special = ItemType.COLOR_FRUIT_1;
		AddDestructionPlan(item);
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playColorSwirlForms();
		}
		return item;
	}

	public Item createColumn(int x, int y, int color)
	{
		// Non-positive colours fall back to the palette, just as in createLine and createBubble.
		if (!IsColorAllowed(color))
		{
			color = GetRandomColor();
		}
		Item item = new Item(x, y, color);
		item.id = getNextItemId();
		item.special = ItemType.STRIPER_2;
		AddDestructionPlan(item);
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playStripedFruitForms();
		}
		return item;
	}

	public Item createLine(int x, int y, int color)
	{
		if (!IsColorAllowed(color))
		{
			color = GetRandomColor();
		}
		Item item = new Item(x, y, color);
		item.id = getNextItemId();
		item.special = ItemType.STRIPER_1;
		AddDestructionPlan(item);
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playStripedFruitForms();
		}
		return item;
	}

	public Item createBubble(int x, int y, int color)
	{
		if (!IsColorAllowed(color))
		{
			color = GetRandomColor();
		}
		Item item = new Item(x, y, color);
		item.id = getNextItemId();
		item.special = ItemType.BUBBLE_1;
		AddDestructionPlan(item);
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playBubbleFruitForms();
		}
		return item;
	}

	public Item createCocoLiq(int x, int y)
	{
		// AddDestructionPlan is called, but it sets a plan only if this special passes one of its
		// category checks.
		Item item = new Item(x, y, 0);
		item.id = getNextItemId();
		item.special = ItemType.TYPE_COCOLIQ;
		AddDestructionPlan(item);
		return item;
	}

	public Item createDropDownMonster(int x, int y, int color)
	{
		Item item = new MonsterDropDown(x, y, color);
		item.id = getNextItemId();
		item.special = ItemType.TYPE_DROPDOWNMONSTER;
		return item;
	}

	public Item createFireMonster(int x, int y)
	{
		Item item = new FireMonster(x, y);
		item.id = getNextItemId();
		item.special = ItemType.TYPE_3SPECIAL_MONSTER_FIRE;
		return item;
	}

	public Item createRandomMoveMonster(int x, int y)
	{
		Item item = new MonsterRandomMove(x, y);
		item.id = getNextItemId();
		item.special = ItemType.TYPE_3SPECIAL_MONSTER_SNOW;
		return item;
	}

	public Item createShotGlasse(int x, int y, int type)
	{
		Item shotGlass = new ItemIngredient(x, y, type);
		shotGlass.id = getNextItemId();
		shotGlass.special = ItemType.INGREDIENT;
		if (!Board.inst.isInitBoard())
		{
			SoundMgr.inst.audioPlayer.playShotGlassSpawned();
		}
		return shotGlass;
	}

	public Item createBee(int x, int y)
	{
		// The bee carries colour -1 instead of a palette colour.
		Item bee = new Item(x, y, -1);
		bee.id = getNextItemId();
		bee.special = ItemType.BEE;
		bee.ForbidSliding();
		return bee;
	}

	public Item createJamJar(int x, int y, int color)
	{
		Item jamJar = new ItemJamJar(x, y, color);
		jamJar.id = getNextItemId();
		jamJar.special = ItemType.JAM_JAR;
		return jamJar;
	}

	public Item createButterfly(int x, int y, int color)
	{
		// Only -1 triggers a palette draw; zero and other negatives are kept as given.
		if (color == -1)
			color = GetRandomColor();

		Item butterfly = new ItemButterfly(x, y, color);
		butterfly.id = getNextItemId();
		butterfly.special = ItemType.BUTTERFLY;
		return butterfly;
	}

	public Item createPopsicle(int x, int y, int color)
	{
		Item popsicle;

		// Only -1 is rejected, with an error log and a null result; zero and other negatives are
		// accepted.
		if (color == -1) {
			Debug.LogError("Invalid color when creating a popsicle");
			return null;
		}

		popsicle = new Item(x, y, color);
		popsicle.id = getNextItemId();
		popsicle.special = ItemType.POPSICLE_LIFE;

		return popsicle;
	}

	public IntCoord getPowerupCoord(Board board, List<IntCoord> coords, SwapInfo swap)
	{
		System.Collections.Generic.List<IntCoord> list;
		// With a swap, the first pass returns the first eligible cell, in coords order, that is
		// one of the two swapped positions, so the power-up lands where the pieces moved.
		if (swap != null)
		{
			IntCoord prevCoord = new IntCoord(swap.x0, swap.y0);
			IntCoord curCoord = new IntCoord(swap.x1, swap.y1);
			int count = coords.Count;
			for (int i = 0; i < count; i++)
			{
				IntCoord intCoord = coords[i];
				Item item = board.getGridItem(intCoord.x, intCoord.y);
				if (item == null)
				{
					// A null item is only logged; the eligibility check rejects null, so the loop
					// moves on to the next cell.
					Debuger.LogError("Item in the match can't be null (@getPowerupCoord)");
				}
				if (isItemAllowedToBeConvertedToPowerUpInMatch(item))
				{
					if ((intCoord.x == prevCoord.x && intCoord.y == prevCoord.y)
						|| (intCoord.x == curCoord.x && intCoord.y == curCoord.y))
					{
						return intCoord;
					}
				}
			}
		}
		// A copy, so the removals below leave the caller's list untouched.
		list = new List<IntCoord>(coords.ToArray());
		int index = 0;
		while (list.Count > 0)
		{
			// The start index comes from UnityEngine.Random, not the seeded _rnd.
			index = UnityEngine.Random.Range(0, list.Count);
			IntCoord coord = list[index];
			Item item = board.getGridItem(coord.x, coord.y);
			int steps = 0;
			// From the random start, steps forward with wrap-around past locked items, at most
			// list.Count steps. Example: with three cells, index 2 locked and index 0 unlocked,
			// index becomes 3, wraps to 0, and cell 0 is tested. If every cell is locked, the walk
			// ends on a locked one, which can still be returned because a lock isn't part of the
			// eligibility test.
			while (item.hasLock() && steps < list.Count)
			{
				index++;
				steps++;
				if (index == list.Count)
				{
					index = 0;
				}
				coord = list[index];
				item = board.getGridItem(coord.x, coord.y);
			}
			if (isItemAllowedToBeConvertedToPowerUpInMatch(item))
			{
				return coord;
			}
			// Removes the cell last inspected, so each pass shrinks the list by one and the loop
			// ends; null means no cell qualified.
			list.RemoveAt(index);
		}
		return null;
	}
	private bool isItemAllowedToBeConvertedToPowerUpInMatch(Item item)
	{
		// A cell qualifies only when it has an item with no dependent, no destruction item, and a
		// special among the four listed below.
		return item != null && !item.hasDependent && !item.hasDestructionItem() && this.isSpecialPoweruppable(item.special);
	}

	private bool isSpecialPoweruppable(int special)
	{
		switch (special)
		{
			case ItemType.NOT_SPECIAL:
			case ItemType.POPSICLE_LIFE:
			case ItemType.INGREDIENT:
			case ItemType.ITEM_TIMEBOMBFRUIT: return true;
		}
		return false;
	}

	public int getNextItemId()
	{
        return ++_itemIdCounter;
    }

	public static int getNextDPlanId()
	{
        return ++_DPlanIdCounter;
	}
    
    /// <summary>
    /// A bitmask test in either order: the pair matches when one item shares a bit with special0
    /// and the other shares a bit with special1. For example, a row stripe swapped with a swirl
    /// matches (IS_LINE, IS_COLOR) whichever of them is item_a.
    /// </summary>
    public static bool isSwapOfType(SwapInfo swap, int special0, int special1)
    {
        return ((swap.item_a.special & special0) != 0 && (swap.item_b.special & special1) != 0) 
			|| ((swap.item_a.special & special1) != 0 && (swap.item_b.special & special0) != 0);
	}


    /// <summary>
    /// The exact-equality counterpart: both specials must equal the given codes, in either order.
    /// </summary>
    public static bool isSwapOfType2(SwapInfo swap, int typeA, int typeB)
	{
		return (((swap.item_a.special == typeA) && (swap.item_b.special == typeB)) || ((swap.item_b.special == typeA) && (swap.item_a.special == typeB)));
	}

    /// <summary>
    /// Tries combo kinds in a fixed order and handles the first that fits, returning true. False
    /// means no combo applies, or a swirl swap was blocked by a dependent. Order matters because
    /// most tests are bitmasks: swirl with swirl is checked before the swirl mixes, and the
    /// stripe-with-bubble mix before stripe with stripe.
    /// </summary>
    public bool categorizeAndHandleSwap(SwapInfo swap, List<IBoardListener> listeners)
    {
        isFruitColor = false;
        // Stored for showVisualEffect, which the bomb plans built below receive as a callback.
        _boardListeners = listeners;
        int listenerCount = listeners.Count;
        
		//swirl + swirl
		if (isSwapOfType(swap, ItemType.IS_COLOR, ItemType.IS_COLOR))
		{
            
            // item_a holds the combined plan with both specials as its source; item_b's plan is
            // cleared so only one plan runs, while both cells are still queued for removal.
            DPlan_ColorColor algo = new DPlan_ColorColor(swap);
            swap.item_a.setDestructionPlan(algo, new int[]{ swap.item_a.special, swap.item_b.special });
			swap.item_b.setDestructionPlan(null, null);
			Board.inst.addForRemoval(swap.x0, swap.y0);
			Board.inst.addForRemoval(swap.x1, swap.y1);
			swap.item_a.view.willBeCrushedBy(ParticleEventType.COLOR_COLOR_MERGE_BEGIN);
			for (int i = 0; i < listenerCount; i++)
			{
				IBoardListener l = listeners[i];
				l.specialMixed(ComboType.COLOR_COLOR, swap);
			}
			return true;
		}
		//swirl + bubble
		if (isSwapOfType(swap, ItemType.IS_BUBBLE, ItemType.IS_COLOR))
		{
			// Whichever item is the swirl takes the bubble's colour as its destructionColor. The
			// bubble is attached as a sibling, and only the swirl's cell is queued.
			Item color = (!ItemType.isColor(swap.item_a.special)) ? swap.item_b : swap.item_a;
			Item bubble = (!ItemType.isColor(swap.item_a.special)) ? swap.item_a : swap.item_b;
			color.destructionColor = bubble.color;
            color.view.willBeCrushedBy(ParticleEventType.COLORSTRIPE_BUBBLE_MERGE_BEGIN);
            bubble.view.willBeCrushedBy(ParticleEventType.COLOR_COLOR_MERGE_BEGIN);
			DPlan_Color algo = new DPlan_Color(color, DPlan_Color.SpecialMode.Bubble);
            algo.SetSibling(bubble);
            color.setDestructionPlan(algo, new int[]{ swap.item_a.special, swap.item_b.special });
            Board.inst.addForRemoval(color.column, color.row);
			for (int i = 0; i < listenerCount; i++)
			{
				IBoardListener l = listeners[i];
				l.specialMixed(ComboType.COLOR_COLORBUBBLE, swap, algo.getItems());
			}
			return true;
		}
		//swirl + stripe
		if (isSwapOfType(swap, ItemType.IS_LINE, ItemType.IS_COLOR)
			|| isSwapOfType(swap, ItemType.IS_COLUMN, ItemType.IS_COLOR))
		{
            DbgMgr.Log(DbgMgr.EventType.MERGE_SWIRL_STRIPE);
			Item color = (!ItemType.isColor(swap.item_a.special)) ? swap.item_b : swap.item_a;
			// Compared by reference, so the stripe is whichever swapped item isn't the swirl.
			Item stripe = (color != swap.item_a) ? swap.item_a : swap.item_b;
			color.destructionColor = stripe.color;
			color.view.willBeCrushedBy(ParticleEventType.COLOR_STRIPE_MERGE_BEGIN);
			stripe.view.willBeCrushedBy(ParticleEventType.COLOR_COLOR_MERGE_BEGIN);
			DPlan_Color algo = new DPlan_Color(color, DPlan_Color.SpecialMode.Stripe);
			algo.SetSibling(stripe);
			color.setDestructionPlan(algo, new int[]{ swap.item_a.special, swap.item_b.special });
			Board.inst.addForRemoval(color.column, color.row);
			for (int i = 0; i < listenerCount; i++)
			{
				IBoardListener l = listeners[i];
				l.specialMixed(ComboType.COLOR_COLORSTRIPE, swap, algo.getItems());
			}
			return true;
		}
		//stripe + bubble
		if (isSwapOfType(swap, ItemType.IS_LINE, ItemType.IS_BUBBLE)
			|| isSwapOfType(swap, ItemType.IS_COLUMN, ItemType.IS_BUBBLE))
		{
            DbgMgr.Log(DbgMgr.EventType.MERGE_STRIPE_BUBBLE);
            SoundMgr.inst.audioPlayer.playStripeBubbleMerges();
            
            List<Item> itemsCleared = new List<Item>();
			Item bubble = (!ItemType.isBubble(swap.item_a.special)) ? swap.item_b : swap.item_a;
			Item stripe = (bubble != swap.item_a) ? swap.item_a : swap.item_b;
			int x = swap.x1;
			int y = swap.y1;
			var blank = new TempBlank(x, y, 0.1f);
			// The blank and the 3x3 plan use position x1,y1 and item_b. The bubble's own plan is
			// cleared, so the stripe's plan drives the clear.
			DPlan_3x3 algo = new DPlan_3x3(Board.inst, swap.item_b, blank, stripe.special);
            bubble.view.willBeCrushedBy(ParticleEventType.COLOR_STRIPE_MERGE_BEGIN);
            stripe.view.willBeCrushedBy(ParticleEventType.COLORSTRIPE_BUBBLE_MERGE_BEGIN);
			bubble.setDestructionPlan(null, null);
			stripe.setDestructionPlan(algo, new int[]{ ItemType.IS_BUBBLE, ItemType.IS_COLUMN });
            stripe.setCanShowParticle(true, 200);
            // Both removals are delayed by five ticks converted to seconds, rather than queued at
            // once.
            Board.inst.addForRemoval(stripe.column, stripe.row, Ticks.ticks2Sec(5));
            Board.inst.addForRemoval(bubble.column, bubble.row, Ticks.ticks2Sec(5));
			itemsCleared.Add(stripe);
			itemsCleared.Add(bubble);
			for (int i = 0; i < listenerCount; i++)
			{
				IBoardListener l = listeners[i];
				l.specialMixed(ComboType.STRIPE_BUBBLE, swap, itemsCleared);
			}
			return true;
		}
		//stripe + stripe (one becomes a row stripe, the other a column stripe)
		if (isSwapOfType(swap, ItemType.IS_LINE, ItemType.IS_LINE)
			|| isSwapOfType(swap, ItemType.IS_COLUMN, ItemType.IS_COLUMN)
			|| isSwapOfType(swap, ItemType.IS_LINE, ItemType.IS_COLUMN))
		{
            DbgMgr.Log(DbgMgr.EventType.MERGE_STRIPE_STRIPE);
            // item_a's colour is read before either transform, so the second transform gets the
            // value from before the first one ran. The two cells swap colours: (x0,y0) takes
            // item_b's and (x1,y1) takes item_a's. A horizontal swap makes (x0,y0) a row stripe
            // and (x1,y1) a column stripe; a vertical swap does the reverse.
            int colorOfX1Y1 = swap.item_a.color;
			if (swap.isHorizontal())
			{
				Board.inst.transform(swap.x0, swap.y0, ItemType.STRIPER_1, swap.item_b.color, new int[]{ swap.item_a.special, swap.item_b.special });
				Board.inst.transform(swap.x1, swap.y1, ItemType.STRIPER_2, colorOfX1Y1, new int[]{ swap.item_a.special, swap.item_b.special });
			}
			else
			{
				Board.inst.transform(swap.x0, swap.y0, ItemType.STRIPER_2, swap.item_b.color, new int[]{ swap.item_a.special, swap.item_b.special });
				Board.inst.transform(swap.x1, swap.y1, ItemType.STRIPER_1, colorOfX1Y1, new int[]{ swap.item_a.special, swap.item_b.special });
			}
			Board.inst.addForRemoval(swap.x0, swap.y0);
			Board.inst.addForRemoval(swap.x1, swap.y1);
			swap.item_a.view.willBeCrushedBy(ParticleEventType.COLOR_STRIPE_MERGE_BEGIN);
			swap.item_b.view.willBeCrushedBy(ParticleEventType.COLOR_STRIPE_MERGE_BEGIN);
			List<Item> stripes = new List<Item>(){ swap.item_a, swap.item_b };
			for (int i = 0; i < listenerCount; i++)
			{
				IBoardListener l = listeners[i];
				l.specialMixed(ComboType.STRIPE_STRIPE, swap, stripes);
			}
			return true;
		}
		//bubble and bubble: bomb (5x5)
		if (isSwapOfType(swap, ItemType.IS_BUBBLE, ItemType.IS_BUBBLE))
		{
            DbgMgr.Log(DbgMgr.EventType.MERGE_BUBBLE_BUBBLE);
			// A companion bubble at item_a's cell gets its own 5x5 plan, and item_a's plan is
			// given that companion; both plans receive showVisualEffect as their callback.
			TempBubble bubbleTop = new TempBubble(swap.item_a.column, swap.item_a.row, swap.item_a.color, 30, false);
			bubbleTop.id = getNextItemId();
			bubbleTop.isInDestructible = true;

			//setup destruction plans (!!): for bubble0 and bubbleTop
			DPlan_Bomb_5x5 algo1 = new DPlan_Bomb_5x5(bubbleTop, null, showVisualEffect);
			bubbleTop.setDestructionPlan(algo1, new int[]{ swap.item_a.special, swap.item_b.special });
			DPlan_Bomb_5x5 algo0 = new DPlan_Bomb_5x5(swap.item_a, bubbleTop, showVisualEffect);
			swap.item_a.setDestructionPlan(algo0, new int[]{ swap.item_a.special, swap.item_b.special });

			swap.item_b.setDestructionPlan(null, null);

			//clear bubbles
			Board.inst.addForRemoval(swap.item_a.column, swap.item_a.row);
			// item_b leaves the board at once through the removal handler and removeItem, instead
			// of being queued like item_a. This branch sends no specialMixed notification itself.
			BoardListener.inst.OnRemoveItemHandler(swap.item_b, swap.item_b.column, swap.item_b.row);
			Board.inst.removeItem(swap.item_b);
			return true;
		}
		///////////////////////////////////// Butterflies!!
		//butterfly and stripe
		if (isSwapOfType(swap, ItemType.IS_BUTTERFLY, ItemType.IS_LINE)
			|| isSwapOfType(swap, ItemType.IS_BUTTERFLY, ItemType.IS_COLUMN))
		{
			ItemButterfly butterfly = null;
			Item stripe = null;
			if (ItemType.isButterfly(swap.item_a.special))
			{
				butterfly = swap.item_a as ItemButterfly;
				stripe = swap.item_b;
			}
			else
			{
				butterfly = swap.item_b as ItemButterfly;
				stripe = swap.item_a;
			}
			Board.inst.addForRemoval(swap.x0, swap.y0);
			Board.inst.addForRemoval(swap.x1, swap.y1);

			// Both items are replaced by blanks lasting 30 ticks with no destroy delay; listeners
			// get an empty list, whose capacity of 2 holds no items.
			float duration = Ticks.ticks2Sec(30);
			TempBlank blank = new TempBlank(butterfly.column, butterfly.row, duration);
			TempBlank blank2 = new TempBlank(stripe.column, stripe.row, duration);

			butterfly.setDestructionPlan(new DPlan_Simple(blank), new int[]{ swap.item_a.special, swap.item_b.special });
			butterfly.destroyDelay = 0;
			stripe.setDestructionPlan(new DPlan_Simple(blank2), new int[]{ swap.item_a.special, swap.item_b.special });
			stripe.destroyDelay = 0;
			for (int i = 0; i < listenerCount; i++)
			{
				IBoardListener l = listeners[i];
				l.specialMixed(ComboType.BUTTERFLY_STRIP, swap, new List<Item>(2));
			}
			return true;
		}
		//butterfly and bubble
		if (isSwapOfType(swap, ItemType.IS_BUTTERFLY, ItemType.IS_BUBBLE))
		{
			ItemButterfly butterfly = null;
			Item bubble = null;
			if (ItemType.isButterfly(swap.item_a.special))
			{
				butterfly = swap.item_a as ItemButterfly;
				bubble = swap.item_b;
			}
			else
			{
				butterfly = swap.item_b as ItemButterfly;
				bubble = swap.item_a;
			}
			Board.inst.addForRemoval(swap.x0, swap.y0);
			Board.inst.addForRemoval(swap.x1, swap.y1);

			// The same as the butterfly-with-stripe case, but the blanks last 20 ticks.
			float duration = Ticks.ticks2Sec(20);
			TempBlank blank = new TempBlank(butterfly.column, butterfly.row, duration);
			TempBlank blank2 = new TempBlank(bubble.column, bubble.row, duration);
			butterfly.setDestructionPlan(new DPlan_Simple(blank), new int[]{ swap.item_a.special, swap.item_b.special });
			butterfly.destroyDelay = 0;
			bubble.setDestructionPlan(new DPlan_Simple(blank2), new int[]{ swap.item_a.special, swap.item_b.special });
			bubble.destroyDelay = 0;
			for (int i = 0; i < listenerCount; i++)
			{
				IBoardListener l = listeners[i];
				l.specialMixed(ComboType.BUTTERFLY_BUBBLE, swap, new List<Item>(2));
			}
			return true;
		}
		//butterfly and color: removes all of the butterfly's color
		if (isSwapOfType(swap, ItemType.IS_BUTTERFLY, ItemType.IS_COLOR))
		{
			ItemButterfly butterfly = null;
			Item colorItem = null;
			if (ItemType.isButterfly(swap.item_a.special))
			{
				butterfly = swap.item_a as ItemButterfly;
				colorItem = swap.item_b;
			}
			else
			{
				butterfly = swap.item_b as ItemButterfly;
				colorItem = swap.item_a;
			}
			//DPlan
			DPlan_Color algo = new DPlan_Color(colorItem, DPlan_Color.SpecialMode.Butterfly);
			algo.SetSibling(butterfly);
			colorItem.destructionColor = butterfly.color;
			colorItem.setDestructionPlan(algo, new int[]{ swap.item_a.special, swap.item_b.special });
			Board.inst.addForRemoval(colorItem.column, colorItem.row);
			for (int i = 0; i < listenerCount; i++)
			{
				IBoardListener l = listeners[i];
				l.specialMixed(ComboType.BUTTERFLY_COLOR, swap, new List<Item>(2));
			}
			return true;
		}
		//butterfly and butterfly
		if (isSwapOfType(swap, ItemType.IS_BUTTERFLY, ItemType.IS_BUTTERFLY))
		{
			Item butterfly0 = swap.item_a;
			Item butterfly1 = swap.item_b;
			Board.inst.addForRemoval(swap.x0, swap.y0);
			Board.inst.addForRemoval(swap.x1, swap.y1);
			float duration = Ticks.ticks2Sec(30);
			TempBlank blank0 = new TempBlank(butterfly0.column, butterfly0.row, duration);
			TempBlank blank1 = new TempBlank(butterfly1.column, butterfly1.row, duration);
			butterfly0.setDestructionPlan(new DPlan_Simple(blank0), new int[]{ swap.item_a.special, swap.item_b.special });
			butterfly0.destroyDelay = 0;
			butterfly1.setDestructionPlan(new DPlan_Simple(blank1), new int[]{ swap.item_a.special, swap.item_b.special });
			butterfly1.destroyDelay = 0;
			for (int i = 0; i < listenerCount; i++)
			{
				IBoardListener l = listeners[i];
				l.specialMixed(ComboType.BUTTERFLY_BUTTERFLY, swap, new List<Item>(2));
			}
			return true;
		}
		
		/****************** swirl & popsicle, etc *******************/

		if (isSwapOfType2(swap, ItemType.IS_COLOR, ItemType.NOT_SPECIAL) 
				|| isSwapOfType2(swap, ItemType.IS_COLOR, ItemType.POPSICLE_LIFE) 
				|| isSwapOfType2(swap, ItemType.IS_COLOR, ItemType.JAM_JAR)
		   )
		{
			// The tests for this branch are exact matches, so it applies only when one special
			// equals IS_COLOR and the other is exactly plain, popsicle or jam jar. A dependent on
			// either item blocks the merge, and returning false lets the caller treat the swap as
			// ordinary.
			if (swap.item_a.hasDependent || swap.item_b.hasDependent) {
				return false;
			}

			Item item0 = null;
			Item item1 = null;
			if (ItemType.isColor(swap.item_a.special))
			{
				item0 = swap.item_a;
				item1 = swap.item_b;
			}else if(ItemType.isColor(swap.item_b.special))
			{
				item0 = swap.item_b;
				item1 = swap.item_a;
			}
			else
				throw new Exception("Item should be a swirl but isn't");
			
			DbgMgr.Log(DbgMgr.EventType.SWIRL, item1.color);
			//swirl takes the color of item1
			item0.destructionColor = item1.color;
			Board.inst.addForRemoval(item0.column, item0.row);
			// Reuses the colour plan the swirl got when it was created; only destructionColor and
			// the sibling change here.
			DPlan_Color algo = item0.getDestructionPlan() as DPlan_Color;
			algo.SetSibling(item1);
			isFruitColor = true;
			return true;
		}
		return false;
    }

	public void showVisualEffect(Item item)
	{
		// Null until the first categorizeAndHandleSwap, so a call before then notifies no one.
		if (_boardListeners == null)
		{
			return;
		}
		List<Item> list = new List<Item>();
		list.Add(item);
		int listenerCount = _boardListeners.Count;
		for (int i=0;i<listenerCount;i++)
		{
			IBoardListener l = _boardListeners[i];
			// Sends a null swap with a one-item list, since this is triggered by a plan rather
			// than by a swap.
			l.specialMixed(ComboType.BOMB_VISUAL_ONLY, null, list);
		}
	}

	//use this function to check if sInfo is a match of type1 and type2 
	public static bool isSwapOfTypes(SwapInfo sInfo, int type1, int type2, bool boolValue = true)
	{
		// boolValue true gives the bitmask test of isSwapOfType, and false gives the exact test of
		// isSwapOfType2.
		if(boolValue)
		{
			return ((sInfo.item_a.special & type1) != 0 && (sInfo.item_b.special & type2) != 0)
					||((sInfo.item_a.special & type2) != 0 && (sInfo.item_b.special & type1) != 0);
		}
		return ((sInfo.item_a.special == type1) && (sInfo.item_b.special == type2)) || ((sInfo.item_b.special == type1) && (sInfo.item_a.special == type2));
	}
}
