/*
 * Shows a localized message; the first init parameter is used as the Localization key.
 */
using UnityEngine;

public class DialogMessageBox : MonoDialog
{
	[SerializeField]
	private UILabel labelStr;

	private string message;

	public override void init(object[] initParams)
	{
		message = initParams[0].ToString();
		labelStr.text = Localization.Get(message);
		base.init(initParams);
	}
}
