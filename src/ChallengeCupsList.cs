using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The row of challenge cups, one per challenge from 1 to m_cupCount, made from m_cupPrefab; the
/// current challenge's cup is selected.
/// </summary>
public class ChallengeCupsList : MonoBehaviour
{
	[SerializeField]
	private GameObject m_cupPrefab;
	[SerializeField]
	private int m_cupCount = 3;

	private readonly List<CupItem> m_cups = new List<CupItem>();

	public void setup(int challengeIndex)
	{
		foreach (CupItem cup in m_cups)
			Destroy(cup.gameObject);
		m_cups.Clear();
		for (int i = 1; i <= m_cupCount; i++)
		{
			GameObject go = Instantiate(m_cupPrefab);
			go.transform.SetParent(transform, false);
			CupItem cup = go.GetComponent<CupItem>();
			cup.setup(ChallengeMgr.inst.getChallenge(i));
			m_cups.Add(cup);
		}
		onCupSelected(challengeIndex);
	}

	public void onCupSelected(int challengeIndex)
	{
		foreach (CupItem cup in m_cups)
		{
			if (cup.challenge.challengeIndex == challengeIndex)
				cup.select();
			else
				cup.unselect();
		}
	}

	public void forceUpdate()
	{
		foreach (CupItem cup in m_cups)
			cup.updateCupSprite();
	}

	public void challengeStatusChanged(int challengeIndex)
	{
		CupItem cup = getCupItemByIndex(challengeIndex);
		if (cup != null)
			cup.updateCupSprite();
	}

	/// <summary>The cup of the challenge of this number, or null.</summary>
	public CupItem getCupItemByIndex(int index)
	{
		return m_cups.Find(c => c.challenge.challengeIndex == index);
	}
}
