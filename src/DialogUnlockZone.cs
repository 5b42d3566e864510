/*
 * Lets the player unlock the current map zone in one of three ways: paying acorns through a server
 * request, asking friends, or a free unlock once enough friends have contributed or enough time
 * has passed. init wraps each slot root in a FriendItem and then calls refresh. refresh fills the
 * slots with contributing friends, puts animal icons in the slots still open, and shows either the
 * free-unlock button or the acorn and ask-friend buttons. m_dialogClosed blocks every button once
 * any path has closed the dialog, and m_sending blocks a second acorn request while one is
 * pending.
 */
using UnityEngine;
using System.Collections;

public class DialogUnlockZone : SoundDialog
{
    [SerializeField]
	private GameObject[] m_allFriendRoot;
    
    [SerializeField]
    private GameObject m_buttonAskFriend;

    [SerializeField]
    private GameObject m_buttonUnlock;

    [SerializeField]
    private GameObject m_buttonUnlockWithAcorn;


    [SerializeField]
    private UILabel m_labelNeedAcorn;

    /// <summary>
    /// One wrapper per entry of m_allFriendRoot, at the same index, rebuilt on every init.
    /// </summary>
    private FriendItem[] m_allFriendItem;

    /// <summary>
    /// True from issuing the unlock request until either server callback runs.
    /// </summary>
    private bool m_sending = false;

    /// <summary>
    /// Set by each path that closes the dialog; init resets it so a reshown dialog accepts clicks
    /// again.
    /// </summary>
    private bool m_dialogClosed = false;

	public DialogUnlockZone()
    {

    }

	/// <summary>
	/// The zone is looked up from the current zone id at click time. For example, 30 gold against
	/// an unlockNeedAcorn of 50 opens the recharge dialog and sends nothing.
	/// </summary>
	public void onButtonUnlockUseAcronClicked()
    {
        if (m_dialogClosed)
        {
            return;
        }
        if (m_sending)
        {
            return;
        }
        Debug.Log(string.Format("m_sending: {0}, _isShow: {1}", m_sending, _isShown));
		ZoneDataModule zoneDataModule = PlayerData.TheZoneDataModule;
        ZoneTemplate theZone = LocalDataManager.getSingleton().AllZoneTemplate.Find(p => p.id == zoneDataModule.CurrentZone);
        if(theZone == null)
        {
            return;
        }
		if(PlayerData.Gold < theZone.unlockNeedAcorn)
		{
			DialogManager.inst.showDialogRecharge();
			return;
		}
        
		RemoteService.inst.unlockZone(PlayerData.TheZoneDataModule.CurrentZone, onUnlockZoneSuccess, onUnlockZoneFailed);
        m_sending = true;
		DialogManager.inst.EnableLoading(true);
	}
    
	/// <summary>
	/// Looks the zone up again to report the acorn cost, unlocks the zone on the map and closes the
	/// dialog. When the reply is a Hashtable, its "acorns" entry is taken as the new gold total,
	/// which is stored and broadcast as "gold changed".
	/// </summary>
	protected void onUnlockZoneSuccess(object data)
    {
        this.m_sending = false;
        ZoneTemplate theZone = LocalDataManager.getSingleton().AllZoneTemplate.Find(p => p.id == PlayerData.TheZoneDataModule.CurrentZone);
        WELVINOFacade.reportEvent(WELVINOUnlockZoneEventData.create(PlayerData.TheZoneDataModule.CurrentZone, "acorns", theZone.unlockNeedAcorn));
        DynamicMap.inst.unlockCurrentZone();

        m_dialogClosed = true;
        onClose();
        DialogManager.inst.EnableLoading(false);
		if(data is System.Collections.Hashtable)
		{
			int newGoldCount = int.Parse(((System.Collections.Hashtable)data)["acorns"].ToString());
			PlayerData.setGold(newGoldCount);
			Messenger.Broadcast<int>("gold changed", newGoldCount);
		}
    }
    
	/// <summary>
	/// Clearing m_sending lets the player retry from the same dialog.
	/// </summary>
	protected void onUnlockZoneFailed(string result) {
		DialogManager.inst.MessageBox("Error_1000");
        this.m_sending = false;
        DialogManager.inst.EnableLoading(false);
	}
    
	/// <summary>
	/// Without a valid session the connecting dialog opens and this dialog stays open and usable.
	/// </summary>
	public void onButtonAskFriendsCliecked()
    {
        if (m_dialogClosed)
        {
            return;
        }
		if(FBProxy.inst.isSessionValid)
        {
            DialogManager.inst.showDlgAskUnlockZone();
            m_dialogClosed = true;
            onClose();
		} else {
			DialogManager.inst.showDlgConnecting(true);
		}
	}

    /// <summary>
    /// Free unlock, reachable only when refresh has shown this button; it is reported as "friends"
    /// with a cost of 0.
    /// </summary>
    public void onButtonUnlockClicked()
    {
        if (m_dialogClosed)
        {
            return;
        }
        ZoneTemplate theZone = LocalDataManager.getSingleton().AllZoneTemplate.Find(p => p.id == PlayerData.TheZoneDataModule.CurrentZone);
        WELVINOFacade.reportEvent(WELVINOUnlockZoneEventData.create(PlayerData.TheZoneDataModule.CurrentZone, "friends", 0));
        DynamicMap.inst.unlockCurrentZone();
        m_dialogClosed = true;
        onClose();
    }

