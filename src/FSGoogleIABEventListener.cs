/*
 * Writes Google billing results to the log: each handler logs its event name with any error,
 * purchase or signature text through Debuger.Log. The inventory handler also dumps both of its
 * lists through Prime31.Utils.logObject.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;


public class FSGoogleIABEventListener : MonoBehaviour
{
	void Start()
	{
	}


	void OnDestroy()
	{
	}

	#region Event Handlers

	void billingSupportedEvent()
	{
		Debuger.Log( "billingSupportedEvent" );
	}

	void billingNotSupportedEvent( string error )
	{
		Debuger.Log( "billingNotSupportedEvent: " + error );
	}

	/// <summary>
	/// Gets the owned purchases and the SKU details together, and logs each list whole rather than
	/// joining it into the message.
	/// </summary>
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debuger.Log( "queryInventorySucceededEvent" );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );
	}

	void queryInventoryFailedEvent( string error )
	{
		Debuger.Log( "queryInventoryFailedEvent: " + error );
	}

	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debuger.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}

	/// <summary>
	/// Concatenation turns the purchase into text, so its ToString output is what gets logged.
	/// </summary>
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debuger.Log( "purchaseSucceededEvent: " + purchase );
	}

	void purchaseFailedEvent( string error )
	{
		Debuger.Log( "purchaseFailedEvent: " + error );
	}

	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debuger.Log( "consumePurchaseSucceededEvent: " + purchase );
	}

	void consumePurchaseFailedEvent( string error )
	{
		Debuger.Log( "consumePurchaseFailedEvent: " + error );
	}

	#endregion
}
