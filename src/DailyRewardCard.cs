/*
 * Renders one daily reward card through three setters. SetDay fills the day label from a localized
 * format, SetReward sets the reward icon and amount, and SetStatus recolours the labels and base
 * sprite for the card's status. Colours come from a per-status theme table written by
 * SetThemeColor and read by GetThemeColor; statuses outside the four return white.
 */
using UnityEngine;

public class DailyRewardCard : MonoBehaviour
{

  private const string c_baseSpriteName_Past = "back_pastreward";
  private const string c_baseSpriteName_Future = "back_futurereward";
  private const string c_baseSpriteName_Current = "claim_btn";

  [SerializeField]
  private Material m_grayscaleMat;
  [SerializeField]
  private UISprite m_baseSprite;
  [SerializeField]
  private UISprite m_statusSprite;
  [SerializeField]
  private UISprite m_rewardSprite;
  [SerializeField]
  private UILabel m_textAmount;
  [SerializeField]
  private UILabel m_textDay;
  [SerializeField]
  private UILocalize m_textDayLocalize;

  [SerializeField, HideInInspector]
  private Color m_claimedColor = Color.black;
  [SerializeField, HideInInspector]
  private Color m_missedColor = Color.black;
  [SerializeField, HideInInspector]
  private Color m_claimableColor = Color.black;
  [SerializeField, HideInInspector]
  private Color m_lockedColor = Color.black;

  /// <summary>
  /// The UILocalize component is switched off; SetDay only borrows its key and formats the text
  /// itself.
  /// </summary>
  void Awake()
  {
    m_textDayLocalize.enabled = false;
  }

  public void SetThemeColor(Color c, RewardCardStatus status)
  {
    switch (status)
    {
      case RewardCardStatus.Claimed:
        m_claimedColor = c;
        break;

      case RewardCardStatus.Missed:
        m_missedColor = c;
        break;

      case RewardCardStatus.Claimable:
        m_claimableColor = c;
        break;

      case RewardCardStatus.Locked:
        m_lockedColor = c;
        break;
    }
  }

  /// <summary>
  /// Each theme colour is serialized as black until SetThemeColor replaces it; the default branch
  /// covers any status outside the four.
  /// </summary>
  public Color GetThemeColor(RewardCardStatus status)
  {
    switch (status)
    {
      case RewardCardStatus.Claimed:
        return m_claimedColor;

      case RewardCardStatus.Missed:
        return m_missedColor;

      case RewardCardStatus.Claimable:
        return m_claimableColor;

      case RewardCardStatus.Locked:
        return m_lockedColor;

      default:
        return Color.white;
    }
  }

  public void SetDay(uint num)
  {
    string format = Localization.Get(m_textDayLocalize.key);

    m_textDay.text = string.Format(format, num);
  }

  /// <summary>
  /// Only the acorns icon is resized to 56 by 56; other IDs keep the sprite's current size, so a
  /// card reused after acorns stays 56 by 56. Amounts of 0 or 1 show no label.
  /// </summary>
  public void SetReward(string productID, uint amount)
  {
    m_rewardSprite.spriteName = productID;

    if (productID == "acorns")
    {
      m_rewardSprite.width = 56;
      m_rewardSprite.height = 56;
    }

    m_textAmount.text = amount <= 1 ? string.Empty : "×" + amount.ToString();
  }

  /// <summary>
  /// The theme colour becomes the amount label's outline and the day text's colour; Claimable
  /// inverts the day label to white text with a coloured outline.
  /// </summary>
  public void SetStatus(RewardCardStatus status)
  {
    Color color = GetThemeColor(status);

    m_textAmount.color = Color.white;
    m_textAmount.effectColor = color;
    m_textDay.color = color;
    m_textDay.effectColor = Color.white;

    m_baseSprite.color = Color.white;

    switch (status)
    {
      case RewardCardStatus.Claimed:
        m_baseSprite.spriteName = c_baseSpriteName_Past;
        m_baseSprite.materialCustom = null;
        m_rewardSprite.materialCustom = null;
        m_statusSprite.enabled = true;
        break;

      // Missed greys the base and reward sprites with the grayscale material. Every other branch
      // sets the material back to null, so a reused card loses the grey look.
      case RewardCardStatus.Missed:
        m_baseSprite.spriteName = c_baseSpriteName_Past;
        m_baseSprite.materialCustom = m_grayscaleMat;
        m_rewardSprite.materialCustom = m_grayscaleMat;
        m_statusSprite.enabled = true;
        break;

      case RewardCardStatus.Claimable:
        m_baseSprite.spriteName = c_baseSpriteName_Current;
        m_baseSprite.materialCustom = null;
        m_rewardSprite.materialCustom = null;
        m_statusSprite.enabled = false;
        m_textDay.color = Color.white;
        m_textDay.effectColor = color;
        break;

      case RewardCardStatus.Locked:
        m_baseSprite.spriteName = c_baseSpriteName_Future;
        m_baseSprite.materialCustom = null;
        m_rewardSprite.materialCustom = null;
        m_statusSprite.enabled = false;
        break;
    }
  }
}
