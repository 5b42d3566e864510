/*
 * Builds the analytics record for the 24_reward event. The base constructor has already stored the
 * lives and acorns snapshot. This constructor then writes the shared version 2.0 header fields one
 * by one and adds the number of acorns granted.
 */
using System;
using UnityEngine;

public class WELVINO24HourRewardEventData : WELVINOEventData
{
    public WELVINO24HourRewardEventData(int rewardCount)
    {
        setProperty("data_version", "2.0");
        setProperty("app_id", WELVINOConfig.APP_ID);
        // The current local time goes through DateUtils.ConvertDateTimeInt and is stored as a
        // string, while most numeric properties below are passed as ints.
        setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
        setProperty("event", "24_reward");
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
        // rewardCount is stored exactly as the caller gives it; nothing here checks it for zero or
        // a negative value.
        setProperty("properties/reward_acorns", rewardCount);
        setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
        setProperty("properties/android_id", IxneLixBI.inst.androidID);
        setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
    }
}
