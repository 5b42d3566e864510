/*
 * Shows one reward on a card: its sprite by product ID, and a "×N" label left blank for amounts of
 * one or less.
 */
using UnityEngine;

public class GiftBoxContentCard : MonoBehaviour
{
  [SerializeField] private UISprite m_rewardSprite;
  [SerializeField] private UILabel m_rewardAmount;

  public void SetRewardContent(RewardData reward)
  {
    m_rewardSprite.spriteName = reward.productID;
    m_rewardAmount.text = reward.amount <= 1 ? string.Empty : "×" + reward.amount.ToString();
  }
}
