/*
 * Ships items of one type on a move interval while fewer than the limit are on board, with no
 * refill on removal and no initial shipping. Parameters are spawn unit, move interval and on-board
 * limit.
 */
using System;


/**
 * 
 * Normal
 *
 */
public class StockShipStrategyNormal : IStockShipStrategy
{
    #region Private Member
	private SpawnStock r_stock;
	private int m_spawnUnit;
	private int m_spawnInterval;
	private int m_numOnBoard;
	private int m_currMovesCounter;
	private int m_currAmountOnBoard;
	#endregion



	#region Public Interface
	protected StockShipStrategyNormal()
	{
		m_currMovesCounter = 0;
		m_currAmountOnBoard = 0;
	}
	/// <summary>
	/// Returns null unless exactly three parameters are given.
	/// </summary>
	public static StockShipStrategyNormal Construct(SpawnStock stock, int[] strategyParams)
	{
		if (strategyParams == null || strategyParams.Length != 3) {
			return null;
		}
		var result = new StockShipStrategyNormal();
		result.r_stock = stock;
		result.m_spawnUnit = strategyParams[0];
		result.m_spawnInterval = strategyParams[1];
		result.m_numOnBoard = strategyParams[2];
			
		return result;
	}
	public void OnSwitchMade(SwapInfo swap, SwitchState swtichState)
	{
        if (swap.isFreeSwap) return;
        if (swtichState != SwitchState.SUCCESS) return;

		/// <Shipping Work>
		m_currMovesCounter++;
		int spaceLeft = GetSpaceLeft();
		bool hasPending = r_stock.HasPendingRequest();
		bool shouldSpawn = spaceLeft > 0;
		// A pending request of this type holds the counter at 0. Example: interval 3, unit 2, none
		// pending: moves 1 and 2 ship nothing, move 3 ships two and resets.
		m_currMovesCounter = hasPending ? 0 : m_currMovesCounter;
		bool shouldProcessShipping = !hasPending && shouldSpawn;

		if (shouldProcessShipping && m_currMovesCounter >= m_spawnInterval) 
		{
			int amt = m_spawnUnit;
			for (int i = 0; i < amt; ++i) {
				r_stock.ShipOne();
				r_stock.StockOut();
			}
			m_currMovesCounter = 0;
		}
		/// </Shipping Work>
	}
	public void OnAddItem(Item item, int column, int row)
	{
		if (!r_stock.IsCorrespondingItem(item)) {
			return;
		}
		m_currAmountOnBoard++;
	}
	public void OnRemoveItem(Item item, int column, int row)
	{
		if (!r_stock.IsCorrespondingItem(item)) {
			return;
		}
		// Removal only frees space; shipping waits for the next counted move.
		m_currAmountOnBoard--;
	}
	public void InitialShipping(Board board, ItemSpawnerManager spawnerMgr)
	{
		/// Strategy Normal intends NOT to provide any initial shipping
	}
	public int GetSpaceLeft()
	{
		// Floored at 0: limit 4 with 5 on board gives 0.
		return Math.Max(0, m_numOnBoard - m_currAmountOnBoard);
	}	
	#endregion
}
