/*
 * Builds the facebook_reward analytics record. The shared version 2.0 header fields are written
 * one by one, after the lives and acorns snapshot from the base constructor. The record ends with
 * the number of acorns given.
 */
using System;
using UnityEngine;

public class WELVINOFacebookRewardEventData : WELVINOEventData
{
    public WELVINOFacebookRewardEventData(int rewardCount)
    {
        setProperty("data_version", "2.0");
        setProperty("app_id", WELVINOConfig.APP_ID);
        setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
        setProperty("event", "facebook_reward");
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
        // Uses the same reward_acorns key as the free_reward and 24_reward records, so only the
        // event name tells them apart.
        setProperty("properties/reward_acorns", rewardCount);
        setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
        setProperty("properties/android_id", IxneLixBI.inst.androidID);
        setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
    }
}
