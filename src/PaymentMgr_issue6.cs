using System.Collections;
using UnityEngine;

public partial class PaymentMgr
{
	/// <summary>
	/// The acorn price of a booster from the price table Resources/boosterPrices (id to acorns); 0 for
	/// a booster the table does not list.
	/// </summary>
	public int requestBoosterPrice(string boosterId)
	{
		TextAsset asset = Resources.Load<TextAsset>("boosterPrices");
		Hashtable prices = asset == null ? null : JSON.JsonDecode(asset.text) as Hashtable;
		return prices == null || prices[boosterId] == null ? 0 : System.Convert.ToInt32(prices[boosterId]);
	}
}
