/*
 * Builds the iap_funnel analytics record for one step of an in-app purchase. Besides the shared
 * header it stores the step type and the product id and name given by the caller. It also adds the
 * transaction id that PaymentMgr reports as current.
 */
using System;
using UnityEngine;

public class WELVINOIapFunnelEventData : WELVINOEventData
{
    public WELVINOIapFunnelEventData(string eventTyppe, string productId, string productName)
    {
        setProperty("data_version", "2.0");
        setProperty("app_id", WELVINOConfig.APP_ID);
        setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
        setProperty("event", "iap_funnel");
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
        // The step name is passed through as given; this constructor does not restrict its values.
        setProperty("properties/event_type", eventTyppe);
        setProperty("properties/iap_product_id", productId);
        setProperty("properties/iap_product_name", productName);
        // Read from PaymentMgr at construction, so records built during the same current
        // transaction carry the same funnel key.
        setProperty("properties/iap_funnel_key", PaymentMgr.inst.GetCurTransactionId());
        setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
        setProperty("properties/android_id", IxneLixBI.inst.androidID);
        setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
    }
}
