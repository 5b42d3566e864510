using System.Collections.Generic;

/// <summary>
/// The player's Facebook friends.
/// </summary>
public partial class FriendsProxy
{
	static FriendsProxy s_inst;

	public static FriendsProxy inst
	{
		get
		{
			if (s_inst == null)
				s_inst = new FriendsProxy();
			return s_inst;
		}
	}

	/// <summary>The friends who play the game.</summary>
	public List<FriendVO> gameFriends = new List<FriendVO>();

	/// <summary>The friend with that Facebook id, null for one the player has not.</summary>
	public FriendVO getFriendVo(string id)
	{
		return gameFriends.Find(p => p.id == id);
	}
}
