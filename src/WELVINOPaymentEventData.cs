/*
 * Builds a payment record for one purchase in its constructor. It combines the common identity and
 * device fields with the caller's processor, transaction, price, product and currency-received
 * values. Every value is read once, at construction, so the record reflects the state at that
 * moment.
 */
using UnityEngine;

public class WELVINOPaymentEventData: WELVINOEventData
{
	/// <summary>
	/// paymentProcessor 支持的支付渠道: 
	/// Apple, 
	/// GooglePlay, 
	/// AmazonAppstore, 
	/// RPower
	/// </summary>
	/// <param name='paymentProcessor'>
	/// Payment processor.
	/// </param>
	/// <param name='transactionId'>
	/// Transaction identifier.
	/// </param>
	/// <param name='amount'>
	/// Amount.
	/// </param>
	/// <param name='currency'>
	/// Currency.
	/// </param>
	/// <param name='productId'>
	/// Product identifier.
	/// </param>
	/// <param name='currencyReceivedType'>
	/// Currency received type.
	/// </param>
	/// <param name='currencyReceivedCount'>
	/// Currency received count.
	/// </param>
	public WELVINOPaymentEventData(string paymentProcessor,
								string transactionId, 
								float amount, 
								string currency, 
								string productId,
								string currencyReceivedType,
								int currencyReceivedCount)
	{
		setProperty("data_version","2.0");
		setProperty("app_id",WELVINOConfig.APP_ID);
		setProperty("ts",DateUtils.ConvertDateTimeInt(System.DateTime.Now).ToString());
		setProperty("event","payment");
		setProperty("user_id",UserProxy.inst.uid);
		setProperty("session_id",WELVINOConfig.Session);
		setProperty("properties/app_version",Settings.VERSION);
		setProperty("properties/os",FSUtil.getOperationSystem());
		setProperty("properties/os_version",FSUtil.getOperationSystemVersion());
		setProperty("properties/ip",FSUtil.getIpAddress());
		setProperty("properties/lang",BILanguageUtils.getLanguageAB(Application.systemLanguage.ToString()));
		setProperty("properties/level",UserProxy.inst.getTopLevel());
		setProperty("properties/facebook_id",UserProxy.inst.fbid);
		setProperty("properties/install_ts",WELVINOConfig.InstallTime);
		setProperty("properties/payment_processor",paymentProcessor);
		setProperty("properties/transaction_id",transactionId);
		// The price is written with two decimals in the invariant culture, so 4.99f becomes "4.99"
		// and 10f becomes "10.00", with a dot separator on any device locale.
		setProperty("properties/amount",string.Format(System.Globalization.CultureInfo.InvariantCulture,"{0:F2}",amount));
		setProperty("properties/currency",currency);
		setProperty("properties/iap_product_id",productId);
		setProperty("properties/d_currencyreceived_type",currencyReceivedType);
		// The received count stays an int while most other values are strings.
		setProperty("properties/m_currency_received",currencyReceivedCount);
		// The funnel key comes from PaymentMgr's current transaction id, kept apart from the
		// transactionId argument stored above.
		setProperty("properties/iap_funnel_key",PaymentMgr.inst.GetCurTransactionId());
		setProperty("properties/mac_address",IxneLixBI.inst.macAddress);		
		setProperty("properties/android_id",IxneLixBI.inst.androidID);
		setProperty("properties/gaid",IxneLixBI.inst.googleAdvertisingID);
	}
}
