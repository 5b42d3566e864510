using System;
using UnityEngine;

/// <summary>
/// The fixed values every analytics record carries in its header.
/// </summary>
public static class WELVINOConfig
{
	public const string APP_ID = "match3";

	const string KEY_INSTALL_TIME = "WELVINOConfig_InstallTime";

	/// <summary>
	/// The session id of this run; the same value as BISessionModule.session.
	/// </summary>
	public static string Session
	{
		get { return BISessionModule.session; }
	}

	/// <summary>
	/// Unix seconds of the first start, kept in PlayerPrefs from the first read on.
	/// </summary>
	public static int InstallTime
	{
		get
		{
			if (!PlayerPrefs.HasKey(KEY_INSTALL_TIME))
				PlayerPrefs.SetInt(KEY_INSTALL_TIME, DateUtils.ConvertDateTimeInt(DateTime.Now));
			return PlayerPrefs.GetInt(KEY_INSTALL_TIME);
		}
	}

	public static DateTime getInstallTime()
	{
		return DateTimeOffset.FromUnixTimeSeconds(InstallTime).LocalDateTime;
	}
}
