using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Small helpers shared by the board code: grid coordinate keys and level-data conversion.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Row-major key of a cell, so (0,0) is 0 and DecodeCoord gives the cell back.
	/// </summary>
	public static int EncodeCoord(int c, int r, int width)
	{
		return r * width + c;
	}

	public static void DecodeCoord(int key, out int c, out int r, int width)
	{
		c = key % width;
		r = key / width;
	}

	/// <summary>
	/// A list value gives one element per entry, a single value gives one element.
	/// </summary>
	public static List<T> ParseHTValueToList<T>(object value)
	{
		List<T> list = new List<T>();
		IList values = value as IList;
		if (values == null)
		{
			values = new object[] { value };
		}
		foreach (object v in values)
		{
			list.Add((T)Convert.ChangeType(v, typeof(T)));
		}
		return list;
	}

	/// <summary>
	/// "1" and "true" (any case) are true; anything else is false.
	/// </summary>
	public static bool isTrue(string value)
	{
		return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
	}

	static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Seconds since 1970-01-01 on the UTC clock.
	/// </summary>
	public static double getCurrentUtcSec()
	{
		return (DateTime.UtcNow - s_epoch).TotalSeconds;
	}

	/// <summary>
	/// Seconds since 1970-01-01 on the device's local clock, so it differs from the UTC count by
	/// the time zone's offset.
	/// </summary>
	public static double getCurrentLocaleSec()
	{
		return (DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc) - s_epoch).TotalSeconds;
	}

	/// <summary>
	/// The number of set bits, so 0b1011 gives 3.
	/// </summary>
	public static int bitCount(int bits)
	{
		return System.Numerics.BitOperations.PopCount((uint)bits);
	}
}
