/// <summary>
/// A golden challenge: a run of levels from StartLevel.
/// </summary>
public partial class Challenge
{
	public int StartLevel;
	/// <summary>
	/// The level of the challenge being played, counted from its start.
	/// </summary>
	public int CurChallengeLevel;
}
