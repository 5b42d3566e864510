/// <summary>
/// Stock strategy contract: it reacts to swaps and to items being added to or removed from board
/// cells, runs initial shipping from a spawner manager, and reports the space left.
/// </summary>
public interface IStockShipStrategy
{
	void OnSwitchMade(SwapInfo swap, SwitchState switchState);

	void OnAddItem(Item item, int column, int row);

	void OnRemoveItem(Item item, int column, int row);

	void InitialShipping(Board board, ItemSpawnerManager spawnerMgr);

	int GetSpaceLeft();
}

public struct StockInitData
{
	public BoardElementDefinition.ItemElementDef ammoDef;

	public int amount;

	public int[] strategyParams;
}
