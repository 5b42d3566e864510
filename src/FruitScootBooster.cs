/*
 * Writes booster activity into the "collections" table of a target Hashtable, creating that table
 * when absent. During play, add tallies each booster in the shared static _used list. appendInGame
 * hands that tally to the target as items_spent and starts a new one. appendPre lists the boosters
 * activated before play and also resets the tally. appendGetBooster and appendBuyBooster append to
 * lists that already exist, so repeated calls on one target build up entries.
 */
using System.Collections;

public class FruitScootBooster
{
	/// <summary>
	/// Running tally with one Hashtable per item_id, filled by add and replaced by appendPre and
	/// appendInGame.
	/// </summary>
	static ArrayList _used = new ArrayList();
	
	public static void appendPre(Hashtable target, PowerUpPack powerUpPack)
	{
		if(!target.ContainsKey("collections")) target["collections"] = new Hashtable();
		Hashtable collections = target["collections"] as Hashtable;
		
		ArrayList itemsSpent = new ArrayList();
		
		Hashtable item;
		// Each activated pre-game booster counts as exactly one spent item.
		if(powerUpPack.isSwirlActivated()){
			item = new Hashtable();
			item["item_id"] = "booster_swirl";
			item["item_class"] = "consumable";
			item["item_type"] = "Booster";
			item["item_amount"] = 1;
			itemsSpent.Add(item);
		}
		
		if(powerUpPack.isBubbleStripedActivated()){
			item = new Hashtable();
			item["item_id"] = "booster_bubble_striped";
			item["item_class"] = "consumable";
			item["item_type"] = "Booster";
			item["item_amount"] = 1;
			itemsSpent.Add(item);
		}
		
		if(powerUpPack.isButterflyActivated()){
			item = new Hashtable();
			item["item_id"] = "booster_butterfly";
			item["item_class"] = "consumable";
			item["item_type"] = "Booster";
			item["item_amount"] = 1;
			itemsSpent.Add(item);
		}
		
		// Any earlier items_spent list on the target is overwritten, but only when something was
		// spent.
		if (itemsSpent.Count>0) collections["items_spent"] = itemsSpent;
		
		// Starts a fresh tally, so boosters added before this call are dropped.
		_used = new ArrayList();
	}

	public static void appendInGame(Hashtable target)
	{
		
		if(!target.ContainsKey("collections")) target["collections"] = new Hashtable();
		Hashtable collections = target["collections"] as Hashtable;
		
		if(_used.Count>0){
			// The list object itself is handed over and a new one started, so later add calls do
			// not change the target.
			collections["items_spent"] = _used;
			_used = new ArrayList();
		}
		
	}
	
	public static void add(string id, int count = 1)
	{
		Debuger.Log("#add ---"+id);
		Hashtable found = null;
		for(int n=0;n<_used.Count;n++){
			// Finds an existing entry by value, which keeps one entry per booster id.
			if(object.Equals((_used[n] as Hashtable)["item_id"], id)){
				found = _used[n] as Hashtable;
				break;
			}
		}
		if (found == null){
			found = new Hashtable();
			found["item_id"] = id;
			found["item_class"] = "consumable";
			found["item_type"] = "Booster";
			found["item_amount"] = 0;
			
			_used.Add(found);
		}
		
		// For example, add("x") then add("x", 2) leaves one entry with item_amount 3.
		found["item_amount"] = (int)found["item_amount"] + count;
	}

	public static void appendGetBooster(Hashtable target, string productId, int count)
	{
		if(!target.ContainsKey("collections")) target["collections"] = new Hashtable();
		Hashtable collections = target["collections"] as Hashtable;

		// Created on first use and appended to afterwards, so several grants on one target add up.
		if(!collections.ContainsKey("items_received")) collections["items_received"] = new ArrayList();
		ArrayList itemsGot = collections["items_received"] as ArrayList;

		Hashtable booster = new Hashtable();
		booster["item_name"] = productId;
		booster["item_id"] = productId;
		booster["item_amount"] = count;
		itemsGot.Add(booster);
	}
	
	public static void appendBuyBooster(Hashtable target, string productId, int count, int costAcorn)
	{
		// transaction_type is set only when the target already has properties. No properties table
		// is created.
		if(target.ContainsKey("properties")){
			Hashtable properties = target["properties"] as Hashtable;
			properties["transaction_type"] = "buy_booster";
		}
		if(!target.ContainsKey("collections")) target["collections"] = new Hashtable();
		Hashtable collections = target["collections"] as Hashtable;


		// The acorn cost and the booster received go into two separate lists, each created on
		// first use.
		if(!collections.ContainsKey("resource_spent")) collections["resource_spent"] = new ArrayList();
		ArrayList spent = collections["resource_spent"] as ArrayList;

		Hashtable resource = new Hashtable();
		resource["resource_name"] = "acorns";
		resource["resource_id"] = "acorns";
		resource["resource_type"] = "currency";
		resource["resource_amount"] = costAcorn;
		
		spent.Add(resource);


		if(!collections.ContainsKey("items_received")) collections["items_received"] = new ArrayList();
		ArrayList itemsGot = collections["items_received"] as ArrayList;

		Hashtable booster = new Hashtable();
		booster["item_name"] = productId;
		booster["item_id"] = productId;
		booster["item_amount"] = count;
		itemsGot.Add(booster);
	}

}
