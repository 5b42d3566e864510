using UnityEngine;

/// <summary>
/// Finds the UI root and objects under a root by path.
/// </summary>
public static class GOUtils
{
	public static GameObject UI_ROOT { get { return GameObject.Find("UI Root"); } }

	public static GameObject UI_ROOT_CONTAIN { get { return FindChild("Contain", UI_ROOT); } }

	public static GameObject FindChild(string path, GameObject root)
	{
		if (root == null) return null;
		Transform t = root.transform.Find(path);
		return t != null ? t.gameObject : null;
	}

	public static T FindComponent<T>(string path, GameObject root) where T : Component
	{
		GameObject go = FindChild(path, root);
		return go != null ? go.GetComponent<T>() : null;
	}
}
