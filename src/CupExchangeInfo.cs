using System.Collections.Generic;

/// <summary>
/// A row of the cup exchange: its levels and the prize given once they all have three stars.
/// </summary>
public class CupExchangeInfo
{
	public int idx;
	public List<int> levelList = new List<int>();
	public List<KeyValuePair<string, int>> itemList = new List<KeyValuePair<string, int>>();
}
