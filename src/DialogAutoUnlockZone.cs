/*
 * Shows the current zone's unlock progress as one slot per friend the zone needs, filled first
 * with contributing friends' names and pictures. If any unlock condition is met (enough hours
 * since entering the zone, enough hours since completing it, or enough friends), the leftover
 * slots get contributed animal icons instead. init wraps each serialized root in a FriendItem and
 * then calls refresh. Confirm reports an unlock event, unlocks the current zone and closes, at
 * most once per init because of m_dialogClosed.
 */
using System;

using UnityEngine;

public class DialogAutoUnlockZone : SoundDialog {

    [SerializeField] private GameObject[] m_allFriendRoot;

    private FriendItem[] m_allFriendItem;

    /// <summary>
    /// Set once confirm has run so repeated clicks do nothing; init clears it for each new showing.
    /// </summary>
    private bool m_dialogClosed = false;

    /// <summary>
    /// Wraps one slot root, which must have children named "LabelName" and "Texture"; the name
    /// label starts hidden until friend data arrives.
    /// </summary>
    public class FriendItem {

        private UILabel m_labelName;

        private UITexture m_textureIcon;

        private NGUITextureLoader m_textureLoader;

        public FriendItem(GameObject rootGameObject) {
            m_labelName = rootGameObject.transform.Find("LabelName").GetComponent<UILabel>();
            m_textureIcon = rootGameObject.transform.Find("Texture").GetComponent<UITexture>();
            m_textureLoader = rootGameObject.transform.Find("Texture").GetComponent<NGUITextureLoader>();

            m_labelName.enabled = false;
        }

        /// <summary>
        /// The label is hidden first, so an id with no friend record shows neither a name nor a new
        /// picture.
        /// </summary>
        public void setFriendData(string id) {
            m_labelName.enabled = false;

            FriendVO friendData = FriendsProxy.inst.getFriendVo(id);
            if (friendData != null) {
                m_labelName.enabled = true;
                m_labelName.text = friendData.name;
                m_textureLoader.Load(friendData.pic, false);
            }
        }

        /// <summary>
        /// An animal slot shows only the icon, so the name label is hidden.
        /// </summary>
        public void setAnimalIcon(int iconIndex) {
            m_textureIcon.mainTexture = Resources.Load<Texture2D>(MapUtil.getAnimalIconByIndex(iconIndex));
            m_labelName.enabled = false;
        }
    }

    public override void init(object[] initParams) {
        m_dialogClosed = false;
        base.init(initParams);

        m_allFriendItem = new FriendItem[m_allFriendRoot.Length];

        if (m_allFriendRoot != null) {
            for (int i = 0; i < m_allFriendRoot.Length; i++) {
                FriendItem item = new FriendItem(m_allFriendRoot[i]);
                m_allFriendItem[i] = item;
            }
        }

        refresh();
    }

    protected void refresh() {
        ZoneDataModule zoneUnlockData = PlayerData.TheZoneDataModule;

        ZoneTemplate zone = LocalDataManager.getSingleton().AllZoneTemplate.Find(p => p.id == zoneUnlockData.CurrentZone);

        // Only the first unlockNeedFriendCount roots stay active; with 5 roots and a need of 3,
        // roots 0 to 2 show and 3 to 4 hide.
        for (int i = 0; i < m_allFriendRoot.Length; i++) {
            m_allFriendRoot[i].SetActive(i < zone.unlockNeedFriendCount);
        }

        ZoneDataModule.ZoneData zoneUnlockDetail = zoneUnlockData.getZoneData(zoneUnlockData.CurrentZone);

        // Friends fill slots in contribution order; slots past the friend count are left for the
        // animal pass below.
        for (int i = 0; i < zone.unlockNeedFriendCount; i++) {
            if (i < zoneUnlockDetail.allContributeFriend.Count) {
                m_allFriendItem[i].setFriendData(zoneUnlockDetail.allContributeFriend[i]);
            }
        }

        // Day thresholds become hours, so unlockDaysAfterEnterZone 2 means 48 hours.
        if (zoneUnlockDetail.hoursAfterEnterZone >= (zone.unlockDaysAfterEnterZone * 24) ||
            zoneUnlockDetail.hoursAfterCompleteZone >= (zone.unlockDaysAfterCompleteZone * 24) ||
            zoneUnlockDetail.allContributeFriend.Count >= zone.unlockNeedFriendCount) {

            for (int i = 0; i < zone.unlockNeedFriendCount; i++) {
                if (i >= zoneUnlockDetail.allContributeFriend.Count) {
                    // Animals fill the slots after the friends: with a need of 5 and 2 friends,
                    // slots 2, 3 and 4 take animals 0, 1 and 2.
                    int animalIndex = i - zoneUnlockDetail.allContributeFriend.Count;

                    int iconIndex = 0;

                    if (animalIndex < zoneUnlockDetail.allContributeAnimal.Count) {
                        iconIndex = zoneUnlockDetail.allContributeAnimal[animalIndex];
                    }
                    else {
                        // If the animal list is too short, icon index 0 is still applied after
                        // this log.
                        Debug.LogError("invalid animal index");
                    }

                    m_allFriendItem[i].setAnimalIcon(iconIndex);
                }
            }
        }
    }

    public void onButtonConfirmClicked() {
        if (m_dialogClosed) return;
        ZoneDataModule zoneUnlockData = PlayerData.TheZoneDataModule;

        ZoneDataModule.ZoneData zoneUnlockDetail = zoneUnlockData.getZoneData(zoneUnlockData.CurrentZone);

        // A negative remaining lock time for entering the zone reports "stay"; otherwise it
        // reports "level_up".
        string sourceStr = zoneUnlockDetail.getLeftlockHoursForEnterZone() < 0 ? "stay" : "level_up";

        WELVINOFacade.reportEvent(WELVINOUnlockZoneEventData.create(PlayerData.TheZoneDataModule.CurrentZone, sourceStr, 0));
        DynamicMap.inst.unlockCurrentZone();
        // The flag is set before onClose so a click during closing returns early.
        m_dialogClosed = true;
        onClose();
    }

    
    public override bool checkCanShow() {
        if (DialogManager.inst.hadDialogShow() || DialogManager.inst.hasDialogToShow()) {
            return false;
        }

        return base.checkCanShow();
    }
}
