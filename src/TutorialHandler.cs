using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the tutorial pops one at a time: addTutorialPop queues a tutorial type and showTutorial
/// shows the first queued one about its target. The target decides the pop: a UIButton gets the
/// arrow pop for a button, a map GameObject the map pop, and no target the clip pop of the level.
/// </summary>
public class TutorialHandler : MonoBehaviour
{
	public static TutorialHandler instance;

	private readonly List<string> m_pops = new List<string>();
	private TutorialPopBase m_currPop;
	private string m_currType = string.Empty;

	void Awake()
	{
		instance = this;
	}

	public void addTutorialPop(string type)
	{
		m_pops.Add(type);
	}

	public void showTutorial(object info)
	{
		if (m_pops.Count == 0 || m_currPop != null) return;
		m_currType = m_pops[0];
		m_pops.RemoveAt(0);
		GameObject go = ResMgr.inst.CreateGO("tutorial/TutorialPop", ResMgr.UnloadType.CUR_LEVEL);
		go.transform.SetParent(GOUtils.UI_ROOT_CONTAIN.transform, false);
		if (info is UIButton) m_currPop = go.AddComponent<TutorialPopForDailyReward>();
		else if (info is GameObject) m_currPop = go.AddComponent<TutorialPopInMap>();
		else m_currPop = go.AddComponent<TutorialPopForVideo>();
		m_currPop.Init(m_currType, info);
	}

	/// <summary>The type of the pop shown now, or empty.</summary>
	public string getCurrentTutorial()
	{
		return m_currType;
	}

	public void clearAllTutorial()
	{
		m_pops.Clear();
		if (m_currPop != null) Destroy(m_currPop.gameObject);
		m_currPop = null;
		m_currType = string.Empty;
	}

	internal void onPopRemoved(TutorialPopBase pop)
	{
		if (m_currPop != pop) return;
		m_currPop = null;
		m_currType = string.Empty;
	}
}
