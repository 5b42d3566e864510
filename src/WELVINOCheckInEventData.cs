/*
 * Builds the check_in analytics record from the server reply in ht. It records the section and
 * day, and the acorns gained, found by comparing the local gold count with the reply's remaining
 * acorns. It also lists every other item received. ht must not be null and must hold section and
 * day; items and remainAcorns are optional.
 */
using System;
using System.Collections;

public class WELVINOCheckInEventData : WELVINOEventData
    {
        public WELVINOCheckInEventData(Hashtable ht)
        {
            // The shared header fields come first. The event name is set on its own because
            // InitAsWELVINOVersion20 does not set one.
            InitAsWELVINOVersion20();

            setProperty("event", "check_in");

            // Read before any update from the reply, so it holds the acorn count from before the
            // check-in.
            int acornsCountBefore = PlayerData.Gold;
            int acornsCountAfter = 0;
            if (ht["remainAcorns"] != null)
            {
                // If remainAcorns is present but can't be parsed, TryParse leaves acornsCountAfter
                // at 0.
                int.TryParse(ht["remainAcorns"].ToString(), out acornsCountAfter);
            }

            // These two lookups call ToString directly, so a missing section or day key throws
            // here.
            setProperty("properties/section", ht["section"].ToString());
            setProperty("properties/day", ht["day"].ToString());

            // Acorns are recorded only on a positive gain: with 120 before and 150 remaining, "30"
            // is sent, while a missing remainAcorns (after = 0) adds nothing.
            if ((acornsCountAfter - acornsCountBefore) > 0)
            {
                setProperty("properties/d_current_received_type", "acorns");
                setProperty("properties/m_current_received", (acornsCountAfter - acornsCountBefore).ToString());
            }



            ArrayList t_arrItems = new ArrayList();
            if (ht["items"] != null)
            {
                // A value under items that is not a Hashtable is skipped, and the record gets an
                // empty item list.
                Hashtable t_itemsTable = ht["items"] as Hashtable;
                if(t_itemsTable != null)
                {
                    string t_itemId = string.Empty;
                    int t_itemCount = 0;
                    foreach(DictionaryEntry aItem in t_itemsTable)
                    {
                        t_itemId = aItem.Key.ToString();
                        // An unparsable count becomes 0; t_itemCount is overwritten on each pass,
                        // so no value carries over to the next item.
                        int.TryParse(aItem.Value.ToString(), out t_itemCount);
                        // Acorns are left out because the gain is reported above; every other key
                        // is tagged as a consumable booster, with its id doubling as its name.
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
            // Always set, even as an empty list when no items came back.
            setProperty("properties/c_items_received", t_arrItems);
        }
    }
