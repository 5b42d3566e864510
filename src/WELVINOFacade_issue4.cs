using System.IO;
using UnityEngine;

/// <summary>
/// Hands analytics records on: each is written as one line to the local queue file.
/// </summary>
public partial class WELVINOFacade
{
	public static string queuePath { get { return Path.Combine(Application.persistentDataPath, "welvino_queue.txt"); } }

	public static void reportEvent(WELVINOEventData data)
	{
		FileTool.WriteFile(queuePath, data.serialzeToJsonString(), false);
	}
}
