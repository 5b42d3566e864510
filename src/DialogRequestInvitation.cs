/*
 * Offers only friends who are not in the game, capped at m_maxFriendShown, and sends an invitation
 * to those selected. SetupDataAndRefreshUI filters the non-game list and fills the table, and
 * OnSendButtonDown sends the selected ids and closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogRequestInvitation : DialogMultiFriendSelector
{
	public DialogRequestInvitation() {
	}

	protected override void Awake()
	{
		base.Awake();
		m_shouldFetchNonGameFriends = true;
	}

	protected override bool ShouldShowFailedInfo()
	{
		// Unlike the all-friends dialog, a failed fetch alone shows the failure info, as no
		// in-game list is checked.
		return m_isFailedFetchData;
	}
	
	protected override void InitializeUI()
	{
		m_searchAnim.spriteName = "letter_gray";
	}

	protected override void SetupDataAndRefreshUI()
	{
		ExcludeFriendsFromList(m_listNonGameFriend);

		m_listInDisplayFriend = GetNoFilteredFriendsInCurrTab();
		
		m_loadingIcon.SetActive(false);
		m_allCheckBox.enabled = true;
		m_sendButton.isEnabled = true;
		m_searchAnim.spriteName = "letter_icon_line";
		RefreshTable(m_listInDisplayFriend);
	}
	
	protected override List<FriendVO> GetNoFilteredFriendsInCurrTab()
	{
		return m_listNonGameFriend.GetRange(0, Mathf.Min((int)m_maxFriendShown, m_listNonGameFriend.Count)); 
	}
	
	public override void OnSendButtonDown()
	{
		List<string> listIDs = new List<string>();
		for(int i = 0; i < m_listInDisplayFriend.Count; i++)
		{
			if(m_listInDisplayFriend[i].isSelected)
			{
				listIDs.Add(m_listInDisplayFriend[i].id);
			}
		}
		// With no selection nothing is sent and the dialog stays open.
		if(listIDs.Count > 0)
		{
			FBRequestData requestData = new FBRequestData();
			// The id list stays empty and every selected id goes in as a token, the way non-game
			// friends are sent in the all-friends dialog.
			requestData.listIDs = new List<string>();
			requestData.listTokens = listIDs;
			requestData.requestMessage = FBProxy.inst.GetRequestMessgaeByType(m_dialogType);
			requestData.requestTitle = FBProxy.inst.GetRequestTitleByType(m_dialogType);
			requestData.requestType = m_dialogType;
			FBProxy.inst.SendFBRequest(requestData, 50);
			onClose();
		}
	}
}
