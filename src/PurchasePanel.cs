using UnityEngine;

/// <summary>
/// The base of the dialogs that sell a store product; priceLabel shows its price.
/// </summary>
public class PurchasePanel : MonoDialog
{
	public UILabel priceLabel;
}
