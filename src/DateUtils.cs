using System;

public class DateUtils
{
	/// <summary>
	/// Unix seconds of a moment; an unspecified time is taken as this machine's local time.
	/// </summary>
	public static int ConvertDateTimeInt(DateTime time)
	{
		return (int)new DateTimeOffset(time).ToUnixTimeSeconds();
	}
}
