// Stand-in for the Prime31 Google in-app billing plug-in: billing is supported, product data answers, every purchase answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string orderId;

		public override string ToString() { return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId; }
	}

	public class GoogleSkuInfo
	{
		public string productId;

		public override string ToString() { return "<GoogleSkuInfo> productId: " + productId; }
	}

	public static class Utils
	{
		/// <summary>Logs the object, or each entry of a list.</summary>
		public static void logObject(object obj)
		{
			if (obj is IEnumerable list && !(obj is string))
				foreach (object o in list) Debug.Log(o);
			else
				Debug.Log(obj);
		}
	}

	/// <summary>
	/// The plug-in's calls. Each answer comes through GoogleIABManager's events on a later frame.
	/// A purchase is never paid here: it ends in purchaseFailedEvent, unless a test called
	/// payNextPurchase first.
	/// </summary>
	public static class GoogleIAB
	{
		static bool s_payNext;
		static int s_orders;

		/// <summary>Test hook: the next purchase is paid.</summary>
		internal static void payNextPurchase() { s_payNext = true; }

		public static void init() { GoogleIABManager.answer(m => m.billingSupported()); }

		public static void queryInventory(string[] skus)
		{
			var infos = new List<GoogleSkuInfo>();
			foreach (string sku in skus) infos.Add(new GoogleSkuInfo { productId = sku });
			GoogleIABManager.answer(m => m.queryInventorySucceeded(new List<GooglePurchase>(), infos));
		}

		public static void purchaseProduct(string sku)
		{
			bool paid = s_payNext;
			s_payNext = false;
			if (paid)
			{
				var purchase = new GooglePurchase { productId = sku, orderId = "order." + (++s_orders) };
				GoogleIABManager.answer(m => m.purchaseSucceeded(purchase));
			}
			else
				GoogleIABManager.answer(m => m.purchaseFailed("Purchase not paid"));
		}
	}

	/// <summary>The plug-in's manager object: it raises the answers' events in its Update.</summary>
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;

		static GoogleIABManager s_inst;
		readonly List<Action<GoogleIABManager>> m_answers = new List<Action<GoogleIABManager>>();

		internal static void answer(Action<GoogleIABManager> a)
		{
			if (s_inst == null)
			{
				var go = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(go);
				s_inst = go.AddComponent<GoogleIABManager>();
			}
			s_inst.m_answers.Add(a);
		}

		void Update()
		{
			Action<GoogleIABManager>[] answers = m_answers.ToArray();
			m_answers.Clear();
			foreach (var a in answers) a(this);
		}

		internal void billingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }

		internal void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
		}

		internal void purchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }

		internal void purchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	}
}