    public override void init(object[] initParams)
    {
        m_dialogClosed = false;
        base.init(initParams);

        
        m_allFriendItem = new FriendItem[m_allFriendRoot.Length];
        
        if(m_allFriendRoot != null)
            for(int i = 0;i < m_allFriendRoot.Length;i++)
            {
                m_allFriendItem[i] = new FriendItem(m_allFriendRoot[i]);
            }
        
        // refresh indexes m_allFriendItem, so it must run after the wrappers are built.
        refresh();
    }
    
    protected void refresh()
	{
        ZoneDataModule zoneUnlockData = PlayerData.TheZoneDataModule;
        ZoneTemplate theZone = LocalDataManager.getSingleton().AllZoneTemplate.Find(p => p.id == zoneUnlockData.CurrentZone);
        for (int i = 0; i < m_allFriendRoot.Length; i++ )
        {
            // With 5 roots and 3 friends needed, only slots 0 to 2 are shown.
            m_allFriendRoot[i].SetActive(i < theZone.unlockNeedFriendCount);
        }
        bool enableUnlock = false;
        ZoneDataModule.ZoneData currentZoneData = zoneUnlockData.getZoneData(zoneUnlockData.CurrentZone);

        //friends
        for(int i = 0;i < theZone.unlockNeedFriendCount; i++)
        {
            if(i < currentZoneData.allContributeFriend.Count)
                m_allFriendItem[i].setFriendData(currentZoneData.allContributeFriend[i]);
        }
        //timeout
        if (currentZoneData.hoursAfterEnterZone >= theZone.unlockDaysAfterEnterZone *24 || currentZoneData.hoursAfterCompleteZone >= theZone.unlockDaysAfterCompleteZone*24 ||
            currentZoneData.allContributeFriend.Count >= theZone.unlockNeedFriendCount)
        {
            enableUnlock = true;
            for (int i = 0; i < theZone.unlockNeedFriendCount; i++)
            {
                if (i >= currentZoneData.allContributeFriend.Count)
                {
                    // Open slots take contributed animals in order: with 3 needed and 1 friend,
                    // slots 1 and 2 get animals 0 and 1. A missing animal logs an error and falls
                    // back to index 0.
                    int contributeAnimalIndex = i - currentZoneData.allContributeFriend.Count;
                    int animal = 0;
                    if (contributeAnimalIndex < currentZoneData.allContributeAnimal.Count)
                    {
                        animal = currentZoneData.allContributeAnimal[contributeAnimalIndex];
                    }
                    else
                    {
                        Debug.LogError("invalid animal index");
                    }
                    m_allFriendItem[i].setAnimalIcon(animal);
                }
            }
        }

        if (currentZoneData.allContributeFriend.Count >= theZone.unlockNeedFriendCount)
        {
            enableUnlock = true;
        }

        //validate button
        this.m_labelNeedAcorn.text = theZone.unlockNeedAcorn.ToString();
        // The acorn and ask-friend buttons show only while the unlock is not yet available, and
        // the free button only when it is.
        this.m_buttonUnlockWithAcorn.SetActive(!enableUnlock);
        this.m_buttonAskFriend.SetActive(!enableUnlock);
        this.m_buttonUnlock.SetActive(enableUnlock);
    }
    
    public override bool checkCanShow()
    {
        // The dialog refuses to appear while another dialog is shown or queued.
        if (DialogManager.inst.hadDialogShow() || DialogManager.inst.hasDialogToShow())
        {
            return false;
        }
        return base.checkCanShow();
    }

    /// <summary>
    /// Each slot root needs a child "LabelName" holding a UILabel and a child "Texture" holding a
    /// UITexture and an NGUITextureLoader. The name stays hidden until friend data arrives.
    /// </summary>
    public class FriendItem
    {
        UILabel m_labelName = null;
        UITexture m_textureIcon = null;
        NGUITextureLoader m_textureLoader = null;
        public FriendItem(GameObject rootGameObject)
        {
            m_labelName = rootGameObject.transform.Find("LabelName").GetComponent<UILabel>();
            m_textureIcon = rootGameObject.transform.Find("Texture").GetComponent<UITexture>();
            m_textureLoader = rootGameObject.transform.Find("Texture").GetComponent<NGUITextureLoader>();
            m_labelName.enabled = false;
        }

        public void setFriendData(string id)
        {
            // Hiding the name first means an unknown friend id leaves the slot without a name.
            m_labelName.enabled = false;
            FriendVO fvo= FriendsProxy.inst.getFriendVo(id);
            if (fvo != null)
            {
                m_labelName.enabled = true;
                m_labelName.text = fvo.name;
                m_textureLoader.Load(fvo.pic,false);
            }
        }

        public void setAnimalIcon(int iconIndex)
        {
            // The animal icon is loaded from Resources into the slot's texture, and the friend
            // name is hidden.
            m_textureIcon.mainTexture = Resources.Load<Texture2D>(MapUtil.getAnimalIconByIndex(iconIndex));
            m_labelName.enabled = false;
        }
    }
}
