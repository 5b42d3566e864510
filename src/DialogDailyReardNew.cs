/// <summary>
/// Daily Reward 的 Dialog 类。负责刷新界面显示，处理Button点击等
/// </summary>
using UnityEngine;
using System.Collections.Generic;

public class DialogDailyReardNew : SoundDialog 
{
    [SerializeField]
    private GameObject m_cardPrefab;

    [SerializeField]
    private Transform m_cardsRoot;

    [SerializeField]
    private UIGrid m_cardsGrid;

    [SerializeField]
    private GameObject m_loadingIcon;

    [SerializeField]
    private GameObject m_message;

    [SerializeField]
    private GameObject m_confirmBtn;

    [SerializeField]
    private UILabel m_clainText;

    [SerializeField]
    private UIButton m_claimBtn;

    [SerializeField]
    private TweenScale m_tweenBtn;
    /// <summary>
    /// Set when status first loads and used by RefreshUI to fetch the same reward group.
    /// </summary>
    private RewarGroup m_groupID;
	
    private List<GameObject> m_rewardObjs;  //用来保存生成的Object

    /// <summary>
    /// True until the first successful status builds the cards, so OnGetStatusOK builds them only
    /// once; a status failure sets it back to true so a later success can still build.
    /// </summary>
    private bool m_bLoading;
    private bool m_bClaimable;

    /// <summary>
    /// Position of the claimable card and its reward, used for the acorn effect after a successful
    /// claim.
    /// </summary>
    private Vector3 m_acornFlyStartPos;
    private DailyRewardVO m_curReward;

    protected override void Awake()
    {
        m_loadingIcon.SetActive(true);
        m_message.SetActive(false);
        m_confirmBtn.SetActive(false);
        m_clainText.text = Localization.Get("Daily_reward_claim_btn");
        m_rewardObjs = new List<GameObject>();

		// Handlers are attached before InitRewardStatus, so a callback from that request already
		// has a handler; OnDestroy detaches all four.
		DailyRewardProxyNew.getInstance().OnGetStatusOKAction += OnGetStatusOK;
		DailyRewardProxyNew.getInstance().OnGetStatusFailedAction += OnGetStatusFailed;

		DailyRewardProxyNew.getInstance().OnSignUpOKAction += OnSignUpOK;
		DailyRewardProxyNew.getInstance().OnSignUpFailAction += OnSignUpFail;

		DailyRewardProxyNew.getInstance().InitRewardStatus();
        m_bLoading = true;
        m_bClaimable = false;
        m_acornFlyStartPos = new Vector3(0, 0, 0);
        m_curReward = new DailyRewardVO();
     	base.Awake();
    }

    public override void Show()
    {
    	base.Show();
    }
    public override void OnDestroy()
    {
		DailyRewardProxyNew.getInstance().OnGetStatusOKAction -= OnGetStatusOK;
		DailyRewardProxyNew.getInstance().OnGetStatusFailedAction -= OnGetStatusFailed;
		DailyRewardProxyNew.getInstance().OnSignUpOKAction -= OnSignUpOK;
		DailyRewardProxyNew.getInstance().OnSignUpFailAction -= OnSignUpFail;

        // Cards are destroyed from the end so removal by index does not shift entries still to be
        // visited.
        for (int i = m_rewardObjs.Count - 1; i >= 0; --i)
        {
            Destroy(m_rewardObjs[i]);
            m_rewardObjs.RemoveAt(i);
        }
        m_rewardObjs.Clear();
		base.OnDestroy();
    }

    //更新UI，Button状态
    private void RefreshUI()
    {
        if (m_rewardObjs == null)
            return;

        m_bClaimable = false;
        DailyRewardGroup rewardGroup = DailyRewardProxyNew.getInstance().GetRewards(m_groupID);
        List<DailyRewardVO> rewardList = rewardGroup._rewardList;
        // The reward list is indexed by card position, so it must be at least as long as
        // m_rewardObjs; both come from the same group when cards are built.
        for (int i = 0; i < m_rewardObjs.Count; ++i)
        {
            DailyRewardVO vo = rewardList[i];
            GameObject rewardObj = m_rewardObjs[i];
            DailyRewardBtn rewardBtn = rewardObj.GetComponent<DailyRewardBtn>();
            if (rewardBtn != null)
            {
                // Set, not added, so a card holds one handler however often the dialog refreshes.
                rewardBtn.OnClaim = OnClaim;
                rewardBtn.SetDay(vo._signDays);
                rewardBtn.SetReward(vo);
                // If several cards are claimable, the last one decides the fly position and
                // m_curReward.
                if (vo._status == RewardCardStatus.Claimable)
                {
                    m_bClaimable = true;
                    m_acornFlyStartPos = rewardObj.gameObject.transform.position;
                    m_curReward = vo;
                }
            }
        }
        // The main button reads "claim" when a card is claimable and "close" otherwise.
        RefreshBtn(m_bClaimable);
    }

