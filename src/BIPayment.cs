using System.Collections;

/// <summary>
/// The payment record of the old BI schema. While a purchase panel is open it adds what the
/// purchase gives through OnBuildPaymentEvent.
/// </summary>
public class FruitScootAnalytics
{
	public static event System.Action<Hashtable> OnBuildPaymentEvent;

	public static void reportPayment(string paymentProcessor, string transactionId, string productId)
	{
		Hashtable data = IxneLixBI.inst.CreateNewEvent("payment");
		Hashtable properties = data["properties"] as Hashtable;
		properties["payment_processor"] = paymentProcessor;
		properties["transaction_id"] = transactionId;
		properties["iap_product_id"] = productId;
		properties["iap_funnel_key"] = PaymentMgr.inst.GetCurTransactionId();
		if (OnBuildPaymentEvent != null) OnBuildPaymentEvent(data);
		IxneLixBI.inst.Add(data, true);
	}
}

public class FruitScootResources
{
	/// <summary>
	/// Lists the acorns received under collections/resource_received; several calls on one payload
	/// each add an entry.
	/// </summary>
	public static void appendGetAcorns(Hashtable target, int count)
	{
		if(!target.ContainsKey("collections")) target["collections"] = new Hashtable();
		Hashtable collections = target["collections"] as Hashtable;

		if(!collections.ContainsKey("resource_received")) collections["resource_received"] = new ArrayList();
		ArrayList received = collections["resource_received"] as ArrayList;

		Hashtable resource = new Hashtable();
		resource["resource_name"] = "acorns";
		resource["resource_id"] = "acorns";
		resource["resource_type"] = "currency";
		resource["resource_amount"] = count;
		received.Add(resource);
	}
}
