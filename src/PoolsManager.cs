using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps copies of prefabs for reuse: Spawn takes a free copy of the prefab under that key (or
/// makes one) and sends it OnSpawn; Unspawn hides the copy and gives it back.
/// </summary>
public class PoolsManager : MonoBehaviour
{
	public static PoolsManager inst;

	private readonly Dictionary<string, List<GameObject>> m_free = new Dictionary<string, List<GameObject>>();
	private readonly Dictionary<GameObject, string> m_spawned = new Dictionary<GameObject, string>();

	void Awake()
	{
		inst = this;
	}

	public GameObject Spawn(GameObject prefab, Transform parent, string key)
	{
		string poolKey = prefab.name + "/" + key;
		List<GameObject> free;
		GameObject go = null;
		if (m_free.TryGetValue(poolKey, out free) && free.Count > 0)
		{
			go = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		}
		if (go == null) go = Instantiate(prefab);
		go.transform.SetParent(parent, false);
		go.SetActive(true);
		m_spawned[go] = poolKey;
		go.BroadcastMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
		return go;
	}

	/// <summary>A copy the pool did not make is destroyed instead.</summary>
	public void Unspawn(GameObject go, int type, float delay)
	{
		if (delay > 0f) StartCoroutine(unspawnLater(go, delay));
		else unspawn(go);
	}

	private IEnumerator unspawnLater(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		unspawn(go);
	}

	private void unspawn(GameObject go)
	{
		string poolKey;
		if (go == null) return;
		if (!m_spawned.TryGetValue(go, out poolKey))
		{
			Destroy(go);
			return;
		}
		m_spawned.Remove(go);
		go.SetActive(false);
		if (!m_free.ContainsKey(poolKey)) m_free[poolKey] = new List<GameObject>();
		m_free[poolKey].Add(go);
	}
}
