/*
 * Models the walls between board cells on a 17 by 17 grid. A board cell (x, y) sits at (2x, 2y),
 * and an edge sits wherever exactly one coordinate is odd. Each grid row is an int whose bits mark
 * which edges are present. Each present edge also has an Edge object holding its lives, stored
 * under a Utils.EncodeCoord key and mirrored in a key set. DamageEdge and RemoveEdge keep the
 * bits, objects and keys in step, and Board.inst is told after each removal.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class EdgeModel
{
    public static readonly int WIDTH = 17;
    public static readonly int HEIGHT = 17;
    /// <summary>
    /// One int per row; the bit at position (WIDTH - 1 - c) is set when an edge exists at column c.
    /// </summary>
    int[] m_bitMatrix;
    int[] m_bitPresetMasks;

    // Use dict as bitset to record all the edge node.
    Dictionary<int, Edge> m_dictEdgeNodes;
    HashSet<int> m_listEdgeKeys;

    public EdgeModel(Dictionary<IntCoord,int> edgeDict)
    {
        // With null data every field stays null; DebugPrintMatrix checks for this case.
        if (edgeDict == null)
        {
            return;
        }

        if (WIDTH > 32)
        {
            Debug.LogError ("<color=red><b>Bit length should not be greater than 32, fail to create edge model.</b></color>\nWidth : "+WIDTH);
            return;
        }

        // Generate bit mask
        m_bitPresetMasks = new int[WIDTH];
        for (int i = 0; i < WIDTH; i ++)
        {
            // Column 0 maps to the highest of the 17 bits and column 16 maps to 1, so
            // DebugPrintMatrix prints column 0 on the left.
            m_bitPresetMasks[i] = 1 << (WIDTH - 1 - i);
        }

        // Init nodes dict
        m_dictEdgeNodes = new Dictionary<int, Edge>();
        m_listEdgeKeys = new HashSet<int>();

        // Init matrix
        m_bitMatrix = new int[HEIGHT];
        Array.Clear(m_bitMatrix, 0, HEIGHT);

        foreach (KeyValuePair<IntCoord, int> item in edgeDict)
        {
            int c = item.Key.x;
            int r = item.Key.y;
            int lives = item.Value;

            // Cell positions (both coordinates even), corners (both odd) and positions outside the
            // grid are dropped from the level data.
            if (!IsEdgeNode(c, r))
            {
                continue;
            }

            SetMatrixBit(c, r);
            SetEdgeNode(c, r, (uint)lives);
        }
    }

    private void SetMatrixBit (int c, int r)
    {
        if (!IsInRange(c, r))
        {
            return;
        }

        m_bitMatrix[r] |= m_bitPresetMasks[c];
    }

    private void SetEdgeNode (int c, int r, uint lives)
    {
        int key = Utils.EncodeCoord (c, r, WIDTH);
        Edge node = new Edge ();
        node.SetLives(lives);

        m_dictEdgeNodes[key] = node;
        m_listEdgeKeys.Add (key);
    }

    public Edge GetEdgeNode(int key)
    {
        return m_dictEdgeNodes [key];
    }

    public void DamageEdge(int c , int r, int damage)
    {
        if (!HasEdge(c, r))
        {
            return;
        }

        int key = Utils.EncodeCoord (c , r , WIDTH);
        Edge edge = GetEdgeNode (key);
        edge.Damage (damage);
        // The edge stays while it has lives left and is removed only once its lives reach 0.
        if (!edge.IsLifeEmpty())
        {
            return;
        }

        RemoveEdge (c, r);
    }

    public void RemoveEdge(int c , int r)
    {
        if (!HasEdge(c, r))
        {
            return;
        }

        m_bitMatrix [r] &= ~m_bitPresetMasks [c];

        int key = Utils.EncodeCoord (c , r , WIDTH);
        m_dictEdgeNodes.Remove(key);
        m_listEdgeKeys.Remove (key);

        // Even c with odd r is a horizontal edge lying under board column c / 2; for example, c =
        // 4 rebuilds the falling columns for column 2.
        if ((c % 2) == 0)
        {
            Board.inst.rebuildFallingColumnsForColumn(c / 2);
        }

        // Runs after the bit, object and key are gone, so listeners that query this model already
        // see the edge as removed.
        Board.inst.notifyListenersThatEdgeRemoved (key);
    }

    public bool HasEdge(int c, int r)
    {
        // IsEdgeNode checks the range first, so out-of-range values short-circuit before the
        // arrays are indexed.
        return (IsEdgeNode (c, r)) && ((m_bitMatrix [r] & m_bitPresetMasks [c]) != 0);
    }

    public bool HasEdge(int boardX , int boardY , IntCoord dirOffset)
    {
        // Example: board cell (2, 3) with offset (1, 0) gives (5, 6), the edge between that cell
        // and the cell at x = 3. Offset (0, 0) lands on the cell itself and returns false.
        int c = GetEdgeSystemX(boardX , dirOffset.x);
        int r = GetEdgeSystemY(boardY , dirOffset.y);

        return (IsEdgeNode (c, r)) && ((m_bitMatrix [r] & m_bitPresetMasks [c]) != 0);
    }

    public bool HasEdge(IntCoord boardCoord , IntCoord dirOffset)
    {
        int c = GetEdgeSystemX(boardCoord.x , dirOffset.x);
        int r = GetEdgeSystemY(boardCoord.y , dirOffset.y);

        return (IsEdgeNode (c, r)) && ((m_bitMatrix [r] & m_bitPresetMasks [c]) != 0);
    }

    public HashSet<int> GetAllEdgeKeys()
    {
        // Returns the live set, not a copy, so later removals show up in it and changes made to it
        // affect the model.
        return m_listEdgeKeys;
    }

    public static bool IsCellNode(int c , int r)
    {
        return IsInRange (c, r) && (((c % 2) | (r % 2)) == 0);
    }

    public static bool IsEdgeNode(int c , int r)
    {
        // XOR of the parities is 1 when exactly one coordinate is odd; the range check runs first,
        // so negative remainders never reach the parity test.
        return IsInRange (c, r) && (((c % 2) ^ (r % 2)) == 1);
    }

    public static bool IsHorizontal(int c , int r)
    {
        return IsInRange (c, r) && ((c % 2) == 0) && ((r % 2) == 1);
    }

    public static bool IsVertical(int c , int r)
    {
        return IsInRange (c, r) && ((c % 2) == 1) && ((r % 2) == 0);
    }

    public static bool IsInRange(int c , int r)
    {
        return (c >= 0) && (c < WIDTH) && (r >= 0) && (r < HEIGHT);
    }

    /// <summary>
    /// Gets the system x, convert from the single grid coord to system coord
    /// </summary>
    /// <returns>The system x.</returns>
    /// <param name="boardX">Board x. Base zero.</param>
    /// <param name="offsetLR">Offset LR. Should be 0 or 1.</param>
    public static int GetEdgeSystemX(int boardX , int offsetLR)
    {
        return boardX * 2 + offsetLR;
    }

    public static int GetEdgeSystemY(int boardY , int offsetUD)
    {
        return boardY * 2 + offsetUD;
    }

    // Return the key of the edge system coord (actually this is not an edge coord)
    public static int EncodeEdgeSystemCoord(int boardX , int offsetLR , int boardY , int offsetUD)
    {
        int c = GetEdgeSystemX (boardX, offsetLR);
        int r = GetEdgeSystemY (boardY, offsetUD);

        // Positions outside the grid give 0 instead of an encoded key.
        return IsInRange(c , r) ? Utils.EncodeCoord (c, r, WIDTH) : 0;
    }

    public EdgeViewInitParam ConstructViewParam(int edgeKey)
    {
        EdgeViewInitParam param = new EdgeViewInitParam();
        Utils.DecodeCoord (edgeKey, out param.matX, out param.matY, EdgeModel.WIDTH);
        Edge edgeNode = GetEdgeNode (edgeKey);
        param.lives = (edgeNode != null) ? edgeNode.lives : 1;

        return param;
    }

    public string DebugPrintMatrix()
    {
        if (m_bitMatrix == null)
        {
            return string.Empty;
        }

        string outStr = string.Empty;
        for (int r = 0 ; r < HEIGHT; r ++)
        {
            // Convert.ToString with base 2 drops leading zeros, and PadLeft restores them to a
            // full WIDTH digits per row.
            outStr += Convert.ToString (m_bitMatrix [r], 2).PadLeft (WIDTH, '0');
            outStr += "\n";
        }

        return outStr;
    }
}
