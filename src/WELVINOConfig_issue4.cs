using System;
using UnityEngine;

/// <summary>
/// What every analytics record carries: the app, the session and the install time.
/// </summary>
public partial class WELVINOConfig
{
	public static string APP_ID = "";

	public static string Session { get { return BISessionModule.session; } }

	/// <summary>The time of the first run, kept from then on.</summary>
	public static int InstallTime
	{
		get
		{
			if (!PlayerPrefs.HasKey("install_ts")) PlayerPrefs.SetInt("install_ts", DateUtils.ConvertDateTimeInt(DateTime.Now));
			return PlayerPrefs.GetInt("install_ts");
		}
	}
}
