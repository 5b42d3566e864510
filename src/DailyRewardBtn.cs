/*
 * Drives one day button of a daily reward list. SetDay writes the day label, and SetReward picks
 * the reward icons and amount from a DailyRewardVO before applying its status through SetStatus.
 * SetStatus recolours the labels, swaps the base sprite and turns the button and its scale tween
 * on or off. A click reaches OnClaim only while the status is Claimable, and OnClickBtn disables
 * the button and the tween first.
 */
using UnityEngine;

public class DailyRewardBtn : MonoBehaviour {

  private const string c_baseSpriteName_Past = "back_pastreward";
  private const string c_baseSpriteName_Future = "back_futurereward";
  private const string c_baseSpriteName_Current = "icon_claim";
  
  private const string DAY_KEY = "Daily_reward_day";
  private const string CLAIM_KEY = "Daily_reward_claim_btn";
  
  private const int BTN_SIZE_DOUBLE = 80;
  private const int BTN_SIZE_NORMAL = 80;

  [SerializeField]
  private Material m_grayscaleMat;
  [SerializeField]
  private UISprite m_baseSprite;
  [SerializeField]
  private GameObject m_statusSprite;
  [SerializeField]
  private UILabel m_textAmount;
  [SerializeField]
  private UILabel m_textDay;
  [SerializeField]
  private UIGrid m_rewardSpriteGrid;
  [SerializeField]
  private UISprite m_rewardSprite1;
  [SerializeField]
  private UISprite m_rewardSprite2;
  [SerializeField]
  private UIButton m_claimBtn;
  [SerializeField] private TweenScale m_tween;
  [SerializeField]
  private Color m_claimedColorUp = Color.black;
  [SerializeField]
  private Color m_claimedColorDown = Color.black;
  [SerializeField]
  private Color m_claimableColor = Color.black;
  [SerializeField]
  private Color m_lockedColorUp = Color.black;
  [SerializeField]
  private Color m_lockedColorDown = Color.black;

  private RewardCardStatus m_status;

  public System.Action OnClaim;

  /// <summary>
  /// Starts as Locked, so clicks are ignored until SetReward applies a status from the reward data.
  /// </summary>
  private void Awake()
  {
    m_status = RewardCardStatus.Locked;
    m_tween.enabled = false;
  }

  public void SetDay(int num)
  {
    m_textDay.text = string.Format(Localization.Get(DAY_KEY), num);
  }

  /// <summary>
  /// Clicks in any state other than Claimable do nothing. m_status is left as it is here; only the
  /// button and the tween are turned off before OnClaim runs, and OnClaim may be null.
  /// </summary>
  public void OnClickBtn()
  {
    if (m_status != RewardCardStatus.Claimable)
      return;

    m_claimBtn.SetState(UIButtonColor.State.Disabled, true);
    m_tween.enabled = false;

    if (OnClaim != null)
      OnClaim(); 
  }

