/*
 * Tracks how many items of one ammo type remain to ship and forwards board events and initial
 * shipping to a strategy picked by the factory. Strategies decide when to call ShipOne and
 * StockOut. ShipOne adds a request to the manager held in the static RefMgr, which must be set
 * before any shipping.
 */
using System;
using BoardDef = BoardElementDefinition.Def;
using BoardEleDef = BoardElementDefinition.ItemElementDef;
using BoardEleDefUtil = BoardElementDefinition.DefUtility;




public class SpawnStock
{
	#region Static
	private static ItemSpawnerManager s_refMgr;
	public static ItemSpawnerManager RefMgr
	{
		set { s_refMgr = value; }
	}
	#endregion



	#region Source Data
	private readonly StockInitData m_initialData;
	#endregion



	#region Strategy Interface
	private readonly IStockShipStrategy m_shipStrategy;
	#endregion



	#region Stock
	private int m_currStock;
	public int OriginalStock
	{
		get { return m_initialData.amount; }
	}
	public int CurrentStock
	{
		get { return m_currStock; }
	}
	#endregion



	#region Corresponding Item Definition
	public BoardEleDef AmmoDef
	{
		get { return m_initialData.ammoDef; }
	}
	public int AmmoElementType
	{
		get { return m_initialData.ammoDef.elementType; }
	}
	public int AmmoSubType
	{
		get { return m_initialData.ammoDef.subType; }
	}
	#endregion



	#region Stock or Not
	public bool IsOutOfStock
	{
		get { return m_currStock <= 0; }
	}
	#endregion



//////////////////////////////////////////////////////////////////////////
#region Public Interface
	public SpawnStock(StockInitData initData)
	{
		m_initialData = initData;
		m_shipStrategy = StockShipStrategyFactory.CreateStrategy(this, initData);
		m_currStock = OriginalStock;
	}
	public void OnSwitchMade(SwapInfo swap, SwitchState switchState)
	{
		m_shipStrategy.OnSwitchMade(swap, switchState);
	}
	public void OnAddItem(Item item, int column, int row)
	{
		m_shipStrategy.OnAddItem(item, column, row);
	}
	public void OnRemoveItem(Item item, int column, int row)
	{
		m_shipStrategy.OnRemoveItem(item, column, row);
	}
	public void InitialShipping(Board board, ItemSpawnerManager spawnerMgr)
	{
		m_shipStrategy.InitialShipping(board, spawnerMgr);
	}
	/// <summary>
	/// Clamps at zero: stock 1 with StockOut(3) gives 0. StockIn has no upper bound, so stock can
	/// exceed OriginalStock.
	/// </summary>
	public void StockOut(int amount=1)
	{
		m_currStock = Math.Max(m_currStock - amount, 0);
	}
	public void StockIn(int amount=1)
	{
		m_currStock += amount;
	}
	public void ShipOne()
	{
		if (IsOutOfStock) return;
		// Each request gets its own copy of the definition.
		ItemSpawnRequest request = new ItemSpawnRequest(BoardEleDefUtil.Copy(AmmoDef), 0);
		s_refMgr.AddRequest(request);
	}
	public bool HasPendingRequest()
	{
		return s_refMgr.HasPendingRequestOfType(AmmoDef);
	}
	/// <summary>
	/// True once numShipped reaches the strategy's space left: with space 2, the third request in a
	/// batch, at numShipped 2, is delayed.
	/// </summary>
	public bool ShouldDelayShipping(int numShipped)
	{
		int spaceLeft = m_shipStrategy.GetSpaceLeft();
		return numShipped >= spaceLeft;
	}
	public bool IsCorrespondingItem(Item item)
	{
		if (item == null) return false;
		int specialType = item.special;
		// With ammo subtype 0 the item's subtype is ignored, so any subtype of that special type
		// matches; otherwise subtypes must match too.
		int subType = AmmoSubType == 0 ? 0 : item.subType;
		return BoardEleDefUtil.IsSameType(ItemType.ToItemDef(specialType, subType), AmmoDef);
	}
#endregion
}
