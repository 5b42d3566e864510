/*
 * Shows the accumulated daily-reward gift box, mirroring the shared DailyRewardProxy's current
 * tier in a progress bar, thumbnail sprites, labels and a claim button. Awake starts everything
 * closed and disabled, and SetBoxInitialView, RefreshClaimStatus and RefreshPanelUI then read the
 * proxy. A claim subscribes to the proxy's OK and fail events, and either handler removes both. On
 * success the box opens, and one second later the contents dialog appears. When that dialog
 * closes, the panel refreshes and switches or clears the box.
 */
using UnityEngine;

public class PanelGiftBox : MonoBehaviour
{
	[SerializeField] private GiftBoxAnimController m_boxAnimController;

	[SerializeField] private UIProgressBar m_accumulationBar;
	[SerializeField] private GiftBoxThumb[] m_thumbList;
	[SerializeField] private UILabel m_accumulationDesc;
	[SerializeField] private UILabel m_accumulationTips;
	[SerializeField] private UILocalize m_accumulationDescLoc;
	[SerializeField] private UILocalize m_accumulationTipsLoc;

	[SerializeField] private UIButton m_claimButton;
	[SerializeField] private TweenScale m_claimButtonFX;
	[SerializeField] private UILabel m_claimButtonLabel;

	/// <summary>
	/// Copy of the proxy's curAccumulate, replaced on each refresh; until then it holds Awake's
	/// placeholder.
	/// </summary>
	private AccumulationRewardData m_currReward;
	private DailyRewardProxy r_proxy;
	private int m_claimStatus;

	[System.Serializable]
	private struct GiftBoxThumb
	{
		public UISprite compoent;
		public GiftBoxColor	color;
	}

	private enum GiftBoxThumbState
	{
		open,
		closed
	}

	public bool shouldBlockDialogExit { get; private set; }

	void Awake()
	{
		r_proxy = DailyRewardProxy.GetInstance();
		r_proxy.canClaimBoxNow = false;
		m_currReward = new AccumulationRewardData();
		m_currReward.tier = 0;
		// A placeholder of -1 days, replaced by SetBoxInitialView or RefreshClaimStatus.
		m_currReward.accumulatedDays = -1;
		shouldBlockDialogExit = false;

		// Disabled so they don't set the labels themselves; RefreshPanelUI uses only their keys,
		// as format strings.
		m_accumulationDescLoc.enabled = false;
		m_accumulationTipsLoc.enabled = false;

		m_accumulationBar.value = 0f;
		for (int i = 0; i < m_thumbList.Length; i++)
		{
			GiftBoxThumb item = m_thumbList[i];
			string thumbName = GetThumbSpriteName(item.color, GiftBoxThumbState.closed);
			item.compoent.spriteName = thumbName;
		}

		m_claimButton.isEnabled = false;
		// Resets the scale tween to its start before it is disabled, so the button is left
		// unscaled.
		m_claimButtonFX.Sample(0f, false);
		m_claimButtonFX.enabled = false;
		m_claimButtonLabel.color = Color.gray;
		m_claimButtonLabel.effectColor = new Color(94f / 255f, 94f / 255f, 94f / 255f);
	}
	
	public void SetBoxInitialView()
	{
		// first time open
		m_currReward = r_proxy.curAccumulate;
		// A tier past highestTier means every box is claimed; otherwise the tier is cast straight
		// to GiftBoxColor, so tier numbers must match the enum values.
		if (r_proxy.curAccumulate.tier > r_proxy.highestTier)
		{
			m_boxAnimController.SetEmptyBox();
		}
		else
		{
			GiftBoxColor color = (GiftBoxColor)(m_currReward.tier);
			m_boxAnimController.SetIdleBoxSprite(color);
		}
	}

	public void RefreshClaimStatus()
	{
		m_currReward = r_proxy.curAccumulate;
		// Claimable only when the days reached cover this tier's requirement and its status is 0;
		// for example, 5 days against a 7-day tier gives false.
		if (r_proxy.accumulatedDays >= m_currReward.accumulatedDays)
		{
			if (m_currReward.status == 0) // not yet
			{
				r_proxy.canClaimBoxNow = true;
			}
			else // m_currReward.status == 1, done
			{
				r_proxy.canClaimBoxNow = false;
			}
		}
		else
		{
			r_proxy.canClaimBoxNow = false;
		}
	}

