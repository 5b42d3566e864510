/*
 * Makes a list of NGUI toggles act as an indexed tab bar. Awake maps each toggle to its list
 * index, turns every toggle off, optionally puts them all in one group, and hooks their change
 * events. It then switches on the toggle at m_initialIndex. Each change updates m_currSelectedTab,
 * restyles all labels and then raises the select or unselect event with the tab's index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;

public class UITabGroup : MonoBehaviour 
{
	public event Action<int,UIToggle> e_onSelectTab;
	public event Action<int,UIToggle> e_onUnselectTab;

	[SerializeField][Header("Sub-tabs, the index in list is it's tab index")]
	List<UIToggle> m_tabs;
	[SerializeField] bool    m_useGroupNumber;
	[SerializeField] int     m_groupNumber = 1;
	[SerializeField] int     m_initialIndex;
	public UIToggle m_currSelectedTab;
	Dictionary<UIToggle,int> m_dictToggleToIndex;

	void Awake()
	{
		m_dictToggleToIndex = new Dictionary<UIToggle, int> ();
		for (int i = 0; i < m_tabs.Count; i++) 
		{
			UIToggle currTab = m_tabs [i];
			// Dictionary.Add throws if the same toggle appears twice in m_tabs.
			m_dictToggleToIndex.Add (currTab, i);
			currTab.startsActive = false;
			currTab.value = false;
			currTab.group = m_useGroupNumber ? m_groupNumber : currTab.group;
			EventDelegate.Add (currTab.onChange, OnOneOfToggleValueChanged);
		}
		// An m_initialIndex outside the list throws here. Because the handler is already hooked,
		// any change event from this assignment sees the toggle as current and returns early.
		m_currSelectedTab = m_tabs [m_initialIndex];
		m_currSelectedTab.value = true;
		SetToggleStatus ();
	}

	void OnOneOfToggleValueChanged()
	{
		UIToggle toggle = UIToggle.current;
		Action<int,UIToggle> callback=null;
		// Re-activating the current tab is ignored, so e_onSelectTab does not fire twice for the
		// same tab.
		if (toggle.value && toggle == m_currSelectedTab) return;
		m_currSelectedTab = toggle.value ? toggle : m_currSelectedTab;
		callback = toggle.value ? e_onSelectTab : e_onUnselectTab;
		// Labels are restyled before the callback runs, so handlers already see the new visual
		// state.
		SetToggleStatus ();
		if(callback!=null) callback (m_dictToggleToIndex [toggle],toggle);
	}
		
	void SetToggleStatus()
	{
		for (int i = 0; i < m_tabs.Count; i++) 
		{
			UIToggle currTab = m_tabs [i];
			UILabel currLabel = currTab.GetComponentInChildren<UILabel> ();
			if (currLabel != null) 
			{
				// Only the current tab gets the white text with a coloured Outline_2 effect. Every
				// other label loses its effect and gets a flat colour, with RGB given as 0–255
				// values divided by 255.
				if (m_currSelectedTab == currTab) 
				{
					currLabel.effectStyle = UILabel.Effect.Outline_2;
					currLabel.color = Color.white;
					currLabel.effectColor = new Color (17f/255f,129f/255f, 143f/255f);
				} 
				else 
				{
					currLabel.effectStyle = UILabel.Effect.None;
					currLabel.color = new Color (32f/255f,105f/255f,132f/255f);
				}
			}
		}
	}

}
