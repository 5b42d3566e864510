using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

/// <summary>
/// What the analytics records tell about the machine the game runs on.
/// </summary>
public static class FSUtil
{
	public static string getOperationSystem()
	{
		return RuntimeInformation.OSDescription.Split(' ')[0];
	}

	public static string getOperationSystemVersion()
	{
		return Environment.OSVersion.Version.ToString();
	}

	/// <summary>
	/// The machine's first IPv4 address outside loopback, or an empty string without one.
	/// </summary>
	public static string getIpAddress()
	{
		foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
		{
			if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
				continue;
			UnicastIPAddressInformation ip = nic.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
			if (ip != null)
				return ip.Address.ToString();
		}
		return string.Empty;
	}
}
