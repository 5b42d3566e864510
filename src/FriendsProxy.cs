using System.Collections.Generic;

/// <summary>
/// The friend lists FBProxy fetched: the friends who play and those who may be invited.
/// </summary>
public class FriendsProxy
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

	List<FriendVO> m_gameFriends = new List<FriendVO>();
	List<FriendVO> m_invitableFriends = new List<FriendVO>();
	bool m_isInvitableReady;

	public bool isGameFriendsReady { get; private set; }

	public List<FriendVO> gameFriends
	{
		get { return m_gameFriends; }
	}

	/// <summary>A new fetch begins: the lists count as ready again when it answers.</summary>
	internal void beginFetch()
	{
		isGameFriendsReady = false;
		m_isInvitableReady = false;
	}

	internal void setGameFriends(List<FriendVO> friends)
	{
		m_gameFriends = friends;
		isGameFriendsReady = true;
	}

	internal void setInvitableFriends(List<FriendVO> friends)
	{
		m_invitableFriends = friends;
		m_isInvitableReady = true;
	}

	/// <summary>Once the invitable friends are fetched, fills list with them and gives true.</summary>
	public bool TryGetInvitableFriends(ref List<FriendVO> list)
	{
		if (!m_isInvitableReady)
			return false;
		list.Clear();
		list.AddRange(m_invitableFriends);
		return true;
	}

	/// <summary>The friend of this id among both lists, or null.</summary>
	public FriendVO getFriendVo(string id)
	{
		FriendVO vo = m_gameFriends.Find(f => f.id == id);
		return vo ?? m_invitableFriends.Find(f => f.id == id);
	}
}
