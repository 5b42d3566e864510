/*
 * Builds the accept_help analytics record for when the player accepts help from a friend. The
 * shared header fields are written one by one, after the resources snapshot added by the base
 * constructor. The record then names the helper and the level the help applies to.
 */
using System;
using UnityEngine;

public class WELVINOAcceptHelpEventData : WELVINOEventData
{
    public WELVINOAcceptHelpEventData(string helperFacebookId, int level)
    {
        setProperty("data_version", "2.0");
        setProperty("app_id", WELVINOConfig.APP_ID);
        setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
        setProperty("event", "accept_help");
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
        // The fixed "help_a_friend" value pairs this record with the message_sent record from
        // WELVINOMessageSendEventData.
        setProperty("properties/mission_type", "help_a_friend");
        // Stored as given; a null or empty id is not checked here.
        setProperty("properties/helper_facebook_id", helperFacebookId);
        // The level number is turned into a string for mission_id, so level 12 is sent as "12",
        // while properties/level above holds the player's top level.
        setProperty("properties/mission_id", level.ToString());
        setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
        setProperty("properties/android_id", IxneLixBI.inst.androidID);
        setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
    }
}
