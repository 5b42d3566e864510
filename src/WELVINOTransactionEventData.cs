/*
 * Builds transaction records for acorn awards, booster use and booster purchases. Each static
 * create method constructs a record, whose constructor first writes the shared mission unique key;
 * it then writes the common fields through initCommonParameters and finally the transaction fields
 * from the matching init method. Item lists become arrays of tables that all carry the same five
 * item keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WELVINOTransactionEventData: WELVINOEventData
{
	public WELVINOTransactionEventData()
	{
		// Runs before initCommonParameters in every factory, so each transaction record carries
		// the shared mission key.
		setProperty("properties/mission_unique_key",WELVINOMissionEventData.missionUniqueKey);
	}
	
	public static WELVINOTransactionEventData createFromAward(string actionType, int acornReceived){
		WELVINOTransactionEventData eventData = new WELVINOTransactionEventData();
		eventData.initCommonParameters();
		eventData.initFromAward(actionType,acornReceived); 
		return eventData;
	}
	
	protected void initFromAward(string actionType, int acornReceived)
	{
		//奖励的直接写就可以了，不用填加到collection中去
		setProperty("properties/d_currency_received_type","acorns");
		// Produces the same keys as initFromReward: acorns as the received type, the amount as an
		// int, type awarded and the caller's action.
		setProperty("properties/m_currency_received",acornReceived);
		setProperty("properties/d_transaction_type","awarded");
		setProperty("properties/d_action",actionType);	
	}
	
	/// <summary>
	/// Wraps a single item and its count as a one-element list and defers to the list overload.
	/// </summary>
	public static WELVINOTransactionEventData createFromUseItem(string itemType, int itemCount){
		List<System.Collections.Generic.KeyValuePair<string,int>> allItemUsed = new List<System.Collections.Generic.KeyValuePair<string, int>>();
		allItemUsed.Add(new System.Collections.Generic.KeyValuePair<string,int>(itemType,itemCount));
		return createFromUseItem(allItemUsed);
	}
	
	public static WELVINOTransactionEventData createFromUseItem(List<System.Collections.Generic.KeyValuePair<string,int>> allItemUsed)
	{
		WELVINOTransactionEventData eventData = new WELVINOTransactionEventData();
		eventData.initCommonParameters();
		eventData.initFromUseItem(allItemUsed);
		return eventData;
	}
	
	protected void initFromUseItem(List<System.Collections.Generic.KeyValuePair<string,int>> allItemUsed)
	{
		// The action is always mission, and no currency fields are written.
		setProperty("properties/d_transaction_type","item_used");
		setProperty("properties/d_action","mission");

		ArrayList itemsJson = new ArrayList();
		// The same list is stored again on each pass, so the stored value ends up holding every
		// item. An empty list leaves c_items_used unwritten.
		foreach(KeyValuePair<string,int> itemPair in allItemUsed)
		{	
			System.Collections.Hashtable consumedItem = new Hashtable();
			// The item key serves as both id and name, and every item is labeled a consumable
			// booster.
			consumedItem["d_item_id"] = itemPair.Key;	
			consumedItem["d_item_name"] = itemPair.Key;
			consumedItem["d_item_type"] = "booster";
			consumedItem["m_item_amount"] = itemPair.Value;
			consumedItem["d_item_class"] = "consumable";	
			itemsJson.Add(consumedItem);	
			setProperty("properties/c_items_used",itemsJson);
		}			
	}
	
	public static WELVINOTransactionEventData createFromBuyItem(List<System.Collections.Generic.KeyValuePair<string,int>> allItemReceived, List<System.Collections.Generic.KeyValuePair<string,int>> allItemUsed,int acornUsed)
	{
		WELVINOTransactionEventData eventData = new WELVINOTransactionEventData();
		eventData.initCommonParameters();
		eventData.initFromBuyItem(allItemReceived,allItemUsed,acornUsed);
		return eventData;
	}
	
	protected void initFromBuyItem(List<System.Collections.Generic.KeyValuePair<string,int>> allItemReceived, List<System.Collections.Generic.KeyValuePair<string,int>> allItemUsed,int acornUsed)
	{
		// The acorn spend is written even when acornUsed is 0.
		setProperty("properties/d_currency_spent_type","acorns");
		setProperty("properties/m_currency_spent",acornUsed);
		setProperty("properties/d_transaction_type","currency_spent");
		setProperty("properties/d_action","buy_booster");

		// A null or empty received list leaves out c_items_received. The used list below follows
		// the same rule for c_items_used, and both store one table per pair.
		if(allItemReceived != null && allItemReceived.Count > 0)
		{
			ArrayList itemsJson = new ArrayList();
			foreach(KeyValuePair<string,int> itemPair in allItemReceived){
				System.Collections.Hashtable itemReceived = new Hashtable();
				itemReceived["d_item_id"] = itemPair.Key;	
				itemReceived["d_item_name"] = itemPair.Key;
				itemReceived["d_item_type"] = "booster";
				itemReceived["m_item_amount"] = itemPair.Value;
				itemReceived["d_item_class"] = "consumable";	
				itemsJson.Add(itemReceived);
				setProperty("properties/c_items_received",itemsJson);
			}			
		}		
		
		if(allItemUsed != null && allItemUsed.Count > 0)
		{
			ArrayList itemsJson = new ArrayList();
			foreach(KeyValuePair<string,int> itemPair in allItemUsed)
			{
			
			System.Collections.Hashtable itemUsed = new Hashtable();
			itemUsed["d_item_id"] = itemPair.Key;	
			itemUsed["d_item_name"] = itemPair.Key;
			itemUsed["d_item_type"] = "booster";
			itemUsed["m_item_amount"] = itemPair.Value;
			itemUsed["d_item_class"] = "consumable";	
			itemsJson.Add(itemUsed);
			setProperty("properties/c_items_used",itemsJson);
			}
		}
	}
	
	public static WELVINOTransactionEventData createFromReward(string rewardReason, int acornCount)
	{
		WELVINOTransactionEventData eventData = new WELVINOTransactionEventData();
		eventData.initCommonParameters();
		eventData.initFromReward(rewardReason,acornCount);
		return eventData;
	}
	
	/// <summary>
	/// Same shape as initFromAward, with the reward reason as d_action.
	/// </summary>
	protected void initFromReward(string rewardReason, int acornCount)
	{
		//奖励
		setProperty("properties/d_currency_received_type","acorns");
		setProperty("properties/m_currency_received",acornCount);
		setProperty("properties/d_transaction_type","awarded");
		setProperty("properties/d_action",rewardReason);
	}
	
	/// <summary>
	/// Writes the common fields for event transaction and adds last_played_mission from BIUtils
	/// beside the usual identity and device values.
	/// </summary>
	private void initCommonParameters()
	{
		setProperty("data_version","2.0");
		setProperty("app_id",WELVINOConfig.APP_ID);
		setProperty("ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now).ToString());
		setProperty("event","transaction");
		setProperty("user_id",UserProxy.inst.uid);
		setProperty("session_id",WELVINOConfig.Session);
		setProperty("properties/app_version",Settings.VERSION);
		setProperty("properties/os",FSUtil.getOperationSystem());
		setProperty("properties/os_version",FSUtil.getOperationSystemVersion());
		setProperty("properties/ip",FSUtil.getIpAddress());
		setProperty("properties/lang",BILanguageUtils.getLanguageAB(Application.systemLanguage.ToString()));
		setProperty("properties/level",UserProxy.inst.getTopLevel());
		setProperty("properties/facebook_id",UserProxy.inst.fbid);
		setProperty("properties/install_ts",WELVINOConfig.InstallTime);
		setProperty("properties/last_played_mission",BIUtils.GetLastPlayedMission());
		setProperty("properties/mac_address",IxneLixBI.inst.macAddress);		
		setProperty("properties/android_id",IxneLixBI.inst.androidID);
		setProperty("properties/gaid",IxneLixBI.inst.googleAdvertisingID);
	}
}
