using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game scene's controller: loads a level into a Board, holds the game state and ticks the
/// board, its score pop-ups and every added ITickable each frame.
/// </summary>
public class Logic : MonoBehaviour
{
	public static Logic inst;

	public bool jamjarMoving;
	public bool waitForJamjar;
	public int levelId;
	public int stars;

	GameState m_state = GameState.STATE_GAME_PREPARE;
	Board m_board;
	GameModeMix m_gameMode;
	List<ITickable> m_tickables = new List<ITickable>();
	ItemSpawnerManager m_spawnerMgr;
	IngamePowerUp m_powerUp;
	bool m_upperCameraShown;
	float m_preparedTime;
	MonoDialog m_promotion;
	bool m_playBegun;

	/// <summary>
	/// Opens the game scene for a level: the player leaves the map, the level before goes as the scene
	/// loads anew, and the scene's Logic loads the level's board. Levels 10 (fish), 16 (star) and 29
	/// (SugarHunter) open with their video tutorial.
	/// </summary>
	public static Logic startLevel(int levelId)
	{
		MapScene.isFirstEnterMap = false;
		if (inst != null) inst.unloadLevel();
		Logic logic = new GameObject("Logic").AddComponent<Logic>();
		logic.loadLevel(levelId);
		Messenger.Broadcast("level_tk2d_cam_changed");
		string video = levelId == 10 ? "fish" : levelId == 16 ? "star" : levelId == 29 ? "SugarHunter" : null;
		if (video == null) return logic;
		TutorialHandler.instance.addTutorialPop(video);
		TutorialHandler.instance.showTutorial(null);
		return logic;
	}

	/// <summary>
	/// Takes away the level's scene objects: this Logic with its board, the item parent with the board's
	/// views, the level camera, the scene's PrefabMgr, and the order icons and arrow button under the UI.
	/// </summary>
	void unloadLevel()
	{
		List<Component> parts = new List<Component>(m_conditionItems) { m_arrowButton, PrefabMgr.inst.itemParent, PrefabMgr.inst.tk2dCamera, PrefabMgr.inst, this };
		// A level whose file was missing made no arrow button.
		foreach (Component c in parts.FindAll(part => part != null))
		{
			DestroyImmediate(c.gameObject);
		}
	}

	void Awake()
	{
		inst = this;
		TimeManager.inst.AccelMode = TimeManager.EAccelMode.ALLOW_HINT;
		Messenger.AddListener<UIAutoAlign.AlignResolution>("Update Align By Mode", onAlignModeChanged);
		// The game scene's shared objects (prefabs, item parent, the level's tk2d camera) come with it.
		if (PrefabMgr.inst == null) gameObject.AddComponent<PrefabMgr>();
	}

	void OnDestroy()
	{
		Messenger.RemoveListener<UIAutoAlign.AlignResolution>("Update Align By Mode", onAlignModeChanged);
		if (inst == this)
		{
			inst = null;
			if (m_spawnerMgr != null) m_spawnerMgr.UnsubscibeEventForStocks();
			TimeManager.inst.AccelMode = TimeManager.EAccelMode.DISALLOW;
			TimeManager.inst.AccelState = false;
			TimeManager.inst.PowerState = TimeManager.EPowerState.Low;
		}
	}

	/// <summary>
	/// The level's tk2d camera follows the screen's new shape.
	/// </summary>
	void onAlignModeChanged(UIAutoAlign.AlignResolution mode)
	{
		Messenger.Broadcast("level_tk2d_cam_changed");
	}

	/// <summary>
	/// Reads Resources/levels/level{id}: seed, colours, moves, score targets, tiles, tile data and walls.
	/// </summary>
	public bool loadLevel(int id)
	{
		TextAsset asset = Resources.Load<TextAsset>("levels/level" + id);
		Hashtable level = asset == null ? null : JSON.JsonDecode(asset.text) as Hashtable;
		if (level == null)
		{
			Debug.LogError("Logic: level " + id + " not found");
			return false;
		}
		levelId = id;
		CurrentStatus.currentLevel = id;
		WELVINOMissionEventData.missionUniqueKey = id.ToString();
		ScoreHolder.inst.reset();
		MonsterRandomPosUtil.clearPos();
		m_tickables.Clear();
		m_board = new Board(level);
		BoardListener.inst = new BoardListener();
		m_board.addListener(BoardListener.inst);
		m_board.addListener(new BoardViews(m_board));
		MonsterRandomPosUtil.setOriginalMud(m_board.getItemsOfType(ItemType.ITEM_MONSTER_MUD));
		createHandlers(level);
		m_gameMode = new GameModeMix(new GameConf(id, level), m_board);
		m_board.itemFactory.setFFRate(m_gameMode.conf.ffRate);
		setUpSpawners(level);
		setState(GameState.STATE_GAME_PREPARE);
		CurrentStatus.messionTs = DateUtils.ConvertDateTimeInt(System.DateTime.Now);
		createConditionItems();
		createBoosterArrowButton();
		// The level waits in its preparation while the booster promotion is shown.
		string push = PushItemManager.getSingleton().getPreGameItemNeedPushed(id.ToString(), m_gameMode.conf);
		if (push != null) m_promotion = DialogManager.inst.showDialog("DialogPushItem", push);
		return true;
	}

