/// <summary>
/// The boosters the player switched on before a level.
/// </summary>
public class PowerUpPack
{
	bool m_swirl;
	bool m_bubbleStriped;
	bool m_butterfly;

	public PowerUpPack(bool swirl, bool bubbleStriped, bool butterfly)
	{
		m_swirl = swirl;
		m_bubbleStriped = bubbleStriped;
		m_butterfly = butterfly;
	}

	public bool isSwirlActivated() { return m_swirl; }

	public bool isBubbleStripedActivated() { return m_bubbleStriped; }

	public bool isButterflyActivated() { return m_butterfly; }
}
