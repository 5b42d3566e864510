/// <summary>
/// A golden challenge: a run of levels from StartLevel.
/// </summary>
public class Challenge
{
	public int StartLevel;
	/// <summary>
	/// The level of the challenge being played, counted from its start.
	/// </summary>
	public int CurChallengeLevel;

	/// <summary>The challenge's number, from 1.</summary>
	public int challengeIndex;

	/// <summary>The player has won the challenge's cup.</summary>
	public bool cupWon;

	/// <summary>The cup's fruit is golden once won, gray before.</summary>
	public ChallengeFruitState getFruitState()
	{
		return cupWon ? ChallengeFruitState.GOLDEN : ChallengeFruitState.GRAY;
	}

	/// <summary>The fruit's texture under UITexture/Challenge/, e.g. "fruit_2_golden".</summary>
	public string getFruitSprite(ChallengeFruitState state)
	{
		return "fruit_" + challengeIndex + "_" + state.ToString().ToLower();
	}
}

/// <summary>
/// How a challenge's cup fruit is drawn.
/// </summary>
public enum ChallengeFruitState
{
	GRAY,
	GOLDEN
}
