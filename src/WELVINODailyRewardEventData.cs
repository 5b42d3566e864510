/*
 * Builds the daily_reward analytics record, which holds the claimed day. It writes the shared
 * header fields one by one, after the resources snapshot the base constructor adds. It then writes
 * the claimed day as a label.
 */
using System;
using UnityEngine;

public class WELVINODailyRewardEventData : WELVINOEventData
{
    public WELVINODailyRewardEventData(int dayIndex)
    {
        setProperty("data_version", "2.0");
        setProperty("app_id", WELVINOConfig.APP_ID);
        setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
        setProperty("event", "daily_reward");
        setProperty("user_id", UserProxy.inst.uid);
        setProperty("session_id", WELVINOConfig.Session);
        setProperty("properties/app_version", Settings.VERSION);
        setProperty("properties/os", FSUtil.getOperationSystem());
        setProperty("properties/os_version", FSUtil.getOperationSystemVersion());
        setProperty("properties/ip", FSUtil.getIpAddress());
        setProperty("properties/lang", BILanguageUtils.getLanguageAB(Application.systemLanguage.ToString()));
        setProperty("properties/level", UserProxy.inst.getTopLevel());
        setProperty("properties/facebook_id", UserProxy.inst.fbid);
        setProperty("properties/install_ts", WELVINOConfig.InstallTime);
        // The day index is added to a fixed prefix, so dayIndex 3 is sent as "day3"; the value is
        // not range checked.
        setProperty("properties/daily_reward", "day" + dayIndex);
        setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
        setProperty("properties/android_id", IxneLixBI.inst.androidID);
        setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
    }
}
