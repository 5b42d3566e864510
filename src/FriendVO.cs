using System.Collections.Generic;

/// <summary>
/// A Facebook friend: a player (id) or one who may be invited (id is the invite token).
/// </summary>
public class FriendVO
{
	public string id;
	public string name;
	public string pic;
	public bool isInGame;
	public bool isSelected;
}

/// <summary>
/// Orders friends by name, ignoring case.
/// </summary>
public class NameComparer : IComparer<FriendVO>
{
	public int Compare(FriendVO x, FriendVO y)
	{
		return string.Compare(x.name, y.name, System.StringComparison.OrdinalIgnoreCase);
	}
}
