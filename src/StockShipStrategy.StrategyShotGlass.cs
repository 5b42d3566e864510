/*
 * Ships shot glasses on a move interval under an on-board limit and ships one more whenever none
 * remain on board. At setup it turns random normal items on spawner cells into shot glasses,
 * aiming for a count set by a fourth parameter.
 */
using System;
using System.Collections.Generic;


/**
 * 
 * Shot Glass
 *
 */
public class StockShipStrategyShotGlass : IStockShipStrategy
{
    #region Private Member
	private SpawnStock r_stock;
	private int m_spawnUnit;
	private int m_spawnInterval;
	private int m_numOnBoard;
    /// <summary>
    /// Target for initial shipping; fewer are placed when fewer eligible cells exist.
    /// </summary>
    private int m_numInitialShip;
	private int m_currMovesCounter;
	private int m_currAmountOnBoard;
	#endregion



	#region Public Interface
	protected StockShipStrategyShotGlass()
	{
		m_currMovesCounter = 0;
		m_currAmountOnBoard = 0;
	}
	public static StockShipStrategyShotGlass Construct(SpawnStock stock, int[] strategyParams)
	{
		// Needs exactly four parameters, in order unit, interval, limit and initial count;
		// otherwise returns null.
		if (strategyParams == null || strategyParams.Length != 4) {
			return null;
		}
		var result = new StockShipStrategyShotGlass();
		result.r_stock = stock;
		result.m_spawnUnit = strategyParams[0];
		result.m_spawnInterval = strategyParams[1];
		result.m_numOnBoard = strategyParams[2];
        result.m_numInitialShip = strategyParams[3];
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
        m_currAmountOnBoard--;
        // Ships one as soon as the count reaches 0 or below, skipping the interval, pending and
        // space checks.
        if (m_currAmountOnBoard <= 0) {
            r_stock.ShipOne();
            r_stock.StockOut();
        }
	}
	/// <summary>
	/// Spawners must already be registered and items placed; a null board or manager makes this do
	/// nothing.
	/// </summary>
	public void InitialShipping(Board board, ItemSpawnerManager spawnerMgr)
	{
        /// Strategy of shot-glass intends to perform initial-shipping
        if (board == null ||  spawnerMgr == null) return;

        /**
         * Obtain spawners & items
         * And only regularly-type items are 'SpawnableItem' for shot-glass.
         */
        List<ItemSpawner> listTargetSpawners = spawnerMgr.GetSpawnersOfType(r_stock.AmmoDef);
        // Only the item on each spawner's own cell is a candidate, and only if it exists, is
        // unlocked and is a normal fruit.
        List<Item> listTargetItems = new List<Item>();
        for (int i = 0; i < listTargetSpawners.Count; ++i) 
        {
            ItemSpawner spawner = listTargetSpawners[i];
            int col = spawner.column;
            int row = spawner.row;
            Item item = board.getGridItem(col, row);
            if (item == null) {
                continue;
            }
            if (item.hasLock()) {
                continue;
            }
            if (!ItemType.isNormalFruit(item.special)) {
                continue;
            }
            listTargetItems.Add(item);
        }

        /**
         * Swap-Shipping
         */
        int numTargetItems = listTargetItems.Count;
        // Ships only the shortfall: initial count 3 with 1 already on board replaces at most 2.
        int numItemsToShip = UnityEngine.Mathf.Max(0, m_numInitialShip - m_currAmountOnBoard);
        while (numTargetItems > 0 && numItemsToShip > 0)
        {
            // Picks without repeats: the last live candidate overwrites the chosen slot and the
            // live range shrinks. Example: 4 candidates, index 1 picked, item 3 moves to slot 1
            // and only indices 0 to 2 remain.
            int idx = UnityEngine.Random.Range(0, numTargetItems);
            Item item = listTargetItems[idx];
            board.ReplaceItem(item.column, item.row, r_stock.AmmoDef);
            numTargetItems--; numItemsToShip--; listTargetItems[idx] = listTargetItems[numTargetItems];
        }
        OnCompleteInitialShipping();
	}
	public int GetSpaceLeft()
	{
		return Math.Max(0, m_numOnBoard - m_currAmountOnBoard);
	}

    /// <summary>
    /// Takes from stock however many matching items the board events have counted on board by now.
    /// </summary>
    private void OnCompleteInitialShipping()
    {
        r_stock.StockOut(m_currAmountOnBoard);
    }
	#endregion
}
