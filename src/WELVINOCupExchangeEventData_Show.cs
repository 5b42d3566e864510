/*
 * Holds two cup_exchange analytics records that differ by event_type. The show record carries only
 * the shared header fields. The exchange record adds the items taken from the server reply in ht,
 * which must not be null. Both use InitAsWELVINOVersion20 and then set the event name themselves.
 */
using System;
using System.Collections;

public class WELVINOCupExchangeEventData_Show : WELVINOEventData
    {
        public WELVINOCupExchangeEventData_Show()
        {
            InitAsWELVINOVersion20();
            setProperty("event", "cup_exchange");
            // This record has no item data; it only marks that the exchange was shown.
            setProperty("properties/event_type", "show");
        }
    }

    public class WELVINOCupExchangeEventData_Exchange : WELVINOEventData
    {
        public WELVINOCupExchangeEventData_Exchange(Hashtable ht)
        {
            InitAsWELVINOVersion20();
            setProperty("event", "cup_exchange");
            setProperty("properties/event_type", "exchange");

            ArrayList t_arrItems = new ArrayList();
            // With no items key, or a value under it that is not a Hashtable, c_items_received is
            // still sent as an empty list.
            if (ht["items"] != null)
            {
                Hashtable t_itemsTable = ht["items"] as Hashtable;
                if(t_itemsTable != null)
                {
                    string t_itemId = string.Empty;
                    int t_itemCount = 0;
                    foreach(DictionaryEntry aItem in t_itemsTable)
                    {
                        t_itemId = aItem.Key.ToString();
                        // An unparsable count becomes 0 for that item.
                        int.TryParse(aItem.Value.ToString(), out t_itemCount);
                        // Acorns are dropped from the list, and unlike the check-in record no
                        // acorn amount is reported in their place. Every other item is tagged as a
                        // consumable booster.
                        if(!string.Equals(t_itemId, "acorns"))
                        {
                            Hashtable aItemHt = new Hashtable();
                            aItemHt["d_item_id"] = t_itemId;
                            aItemHt["d_item_name"] = t_itemId;
                            aItemHt["d_item_type"] = "booster";
                            aItemHt["m_item_amount"] = t_itemCount;
                            aItemHt["d_item_class"] = "consumable";
                            t_arrItems.Add(aItemHt);
                        }
                    }
                }
            }
            setProperty("properties/c_items_received", t_arrItems);
        }
    }
