/*
 * Base type for all the WELVINO analytics records. Its constructor runs before every derived
 * constructor and adds a snapshot of the player's lives and acorns. InitAsWELVINOVersion20 writes
 * the common header fields but no event name, so callers must set "event" afterwards.
 */
using System;
using System.Collections;
using UnityEngine;

public class WELVINOEventData : BIEventData
    {
        /// <summary>
        /// Numbers the c{n} collection keys; each use takes the current value and then increments
        /// it, so the next collection gets the next number.
        /// </summary>
        protected int m_collectionIndex = 1;
   
        /// <summary>
        /// Runs first for every derived record, so lives and gold are read at construction time and
        /// not when the record is sent.
        /// </summary>
        public WELVINOEventData()
        { 
            ArrayList t_item0Arr = new ArrayList();
            Hashtable t_item0 = new Hashtable();
            t_item0["resource_id"] = "lives";
            t_item0["resource_name"] = "lives";
            t_item0["resource_type"] = "energy";
            t_item0["resource_amount"] = LivesDataUtil.getLives();
            t_item0Arr.Add(t_item0);

            Hashtable t_item1 = new Hashtable();
            t_item1["resource_id"] = "acorns";
            t_item1["resource_name"] = "acorns";
            t_item1["resource_type"] = "consumable";
            t_item1["resource_amount"] = PlayerData.Gold;
            t_item0Arr.Add(t_item1);

            // With the index starting at 1 the key is "properties/c1/player_resources", and
            // m_collectionIndex is 2 afterwards.
            setProperty(string.Format("properties/c{0}/player_resources", m_collectionIndex++), t_item0Arr);

        }

        /// <summary>
        /// Writes the same header fields that the older subclasses set by hand, except "event".
        /// </summary>
        public void InitAsWELVINOVersion20()
        {
            setProperty("data_version", "2.0");
            setProperty("app_id", WELVINOConfig.APP_ID);
            setProperty("ts", DateUtils.ConvertDateTimeInt(DateTime.Now).ToString());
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
            setProperty("properties/mac_address", IxneLixBI.inst.macAddress);
            setProperty("properties/android_id", IxneLixBI.inst.androidID);
            setProperty("properties/gaid", IxneLixBI.inst.googleAdvertisingID);
        }
    }
