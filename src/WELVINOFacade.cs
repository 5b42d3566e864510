using UnityEngine;

/// <summary>
/// Where every analytics record goes: each is written as one line to a local queue file, from
/// which the collector takes them.
/// </summary>
public static class WELVINOFacade
{
	public const string QUEUE_FILE = "bi_queue.txt";

	public static string queuePath
	{
		get { return FileTool.CreateFolder(Application.persistentDataPath, "/BI") + "/" + QUEUE_FILE; }
	}

	public static void reportEvent(WELVINOEventData eventData)
	{
		FileTool.WriteFile(queuePath, eventData.serialzeToJsonString(), false);
	}
}
