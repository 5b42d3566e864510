/// <summary>
/// The golden challenge being played, if any.
/// </summary>
public class ChallengeMgr
{
	static ChallengeMgr s_inst;

	public static ChallengeMgr inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new ChallengeMgr();
			return s_inst;
		}
	}

	public Challenge curChallenge = null;

	public bool hasOngoingChallenge()
	{
		return curChallenge != null;
	}

	readonly System.Collections.Generic.Dictionary<int, Challenge> m_challenges = new System.Collections.Generic.Dictionary<int, Challenge>();

	/// <summary>The challenge of this number, from 1; the same one each time.</summary>
	public Challenge getChallenge(int challengeIndex)
	{
		Challenge challenge;
		if (!m_challenges.TryGetValue(challengeIndex, out challenge))
		{
			challenge = new Challenge();
			challenge.challengeIndex = challengeIndex;
			m_challenges[challengeIndex] = challenge;
		}
		return challenge;
	}
}