	/// <summary>
	/// Play begins: each booster picked for the level leaves the stock and takes effect, the level's
	/// start record tells the boosters taken before it, and the picks are cleared.
	/// </summary>
	void beginPlay()
	{
		m_playBegun = true;
		List<string> taken = Inventory.inst.selectedBoosters.ConvertAll(b => b.itemType);
		Inventory.inst.selectedBoosters.Clear();
		MtRandom random = new MtRandom((uint)m_board.seed);
		foreach (string booster in taken)
		{
			PlayerData.addItemBalance(booster, -1);
			if (booster == "booster_move3") m_gameMode.addMoves(3);
			if (booster == "booster_swirl") turnPlainPiece(random, ItemType.COLOR_FRUIT_1);
			if (booster == "booster_butterfly") turnPlainPiece(random, ItemType.BUTTERFLY);
			if (booster == "booster_bubble_striped")
			{
				turnPlainPiece(random, ItemType.BUBBLE_1);
				turnPlainPiece(random, ItemType.STRIPER_1);
			}
		}
		WELVINOMissionEventData start = WELVINOMissionEventData.createFromLevel(0, m_gameMode);
		FruitScootBooster.appendPre(start.propertyTable, new PowerUpPack(taken.Contains("booster_swirl"), taken.Contains("booster_bubble_striped"), taken.Contains("booster_butterfly")));
		WELVINOFacade.reportEvent(start);
	}

	/// <summary>
	/// A plain piece of the board, picked with the level's seed, becomes the special.
	/// </summary>
	void turnPlainPiece(MtRandom random, int special)
	{
		List<Item> plain = m_board.getAllItems().FindAll(item => ItemType.isNormalFruit(item.special) && item.color > 0 && !item.isToBeRemoved());
		if (plain.Count == 0) return;
		Item piece = plain[(int)random.nextInt((uint)plain.Count)];
		m_board.transform(piece.column, piece.row, special, piece.color, new int[] { special, 0 });
	}

	/// <summary>
	/// The game mode ends the level: play stops and the mission record tells won (10) or failed (-10),
	/// with the boosters spent in it; a won level is kept, a lost one costs a life.
	/// </summary>
	public void levelEnded(GameModeMix mode)
	{
		setState(GameState.STATE_GAME_OVER);
		stars = mode.isWon() ? mode.conf.CalcNumStarsForScore(ScoreHolder.inst.getScore()) : 0;
		WELVINOFacade.reportEvent(WELVINOMissionEventData.createFromLevel(mode.isWon() ? 10 : -10, mode, false, true));
		if (mode.isWon()) PushItemManager.getSingleton().clearFailedTime();
		else PushItemManager.getSingleton().addFailedTime(levelId.ToString());
		if (mode.isWon()) PlayerData.keepLevelWon(levelId, stars);
		else LivesDataUtil.loseLife();
		// A won level may complete its zone: the map's locks show the new progress.
		if (mode.isWon() && DynamicMap.inst != null) DynamicMap.inst.refreshZoneLocks();
	}

	public Board getBoard()
	{
		return m_board;
	}

	public GameState state
	{
		get { return m_state; }
	}

	/// <summary>
	/// Entering the preparation state starts the board's enter delay, after which play begins; the
	/// delay may still be set after the state.
	/// </summary>
	public void setState(GameState state)
	{
		m_state = state;
		if (state == GameState.STATE_GAME_PREPARE)
		{
			m_preparedTime = 0f;
		}
	}

	public bool isStateGame()
	{
		return m_state == GameState.STATE_GAME;
	}

	/// <summary>
	/// Holds every item from falling until unlockBoard; the requester is not kept.
	/// </summary>
	public void lockBoard(object requester = null)
	{
		m_board.pushPreventAllItemsFromFalling();
	}

