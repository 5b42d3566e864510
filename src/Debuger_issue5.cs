using UnityEngine;

public static partial class Debuger
{
	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
