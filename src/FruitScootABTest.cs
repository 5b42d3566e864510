/*
 * Fills the "ab_tests" list inside a target Hashtable's "collections" table, which is created if
 * absent. Each A/B test from ABTestManager.getABTestData that has a config becomes one entry. When
 * none qualify, any earlier "ab_tests" list is removed.
 */
using System.Collections;

public class FruitScootABTest
{
	
	public static void append(Hashtable target)
	{
		if(!target.ContainsKey("collections")) target["collections"] = new Hashtable();
		Hashtable collections = target["collections"] as Hashtable;
		
		ArrayList abTests = new ArrayList();
		

		Hashtable abTestData = ABTestManager.getABTestData();
		if(abTestData != null)
		{
			foreach(System.Collections.DictionaryEntry de in abTestData) 
			{ 
				Hashtable abTestItem = createItem(de);
				// A test with no config by id yields an empty item and is skipped.
				if(abTestItem == null || abTestItem.Count == 0)continue;
					
				// createItem runs a second time here, and that new Hashtable is the one stored.
				abTests.Add(createItem(de));
			}
		}
		
		
		if (abTests.Count>0)collections["ab_tests"] = abTests;

		if(abTests.Count == 0)
		{
			if(collections.ContainsKey("ab_tests"))collections.Remove("ab_tests");
		}
	}
	
	static Hashtable createItem(System.Collections.DictionaryEntry de)
	{
		Hashtable item = new Hashtable();
		string id = de.Key.ToString();
		Hashtable abTestDataById = ABTestManager.getConfigById(id);
		if(abTestDataById != null)
		{
			item["ab_experiment"] = id; 
			item["ab_variant"] = de.Value;		
			// The config must hold "online" and "wingroup", since ToString on a missing value
			// throws.
			item["ab_online"] = Utils.isTrue(abTestDataById["online"].ToString()); 
			item["ab_wingroup"] = abTestDataById["wingroup"].ToString();	
		}
		return item;
	}

}
