using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Prime31;

/// <summary>
/// The store: asks the billing plug-in for product data and purchases, and tells the game how a
/// purchase ended through purchaseSuccessful and purchaseFailed. The start creates it.
/// </summary>
public class FSStoreManager : MonoBehaviour
{
	public const string PAYMENT_PROCESSOR = "GooglePlay";

	public static FSStoreManager inst;

	public static event Action<string, string, string> purchaseSuccessful;
	public static event Action<string> purchaseFailed;

	/// <summary>The plug-in's events and the handlers the store wired to them.</summary>
	static readonly List<KeyValuePair<EventInfo, Delegate>> s_wired = new List<KeyValuePair<EventInfo, Delegate>>();

	bool m_billingSupported;

	void Awake()
	{
		inst = this;
	}

	/// <summary>
	/// Wires the store and the billing listener to the plug-in's events (the listener's handlers
	/// carry the events' names), dropping what an earlier store wired, then starts billing.
	/// </summary>
	void Start()
	{
		foreach (KeyValuePair<EventInfo, Delegate> w in s_wired)
			w.Key.RemoveEventHandler(null, w.Value);
		s_wired.Clear();
		FSGoogleIABEventListener listener = gameObject.AddComponent<FSGoogleIABEventListener>();
		foreach (EventInfo e in typeof(GoogleIABManager).GetEvents())
			wire(e.Name, Delegate.CreateDelegate(e.EventHandlerType, listener, e.Name, false, false));
		wire("billingSupportedEvent", (Action)onBillingSupported);
		wire("purchaseSucceededEvent", (Action<GooglePurchase>)onPurchaseSucceeded);
		wire("purchaseFailedEvent", (Action<string>)onPurchaseFailed);
		GoogleIAB.init();
	}

	static void wire(string eventName, Delegate handler)
	{
		if (handler == null) return;
		EventInfo e = typeof(GoogleIABManager).GetEvent(eventName);
		e.AddEventHandler(null, handler);
		s_wired.Add(new KeyValuePair<EventInfo, Delegate>(e, handler));
	}

	/// <summary>False until the plug-in says billing is supported.</summary>
	public bool canMakePayments()
	{
		return m_billingSupported;
	}

	public void requestProductData(string[] productIds)
	{
		GoogleIAB.queryInventory(productIds);
	}

	public void purchaseProduct(string productId)
	{
		GoogleIAB.purchaseProduct(productId);
	}

	void onBillingSupported()
	{
		m_billingSupported = true;
	}

	void onPurchaseSucceeded(GooglePurchase purchase)
	{
		FruitScootAnalytics.reportPayment(PAYMENT_PROCESSOR, purchase.orderId, purchase.productId);
		if (purchaseSuccessful != null) purchaseSuccessful(purchase.productId, PAYMENT_PROCESSOR, purchase.orderId);
	}

	void onPurchaseFailed(string error)
	{
		if (purchaseFailed != null) purchaseFailed(error);
	}
}
