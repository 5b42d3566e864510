using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kinds of piece a level can count; the values are the tile bits of the level data.
/// </summary>
public enum FruitType
{
	SUPER_BOMB = BoardEnum.BUTTERFLY
}

/// <summary>
/// One order of a level: collect count pieces of collection id item.
/// </summary>
public class OrderVO
{
	public int item;
	public int count;
}

/// <summary>
/// What is still missing of one order.
/// </summary>
public class RemainOrderVO
{
	public int collectionID;
	public int remain;
}

/// <summary>
/// Collection ids of orders: 1..6 fruit of that colour, 7..16 specials and special merges, 17..22 shot
/// glasses of subtype 1..6, 23..28 jam jars of colour 1..6, 29 nectar.
/// </summary>
public static class OrderCollectItemTypes
{
	public const int STRIPED = 7;
	public const int BUBBLE = 8;
	public const int SWIRL = 9;
	public const int startIndexOfShotGlass = 17;
	public const int startIndexOfJamJarColor = 23;
	public const int NECTAR = 29;

	public static bool isOrderSpecialMerge(int id)
	{
		return id >= STRIPED && id < startIndexOfShotGlass;
	}

	public static bool isOrderShotGlass(int id)
	{
		return id >= startIndexOfShotGlass && id < startIndexOfJamJarColor;
	}

	public static bool isOrderJamJar(int id)
	{
		return id >= startIndexOfJamJarColor && id < NECTAR;
	}

	/// <summary>
	/// The collection id a removed item counts for, 0 for none.
	/// </summary>
	public static int idOf(Item item)
	{
		if (ItemType.isJamJar(item.special)) return startIndexOfJamJarColor + item.color - 1;
		if (ItemType.isShotGlass(item.special)) return startIndexOfShotGlass + item.subType - 1;
		if (ItemType.isLine(item.special) || ItemType.isColumn(item.special)) return STRIPED;
		if (ItemType.isBubble(item.special)) return BUBBLE;
		if (ItemType.isColor(item.special)) return SWIRL;
		return item.color > 0 && item.color <= 6 ? item.color : 0;
	}
}

/// <summary>
/// A level's settings from its data: moves, score targets, orders, frozen fruit rate and tiles.
/// </summary>
public class GameConf
{
	int m_levelId;
	int m_moveLimit;
	List<int> m_scoreTargets;
	List<OrderVO> m_orders;
	List<List<ITile>> m_tiles;
	public uint ffRate;

	public GameConf(int levelId, Hashtable level)
	{
		m_levelId = levelId;
		m_moveLimit = Convert.ToInt32(level["moves"]);
		m_scoreTargets = Utils.ParseHTValueToList<int>(level["scoreTargets"] ?? new ArrayList());
		ffRate = Convert.ToUInt32(level["ffRate"] ?? 0);
		m_tiles = TileUtils.ConvertArrayFromBitToTile(level["tiles"] as ArrayList);
		ArrayList orders = level["orders"] as ArrayList;
		if (orders != null)
		{
			m_orders = new List<OrderVO>();
			foreach (ArrayList order in orders)
			{
				OrderVO vo = new OrderVO();
				vo.item = Convert.ToInt32(order[0]);
				vo.count = Convert.ToInt32(order[1]);
				m_orders.Add(vo);
			}
		}
	}

	public int moveLimit()
	{
		return m_moveLimit;
	}

	public List<int> scoreTargets()
	{
		return m_scoreTargets;
	}

	/// <summary>
	/// The level's orders, null when it has none.
	/// </summary>
	public List<OrderVO> getOrderItems()
	{
		return m_orders;
	}

	public LevelIconType getLevelIconType()
	{
		return MapData.instance().GetLevelType(m_levelId.ToString());
	}

	/// <summary>
	/// Cells of the level map holding pieces of the type.
	/// </summary>
	public int getItemCountByType(FruitType type)
	{
		int count = 0;
		foreach (List<ITile> row in m_tiles)
		{
			count += row.FindAll(tile => tile.hasProperty((int)type)).Count;
		}
		return count;
	}

	/// <summary>
	/// One star for each score target reached.
	/// </summary>
	public int CalcNumStarsForScore(int score)
	{
		return m_scoreTargets.FindAll(target => score >= target).Count;
	}
}

/// <summary>
/// The orders of one kind (pieces, shot glasses, nectar) and what is still missing of them.
/// </summary>
public class GameModeOrder
{
	List<RemainOrderVO> m_remain = new List<RemainOrderVO>();

	public void addOrder(int collectionID, int count)
	{
		RemainOrderVO vo = new RemainOrderVO();
		vo.collectionID = collectionID;
		vo.remain = count;
		m_remain.Add(vo);
	}

	public void collect(int collectionID)
	{
		RemainOrderVO vo = m_remain.Find(o => o.collectionID == collectionID);
		if (vo != null && vo.remain > 0) vo.remain--;
	}

	public void setRemain(int collectionID, int remain)
	{
		RemainOrderVO vo = m_remain.Find(o => o.collectionID == collectionID);
		if (vo != null) vo.remain = remain;
	}

	/// <summary>
	/// A copy, so callers may drop entries.
	/// </summary>
	public List<RemainOrderVO> GetRemainingOrders()
	{
		return m_remain.ConvertAll(o => { RemainOrderVO vo = new RemainOrderVO(); vo.collectionID = o.collectionID; vo.remain = o.remain; return vo; });
	}