	public void unlockBoard()
	{
		m_board.popPreventAllItemsFromFalling();
	}

	/// <summary>
	/// Ticked every frame until it says it is done.
	/// </summary>
	public void addTickable(ITickable tickable)
	{
		m_tickables.Add(tickable);
	}

	public void showUpperCamera(bool show)
	{
		m_upperCameraShown = show;
	}

	/// <summary>
	/// The level's stocks ("stocks": ammo id "type_subType_fx", amount, strategy params) and one spawner
	/// for each spawner cell (a cell without spawner data drops plain fruit); then the stocks ship
	/// their first pieces.
	/// </summary>
	void setUpSpawners(Hashtable level)
	{
		if (m_spawnerMgr != null) m_spawnerMgr.UnsubscibeEventForStocks();
		List<StockInitData> stocks = new List<StockInitData>();
		foreach (Hashtable stock in (level["stocks"] as ArrayList) ?? new ArrayList())
		{
			StockInitData data = new StockInitData();
			data.ammoDef = BoardElementDefinition.DefUtility.GetItemElementDef((string)stock["ammo"]);
			data.amount = System.Convert.ToInt32(stock["amount"]);
			data.strategyParams = Utils.ParseHTValueToList<int>(stock["params"] ?? new ArrayList()).ToArray();
			// Params that do not fit the ammo's strategy give no strategy: that stock is left out.
			if (StockShipStrategyFactory.CreateStrategy(null, data) == null) continue;
			stocks.Add(data);
		}
		m_spawnerMgr = new ItemSpawnerManager(m_board, stocks);
		int bit = (int)BoardEnum.FRUIT_SPAWNER_1;
		for (int r = 0; r < m_board.height; r++)
		{
			for (int c = 0; c < Board.WIDTH; c++)
			{
				if (!m_board.getTile(c, r).hasProperty(bit)) continue;
				Dictionary<int, ArrayList> data = m_board.getTileData(c, r);
				ArrayList config = data.ContainsKey(bit) ? data[bit] : new ArrayList { 1, null };
				m_spawnerMgr.AddSpawner(new ItemSpawner(c, r, (BoardElementDefinition.SpawnerElementDef)ElementDefFactory.CreateDef(bit, config)));
			}
		}
		m_board.spawnerManager = m_spawnerMgr;
		m_spawnerMgr.SpawnInitialItems();
	}

	/// <summary>
	/// Takes out the arrow booster during play: its view comes from its prefab and it locks the
	/// board until it is used or put away. Null when the player has none or a booster is already out.
	/// </summary>
	public IngamePowerUp useBoosterArrow()
	{
		if (!isStateGame() || isBoosterOut() || Inventory.inst.getItemAmount("booster_arrow") <= 0) return null;
		GameObject go = ResMgr.inst.CreateGO("booster/BoosterArrow", ResMgr.UnloadType.CUR_LEVEL);
		go.transform.SetParent(PrefabMgr.inst.itemParent, false);
		m_powerUp = new IngameBoosterArrow("booster_arrow", this, go);
		addTickable(m_powerUp);
		return m_powerUp;
	}

	/// <summary>
	/// A booster taken out and not yet used up or put away.
	/// </summary>
	bool isBoosterOut()
	{
		return m_powerUp != null && !m_powerUp.isDone();
	}

	/// <summary>
	/// The board's input while a booster is out: a press and a release on a cell, a drag at a raw
	/// position in the board's local space.
	/// </summary>
	public void boardPressed(IntCoord coord)
	{
		if (m_powerUp != null) m_powerUp.onPressed(coord);
	}

	public void boardDragged(Vector3 rawPos)
	{
		if (m_powerUp != null) m_powerUp.onMoved(rawPos);
	}

	public void boardReleased(IntCoord coord)
	{
		if (m_powerUp != null) m_powerUp.onReleased(coord);
	}

	IntCoord m_pickedCell;

	/// <summary>
	/// The level's arrow button: a click takes the arrow out where its catalogue entry allows it, a
	/// click while it is out and unused puts it away.
	/// </summary>
	void createBoosterArrowButton()
	{
		GameObject button = new GameObject("BoosterArrowButton");
		button.transform.SetParent(GOUtils.UI_ROOT.transform, false);
		m_arrowButton = button.transform;
		UIEventListener.Get(button).onClick = go =>
		{
			if (isBoosterOut())
			{
				m_powerUp.cancel();
				return;
			}
			CCBooster arrow = (CCBooster)Inventory.inst.getBoosterByType("booster_arrow")[0];
			if (arrow.isAvailable(levelId, m_gameMode.modeName, m_gameMode.conf.getLevelIconType())) useBoosterArrow();
		};
	}

