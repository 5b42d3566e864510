using System.Collections;

public class FruitScootReward
{
	/// <summary>
	/// Names the claimed day in the record's properties, for example day 3 as "day3".
	/// </summary>
	public static void appendDailyReward(Hashtable target, int day)
	{
		if (!target.ContainsKey("properties")) target["properties"] = new Hashtable();
		Hashtable properties = target["properties"] as Hashtable;
		properties["daily_reward"] = "day" + day;
	}

	/// <summary>
	/// Names the acorns granted in the record's properties.
	/// </summary>
	public static void appendReward(Hashtable target, int acorns)
	{
		if (!target.ContainsKey("properties")) target["properties"] = new Hashtable();
		Hashtable properties = target["properties"] as Hashtable;
		properties["reward_acorns"] = acorns;
	}
}
