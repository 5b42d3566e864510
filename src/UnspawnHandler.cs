using UnityEngine;

/// <summary>
/// Lets a pooled object give itself back to the pool.
/// </summary>
public class UnspawnHandler : MonoBehaviour
{
	public void Unspawn()
	{
		PoolsManager.inst.Unspawn(gameObject, 0, 0f);
	}
}
