/*
 * Builds the message_sent analytics record for asking another player for help. It writes the
 * shared header fields after the base constructor's resources snapshot. It then adds a fixed
 * message type and the recipient's id.
 */
using System;
using UnityEngine;

public class WELVINOMessageSendEventData : WELVINOEventData
{
    public WELVINOMessageSendEventData(string askForPlayerId)
    {
        setProperty("data_version", "2.0");
        setProperty("app_id", WELVINOConfig.APP_ID);
        setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
        setProperty("event", "message_sent");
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
        // Same "help_a_friend" value that WELVINOAcceptHelpEventData stores as mission_type.
        setProperty("properties/message_type", "help_a_friend");
        // The id is stored as given; null or empty values are not checked.
        setProperty("properties/recipient_user_id", askForPlayerId);
        setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
        setProperty("properties/android_id", IxneLixBI.inst.androidID);
        setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
    }
}