	public bool isComplete()
	{
		return !m_remain.Exists(o => o.remain > 0);
	}
}

public interface IGameMode
{
	string modeName { get; }
	GameConf conf { get; }
	int scoreBeforeBlast { get; }
	bool noPossibleMoves { get; }
	ArrayList messionObjectives();
	int getMovesNum();
	int getMovesBuy();
	int getMovesUsed();
}

/// <summary>
/// The level's rules: each successful swap uses a move; when the board settles with the orders done
/// or no move left the level ends, won with the first score target reached and every order done.
/// Moves left at a win add MoveStepScore each (the final blast).
/// </summary>
public class GameModeMix : BoardListenerAdapter, IGameMode
{
	public GameModeOrder gmOrder = new GameModeOrder();
	public GameModeOrder gmShotGlasses = new GameModeOrder();
	public GameModeOrder gmLightUp = new GameModeOrder();

	GameConf m_conf;
	Board m_board;
	int m_movesUsed;
	int m_movesBuy;
	int m_movesGiven;
	int m_scoreBeforeBlast;
	bool m_noPossibleMoves;
	bool m_over;
	bool m_won;

	public GameModeMix(GameConf conf, Board board)
	{
		m_conf = conf;
		foreach (OrderVO vo in conf.getOrderItems() ?? new List<OrderVO>())
		{
			(OrderCollectItemTypes.isOrderShotGlass(vo.item) ? gmShotGlasses : gmOrder).addOrder(vo.item, vo.count);
		}
		m_board = board;
		if (nectarLeft() > 0) gmLightUp.addOrder(OrderCollectItemTypes.NECTAR, nectarLeft());
		board.addListener(this);
	}

	public string modeName
	{
		get { return "Mix"; }
	}

	public GameConf conf
	{
		get { return m_conf; }
	}

	public int scoreBeforeBlast
	{
		get { return m_scoreBeforeBlast; }
	}

	public bool noPossibleMoves
	{
		get { return m_noPossibleMoves; }
	}

	public bool isWon()
	{
		return m_won;
	}

	/// <summary>
	/// The level's moves, with those a booster gave it.
	/// </summary>
	public int getMovesNum()
	{
		return m_conf.moveLimit() + m_movesGiven;
	}

	public void addMoves(int moves)
	{
		m_movesGiven += moves;
	}

	public int getMovesBuy()
	{
		return m_movesBuy;
	}

	public int getMovesUsed()
	{
		return m_movesUsed;
	}

	public int getMovesLeft()
	{
		return getMovesNum() + m_movesBuy - m_movesUsed;
	}

	int nectarLeft()
	{
		int nectar = 0;
		foreach (int key in m_board.nectarModel.GetAllNectarKeys())
		{
			nectar += m_board.nectarModel.GetNectar(key).lives;
		}
		return nectar;
	}

	bool ordersComplete()
	{
		return gmOrder.isComplete() && gmShotGlasses.isComplete() && gmLightUp.isComplete();
	}

	/// <summary>
	/// The orders as {name, value} pairs, like the mission parameters.
	/// </summary>
	public ArrayList messionObjectives()
	{
		ArrayList list = new ArrayList();
		foreach (OrderVO vo in m_conf.getOrderItems() ?? new List<OrderVO>())
		{
			Hashtable ht = new Hashtable();
			ht.Add("name", vo.item.ToString());
			ht.Add("value", vo.count.ToString());
			list.Add(ht);
		}
		return list;
	}

	public override void switchMade(SwapInfo swap, SwitchState switchState)
	{
		if (switchState == SwitchState.SUCCESS && !swap.isFreeSwap) m_movesUsed++;
	}

	public override void removeItem(Item item, int column, int row)
	{
		// A jar counts only when collected full; one taken unfilled goes back to its stock. A bubble's
		// companion counts for nothing.
		if (item.IsJamJarAndIsNotFull() || item is TempBubble) return;
		int id = OrderCollectItemTypes.idOf(item);
		(OrderCollectItemTypes.isOrderShotGlass(id) ? gmShotGlasses : gmOrder).collect(id);
		if (!item.IsJamJarAndIsFull()) return;
		m_board.scoreCalculator.calculateScoreForCollectItem(column, row, ScoreCalculatorConfig.JamJarScore);
		Logic.inst.flyJarIcon(item, id);
	}

	/// <summary>
	/// The end of a turn: the level ends when its orders are done (with orders) or no move is left.
	/// </summary>
	public override void boardStabilized(int matchWaves)
	{
		gmLightUp.setRemain(OrderCollectItemTypes.NECTAR, nectarLeft());
		bool hasOrders = m_conf.getOrderItems() != null || gmLightUp.GetRemainingOrders().Count > 0;
		bool done = ordersComplete() && ScoreHolder.inst.getScore() >= m_conf.scoreTargets()[0];
		if (m_over || (getMovesLeft() > 0 && !(hasOrders && done))) return;
		m_over = true;
		m_scoreBeforeBlast = ScoreHolder.inst.getScore();
		m_won = done;
		if (m_won) ScoreHolder.inst.addScore(getMovesLeft() * ScoreCalculatorConfig.MoveStepScore);
		Logic.inst.levelEnded(this);
	}
}
