/*
 * Lets the player pick friends, both those who play and those who don't, and sends them one
 * request of the dialog's type. SetupDataAndRefreshUI copies the proxy's in-game friends, filters
 * both lists, merges them into a list sorted by name and shows the slice for the current tab. The
 * tab index picks either that merged list or the in-game list alone, each capped at
 * m_maxFriendShown. On send, selected in-game friends go out by id and the others by token in one
 * request that carries the current zone, then the dialog closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogRequestAllFriends : DialogMultiFriendSelector
{

	private enum TabType
	{
		TAB_ALLFRIENDS = 0,
		TAB_FSFRIENDS,
	};
	private List<FriendVO> m_listInGameFriend;
	private List<FriendVO> m_listMerged;

	public DialogRequestAllFriends() {
	}

	// Use this for initialization
	protected override void Awake () 
	{
		base.Awake();
		m_listInGameFriend = new List<FriendVO>();
		m_listMerged = new List<FriendVO>();
		m_shouldFetchNonGameFriends = true;
	}
	
	public override void OnDestroy()
	{
		m_listInGameFriend.Clear();
		m_listMerged.Clear();
		base.OnDestroy();
	}

	protected override bool ShouldShowFailedInfo()
	{
		// Failure info shows only if the fetch failed and the in-game friends are not ready
		// either, so in-game friends alone can still fill the list.
		return m_isFailedFetchData && !r_friendsProxyInst.isGameFriendsReady;
	}

	protected override void InitializeUI()
	{
		// For SendLives the icon is grey while loading and becomes "letter_icon_line" once the
		// data is set up; AskUnlockZone always uses "unlock_icon" at its pixel-perfect size.
		m_searchAnim.spriteName = (m_dialogType != FBRequestType.SendLives)? m_searchAnim.spriteName : "letter_gray";
		if(m_dialogType == FBRequestType.AskUnlockZone)
		{
			m_searchAnim.spriteName = "unlock_icon";
			m_searchAnim.GetComponent<UIWidget>().MakePixelPerfect();
		}
	}

	protected override void SetupDataAndRefreshUI()
	{
		// Copying the list means the exclusion below leaves the proxy's own list untouched.
		m_listInGameFriend = new List<FriendVO>(r_friendsProxyInst.gameFriends);

		ExcludeFriendsFromList(m_listInGameFriend);
		ExcludeFriendsFromList(m_listNonGameFriend);

		m_listMerged = MergeFBFriendList();
		m_listInDisplayFriend = GetNoFilteredFriendsInCurrTab();

		m_loadingIcon.SetActive(false);
		m_allCheckBox.enabled = true;
		m_sendButton.isEnabled = true;
		m_searchAnim.spriteName = (m_dialogType != FBRequestType.SendLives)? m_searchAnim.spriteName : "letter_icon_line";
		if(m_dialogType == FBRequestType.AskUnlockZone)
		{
			m_searchAnim.spriteName = "unlock_icon";
			m_searchAnim.GetComponent<UIWidget>().MakePixelPerfect();
		}
		RefreshTable(m_listInDisplayFriend);
		// The check box is set only after the table has been filled.
		m_allCheckBox.value = true;
	}

	protected override List<FriendVO> GetNoFilteredFriendsInCurrTab()
	{
		TabType tabType = (TabType)m_currTabIndex;
		switch(tabType)
		{
			case TabType.TAB_ALLFRIENDS:
			{
				// GetRange returns a new list of the first entries; with a cap of 50 and 120
				// merged friends it shows the first 50 by name, and with 30 friends it shows all
				// 30.
				return m_listMerged.GetRange(0, Mathf.Min((int)m_maxFriendShown, m_listMerged.Count)); 
			}

			case TabType.TAB_FSFRIENDS:
			{
				return m_listInGameFriend.GetRange(0, Mathf.Min((int)m_maxFriendShown, m_listInGameFriend.Count));
			}
			default:
				// A tab index outside the two tabs gives null rather than a list.
				return null;
		};
	}

	private List<FriendVO> MergeFBFriendList()
	{
		List<FriendVO> listFriend = new List<FriendVO>();
		// Non-game friends fill the first numNotInGame slots and in-game friends follow, offset by
		// numNotInGame; each entry is unselected before NameComparer sorts the whole list.
		int numNotInGame = m_listNonGameFriend.Count;
		int numTotal = numNotInGame + m_listInGameFriend.Count;
		for(int i = 0; i < numTotal; i++)
		{
			FriendVO friendInfo = null;
			if(i < numNotInGame)
			{
				friendInfo = m_listNonGameFriend[i];
			}else
			{
				friendInfo = m_listInGameFriend[i - numNotInGame];
			}
			friendInfo.isSelected = false;
			listFriend.Add(friendInfo);
		}
		listFriend.Sort(new NameComparer());
		return listFriend;
	}

	public override void OnSendButtonDown()
	{
		List<string> listIDs = new List<string>();
		List<string> listTokens = new List<string>();
		for(int i = 0; i < m_listInDisplayFriend.Count; i++)
		{
			var friendInfo = m_listInDisplayFriend[i];
			if(m_listInDisplayFriend[i].isSelected)
			{
				// Friends not in the game are sent by token and in-game friends by id.
				var targetList = (!friendInfo.isInGame)? listTokens : listIDs;
				targetList.Add(friendInfo.id);
			}
		}
		// If nothing is selected, nothing is sent and the dialog stays open.
		if(listIDs.Count > 0 || listTokens.Count > 0)
		{
			FBRequestData requestData = new FBRequestData();
			requestData.listIDs = listIDs;
			requestData.listTokens = listTokens;
			requestData.requestMessage = FBProxy.inst.GetRequestMessgaeByType(m_dialogType);
			requestData.requestTitle = FBProxy.inst.GetRequestTitleByType(m_dialogType);
			requestData.requestType = m_dialogType;
			requestData.userData = PlayerData.TheZoneDataModule.CurrentZone;
			FBProxy.inst.SendFBRequest(requestData, 50);
			onClose();
		}
	}
}
