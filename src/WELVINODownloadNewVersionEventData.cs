/*
 * Builds the new_version_download analytics record. It carries only the shared version 2.0 header
 * and the resources snapshot from the base constructor, with no data of its own. Its event name is
 * the only difference from the matching new_version_ignore record.
 */
using System;
using UnityEngine;

public class WELVINODownloadNewVersionEventData : WELVINOEventData
{
    public WELVINODownloadNewVersionEventData()
    {
        setProperty("data_version", "2.0");
        setProperty("app_id", WELVINOConfig.APP_ID);
        setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
        setProperty("event", "new_version_download");
        setProperty("user_id", UserProxy.inst.uid);
        // Session and install time come from WELVINOConfig as they are when the object is
        // constructed.
        setProperty("session_id", WELVINOConfig.Session);
        setProperty("properties/app_version", Settings.VERSION);
        setProperty("properties/os", FSUtil.getOperationSystem());
        setProperty("properties/os_version", FSUtil.getOperationSystemVersion());
        setProperty("properties/ip", FSUtil.getIpAddress());
        setProperty("properties/lang", BILanguageUtils.getLanguageAB(Application.systemLanguage.ToString()));
        setProperty("properties/level", UserProxy.inst.getTopLevel());
        setProperty("properties/facebook_id", UserProxy.inst.fbid);
        setProperty("properties/install_ts", WELVINOConfig.InstallTime);
        setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
        setProperty("properties/android_id", IxneLixBI.inst.androidID);
        setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
    }
}
