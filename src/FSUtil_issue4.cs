using System;
using UnityEngine;

/// <summary>
/// The device facts an analytics record carries.
/// </summary>
public static partial class FSUtil
{
	public static string getOperationSystem()
	{
		return Application.platform.ToString();
	}

	public static string getOperationSystemVersion()
	{
		return Environment.OSVersion.Version.ToString();
	}

	/// <summary>No address is looked up: empty.</summary>
	public static string getIpAddress()
	{
		return "";
	}
}
