/*
 * Ships jam jars on a move interval while fewer than the limit are on board. When a jam jar that
 * is not full leaves the board, it refills one at once. Parameters are spawn unit, move interval
 * and on-board limit, in that order.
 */
using System;


/**
 * 
 * Jam-Jar
 *
 */
public class StockShipStrategyJamJar : IStockShipStrategy
{
	#region Private Member
	private SpawnStock r_stock;
	private int m_spawnUnit;
	private int m_spawnInterval;
	/// <summary>
	/// Limit of matching items on board; GetSpaceLeft is this minus the current count, floored at
	/// 0.
	/// </summary>
	private int m_numOnBoard;
	private int m_currMovesCounter;
	private int m_currAmountOnBoard;
	#endregion



	#region Public Interface
	protected StockShipStrategyJamJar()
	{
		m_currMovesCounter = 0;
		m_currAmountOnBoard = 0;
	}
	public static StockShipStrategyJamJar Construct(SpawnStock stock, int[] strategyParams)
	{
		if (strategyParams == null || strategyParams.Length != 3) {
			return null;
		}
		var result = new StockShipStrategyJamJar();
		result.r_stock = stock;
		result.m_spawnUnit = strategyParams[0];
		result.m_spawnInterval = strategyParams[1];
		result.m_numOnBoard = strategyParams[2];
		return result;
	}
	public void OnSwitchMade(SwapInfo swap, SwitchState swtichState)
	{
		// Only successful swaps that are not free count as moves.
		if (swap.isFreeSwap) return;
		if (swtichState != SwitchState.SUCCESS) return;

		/// <Shipping Work>
		m_currMovesCounter++;
		int spaceLeft = GetSpaceLeft();
		bool hasPending = r_stock.HasPendingRequest();
		bool shouldSpawn = spaceLeft > 0;
		// While a request of this type is pending the counter is reset, so the interval counts
		// moves from when none of this type wait.
		m_currMovesCounter = hasPending ? 0 : m_currMovesCounter;
		bool shouldProcessShipping = !hasPending && shouldSpawn;

		if (shouldProcessShipping && m_currMovesCounter >= m_spawnInterval)
		{
			int amt = m_spawnUnit;
			// Ships spawnUnit requests whatever the space left, and HandlePendingRequest delays
			// any beyond it. ShipOne checks stock before StockOut runs, so stock 1 with unit 3
			// makes one request.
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
		m_currAmountOnBoard--;

        /// <If removed jamjar is full>
        /// If jamjar is full, we won't spawn.
        if (JamJarExtension.IsJamJarAndIsFull(item)) {
            return;
        }
        /// </If removed jamjar is full>

		r_stock.StockIn(1);
		// The removed jar's stock came back just above; shipping one now takes it out again, so
		// stock ends unchanged.
		int spaceLeft = GetSpaceLeft();
		bool hasPending = r_stock.HasPendingRequest();
		bool shouldSpawn = spaceLeft > 0;
		bool shouldProcessShipping = !hasPending && shouldSpawn;
		if (shouldProcessShipping) {
			r_stock.ShipOne();
			r_stock.StockOut();
		}
	}
	public void InitialShipping(Board board, ItemSpawnerManager spawnerMgr)
	{
		/// Strategy Jam-Jar intends NOT to provide any initial shipping
	}
	public int GetSpaceLeft()
	{
		return Math.Max(0, m_numOnBoard - m_currAmountOnBoard);
	}
	#endregion
}
