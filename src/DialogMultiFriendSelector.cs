/*
 * Base dialog for picking several friends from a scrolling table, with a select-all check box,
 * optional tabs and a name search. Show registers a failure listener, asks FBProxy to fetch
 * invitable friends and starts a coroutine that waits for FriendsProxy to deliver them. Once the
 * data is in and no failure was flagged, subclasses fill their lists in SetupDataAndRefreshUI.
 * Subclasses supply the unfiltered list of the current tab through GetNoFilteredFriendsInCurrTab,
 * which tab switches and searches turn into m_listInDisplayFriend and hand to RefreshTable.
 * onClose undoes what Show set up, so the two must stay paired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogMultiFriendSelector : SoundDialog
{
	[SerializeField]
	[HideInInspector]
	protected uint m_maxFriendShown = 50u;

	[SerializeField]
	[HideInInspector]
	protected GameObject m_friendItemPrefab;

	[HideInInspector]
	[SerializeField]
	protected GameObject m_loadingIcon;

	[SerializeField]
	[HideInInspector]
	protected UITablePlus m_friendTable;

	[SerializeField]
	[HideInInspector]
	protected UIToggle m_allCheckBox;

	[SerializeField]
	[HideInInspector]
	protected UIButton m_sendButton;

	[SerializeField]
	[HideInInspector]
	protected UIInput m_searchBar;

	[SerializeField]
	protected UISprite m_searchAnim;

	[SerializeField]
	[HideInInspector]
	protected bool m_hasMultiTabs;

	[HideInInspector]
	[SerializeField]
	protected UITabGroup m_tabGroup;

	protected List<FriendVO> m_listNonGameFriend;

	protected List<FriendVO> m_listInDisplayFriend;

	protected int m_currTabIndex;

	protected bool m_shouldFetchNonGameFriends;

	protected bool m_isClickedOnItem;

	protected bool m_isFailedFetchData;

	private const string SPRITE_NAME_TAB_ON = "tab_on";

	private const string SPRITE_NAME_TAB_OFF = "tab_off";

	protected FBRequestType m_dialogType;

	protected Coroutine r_coDataReady;

	protected FriendsProxy r_friendsProxyInst;

	protected override void Awake()
	{
		// The table is capped at m_maxFriendShown items, 50 by default. Until data arrives, the
		// loading icon shows and select-all and send stay disabled.
		base.Awake();
		m_listNonGameFriend = new List<FriendVO>();
		m_listInDisplayFriend = new List<FriendVO>();
		r_friendsProxyInst = FriendsProxy.inst;
		m_allCheckBox.startsActive = false;
		m_friendTable.MAX_VIEW_ITEMS = (int)m_maxFriendShown;
		m_friendTable.setOriginal(m_friendItemPrefab);
		m_friendTable.setItemClick(OnItemInTableClicked);
		m_currTabIndex = 0;
		// Tab events are hooked only when there are several tabs. OnDestroy unhooks under the same
		// flag, so the flag must not change in between.
		if (m_hasMultiTabs)
		{
			m_tabGroup.e_onSelectTab += OnSelectTab;
			m_tabGroup.e_onUnselectTab += OnUnselectTab;
		}
		m_loadingIcon.SetActive(true);
		m_allCheckBox.enabled = false;
		m_sendButton.isEnabled = false;
	}

	public override void OnDestroy()
	{
		m_listInDisplayFriend.Clear();
		m_listNonGameFriend.Clear();
		if (m_hasMultiTabs)
		{
			m_tabGroup.e_onSelectTab -= OnSelectTab;
			m_tabGroup.e_onUnselectTab -= OnUnselectTab;
		}
		base.OnDestroy();
	}

	public override void Show()
	{
		// The listener is registered before the fetch starts, so a failure broadcast from inside
		// FetchInvitableFriends already sets the flag. The flag is reset so a failure from an
		// earlier showing does not end the new wait.
		Messenger.AddListener("failed fetch invitable friends", OnFailedFetchData);
		m_isFailedFetchData = false;
		FBProxy.inst.FetchInvitableFriends();
		r_coDataReady = StartCoroutine(OnFriendsDataReady());
		base.Show();
	}

	public override void init(object[] initParams)
	{
		base.init(initParams);
		// The first parameter is unboxed as an int before the enum cast. InitializeUI runs after
		// base.init, once the request type is set.
		m_dialogType = (FBRequestType)(int)initParams[0];
		_changeCurtain = false;
		_clickClose = false;
		InitializeUI();
	}

	public override void onClose()
	{
		// The handle is null if the dialog closes before Show has started the coroutine.
		if (r_coDataReady != null)
		{
			StopCoroutine(r_coDataReady);
		}
		m_isFailedFetchData = false;
		Messenger.RemoveListener("failed fetch invitable friends", OnFailedFetchData);
		base.onClose();
	}

	public override bool checkCanShow()
	{
		// Refuses to show on first entering the map if a dialog was already shown there, or
		// whenever another dialog is waiting to be shown.
		if ((MapScene.isFirstEnterMap && DialogManager.inst.hadDialogShow()) || DialogManager.inst.hasDialogToShow())
		{
			return false;
		}
		return base.checkCanShow();
	}

	/// <summary>
	/// Polls once per frame. If m_shouldFetchNonGameFriends is false, the loop is skipped and setup
	/// runs at once. A failure breaks the wait and SetupDataAndRefreshUI is skipped.
	/// </summary>
	protected IEnumerator OnFriendsDataReady()
	{
		while (m_shouldFetchNonGameFriends && !r_friendsProxyInst.TryGetInvitableFriends(ref m_listNonGameFriend))
		{
			if (m_isFailedFetchData)
			{
				break;
			}
			yield return null;
		}
		if (!ShouldShowFailedInfo())
		{
			SetupDataAndRefreshUI();
		}
	}

	protected virtual void OnFailedFetchData()
	{
		m_isFailedFetchData = true;
	}

	protected virtual bool ShouldShowFailedInfo()
	{
		return m_isFailedFetchData;
	}

	protected virtual void InitializeUI()
	{
	}

	protected virtual void SetupDataAndRefreshUI()
	{
	}

	protected virtual List<FriendVO> GetNoFilteredFriendsInCurrTab()
	{
		return null;
	}

	/// <summary>
	/// Rebuilds the table from scratch: old items are cleared, the new ones are set, and then
	/// everything is laid out again.
	/// </summary>
	protected void RefreshTable(IList itemList)
	{
		m_friendTable.clear();
		m_friendTable.setItems(itemList, false);
		m_friendTable.Reposition();
	}

	protected void ExcludeFriendsFromList(List<FriendVO> refList)
	{
		Hashtable excludedIDs = PlayerData.ExcludedIDs;
		List<string> result = new List<string>();
		Debug.Log(JSON.JsonEncode(excludedIDs));
		FBProxy.inst.ParseHashtableToIDs(excludedIDs, ref result, m_dialogType);
		for (int i = 0; i < result.Count; i++)
		{
			string excludedID = result[i];
			for (int j = 0; j < refList.Count; j++)
			{
				if (refList[j].id == excludedID)
				{
					refList.RemoveAt(j);
					break;
				}
			}
		}
	}

	private void OnItemInTableClicked()
	{
		// An empty table counts as all selected, so the check box turns on.
		bool allSelected = true;
		FriendItem friendItem = null;
		List<TableItem> items = m_friendTable.items;
		for (int i = 0; i < items.Count; i++)
		{
			friendItem = items[i] as FriendItem;
			if (!friendItem._vo.isSelected)
			{
				allSelected = false;
				break;
			}
		}
		// While this flag is set, OnToggleValueChanged leaves the items alone. Matching the check
		// box to the items therefore does not rewrite every item's selection.
		m_isClickedOnItem = true;
		m_allCheckBox.value = allSelected;
		m_isClickedOnItem = false;
	}

	public void OnSelectTab(int tabIndex, UIToggle tab)
	{
		m_currTabIndex = tabIndex;
		m_searchBar.value = null;
		// Tabs without a UISprite only update the index and clear the search.
		UISprite tabSprite = tab.gameObject.GetComponent<UISprite>();
		if (tabSprite != null)
		{
			tabSprite.spriteName = SPRITE_NAME_TAB_ON;
			// Every item of the old tab is deselected before the lists are swapped; afterwards,
			// all items of the new tab start selected.
			m_allCheckBox.value = false;
			OnToggleValueChanged();
			m_listInDisplayFriend.Clear();
			// Subclasses hand out a copy (GetRange) and the table keeps none, so the Clear calls
			// here leave the subclass's own lists whole.
			m_listInDisplayFriend = GetNoFilteredFriendsInCurrTab();
			RefreshTable(m_listInDisplayFriend);
			m_allCheckBox.value = true;
			OnToggleValueChanged();
		}
	}

	public void OnUnselectTab(int tabIndex, UIToggle tab)
	{
		UISprite tabSprite = tab.gameObject.GetComponent<UISprite>();
		if (tabSprite != null)
		{
			tabSprite.spriteName = SPRITE_NAME_TAB_OFF;
		}
	}

	public virtual void OnSendButtonDown()
	{
	}

	public void OnToggleValueChanged()
	{
		// Copies the check box value onto every row, both its data object and its display.
		if (!m_isClickedOnItem)
		{
			FriendItem friendItem = null;
			List<TableItem> items = m_friendTable.items;
			for (int i = 0; i < items.Count; i++)
			{
				friendItem = items[i] as FriendItem;
				friendItem._vo.isSelected = m_allCheckBox.value;
				friendItem.setItemSelect(m_allCheckBox.value);
			}
		}
	}

	public void OnSearchingFilterChanged()
	{
		List<FriendVO> noFilteredFriendsInCurrTab = GetNoFilteredFriendsInCurrTab();
		// A null list, which is the base default, leaves the table unchanged.
		if (noFilteredFriendsInCurrTab == null)
		{
			return;
		}
		m_allCheckBox.value = false;
		// This empties whatever list is currently displayed, which after an empty search is the
		// copy of the unfiltered list handed out before, not the subclass's own list.
		m_listInDisplayFriend.Clear();
		string query = m_searchBar.value;
		query = query.Trim().ToLower();
		if (string.IsNullOrEmpty(query))
		{
			m_listInDisplayFriend = noFilteredFriendsInCurrTab;
			RefreshTable(m_listInDisplayFriend);
			return;
		}
		// Matching works on each whitespace-separated word of the name. For "Ann Lee" and the
		// query "le", the word "lee" contains it and the friend is added once. A query with an
		// inner space, such as "n l", never matches.
		for (int i = 0; i < noFilteredFriendsInCurrTab.Count; i++)
		{
			string friendName = noFilteredFriendsInCurrTab[i].name.Trim().ToLower();
			string[] words = friendName.Split();
			foreach (string word in words)
			{
				if (word.Contains(query))
				{
					m_listInDisplayFriend.Add(noFilteredFriendsInCurrTab[i]);
					break;
				}
			}
		}
		RefreshTable(m_listInDisplayFriend);
	}
}
