/*
 * Holds TileLight nectars in a dictionary keyed by Utils.EncodeCoord of column and row with
 * Board.WIDTH, plus a set of the same keys for iterating occupied cells. Clear empties both.
 */
using UnityEngine;
using System.Collections.Generic;

public class NectarModel
{
    Dictionary<int, TileLight> m_dictNectars;
    HashSet<int> m_listNectarKeys;

    public NectarModel() 
    {
        m_dictNectars = new Dictionary<int,TileLight>();
        m_listNectarKeys = new HashSet<int>();
    }

    public void AddNectar(TileLight nectar)
    {
        int encoded = Utils.EncodeCoord(nectar.column, nectar.row, Board.WIDTH);
        // Dictionary.Add throws on a second nectar at an already used cell, before the key set
        // changes.
        m_dictNectars.Add(encoded, nectar);
        m_listNectarKeys.Add(encoded);
    }

    public TileLight GetNectar(int col, int row) 
    {
        int encoded = Utils.EncodeCoord(col, row, Board.WIDTH);
        TileLight nectar = null;
        // A missing cell leaves nectar null, so callers get null instead of an exception.
        m_dictNectars.TryGetValue(encoded, out nectar);
        return nectar;
    }

    public TileLight GetNectar(int encodedCoord) 
    {
        TileLight nectar = null;
        m_dictNectars.TryGetValue(encodedCoord, out nectar);
        return nectar;
    }

    public HashSet<int> GetAllNectarKeys() {
        return m_listNectarKeys;
    }

    public void Clear() 
    {
        m_dictNectars.Clear();
        m_listNectarKeys.Clear();
    }
}