	public void RefreshPanelUI()
	{
		// A negative day count means the proxy has no data yet, and the UI is left as Awake set
		// it.
		if (r_proxy.accumulatedDays < 0)
			return;

		m_accumulationDesc.text = string.Format(Localization.Get(m_accumulationDescLoc.key), m_currReward.accumulatedDays);
		m_accumulationTips.text = string.Format(Localization.Get(m_accumulationTipsLoc.key), r_proxy.accumulatedDays, m_currReward.accumulatedDays);
		// The float casts avoid integer division; for example, 3 of 10 days gives 0.3.
		m_accumulationBar.value = ((float)r_proxy.accumulatedDays / (float)r_proxy.totalAccuDays);

		for (int i = 0; i < m_thumbList.Length; i++)
		{
			GiftBoxThumb item = m_thumbList[i];

			// Thumb i follows listAccuRewardsData[i], so that list needs at least as many entries
			// as m_thumbList.
			bool opened = r_proxy.listAccuRewardsData[i].status == 1;
			string closedThumb = GetThumbSpriteName(item.color, GiftBoxThumbState.closed);
			string openThumb = GetThumbSpriteName(item.color, GiftBoxThumbState.open);
			item.compoent.spriteName = opened ? openThumb : closedThumb;
		}

		m_claimButton.isEnabled = r_proxy.canClaimBoxNow;
		m_claimButtonFX.Sample(0f, false);
		m_claimButtonFX.enabled = r_proxy.canClaimBoxNow;
		if (r_proxy.canClaimBoxNow)
		{
			m_claimButtonLabel.color = Color.white;
			m_claimButtonLabel.effectColor = Color.black;
		}
		else
		{
			m_claimButtonLabel.color = Color.grey;
			m_claimButtonLabel.effectColor = new Color(94f / 255f, 94f / 255f, 94f / 255f);
		}
	}

	private void OnOtherDialogClose(MonoDialog closedDialog)
	{
		if(closedDialog.Name == "PanelGiftBoxContents")
		{
			RefreshClaimStatus();
			RefreshPanelUI();
			// m_currReward was just reloaded from the proxy, so the tier checked here is whatever
			// the proxy now reports.
			if (m_currReward.tier > r_proxy.highestTier)
			{
				// last box
				m_boxAnimController.Action_ClearBoxContents();
			}
			else
			{
				// not last box
				m_boxAnimController.Action_SwitchBox((GiftBoxColor)m_currReward.tier);
			}
			DialogManager.inst.EnableLoading(false);
			// Unsubscribes once the contents dialog closes, so the box refresh runs once per claim
			// whatever other dialogs close meanwhile.
			DialogManager.dialogCloseEvent -= OnOtherDialogClose;
		}
	}

	/// <summary>
	/// Lower-cases both enum names, so a color member named X in the closed state gives
	/// "thumb_giftbox_x_closed".
	/// </summary>
	private string GetThumbSpriteName (GiftBoxColor color, GiftBoxThumbState state)
	{
		string colorName = System.Enum.GetName(typeof(GiftBoxColor), color).ToLower();
		string stateName = System.Enum.GetName(typeof(GiftBoxThumbState), state).ToLower();
		return string.Format("thumb_giftbox_{0}_{1}", colorName, stateName);
	}

	public void OnClaimAccumulationReward()
	{
		int day = m_currReward.accumulatedDays;
		// Disabled before the request so the button can't start a second claim while one is
		// pending.
		m_claimButton.isEnabled = false;
		r_proxy.OnGetAccumOKEvent += OnClaimOK;
		r_proxy.OnGetAccumFailEvent += OnClaimFailed;
		r_proxy.GetAccumReward(day);
	}

	private void OnClaimOK()
	{
		// Both handlers are removed together, so the next claim doesn't add a second copy of
		// either.
		r_proxy.OnGetAccumOKEvent -= OnClaimOK;
		r_proxy.OnGetAccumFailEvent -= OnClaimFailed;

		DialogManager.inst.EnableLoading(false);
		m_claimButton.isEnabled = false;
		m_claimButtonLabel.color = Color.grey;
		m_claimButtonLabel.effectColor = new Color(94f / 255f, 94f / 255f, 94f / 255f);

		// Stays true until the coroutine has requested the contents dialog.
		shouldBlockDialogExit = true;

		// set the giftbox gui
		var rewards = m_currReward.rewards;
		// Slot indexes follow the order of the reward list.
		for (int i = 0; i < rewards.Count; i++)
			m_boxAnimController.SetGiftInSlot(rewards[i], i);
		
		// open the giftbox anim
		m_boxAnimController.Action_OpenBox();
		StartCoroutine (DelayPopUpGiftBoxContent());
	}

	private void OnClaimFailed()
	{
		r_proxy.OnGetAccumOKEvent -= OnClaimOK;
		r_proxy.OnGetAccumFailEvent -= OnClaimFailed;

		DialogManager.inst.MessageBox("Error_1000");
		DialogManager.inst.EnableLoading(false);
		// Re-enabled so the player can retry after the error message.
		m_claimButton.isEnabled = true;
	}

	private System.Collections.IEnumerator DelayPopUpGiftBoxContent ()
	{
		// Gives the box's opening animation one second before the contents dialog is shown.
		yield return new WaitForSeconds (1.0f);
		DialogManager.inst.showPanelGiftBoxContents (m_currReward);
		// Subscribed only after the dialog is requested, so closes before then are not handled
		// here.
		DialogManager.dialogCloseEvent += OnOtherDialogClose;
		shouldBlockDialogExit = false;
	}
}
