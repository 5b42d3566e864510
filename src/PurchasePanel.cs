using UnityEngine;

/// <summary>
/// The base of the dialogs that sell a store product; priceLabel shows its price.
/// </summary>
public partial class PurchasePanel : MonoDialog
{
	public UILabel priceLabel;
}
