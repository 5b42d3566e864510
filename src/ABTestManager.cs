using System.Collections;
using UnityEngine;

/// <summary>
/// The player's A/B-test groups and the experiments' configs, read from Resources/ABTest
/// ({"groups": {experiment: variant}, "configs": {experiment: {"online", "wingroup"}}}).
/// </summary>
public static class ABTestManager
{
	const string DATA_PATH = "ABTest";

	static Hashtable load(string key)
	{
		TextAsset asset = Resources.Load<TextAsset>(DATA_PATH);
		if (asset == null)
			return null;
		Hashtable data = JSON.JsonDecode(asset.text) as Hashtable;
		return data == null ? null : data[key] as Hashtable;
	}

	/// <summary>
	/// Experiment id to the player's variant.
	/// </summary>
	public static Hashtable getABTestData()
	{
		return load("groups");
	}

	/// <summary>
	/// The experiment's config, or null when it has none.
	/// </summary>
	public static Hashtable getConfigById(string id)
	{
		Hashtable configs = load("configs");
		return configs == null ? null : configs[id] as Hashtable;
	}
}
