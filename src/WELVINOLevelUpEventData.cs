/*
 * Builds the level_up analytics record. It writes the shared header fields by hand, after the base
 * constructor's resources snapshot, and then records the level left and the level reached. The
 * level reached is assumed to be exactly one above fromLevel.
 */
using System;
using UnityEngine;

public class WELVINOLevelUpEventData : WELVINOEventData
{
    public WELVINOLevelUpEventData(int fromLevel)
    {
        setProperty("data_version", "2.0");
        setProperty("app_id", WELVINOConfig.APP_ID);
        setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
        setProperty("event", "level_up");
        setProperty("user_id", UserProxy.inst.uid);
        setProperty("session_id", WELVINOConfig.Session);
        setProperty("properties/app_version", Settings.VERSION);
        setProperty("properties/os", FSUtil.getOperationSystem());
        setProperty("properties/os_version", FSUtil.getOperationSystemVersion());
        setProperty("properties/ip", FSUtil.getIpAddress());
        setProperty("properties/lang", BILanguageUtils.getLanguageAB(Application.systemLanguage.ToString()));
        // This writes the top level from UserProxy under properties/level.
        setProperty("properties/level", UserProxy.inst.getTopLevel());
        setProperty("properties/facebook_id", UserProxy.inst.fbid);
        setProperty("properties/install_ts", WELVINOConfig.InstallTime);
        setProperty("properties/from_level", fromLevel);
        // The same key is written again, here with fromLevel + 1, so fromLevel 4 gives 5.
        setProperty("properties/level", (fromLevel+1));
        setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
        setProperty("properties/android_id", IxneLixBI.inst.androidID);
        setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
    }
}
