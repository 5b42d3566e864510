/*
 * Turns its GameObject off at start when replays are unavailable; its public methods forward
 * button actions to ReplayLog.inst.
 */
using UnityEngine;


public class ReplayEvent : MonoBehaviour
{
	void Start()
	{
		if (!ReplayLog.inst.CanUseReplay())
		{
			gameObject.SetActive(false);
		}
	}

	public void LoadFromFile()
	{
		ReplayLog.inst.loadFromFile = true;
	}

	public void Load()
	{
		ReplayLog.inst.load = true;
	}

	public void Save()
	{
		ReplayLog.inst.save = true;
	}

	public void SwapNext()
	{
		ReplayLog.inst.SwapNext();
	}
}
