/*
 * Contains a tar pit trap view that sends an init message to its prefab object, a
 * portal-visibility bit constant, and TileUtils. TileUtils creates and copies tiles, builds empty
 * 9 by 9 tile and tile-data grids, and turns rows of numeric tile data into tiles built from
 * binary property strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TarPitView : TrapperView
{
public TarPitView (ITrapper t, GameObject prefabInstance) : base (t, prefabInstance)
{
}
public override void init()
{
		base.init();
		AdapterMessage message = new AdapterMessage();
		message.messageType = (int) AdapterMessage.MESSAGE_TYPES.INIT;
		message.objType = "ls_6";
		message.objColor = string.Empty;
		message.objActive = true;

		// DontRequireReceiver keeps SendMessage from raising an error when the trap object has no
		// MessageHandler method.
		r_trapperObj.SendMessage("MessageHandler",message,SendMessageOptions.DontRequireReceiver);
		
}		
	
}

//CONSTANTS
public class OldTileMapConstants
{
	/// <summary>
	/// Pow returns the float 8192, which is cast to the integer with only bit 13 set.
	/// </summary>
	public static int PORTAL_VISIBLE = (int)Mathf.Pow(2, 13);
}

public class TileUtils
{
	public static ITile createTile()
	{
		return new Tile();
	}

	public static ITile copy(ITile target)
	{
		ITile temp = createTile();
		temp.removeValueHard(0);
		temp.copyProperties(target);
		return temp;
	}

	public static List<List<ITile>> GetEmptyTileMap()
	{
		List<List<ITile>> _map = new List<List<ITile>>();
		// Each of the nine rows gets nine cells, and every cell is a separate new Tile.
		for (int i = 0; i < 9; i++)
		{
			List<ITile> _subMap = new List<ITile>();
			for (int i2 = 0; i2 < 9; i2++)
			{
				_subMap.Add(createTile());
			}
			_map.Add(_subMap);
		}

		return _map;
	}

	public static List<List<Dictionary<int, System.Collections.ArrayList>>> GetEmptyTileDataMap()
	{
		List<List<Dictionary<int, System.Collections.ArrayList>>> _map = new List<List<Dictionary<int, System.Collections.ArrayList>>>();
		for (int i = 0; i < 9; i++)
		{
			List<Dictionary<int, System.Collections.ArrayList>> _subMap = new List<Dictionary<int, System.Collections.ArrayList>>();
			for (int i2 = 0; i2 < 9; i2++)
			{
				// Each cell gets its own empty dictionary, so filling one cell leaves the others
				// unchanged.
				_subMap.Add(new Dictionary<int, System.Collections.ArrayList>());
			}
			_map.Add(_subMap);
		}

		return _map;
	}

	public static ITile FromObject(ITile target)
	{
		ITile temp = createTile();
		temp.properties = target.properties;
		return temp;
	}

	public static List<List<ITile>> ConvertArrayFromBitToTile(System.Collections.ArrayList alist)
	{
		List<List<ITile>> _map = new List<List<ITile>>();
		for (int i = 0; i < alist.Count; i++)
		{
			// A row that is not an ArrayList becomes null here and then fails at arr.Count.
			System.Collections.ArrayList arr = alist[i] as System.Collections.ArrayList;
			List<ITile> _subMap = new List<ITile>();

			for (int j = 0; j < arr.Count; j++)
			{
				// Elements go through ToString, so both boxed numbers and numeric strings are
				// accepted.
				_subMap.Add(ConvertFromBitToTileIndex(arr[j].ToString()));
			}
			_map.Add(_subMap);
		}
		return _map;
	}

	private static ITile ConvertFromBitToTileIndex(string val)
	{
		// Parses the decimal text and writes it in base 2, so "5" becomes "101". Non-numeric text
		// makes long.Parse throw.
		string binaryDigits = System.Convert.ToString(long.Parse(val), 2);
		ITile tile = createTile();
		tile.addPropertiesArray(binaryDigits);
		return tile;
	}
}
