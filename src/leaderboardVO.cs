/// <summary>
/// One row of a challenge leaderboard.
/// </summary>
public class leaderboardVO
{
	public string uid;
	public string name;
	public string country;
	public string pic;
	public int totalStars;
	public int totalPoints;
	public int rank;
	public bool isMe;
}
