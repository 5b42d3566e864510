/*
 * Serializable pairing of a booster ID string with a count.
 */
using System;

[Serializable]
public struct RewardBooster
{
	public string _boosterID;

	public int _boosterNum;
}
