/// <summary>
/// The golden challenge being played, if any.
/// </summary>
public partial class ChallengeMgr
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
}