    private void RefreshBtn(bool bClaimabe)
    {
        if (bClaimabe)
        {
            m_clainText.text = Localization.Get("Daily_reward_claim_btn");
        }
        else
        {
            m_clainText.text = Localization.Get("Daily_reward_close_btn"); ;
        }
    }

    public void OnClaim()
    {
        // The button is disabled while the claim is pending; OnSignUpOK and OnSignUpFail enable it
        // again.
        m_tweenBtn.enabled = false;
        m_claimBtn.SetState(UIButtonColor.State.Disabled, true);

        DailyRewardProxyNew.getInstance().ClaimReward();
    }

    public void OnClickBtn()
    {
        m_tweenBtn.enabled = false;
        // One button serves both actions: it claims when a reward is available and closes
        // otherwise.
        if (m_bClaimable)
        {
            OnClaim();
        }
        else
        {
            onClose();
        }
    }

    private void OnGetStatusFailed()
    {
        DialogManager.inst.MessageBox("Error_1000");
        m_loadingIcon.SetActive(false);
        m_message.SetActive(true);
        m_confirmBtn.SetActive(false);
        // Set back to loading so a later successful status callback can still build the cards.
        m_bLoading = true;
        m_bClaimable = false;
        RefreshBtn(m_bClaimable);
    }

    private void OnGetStatusOK()
    {
        if (m_bLoading == false)
            return;
        m_loadingIcon.SetActive(false);
        m_confirmBtn.SetActive(true);

        m_groupID = DailyRewardProxyNew.getInstance().GetCurGroupID();
        DailyRewardGroup rewardGroup = DailyRewardProxyNew.getInstance().GetRewards(m_groupID);
        List<DailyRewardVO> rewardList = rewardGroup._rewardList;
		for (int i = 0; i < rewardList.Count; ++i)
		{
			DailyRewardVO rewardVO = rewardList[i];
            // One card per reward, named Day1, Day2 and so on; the grid is repositioned after all
            // are added.
            GameObject go = Instantiate(m_cardPrefab);
            Transform t = go.transform;
            t.SetParent(m_cardsRoot);
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            t.name = "Day" + (i + 1).ToString();
            m_rewardObjs.Add(go);
		}
        m_cardsGrid.Reposition();
        RefreshUI();
        m_bLoading = false;
    }

    private void OnSignUpOK()
    {
        m_claimBtn.SetState(UIButtonColor.State.Normal, true);
        m_tweenBtn.enabled = true;
        RefreshUI();
        // RefreshUI only overwrites m_curReward while a claimable card remains, so after claiming
        // it still holds the reward just claimed; the effect plays only if that reward gave
        // acorns.
        if (m_curReward._rewardData._acorns != 0)
        {
            HandleAcornFly();
        }
    }

    private void OnSignUpFail()
    {
        m_claimBtn.SetState(UIButtonColor.State.Normal, true);
        m_tweenBtn.enabled = true;
        RefreshUI();
    }

    /// <summary>
    /// Hides the dialog by fading the curtain, unpausing input and deactivating it, without going
    /// through onClose.
    /// </summary>
    private void HideDialog()
    {
        if (DialogManager.inst.curtain != null)
        {
            DialogManager.inst.curtain.FadeOut();
        }
        DialogManager.isInputPause = false;
        this.gameObject.SetActive(false);
    }

    void HandleAcornFly()
    {
        Vector3 startPos = m_acornFlyStartPos;
        // The effect prefab is loaded from Resources and placed at the claimed card's position.
        AcornFlyEffectMgr acornFlyEffect = Instantiate(Resources.Load<GameObject>("effects/AcornFlyEffectMgr")).GetComponent<AcornFlyEffectMgr>();
        acornFlyEffect.transform.position = startPos;
        acornFlyEffect.OnAcornArrive += AcornArrivedCallBack;
	}

    /// <summary>
    /// When the acorns arrive, "gold changed" is broadcast with the acorn amount, and the map UI's
    /// acorn particle is hidden if the widget is found.
    /// </summary>
    void AcornArrivedCallBack()
    {
        MapUI uiMgr = GOUtils.FindComponent<MapUI>("MapWidget", GOUtils.UI_ROOT_CONTAIN);
        Messenger.Broadcast<int>("gold changed", m_curReward._rewardData._acorns);
        if (uiMgr != null)
            uiMgr.ShowAcornParticle(false);
    }
}
