using System;
using System.Collections;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

/// <summary>
/// The older analytics interface: builds plain Hashtable records and puts them on the same queue
/// as WELVINOFacade, and holds the device ids every record carries.
/// </summary>
public class IxneLixBI
{
	static IxneLixBI s_inst;

	public static IxneLixBI inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new IxneLixBI();
			return s_inst;
		}
	}

	public string macAddress = string.Empty;
	public string androidID = string.Empty;
	/// <summary>
	/// Empty: the device offers no advertising id.
	/// </summary>
	public string googleAdvertisingID = string.Empty;

	IxneLixBI()
	{
		androidID = SystemInfo.deviceUniqueIdentifier;
		NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6);
		if (nic != null)
			macAddress = string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("x2")));
	}

	/// <summary>
	/// A new record with its name, time and session, tagged with the player's A/B-test groups.
	/// </summary>
	public Hashtable CreateNewEvent(string eventName)
	{
		Hashtable data = new Hashtable();
		data["event"] = eventName;
		data["ts"] = DateUtils.ConvertDateTimeInt(DateTime.Now).ToString();
		data["user_id"] = UserProxy.inst.uid;
		data["session_id"] = WELVINOConfig.Session;
		data["properties"] = new Hashtable();
		FruitScootABTest.append(data);
		return data;
	}

	/// <summary>
	/// Queues the record. The queue file is written at once whether or not it is sent immediately.
	/// </summary>
	public void Add(Hashtable data, bool immediately)
	{
		FileTool.WriteFile(WELVINOFacade.queuePath, JSON.JsonEncode(data), false);
	}
}
