/*
 * Picks a shipping strategy from the ammo definition's element type: shot glass and jam jar get
 * their own, and any other type gets the normal one.
 */
using BoardEleDef = BoardElementDefinition.ItemElementDef;



public static class StockShipStrategyFactory
{
	public static IStockShipStrategy CreateStrategy(SpawnStock stock, StockInitData initData)
	{
		int type = initData.ammoDef.elementType;

		/// <Construct Strategy>
		switch (type) {
		case (int)BoardEnum.SHOT_GLASS:
			return StockShipStrategyShotGlass.Construct(stock, initData.strategyParams);
		case (int)BoardEnum.JAM_JAR:
			return StockShipStrategyJamJar.Construct(stock, initData.strategyParams);
		default:
			return StockShipStrategyNormal.Construct(stock, initData.strategyParams);
		}
		/// </Construct Strategy>
	}
}
