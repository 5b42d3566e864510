using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Purchases. Each purchase flow gets a transaction id that groups its funnel records.
/// </summary>
public partial class PaymentMgr
{
	static PaymentMgr s_inst;

	public static PaymentMgr inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new PaymentMgr();
			return s_inst;
		}
	}

	string m_curTransactionId = string.Empty;

	/// <summary>
	/// Starts a new purchase flow and gives its transaction id.
	/// </summary>
	public string GenerateTransactionId()
	{
		m_curTransactionId = Guid.NewGuid().ToString("N");
		return m_curTransactionId;
	}

	public string GetCurTransactionId()
	{
		return m_curTransactionId;
	}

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