  /// <summary>
  /// Acorns take priority: when _acorns is non-zero, only the acorn icon is shown. Otherwise two or
  /// more boosters show the first two booster sprites with the first booster's count, and a single
  /// booster shows one sprite. That last branch reads _boosters[0], so a reward needs either acorns
  /// or at least one booster.
  /// </summary>
  public void SetReward(DailyRewardVO vo)
  {
    DailyRewardData data = vo._rewardData;

    int amount = 0;
    int itemNum = 0;
    if (data._acorns != 0)
    {
      amount = data._acorns;
      itemNum = 1;
      m_rewardSprite1.spriteName = "acorns_new";
    }
    else if (data._boosters.Count > 1)
    {
      itemNum = data._boosters.Count;
      m_rewardSprite1.spriteName = data._boosters[0]._boosterID;
      m_rewardSprite2.spriteName = data._boosters[1]._boosterID;
      amount = data._boosters[0]._boosterNum;
    }
    else
    {
      itemNum = 1;
      m_rewardSprite1.spriteName = data._boosters[0]._boosterID;
      amount = data._boosters[0]._boosterNum;
    }

    if (itemNum == 1)
    {
      m_rewardSprite1.width = BTN_SIZE_NORMAL;
      m_rewardSprite1.height = BTN_SIZE_NORMAL;

      m_rewardSprite1.gameObject.SetActive(true);
      m_rewardSprite2.gameObject.SetActive(false);
    }
    else
    {
      m_rewardSprite1.width = BTN_SIZE_NORMAL;
      m_rewardSprite1.height = BTN_SIZE_NORMAL;

      m_rewardSprite1.gameObject.SetActive(true);
      m_rewardSprite2.gameObject.SetActive(true);
    }

    // Repositioned after the second sprite is shown or hidden, so the grid arranges its children
    // again.
    m_rewardSpriteGrid.Reposition();

    // An amount of 0 or 1 shows no label; for example, an amount of 3 becomes "×3".
    m_textAmount.text = amount <= 1 ? string.Empty : "×" + amount.ToString();

    SetStatus(vo._status);
  }

  /// <summary>
  /// Only the Claimable branch writes the day label's text, replacing SetDay's text with the claim
  /// string. The other branches keep the last text, so SetDay must be called again after a button
  /// leaves Claimable.
  /// </summary>
  private void SetStatus(RewardCardStatus status)
  {
    m_status = status;
    // The base and the reward icons are reset to white on every call; the locked branch then halves
    // the icons' alpha.
    m_baseSprite.color = Color.white;
    m_rewardSprite1.color = Color.white;
    m_rewardSprite2.color = Color.white;
    Color itemColor = Color.white;
    itemColor.a = 0.5f;

    // Claimed and Locked both disable the button and stop the tween; they differ in base sprite,
    // label colours and the status sprite, which only Claimed shows. Any other status gets only
    // the white reset above.
    switch (status)
    {
      case RewardCardStatus.Claimed:
        m_textAmount.color = Color.white;
        m_textAmount.effectColor = m_claimedColorDown;
        m_textDay.color = m_claimedColorUp;
        m_textDay.effectColor = Color.white;
        m_baseSprite.spriteName = c_baseSpriteName_Past;
        m_claimBtn.normalSprite = c_baseSpriteName_Past;
        m_statusSprite.SetActive(true);
        m_claimBtn.SetState(UIButtonColor.State.Disabled, true);
        m_claimBtn.enabled = false;
        m_tween.enabled = false;
        break;

      case RewardCardStatus.Claimable:
        m_textAmount.color = Color.white;
        m_textAmount.effectColor = m_claimableColor;
        m_textDay.color = m_claimableColor;
        m_textDay.effectColor = Color.white;
        m_textDay.text = Localization.Get(CLAIM_KEY);
        m_baseSprite.spriteName = c_baseSpriteName_Current;
        m_claimBtn.normalSprite = c_baseSpriteName_Current;
        m_statusSprite.SetActive(false);
        m_claimBtn.SetState(UIButtonColor.State.Normal, true);
        m_claimBtn.enabled = true;
        m_tween.enabled = true;
        break;

      case RewardCardStatus.Locked:
        m_textAmount.color = Color.white;
        m_textAmount.effectColor = m_lockedColorDown;
        m_textDay.color = m_lockedColorUp;
        m_textDay.effectColor = Color.white;
        m_baseSprite.spriteName = c_baseSpriteName_Future;
        m_claimBtn.normalSprite = c_baseSpriteName_Future;
        m_statusSprite.SetActive(false);
        m_rewardSprite1.color = itemColor;
        m_rewardSprite2.color = itemColor;
        m_claimBtn.SetState(UIButtonColor.State.Disabled, true);
        m_claimBtn.enabled = false;
        m_tween.enabled = false;
        break;
    }
  }
}
