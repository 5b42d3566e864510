/*
 * Builds unlock_map records. The constructor writes the common identity, app, device and locale
 * fields. create adds the unlock type and zone id and, when acorns were spent, currency-spent
 * fields that use the transaction records' keys.
 */
using UnityEngine;
using System;

public class WELVINOUnlockZoneEventData: WELVINOEventData
{
	public WELVINOUnlockZoneEventData()
	{
		setProperty("data_version","2.0");
		setProperty("app_id",WELVINOConfig.APP_ID);
		setProperty("ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now).ToString());
		setProperty("event","unlock_map");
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
		setProperty("properties/mac_address",IxneLixBI.inst.macAddress);		
		setProperty("properties/android_id",IxneLixBI.inst.androidID);
		setProperty("properties/gaid",IxneLixBI.inst.googleAdvertisingID);		
	}
	
	public static WELVINOUnlockZoneEventData create(int zoneId, string unlockType, int acornSpend = 0){
		
		WELVINOUnlockZoneEventData eventData = new WELVINOUnlockZoneEventData();
		eventData.setProperty("properties/type",unlockType);
		// The zone id stays an int while the type is a string.
		eventData.setProperty("properties/zone_id",zoneId);
		// A spend of 0 or below leaves out all four currency fields, so a free unlock records only
		// the type and zone. d_action repeats the event name unlock_map.
		if(acornSpend > 0){
		//消耗货币		
			eventData.setProperty("properties/d_currency_spent_type","acorns");
			eventData.setProperty("properties/m_currency_spent",acornSpend);
			eventData.setProperty("properties/d_action","unlock_map");
			eventData.setProperty("properties/d_transaction_type","currency_spent");
		}
		return eventData;
	}
}
