using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Purchases. Each purchase flow gets a transaction id that groups its funnel records.
/// </summary>
public class PaymentMgr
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

	public const string NOT_ENOUGH_ACORNS = "not_enough_acorns";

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

	public static event Action<string, int> onBuyBoosterSuccessfulEvent;
	public static event Action<string> onBuyBoosterFailedEvent;

	/// <summary>The price table: booster id to acorns.</summary>
	internal Hashtable boosterPrices()
	{
		TextAsset asset = Resources.Load<TextAsset>("boosterPrices");
		return asset == null ? new Hashtable() : (Hashtable)JSON.JsonDecode(asset.text);
	}

	/// <summary>
	/// Buys count of the booster with acorns: spends its price from PlayerData.Gold, adds the boosters
	/// to the stock, reports the transaction and fires onBuyBoosterSuccessfulEvent. Without enough acorns nothing is spent:
	/// it fires onBuyBoosterFailedEvent and gives false.
	/// </summary>
	public bool buyBooster(string boosterId, int count)
	{
		int cost = requestBoosterPrice(boosterId) * count;
		if (PlayerData.Gold < cost)
		{
			if (onBuyBoosterFailedEvent != null) onBuyBoosterFailedEvent(NOT_ENOUGH_ACORNS);
			return false;
		}
		// Built before the spending, so its resources show the balance the purchase started from.
		WELVINOTransactionEventData record = WELVINOTransactionEventData.createFromBuyItem(new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(boosterId, count) }, null, cost);
		FruitScootBooster.appendBuyBooster(record.propertyTable, boosterId, count, cost);
		PlayerData.setGold(PlayerData.Gold - cost);
		PlayerData.addItemBalance(boosterId, count);
		WELVINOFacade.reportEvent(record);
		if (onBuyBoosterSuccessfulEvent != null) onBuyBoosterSuccessfulEvent(boosterId, count);
		return true;
	}

	/// <summary>Asks the store for the products' data.</summary>
	public void requestProductData(string productId)
	{
		FSStoreManager.inst.requestProductData(new string[] { productId });
	}
}
