/*
 * Keeps two static coordinate lists shared by every caller: picked positions, checked and cleared
 * between uses, and original mud positions, which block swaps of items standing on them.
 */
using System.Collections.Generic;

public class MonsterRandomPosUtil
{
	private static List<IntCoord> _randomPos = new List<IntCoord>();
	private static List<IntCoord> _mudPosList = new List<IntCoord>();
	
	public static void addPos(int col, int row)
	{
		IntCoord tempPos = new IntCoord(col,row);
		_randomPos.Add(tempPos);
	}
	
	public static bool checkHasPos(int col, int row)
	{
		// Linear scan; addPos does not reject duplicates, so the list may hold repeats.
		foreach(IntCoord d in _randomPos)
		{
			if (d.x == col && d.y == row)
			{
				return true;
			}
		}
		return false;
	}
	
	public static void clearPos()
	{
		_randomPos.Clear();
	}
	
	public static void setOriginalMud(List<Item> list)
	{
		// Cleared first so each call replaces the mud set rather than extending it.
		_mudPosList.Clear();
		foreach (Item d in list)
		{
			_mudPosList.Add(new IntCoord(d.column,d.row));
		}
	}
	
	public static bool checkCanSwapWhitMud(Item target)
	{
		if (_mudPosList == null)
		{
			return true;
		}
		foreach (IntCoord m in _mudPosList)
		{
			if (m.x == target.column && m.y == target.row)
			{
				return false;
			}
		}
		return true;
	}
	
	public static string toString()
	{
		string s = string.Empty;
		foreach (IntCoord m in _mudPosList)
		{
			s = s + "<COL:" + m.x + "ROW:" + m.y+">";
		}
		return s;
	}
}
