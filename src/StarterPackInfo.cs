/*
 * Starter pack data: item counts by key, acorn amount, new and old prices, product ID and unlock
 * level.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct StarterPackInfo
{
	public Dictionary<string, int> itemTable;

	public int acornsInPackage;

	public float newPrice;

	public float oldPrice;

	public string productId;

	public int unlockLevel;
}
