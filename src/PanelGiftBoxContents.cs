using UnityEngine;

/// <summary>
/// Shows the rewards of a claimed gift box, one GiftBoxContentCard each, until the player closes
/// it. DialogManager.showPanelGiftBoxContents opens it with the tier's AccumulationRewardData.
/// </summary>
public class PanelGiftBoxContents : MonoDialog
{
	[SerializeField]
	private GameObject m_cardPrefab;

	[SerializeField]
	private UIGrid m_cardsGrid;

	public override void init(object[] initParams)
	{
		AccumulationRewardData reward = (AccumulationRewardData)initParams[0];
		for (int i = 0; i < reward.rewards.Count; i++)
		{
			GameObject card = Instantiate(m_cardPrefab);
			card.transform.SetParent(m_cardsGrid.transform);
			card.name = "Reward" + (i + 1);
			card.GetComponent<GiftBoxContentCard>().SetRewardContent(reward.rewards[i]);
		}
		m_cardsGrid.Reposition();
	}
}
