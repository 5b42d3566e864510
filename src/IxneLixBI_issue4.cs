using UnityEngine;

/// <summary>
/// The device ids an analytics record carries; only the device's own id is known here.
/// </summary>
public partial class IxneLixBI
{
	public static IxneLixBI inst = new IxneLixBI();

	public string macAddress = "";
	public string androidID = SystemInfo.deviceUniqueIdentifier;
	public string googleAdvertisingID = "";
}
