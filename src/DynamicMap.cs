using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map scene: one lock per zone of the zone table, the zone unlock, and the opening comic for a
/// new player.
/// </summary>
public class DynamicMap : MonoBehaviour
{
	public static DynamicMap inst;

	private readonly List<ZoneLock> m_allZoneLock = new List<ZoneLock>();

	void Awake()
	{
		inst = this;
		// The map scene's camera, tagged as the main one.
		GameObject mapCamera = new GameObject("Main Camera", typeof(Camera));
		mapCamera.tag = "MainCamera";
		mapCamera.transform.SetParent(transform, false);
		foreach (ZoneTemplate zone in LocalDataManager.getSingleton().AllZoneTemplate)
		{
			GameObject go = ResMgr.inst.CreateGO("prefabs/ZoneLock", ResMgr.UnloadType.CUR_LEVEL);
			go.name = "ZoneLock_" + zone.id;
			go.transform.SetParent(transform, false);
			ZoneLock zoneLock = go.GetComponent<ZoneLock>();
			zoneLock.zoneId = zone.id;
			m_allZoneLock.Add(zoneLock);
		}
	}

	void Start()
	{
		refreshZoneLocks();
		if (StoryMgr.inst.CheckPreparingComic())
			StartCoroutine(showComic());
	}

	/// <summary>Waits until the comic is ready, then lets it play.</summary>
	IEnumerator showComic()
	{
		while (!StoryMgr.inst.CheckComicAvailable())
			yield return null;
	}

	public void refreshZoneLocks()
	{
		foreach (ZoneLock zoneLock in m_allZoneLock)
			zoneLock.refresh();
	}

	/// <summary>
	/// The player enters the next zone: the locks show it and the new zone's conversation plays.
	/// </summary>
	public void unlockCurrentZone()
	{
		ZoneDataModule zoneDataModule = PlayerData.TheZoneDataModule;
		int nextZone = zoneDataModule.CurrentZone + 1;
		zoneDataModule.CurrentZone = nextZone;
		refreshZoneLocks();
		StartCoroutine(StoryMgr.inst.ShowUnlockZoneConversation(nextZone));
	}

	void OnDestroy()
	{
		if (!AppManager.isApplicationQuit)
			MapScene.isFirstEnterMap = false;
	}
}
