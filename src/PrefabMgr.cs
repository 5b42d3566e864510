using UnityEngine;

/// <summary>
/// The level scene's shared objects: the board's item, blocker, trap and wall prefabs, the collected jar's icon, the parent of the board's items and
/// the two cameras (tk2d for the board, NGUI for the UI).
/// </summary>
public class PrefabMgr : MonoBehaviour
{
	public static PrefabMgr inst;

	public GameObject Cell;
	public GameObject JamJar;
	public GameObject Blocker;
	public GameObject Trapper;
	public GameObject Wall;
	public CollectionIconJamJar CollectionIconJamJar;
	public Transform itemParent;
	public Camera tk2dCamera;
	public Camera nguiCamera;

	void Awake()
	{
		inst = this;
		// Scene objects that no scene holds here are made as blank ones.
		if (Cell == null) Cell = ResMgr.inst.GetGO("prefab/Cell", ResMgr.UnloadType.CUR_LEVEL);
		if (JamJar == null) JamJar = ResMgr.inst.GetGO("prefab/JamJar", ResMgr.UnloadType.CUR_LEVEL);
		if (Blocker == null) Blocker = ResMgr.inst.GetGO("prefab/Blocker", ResMgr.UnloadType.CUR_LEVEL);
		if (Trapper == null) Trapper = ResMgr.inst.GetGO("prefab/Trapper", ResMgr.UnloadType.CUR_LEVEL);
		if (Wall == null) Wall = ResMgr.inst.GetGO("prefab/Wall", ResMgr.UnloadType.CUR_LEVEL);
		if (CollectionIconJamJar == null) CollectionIconJamJar = ResMgr.inst.GetGO("prefab/CollectionIconJamJar", ResMgr.UnloadType.CUR_LEVEL).GetComponent<CollectionIconJamJar>();
		if (itemParent == null) itemParent = new GameObject("itemParent").transform;
		if (tk2dCamera == null) tk2dCamera = new GameObject("tk2dCamera", typeof(Camera), typeof(tk2dCamera)).GetComponent<Camera>();
		if (nguiCamera == null) nguiCamera = GOUtils.FindComponent<Camera>("Camera", GOUtils.UI_ROOT);
	}
}
