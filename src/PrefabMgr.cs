using UnityEngine;

/// <summary>
/// The level scene's shared objects: the board's item prefabs, the parent of the board's items and
/// the two cameras (tk2d for the board, NGUI for the UI).
/// </summary>
public partial class PrefabMgr : MonoBehaviour
{
	public static PrefabMgr inst;

	public GameObject Cell;
	public GameObject JamJar;
	public GameObject itemParent;
	public Camera tk2dCamera;
	public Camera nguiCamera;

	void Awake()
	{
		inst = this;
		// Scene objects that no scene holds here are made as blank ones.
		if (Cell == null) Cell = ResMgr.inst.GetGO("prefab/Cell", ResMgr.UnloadType.CUR_LEVEL);
		if (JamJar == null) JamJar = ResMgr.inst.GetGO("prefab/JamJar", ResMgr.UnloadType.CUR_LEVEL);
		if (itemParent == null) itemParent = new GameObject("itemParent");
		if (tk2dCamera == null) tk2dCamera = new GameObject("tk2dCamera", typeof(Camera), typeof(tk2dCamera)).GetComponent<Camera>();
		if (nguiCamera == null) nguiCamera = GOUtils.FindComponent<Camera>("Camera", GOUtils.UI_ROOT);
	}
}
