/// <summary>
/// Helpers that build and report analytics records.
/// </summary>
public static class BIUtils
{
	public static string GetLastPlayedMission()
	{
		return CurrentStatus.currentLevel.ToString();
	}

	/// <summary>
	/// The purchase panel opened; call after PaymentMgr.GenerateTransactionId so the funnel is keyed
	/// by the new transaction.
	/// </summary>
	public static void reportIAPFunnelOpenPanelEvent(string productId, string productName)
	{
		WELVINOFacade.reportEvent(new WELVINOIapFunnelEventData("open_panel", productId, productName));
	}

	public static void reportIAPFunnelClickBuyPanelEvent(string productId, string productName)
	{
		WELVINOFacade.reportEvent(new WELVINOIapFunnelEventData("click_buy_panel", productId, productName));
	}
}