	List<ConditionItem> m_conditionItems = new List<ConditionItem>();
	Transform m_arrowButton;

	/// <summary>
	/// One order icon under the UI for each order of the level, counting what is left to collect.
	/// </summary>
	void createConditionItems()
	{
		m_conditionItems.Clear();
		foreach (OrderVO vo in m_gameMode.conf.getOrderItems() ?? new List<OrderVO>())
		{
			ConditionItem icon = new GameObject("ConditionItem").AddComponent<ConditionItem>();
			icon.transform.SetParent(GOUtils.UI_ROOT.transform, false);
			icon.Type = "collectIcon_" + vo.item;
			icon.TypeId = vo.item;
			icon.count = vo.count;
			m_conditionItems.Add(icon);
		}
	}

	/// <summary>
	/// A collected jar's icon flies from its cell to its order's icon, which counts it on landing.
	/// </summary>
	public void flyJarIcon(Item jar, int collectionID)
	{
		ConditionItem order = m_conditionItems.Find(c => c.TypeId == collectionID);
		if (order == null) return;
		GameObject go = PoolsManager.inst.Spawn(PrefabMgr.inst.CollectionIconJamJar.gameObject, GOUtils.UI_ROOT.transform, "jar");
		CollectionIconJamJar icon = go.GetComponent<CollectionIconJamJar>();
		icon.CacheBoardItem(jar);
		icon.Init(LayoutHelper.GetItemWorldPositionFromGrid(new IntCoord(jar.column, jar.row)), order, (origin, done) => { });
	}

	/// <summary>
	/// The player's touch, mapped through the level camera and LayoutHelper to a cell: a press picks
	/// a cell, a press on a neighbouring cell swaps the two, a press elsewhere picks that cell instead.
	/// While a booster is out, its press, drag and release go to the booster.
	/// </summary>
	void handleTouch()
	{
		bool touched = Input.GetMouseButtonDown(0) || (isBoosterOut() && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)));
		if (!touched || !isStateGame() || DialogManager.isInputPause)
		{
			return;
		}
		Vector3 world = PrefabMgr.inst.tk2dCamera.ScreenToWorldPoint(Input.mousePosition);
		Vector3 local = world - LayoutHelper.GetOffsetCausedByItemParent();
		IntCoord cell = LayoutHelper.GetGridCoordFromItemLocalPosition(local);
		if (isBoosterOut())
		{
			if (Input.GetMouseButtonDown(0)) boardPressed(cell);
			else if (Input.GetMouseButtonUp(0)) boardReleased(cell);
			else boardDragged(local);
			return;
		}
		if (m_pickedCell != null && System.Math.Abs(cell.x - m_pickedCell.x) + System.Math.Abs(cell.y - m_pickedCell.y) == 1)
		{
			m_board.switchItems(m_pickedCell.x, m_pickedCell.y, cell.x, cell.y);
			m_pickedCell = null;
			return;
		}
		m_pickedCell = m_board.inRange(cell.x, cell.y) ? cell : null;
	}

	void Update()
	{
		if (m_board == null)
		{
			return;
		}
		handleTouch();
		if (m_state == GameState.STATE_GAME_PREPARE && m_promotion == null && (m_preparedTime += Time.deltaTime) >= m_board.getBoardEnterAnimDelay())
		{
			setState(GameState.STATE_GAME);
			if (!m_playBegun) beginPlay();
		}
		m_board.tick(Time.deltaTime);
		// While the board settles the frame rate stays high and taps speed its fall; a stable board waiting for the player may throttle.
		TimeManager.inst.AccelState = !m_board.isStable();
		TimeManager.inst.PowerState = TimeManager.inst.AccelState ? TimeManager.EPowerState.High : TimeManager.EPowerState.Low;
		m_board.scoreCalculator.tick();
		foreach (ITickable tickable in m_tickables.ToArray())
		{
			tickable.tick(Time.deltaTime);
		}
		m_tickables.RemoveAll(t => t.isDone());
		ReplayLog.inst.update();
	}

	/// <summary>
	/// A level with jam jars moves them after each move; one with ice buckets fires them when charged,
	/// taking per popsicle colour "iceBucketAmmo"[colour] pieces, picked with the level's seed. Both
	/// handlers join the board themselves.
	/// </summary>
	void createHandlers(Hashtable level)
	{
		if (m_board.getItemsOfType(ItemType.JAM_JAR).Count > 0)
		{
			new JamJarHandler();
		}
		bool hasIceBucket = false;
		for (int r = 0; r < m_board.height; r++)
		{
			for (int c = 0; c < Board.WIDTH; c++)
			{
				hasIceBucket |= m_board.getBlocker(c, r) is IceBucket;
			}
		}
		if (hasIceBucket)
		{
			Dictionary<int, int> ammo = new Dictionary<int, int>();
			foreach (DictionaryEntry entry in (level["iceBucketAmmo"] as Hashtable) ?? new Hashtable())
			{
				ammo[int.Parse(entry.Key.ToString())] = System.Convert.ToInt32(entry.Value);
			}
			new IceBucketHandler(new MtRandom((uint)m_board.seed), ammo);
		}
	}
}

