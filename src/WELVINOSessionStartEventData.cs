/*
 * Builds a session_start record in its constructor from the common identity, app version,
 * operating system, IP, language, top level, social id, install time and device identifier fields.
 * Each value is read from its static or singleton source when the object is created, and the
 * timestamp is stored as a string.
 */
using UnityEngine;

public class WELVINOSessionStartEventData: WELVINOEventData
{
	public WELVINOSessionStartEventData()
	{
		setProperty("data_version","2.0");
		setProperty("app_id",WELVINOConfig.APP_ID);
		setProperty("ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now).ToString());
		setProperty("event","session_start");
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
}
