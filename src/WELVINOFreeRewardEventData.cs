/*
 * Builds the free_reward analytics record. It writes the shared version 2.0 header one field at a
 * time, after the resources snapshot that the base constructor has already stored, and then adds
 * the acorn count passed in.
 */
using System;
using UnityEngine;

public class WELVINOFreeRewardEventData : WELVINOEventData
{
    public WELVINOFreeRewardEventData(int rewardCount)
    {
        setProperty("data_version", "2.0");
        setProperty("app_id", WELVINOConfig.APP_ID);
        setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
        setProperty("event", "free_reward");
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
        // Stored as the int given; zero or negative values are passed through unchanged.
        setProperty("properties/reward_acorns", rewardCount);
        setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
        setProperty("properties/android_id", IxneLixBI.inst.androidID);
        setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
    }
}
