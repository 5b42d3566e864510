/*
 * Plain record of a reward list, accumulated day count, tier and integer status.
 */
using System.Collections.Generic;

public struct AccumulationRewardData
{
	public List<RewardData> rewards;

	public int accumulatedDays;

	public int tier;

	public int status;
}
