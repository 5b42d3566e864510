/*
 * Lists cup exchange rewards in a scrolling table and shows a popup tip for a cup level or a
 * reward. Awake links the dialog into the CupExchangeProxy singleton, makes drags and clicks on
 * the panel and curtain close the tip, and configures the table. Show subscribes to the loading
 * and claim-status messages and then asks the proxy to fetch. On success, the config is copied
 * into m_baseConfig and a coroutine rebuilds the table and scrolls toward the first available
 * reward. onClose removes the same listeners, and OnDestroy clears the proxy's link back to this
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogCupExchange : SoundDialog {
    // for tip color
    [SerializeField] private Color m_availableColor;
    [SerializeField] private Color m_unavailableColor;

    // exchange prefab & panel setting
    [SerializeField] private GameObject m_exchangeItemPrefab;
    [SerializeField] private GameObject m_grayAtlasPrefab;
    [SerializeField] private GameObject m_loading;
    [SerializeField] private UITablePlus m_exchangeTable;
    /// <summary>
    /// Passed to the table as MAX_VIEW_ITEMS.
    /// </summary>
    [SerializeField] private int m_maxCupNum = 50;

    // preventor
    [SerializeField] private UIEventListener m_dragPanelListener;
    [SerializeField] private UIEventListener m_curtainListener;
    
    // exchange Data
    private List<CupExchangeInfo> m_baseConfig;
    private List<int> m_levelFullStarList;
    private List<int> m_claimedList;
    private int m_curTipLevel;

    /// <summary>
    /// Read-only access to the serialized gray atlas prefab and tip colors for other code.
    /// </summary>
    public GameObject GrayAtlas { get { return m_grayAtlasPrefab; } }
    public Color RewardAvailable { get { return m_availableColor; } }
    public Color RewardUnavailable { get { return m_unavailableColor; } }

    protected override void Awake() {
        base.Awake();

        m_baseConfig = new List<CupExchangeInfo>();
        m_levelFullStarList = new List<int>();
        m_claimedList = new List<int>();
        
        // setup proxy
        CupExchangeProxy.getInstance().Dialog = this;
        // Pairs with RegisterShowDialog in EnterLevel, which is called before leaving for a level.
        CupExchangeProxy.getInstance().UnRegisterShowDialog();

        // setup preventor
        m_dragPanelListener.onDragStart += OnDummyResponse;
        m_dragPanelListener.onClick += OnDummyResponse;
        m_curtainListener.onDragStart += OnDummyResponse;
        m_curtainListener.onClick += OnDummyResponse;

        // setup panel
        m_exchangeTable.MAX_VIEW_ITEMS = m_maxCupNum;
        m_exchangeTable.setOriginal(m_exchangeItemPrefab);
    }
    
    public override void OnDestroy() {
        // cleanup proxy
        CupExchangeProxy.getInstance().Dialog = null;

        m_levelFullStarList.Clear();
        m_claimedList.Clear();

        base.OnDestroy();
    }

    public override void Show() {
        // setup data
        Messenger.AddListener<bool>("cup exchange loading status", OnLoadingStatusChange);
        Messenger.AddListener<bool>("cup exchange claimed status", OnFetchClaimDataFinish);
        CupExchangeProxy.getInstance().FetchCupExchangeData();

        WELVINOFacade.reportEvent(new WELVINOCupExchangeEventData_Show());

        base.Show();
    }

    public override void init(object[] initParams) {
        base.init(initParams);

        _changeCurtain = false;
        _clickClose = false;
    }
    
    public override bool Back() {
        // While the proxy is loading, Back returns true without reaching base.Back, so the dialog
        // stays open.
        if (CupExchangeProxy.getInstance().IsLoading()) return true;
        return base.Back();
    }

    public override void onClose() {
        // unregister status
        CupExchangeProxy.getInstance().UnRegisterShowDialog();

        Messenger.RemoveListener<bool>("cup exchange loading status", OnLoadingStatusChange);
        Messenger.RemoveListener<bool>("cup exchange claimed status", OnFetchClaimDataFinish);
        
        base.onClose();
    }

    public override bool checkCanShow() {
        // && binds tighter than ||, so a pending dialog blocks showing on its own, while a dialog
        // already shown blocks only on first map entry.
        if (MapScene.isFirstEnterMap && DialogManager.inst.hadDialogShow() || DialogManager.inst.hasDialogToShow()) {
            return false;
        }
        return base.checkCanShow(); 
    }

    private void OnLoadingStatusChange(bool state) {
        m_loading.SetActive(state);
    }

    private void OnFetchClaimDataFinish(bool ready) {
        if (ready) {
            SetupDataAndRefreshUI();
        }
        else {
            // On failure the table is not built; only the "Error_1000" message box is shown.
            DialogManager.inst.MessageBox("Error_1000");
            Debug.Log("get exchange status failed");
        }
    }

    private void SetupDataAndRefreshUI() {
        // The proxy writes the exchange entries into the reused m_baseConfig list.
        CupExchangeProxy.getInstance().GetExchangeConfig(m_baseConfig);

        StartCoroutine(CoRefreshTable(m_baseConfig));
    }

    private IEnumerator CoRefreshTable(System.Collections.IList itemList) {
        m_exchangeTable.clear();
        m_exchangeTable.setItems(itemList, false);
        m_exchangeTable.Reposition();

        // The SpringPanel disables itself once it settles, so the loop waits frame by frame until
        // the repositioned content stops moving.
        SpringPanel sp = transform.FindChild("Dialog/ScrollView").GetComponent<SpringPanel>();
        sp.enabled = true;
        while (sp.enabled) {
            yield return null;
        }

        int total = itemList.Count;
        int idx = CupExchangeProxy.getInstance().FindFirstAvailableRewardIdxInList();

        UICenterOnChild oc = m_exchangeTable.gameObject.GetComponent<UICenterOnChild>();
        // Scroll choice: with idx under 3 or fewer than 4 items there is no centering; with total
        // 10, idx 8 or 9 jumps to the end, and idx 5 is centered.
        if (idx < 3 || total < 4) {
            oc.enabled = false;
        }
        else if (idx >= total - 2) {
            UIScrollView scrollView = transform.FindChild("Dialog/ScrollView").GetComponent<UIScrollView>();
            scrollView.SetDragAmount(0, 1, false);
        }
        else {
            oc.enabled = true;
            // The handler is attached before CenterOn, and one frame passes after enabling the
            // component before it centers.
            oc.onFinished += OnCenterCallback;
            yield return null;
            oc.CenterOn(m_exchangeTable.transform.GetChild(idx));
        }
    }

    /// <summary>
    /// Detaches itself and disables centering once it finishes, so each centering request triggers
    /// it only once.
    /// </summary>
    private void OnCenterCallback() {
        UICenterOnChild oc = m_exchangeTable.gameObject.GetComponent<UICenterOnChild>();
        if (oc != null) {
            oc.onFinished -= OnCenterCallback;
            oc.enabled = false;
        }

    }

    // for tip
    private void EnterLevel() {
        // Closes this dialog, registers with the proxy, then opens the start dialog for the level
        // last shown in the cup tip.
        onClose();
        CupExchangeProxy.getInstance().RegisterShowDialog();

        DialogManager.inst.showDlgStart(m_curTipLevel, 0, false, false);
    }

    private IEnumerator CoShowTip_Cup(Transform anchor, int level) {

        // This default is overwritten in both branches below.
        int _btnHight = 60;
        Transform _tipRoot = transform.FindChild("Dialog/Tip");
        Transform _tip = _tipRoot.FindChild("Content");
        m_curTipLevel = level;
        // Parenting to the anchor, zeroing the local position, then reparenting with world
        // position kept moves the tip onto the anchor while it stays under the tip root.
        _tip.SetParent(anchor);
        _tip.localPosition = Vector3.zero;
        _tip.SetParent(_tipRoot, true);
        // The tip stays hidden while it is resized and reappears after 0.2 seconds.
        _tip.gameObject.SetActive(false);

        Transform _btnTrans = _tip.FindChild("PlayBtn");
                
        // The play button shows only for levels up to TopUnlockLevel; otherwise it adds no height.
        if (PlayerData.TopUnlockLevel < level) {            
            _btnHight = 0;
            _btnTrans.gameObject.SetActive(false);
        }
        else {
            _btnHight = _btnTrans.GetComponent<UISprite>().height;
            _btnTrans.gameObject.SetActive(true);
        }

        UILabel _title = _tip.FindChild("Title").GetComponent<UILabel>();
        _title.text = "[" + Localization.Get("cup_exchange_drink_" + level) + "]";
        UILabel _desc = _tip.FindChild("Desc").GetComponent<UILabel>();
        _desc.text = Localization.Format("cup_exchange_tip_level", level);
        // Background height is title plus description plus button plus 35 padding, e.g. 30 + 60 +
        // 60 + 35 = 185.
        _tip.GetComponent<UISprite>().height = (int)_title.printedSize.y + (int)_desc.printedSize.y + _btnHight + 35;
        // Places the description's top 5 units below the title's printed text.
        _desc.topAnchor.absolute = _title.topAnchor.absolute - (int)_title.printedSize.y - 5;
        _desc.ResetAnchors();

        yield return new WaitForSeconds(0.2f);
        _tip.gameObject.SetActive(true);
        // The collider is resized after the tip is shown so it matches the new sprite height.
        _tip.GetComponent<UISprite>().ResizeCollider();
    }

    private IEnumerator CoShowTip_Reward(Transform anchor, string item) {

        Transform _tipRoot = transform.FindChild("Dialog/Tip");
        Transform _tip = _tipRoot.FindChild("Content");
        _tip.SetParent(anchor);
        _tip.localPosition = Vector3.zero;
        _tip.SetParent(_tipRoot, true);
        _tip.gameObject.SetActive(false);

        Transform _btnTrans = _tip.FindChild("PlayBtn");
        _btnTrans.gameObject.SetActive(false);

        UILabel _title = _tip.FindChild("Title").GetComponent<UILabel>();
        // The item string is the localization key, and the description uses the same key with
        // "_des" appended.
        _title.text = "[" + Localization.Get(item) + "]";
        UILabel _desc = _tip.FindChild("Desc").GetComponent<UILabel>();
        _desc.text = Localization.Get(item + "_des");
        _tip.GetComponent<UISprite>().height = (int)_title.printedSize.y + (int)_desc.printedSize.y + 35;
        _desc.topAnchor.absolute = _title.topAnchor.absolute - (int)_title.printedSize.y - 5;
        _desc.ResetAnchors();

        yield return new WaitForSeconds(0.2f);
        _tip.gameObject.SetActive(true);
        _tip.GetComponent<UISprite>().ResizeCollider();
    }

    public void ShowTip_Cup(Transform anchor, int level) {
        StartCoroutine(CoShowTip_Cup(anchor, level));
    }

    public void ShowTip_Reward(Transform anchor, string item) {
        StartCoroutine(CoShowTip_Reward(anchor, item));
    }

    public void CloseTip() {
        transform.FindChild("Dialog/Tip/Content").gameObject.SetActive(false);
    }

    private void OnDummyResponse(GameObject go) {
        CloseTip();
    }
}
