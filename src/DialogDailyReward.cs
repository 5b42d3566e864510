/*
 * Drives a week-plan daily reward dialog that turns proxy data into one card per day and lets the
 * player claim today's reward. Show resets the proxy status and asks for settings, or straight for
 * status while the proxy is cooling down. The broadcast config and data events chain into
 * OnFetchingSettings, which builds the cards only once the proxy has finished fetching. RefreshUI
 * copies the proxy's card list onto the cards by index, and runs again whenever the proxy raises
 * OnRefreshUI or a claim succeeds. A claim subscribes one-shot success and failure handlers, which
 * remove both subscriptions whichever fires.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Dialog daily reward: Week plan system.
/// </summary>
public class DialogDailyReward : SoundDialog
{

    #region Member Variables

    [SerializeField]
    private PanelGiftBox m_panelGiftBox;    // reference

    [SerializeField]
    private TweenPosition m_panelGiftBoxFX;

    [SerializeField]
    private GameObject m_endStampGO;

    [SerializeField]
    private GameObject m_sentenceGO;

    [SerializeField]
    private GameObject m_cardPrefab;

    [SerializeField]
    private Transform m_cardsRoot;

    [SerializeField]
    private UIPanel m_cardsPanel;

    [SerializeField]
    private UIGrid m_cardsGrid;

    [SerializeField]
    private UIButton m_floatingButton;

    [SerializeField]
    private GameObject m_loadingIcon;

    [SerializeField]
    private GameObject m_message;

    [SerializeField]
    private GameObject m_confirmBtn;

    /// <summary>
    /// Handle of the running OnFetchingSettings coroutine, kept so onClose can stop it before the
    /// cards are built.
    /// </summary>
    Coroutine r_coGetSettings;

    private DailyRewardProxy r_proxy;

    /// <summary>
    /// Card instances owned by this dialog, where index i is the card named "Day" i+1 and lines up
    /// with listCardsData[i]; they are destroyed in OnDestroy.
    /// </summary>
    private List<GameObject> m_listCardGORef;

    /// <summary>
    /// Activity start time in the same seconds as Utils.getCurrentLocaleSec; 0 means not started,
    /// and RefreshClaimStatus refuses to run then.
    /// </summary>
    private double m_startTS;

    private List<int> m_claimStatus;

    #endregion


    #region Unity Methods Overridden

    protected override void Awake()
    {

        r_coGetSettings = null;

        r_proxy = DailyRewardProxy.GetInstance();
        m_listCardGORef = new List<GameObject>();
        m_startTS = 0;
        m_claimStatus = new List<int>();

        // Until data arrives only the loading icon shows; ShowExceptionWindow or
        // OnFetchingSettings swap it out later.
        m_loadingIcon.SetActive(true);
        m_message.SetActive(false);
        m_confirmBtn.SetActive(false);

        // event listeners
        Messenger.AddListener("daily reward start", OnActivityStart);
        Messenger.AddListener("daily reward end", OnActivityEnd);

        Messenger.AddListener("daily config ok", OnConfigOK);
        Messenger.AddListener("daily config fail", OnConfigFail);

        Messenger.AddListener("daily data ok", OnDataOK);
        Messenger.AddListener("daily data fail", OnDataFail);

        r_proxy.OnRefreshUI += RefreshUI;

        base.Awake();

    }

    // Unity Method
    void Update()
    {

        // The proxy has no update loop of its own here, so it is ticked once per frame while this
        // dialog exists.
        r_proxy.Update();

    }

	public override void OnDestroy ()
	{

        // event listeners
        Messenger.RemoveListener("daily reward end", OnActivityEnd);
        Messenger.RemoveListener("daily reward start", OnActivityStart);

        // event listeners
        Messenger.RemoveListener("daily config ok", OnConfigOK);
        Messenger.RemoveListener("daily config fail", OnConfigFail);

        Messenger.RemoveListener("daily data ok", OnDataOK);
        Messenger.RemoveListener("daily data fail", OnDataFail);

        r_proxy.OnRefreshUI -= RefreshUI;

        // Destroys cards from the end so each RemoveAt takes the last slot and shifts nothing.
        while (m_listCardGORef.Count > 0)
        {
            int index_last =  m_listCardGORef.Count - 1;
            Destroy(m_listCardGORef[index_last]);
            m_listCardGORef.RemoveAt(index_last);
        }
        m_listCardGORef = null;

        base.OnDestroy();
    }


    public override void Show()
    {

        // reset UI states
        DailyRewardProxyNew.getInstance().InitRewardStatus();

        // Puts the gift box back at the tween's start pose and keeps the tween off until the cards
        // exist, so a reopened dialog does not replay from its old end point.
        m_panelGiftBox.transform.localPosition = m_panelGiftBoxFX.from;
        m_panelGiftBoxFX.Sample(0.0f, false, true);
        m_panelGiftBoxFX.enabled = false;

        if (!DailyRewardProxy.s_isCoolingDown)
        {
            r_proxy.RequestSettings();
           
        }
        else
        {
            r_proxy.RequestDailyRewardStatus();
        }

        base.Show();
    }

    public override void onClose()
    {
        // While the gift box blocks exit, closing is ignored and Back returns false, so the dialog
        // stays up.
        if (m_panelGiftBox.shouldBlockDialogExit)
            return;

        if (r_coGetSettings != null)
        {
            StopCoroutine(r_coGetSettings);
        }

        DialogManager.inst.EnableLoading(false);
        base.onClose();
    }


    public override bool Back()
    {
        if (m_panelGiftBox.shouldBlockDialogExit)
            return false;

        DialogManager.inst.EnableLoading(false);
        return base.Back();
    }

    #endregion



    #region Local Procedures

    // delays fetch settings in order to wait for local coolingdown
    IEnumerator OnFetchingSettings()
    {

        yield return new WaitForSeconds(0.2f);

        // The 0.2 second wait gives the proxy's local cooldown time to settle before its
        // isGettingSettings flag is polled once per frame.
        while (r_proxy.isGettingSettings)
        {
            yield return null;
        }

        if (r_proxy.failToGetSettings)
        {
            ShowExceptionWindow();
            yield break;
        }

        m_loadingIcon.SetActive(false);

        // create N GameObject instances
        for (int i = 0; i < r_proxy.totalDays; ++i)
        {
            GameObject cardGameObject = Instantiate(m_cardPrefab);
            Transform cardTrans = cardGameObject.transform;
            cardTrans.SetParent(m_cardsRoot);
            cardTrans.localPosition = Vector3.zero;
            cardTrans.localScale = Vector3.one;
            cardTrans.name = "Day" + (i+1);
            m_listCardGORef.Add(cardGameObject);
        }

        // The grid is laid out once all cards are parented; RefreshUI copies card positions for
        // the floating button, so it must follow this.
        m_cardsGrid.Reposition();

        m_sentenceGO.SetActive(true);

        m_panelGiftBoxFX.enabled = true;
        m_panelGiftBox.SetBoxInitialView();

        RefreshUI();

        // trigger event if has FTUE start flag
        if (r_proxy.shouldTriggerFTUE)
        {
            r_proxy.shouldTriggerFTUE = false;
            Messenger.Broadcast("daily reward start");
        }
        else
            r_proxy.CheckActivityEnd();
    }


    void SetupData()
    {

    }


    void RefreshClaimStatus()
    {


        if (m_startTS == 0)
        {
            Debug.LogError("Try to refresh days status before daily reward activity has been started!");
            return;
        }

        // get days value


        double current_time = Utils.getCurrentLocaleSec();

        // Whole seconds since start, cast to int and clamped at 0, so a clock behind the start
        // time counts as day 0.
        double time_diff = Mathf.Max(0, (int)(current_time - m_startTS));

        TimeSpan time_stamp = TimeSpan.FromSeconds(time_diff);
        int days_value = time_stamp.Days;

        // ajust status list size

        // get lacks 
        int list_size = m_claimStatus.Count;
        // Pads the list to days_value + 1 entries with 3; for example, 2.5 days after start Days
        // is 2, so an empty list gets three entries, then indices 0 and 1 become 2 and index 2
        // stays 3. A list already long enough gives add_size of 0 or less and adds nothing.
        int add_size = days_value - list_size + 1;

        for (int i = 0; i < add_size; ++i)
        {
            m_claimStatus.Add(3);   // missed
        }

        // make all claimable

        for (int i = 0; i < days_value; ++i)
        {
            int status = m_claimStatus[i];
            m_claimStatus[i] = (status == 3 ? 2 : status);   // missed -> claimable
        }

        // ajust status list size
        if (days_value > r_proxy.totalDays - 1)
        {
            m_claimStatus = m_claimStatus.GetRange(0, r_proxy.totalDays);
        }
    }

    private void RefreshUI()
    {
        int curDay = r_proxy.m_curDay;

        bool foundClaimable = false;

    // remove tweencolor from button
    if (m_floatingButton != null && m_floatingButton.tweenTarget != null)
    {
        TweenColor tAlpha = m_floatingButton.tweenTarget.GetComponent<TweenColor>();
        if (tAlpha != null)
        {
            tAlpha.enabled = false;
            Destroy(tAlpha);
        }

        m_floatingButton.tweenTarget = null;
    }

    bool needRepaint = false;
    for (int idx = 0; idx < m_listCardGORef.Count; ++idx)
        {
            GameObject cardGameObject = m_listCardGORef[idx];
            // Assumes listCardsData has at least as many entries as there are cards, since both
            // are read at the same index.
            RewardCardData cardData = r_proxy.listCardsData[idx];

            DailyRewardCard cardMono = cardGameObject.GetComponent<DailyRewardCard>();
            if (cardMono != null)
            {
                cardMono.SetDay((uint)cardData.day);
                cardMono.SetReward(cardData.reward.productID, (uint)cardData.reward.amount);
                cardMono.SetStatus(cardData.status);

                if (cardData.status == RewardCardStatus.Claimable)
                {
                    foundClaimable = true;
                }
            }

            // A rebuild of the panel's draw calls is requested when any card up to index curDay is
            // Missed.
            needRepaint = needRepaint || (( idx <= curDay) && cardData.status == RewardCardStatus.Missed);
        }

        if (needRepaint)
        {
            m_cardsPanel.RebuildAllDrawCalls();
        }

    // curDay is 1-based here; with curDay 3 the button sits over card "Day3" at index 2, and is
    // placed only once every card exists.
    if (curDay > 0 && curDay <= r_proxy.totalDays && m_listCardGORef.Count > 0 && m_listCardGORef.Count == r_proxy.totalDays)
        {
            GameObject gameObject_card = m_listCardGORef[curDay - 1];

            // set the target to tween
            m_floatingButton.tweenTarget = gameObject_card;
            // The button is enabled only if some card, on any day, came back Claimable.
            m_floatingButton.isEnabled = foundClaimable;

            // set the localposition same as the target
            m_floatingButton.transform.localPosition = gameObject_card.transform.localPosition;
        }
        
        m_panelGiftBox.RefreshClaimStatus();       
        m_panelGiftBox.RefreshPanelUI();

    }

    public void OnClaimTodayReward()
    {

        DialogManager.inst.EnableLoading(true);

        // Both handlers are added per claim and each removes both, so a later claim never fires
        // stale callbacks twice.
        r_proxy.OnGetDailOK += OnClaimTodayOk;
        r_proxy.OnGetDailFail += OnClaimTodayFailed;

        r_proxy.GetCurDailyReward();
    }


    private void OnClaimTodayOk()
    {
        int day = r_proxy.m_curDay;

        DialogManager.inst.EnableLoading(false);

        SendBIEvent(day);

        RefreshUI();

        r_proxy.OnGetDailOK -= OnClaimTodayOk;
        r_proxy.OnGetDailFail -= OnClaimTodayFailed;
    }

    private void OnClaimTodayFailed()
    {
        DialogManager.inst.EnableLoading(false);
        DialogManager.inst.MessageBox("connect_internet_reminder");

        r_proxy.OnGetDailOK -= OnClaimTodayOk;
        r_proxy.OnGetDailFail -= OnClaimTodayFailed;
    }

    private void OnActivityStart()
    {
        StartCoroutine(DelayPopupTutorial());
    }

    IEnumerator DelayPopupTutorial()
    {
        // Waits until the inherited entering flag clears, so the tutorial anchors to the button
        // after the dialog has finished opening.
        while (entering == true)
        {
            yield return null;
        }

        TutorialHandler.instance.clearAllTutorial();
        TutorialHandler.instance.addTutorialPop("daily_reward");
        TutorialHandler.instance.showTutorial(m_floatingButton);
    }

    private void OnActivityEnd()
    {
        m_endStampGO.SetActive(true);
    }

    private void OnConfigOK()
    {
        r_proxy.RequestDailyRewardStatus();
    }

    private void OnConfigFail()
    {
        ShowExceptionWindow();
    }

    private void OnDataOK()
    {
        r_coGetSettings = StartCoroutine(OnFetchingSettings());
    }

    private void OnDataFail()
    {
        ShowExceptionWindow();
    }

    bool ValidateClaimReward(int day)
    {
        // True only when day equals the count of stored statuses; with three entries only day 3
        // passes.
        if (day != m_claimStatus.Count)
           return false;
        
        return true;
    }

    private void ShowExceptionWindow()
    {
        UnityEngine.Debug.Log("Network error");

        // Replaces the loading icon and sentence with the error message and its confirm button.
        m_sentenceGO.SetActive(false);
        m_loadingIcon.SetActive(false);

        m_message.SetActive(true);
        m_confirmBtn.SetActive(true);
    }

    bool IsNetworkConnected()
    {

        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    void SendBIEvent(int dayNum)
    {

        var data = IxneLixBI.inst.CreateNewEvent("daily_reward");

        FruitScootReward.appendDailyReward(data, dayNum);
        // A booster granted that day goes with the record; acorns are not a booster.
        RewardData reward = r_proxy.listCardsData[dayNum - 1].reward;
        if (reward.productID != "acorns") FruitScootBooster.appendGetBooster(data, reward.productID, reward.amount);

        IxneLixBI.inst.Add(data, true);

        // new BI sdk
        WELVINOFacade.reportEvent(new WELVINODailyRewardEventData(dayNum));
    }

    #endregion
}
