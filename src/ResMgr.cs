using UnityEngine;

/// <summary>
/// Loads prefabs from Resources by path and makes copies of them in the scene.
/// </summary>
public class ResMgr : MonoBehaviour
{
	/// <summary>
	/// When a loaded resource may be let go; CUR_LEVEL ones belong to the level being played.
	/// </summary>
	public enum UnloadType
	{
		CUR_LEVEL
	}

	public static ResMgr inst;

	void Awake()
	{
		inst = this;
	}

	/// <summary>The prefab itself, not a copy.</summary>
	public GameObject GetGO(string path, UnloadType type)
	{
		return Resources.Load<GameObject>(path);
	}

	public GameObject CreateGO(string path, UnloadType type)
	{
		return Instantiate(GetGO(path, type));
	}
}