/// <summary>
/// The score of the level being played.
/// </summary>
public class ScoreHolder
{
	public static ScoreHolder inst = new ScoreHolder();

	int m_score;

	public int getScore()
	{
		return m_score;
	}

	public void addScore(int score)
	{
		m_score += score;
	}

	public void reset()
	{
		m_score = 0;
	}
}

/// <summary>
/// Tuning values the board reads.
/// </summary>
public class TuningMgr
{
	public static TuningMgr inst = new TuningMgr();

	/// <summary>
	/// Cells per second an item may fall at most.
	/// </summary>
	public float ItemMaxVelocity = 12f;
	public float GravityCoef = 1f;
	public DoubleSwirlBolt.TuningData DoubleSwirlTuning = new DoubleSwirlBolt.TuningData();
	/// <summary>
	/// A jar is held up, then thrown one row down; fruits fly into a jar for m_durationAbsorb.
	/// </summary>
	public SMBJamJar.TuningData JamJarSwapTuning = new SMBJamJar.TuningData { m_delayRootMotion = 0.3f, m_durationRootMotion = 0.3f, m_durationAbsorb = 0.4f, m_curveTypeAbsorb = iTween.EaseType.easeInQuad };
	public SMBIceBucket.TuningData IceBucketTuning = new SMBIceBucket.TuningData();
}

/// <summary>
/// An item's board-freezing requests (e.g. a collected jar's animation), handed to the board's fall
/// blocking at the item's cell.
/// </summary>
public class ItemEvents
{
	public enum PreventFallingType
	{
		All,
		Above
	}

	Item m_item;

	public ItemEvents(Item item)
	{
		m_item = item;
	}

	public void preventItemFallWithDuration(PreventFallingType type, float duration)
	{
		Board.inst._fallBlocking.PushFallBlocker(type == PreventFallingType.All ? FallBlocking.FallBlocker.EType.All : FallBlocking.FallBlocker.EType.Above, m_item.column, m_item.row, duration);
	}
}

/// <summary>
/// Debug replay of swaps: records them, saves them to a file, loads them back and hands them out one
/// at a time. The flags are set by the replay buttons and handled on the next frame.
/// </summary>
public class ReplayLog
{
	public static ReplayLog inst = new ReplayLog();

	/// <summary>
	/// Replay is a debug tool, off unless turned on.
	/// </summary>
	public static bool replayEnabled = false;

	public bool loadFromFile;
	public bool load;
	public bool save;

	List<string> m_recorded = new List<string>();
	Queue<string> m_replay = new Queue<string>();

	public bool CanUseReplay()
	{
		return replayEnabled;
	}

	public string filePath
	{
		get { return Path.Combine(Application.persistentDataPath, "replay.txt"); }
	}

	public void record(SwapInfo swap)
	{
		m_recorded.Add(swap.x0 + "," + swap.y0 + "," + swap.x1 + "," + swap.y1);
	}

	public void update()
	{
		if (save)
		{
			save = false;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(filePath, m_recorded);
		}
		if (load)
		{
			load = false;
			m_replay = new Queue<string>(m_recorded);
		}
		if (loadFromFile)
		{
			loadFromFile = false;
			m_replay = new Queue<string>(File.Exists(filePath) ? File.ReadAllLines(filePath) : new string[0]);
		}
	}

	/// <summary>
	/// Makes the next recorded swap on the board, if one is left.
	/// </summary>
	public void SwapNext()
	{
		if (m_replay.Count == 0) return;
		string[] cells = m_replay.Dequeue().Split(',');
		Board.inst.switchItems(int.Parse(cells[0]), int.Parse(cells[1]), int.Parse(cells[2]), int.Parse(cells[3]));
	}
}
