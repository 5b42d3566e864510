/*
 * Moves jam jars down one cell after each successful player swap, and tracks which jars are on the
 * board through board listener callbacks. A successful non-free swap arms a flag, and
 * chanceToRequestUnstableBoard consumes it: it marks the board unstable, stops items falling and
 * runs coJarMovementHandler. That coroutine takes away jars already in bottom-most cells and plans
 * the one-row descent of the other jars in m_involvedCells. It then tweens each moved item, and
 * the tween callbacks count down until the last one arms withdrawal.
 * chanceToWithdrawRequestForUnstableBoard then writes the planned layout into the board and lets
 * items fall again, so board positions change only after the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JamJarHandler : BoardListenerAdapter, IBoardUnstabilityClient
{
    /// <summary>
    /// Set by a successful swap while jars exist, and cleared by chanceToRequestUnstableBoard, so
    /// one swap starts one descent.
    /// </summary>
    private bool m_readyToRequest;
    /// <summary>
    /// Set when the last jar tween finishes, or at once when no tween starts; it gates
    /// chanceToWithdrawRequestForUnstableBoard so the layout is applied only after the animation.
    /// </summary>
    private bool m_readyToWithdraw;
    private List<int> m_bottomMostGrids;
    private List<ItemJamJar> m_jamjarsOnBoard;
    /// <summary>
    /// Planned final occupant of each affected cell, keyed by encoded coordinate; a null value
    /// means the cell ends empty. It is rebuilt for every descent.
    /// </summary>
    private Dictionary<int, Item> m_involvedCells;
    private Board r_board;
    /// <summary>
    /// Lists reused for every descent: jars standing on bottom-most cells, which are removed, and
    /// the jars that try to descend.
    /// </summary>
    private List<ItemJamJar> m_cacheJarsToBeRemoved;
    private List<ItemJamJar> m_cacheRemainingJars;
    /// <summary>
    /// Items already visited by RecursiveMoveJar during the current descent.
    /// </summary>
    private HashSet<Item> m_cacheHandledJars;
    /// <summary>
    /// Number of tweens still running; the callback that brings it to zero ends the movement.
    /// </summary>
    private int m_swapCompleteCounter;

    public JamJarHandler()
    {
        r_board = Board.inst;
        m_cacheJarsToBeRemoved = new List<ItemJamJar>();
        m_cacheRemainingJars = new List<ItemJamJar>();
        m_cacheHandledJars = new HashSet<Item>();
        m_swapCompleteCounter = 0;
        m_readyToRequest = false;
        m_readyToWithdraw = false;
        m_jamjarsOnBoard = new List<ItemJamJar>();
        // Cell keys throughout are Utils.EncodeCoord with the same third argument Board.WIDTH, so lookups in
        // this list only match keys built the same way.
        m_bottomMostGrids = r_board.getBottomMostGrids();
        m_involvedCells = new Dictionary<int, Item>();

        // Registers for the add, remove and switch callbacks, then scans for jars that are already
        // on the board.
        Board.inst.addListener(this);
        FindAllInitialJamJar();
    }

    public override void switchMade(SwapInfo swap, SwitchState switchState)
    {
        // Free swaps never trigger jar movement.
        if (swap.isFreeSwap)
            return;

        if (switchState == SwitchState.SUCCESS)
        {
            // With no jars there is nothing to move, so no unstable-board request is raised.
            if (m_jamjarsOnBoard.Count <= 0)
                return;

            m_readyToRequest = true;
        }

        if (switchState == SwitchState.FAIL)
        {
            // On a failed swap, any swapped jar only shakes its water at once and does not move.
            JamJarItemView jamJarItemView = null;
            jamJarItemView = swap.item_a.view as JamJarItemView;
            if (jamJarItemView != null) jamJarItemView.ShakeWater(0f);
            jamJarItemView = swap.item_b.view as JamJarItemView;
            if (jamJarItemView != null) jamJarItemView.ShakeWater(0f);
        }
    }

    public override void addItem(Item item, int column, int row)
    {
        if (item == null || !ItemType.isJamJar(item.special))
            return;

        ItemJamJar jar = (ItemJamJar)item;
        // Duplicate adds are ignored, so a jar is listed only once.
        if (!m_jamjarsOnBoard.Contains(jar))
        {
            m_jamjarsOnBoard.Add(jar);
            // check if it's at bottom most cell
            bool isAtBottomMostCell = 
                r_board.inRange(jar.column, jar.row)?
                m_bottomMostGrids.Contains(Utils.EncodeCoord(jar.column, jar.row, Board.WIDTH)) : false;
            // A jar added at out-of-range coordinates is flagged as not at the bottom.
            jar.SetIsAtBottomMostCell(isAtBottomMostCell);
        }
    }

    public override void removeItem(Item item, int column, int row)
    {
        if (item == null || !ItemType.isJamJar(item.special))
            return;

        ItemJamJar jar = (ItemJamJar)item;
        if (m_jamjarsOnBoard.Contains(jar))
        {
            m_jamjarsOnBoard.Remove(jar);
        }
    }

    void FindAllInitialJamJar()
    {
        List<Item> allItems = Board.inst.getAllItems();
        for (int index = 0; index < allItems.Count; index++)
        {
            ItemJamJar jam = allItems[index] as ItemJamJar;
            if (jam != null)
            {
                m_jamjarsOnBoard.Add(jam);
                int key = Utils.EncodeCoord(jam.column, jam.row, Board.WIDTH);
                jam.SetIsAtBottomMostCell(m_bottomMostGrids.Contains(key));
            }
        }
    }

    /// <summary>
    /// Splits the jars into those on a bottom-most cell, which are to be removed, and the rest. For
    /// each remaining jar it records the jar's own cell and the cell below it with its current
    /// occupant. When a key is written twice, both writes store the same board item, so the order
    /// of the jars does not change the map.
    /// </summary>
    void RefreshInvolvedCells()
    {
        m_involvedCells.Clear();
        m_cacheJarsToBeRemoved.Clear();
        m_cacheRemainingJars.Clear();

        for (int index = 0; index < m_jamjarsOnBoard.Count; index++)
        {
            ItemJamJar item = m_jamjarsOnBoard[index];
            int key = Utils.EncodeCoord(item.column, item.row, Board.WIDTH);
            bool isTargetJar = m_bottomMostGrids.Contains(key);
            List<ItemJamJar> storedList =
                isTargetJar ? m_cacheJarsToBeRemoved : m_cacheRemainingJars;
            storedList.Add(item);

            if (!isTargetJar)
            {
                SmartAddInvolvedCell(key, item);
                int lowerKey = Utils.EncodeCoord(item.column, item.row + 1, Board.WIDTH);
                Item lowerItem = r_board.getGridItem(item.column, item.row + 1);
                // An empty static tile below, or a bottom-most jar being removed, is recorded as
                // null; RecursiveMoveJar later tells the static tile apart by asking the board
                // again.
                bool lowerIsStaticTile = r_board.isStaticTile(item.column, item.row + 1) && lowerItem == null;
                bool lowerIsJarAtBottom = lowerItem != null && ItemType.isJamJar(lowerItem.special) &&
                    m_bottomMostGrids.Contains(lowerKey);
                lowerItem = !lowerIsStaticTile ? lowerItem : null;
                lowerItem = !lowerIsJarAtBottom ? lowerItem : null;
                SmartAddInvolvedCell(lowerKey, lowerItem);
            }
        }
    }

    /// <summary>
    /// Inserts or overwrites, so the last write for a key wins.
    /// </summary>
    void SmartAddInvolvedCell(int key, Item value)
    {
        if (m_involvedCells.ContainsKey(key))
        {
            m_involvedCells[key] = value;
        }
        else
        {
            m_involvedCells.Add(key, value);
        }
    }

    /// <summary>
    /// Queues every jar on a bottom-most cell for removal without the light effect and marks it
    /// stolen; RefreshInvolvedCells already planned their cells as empty.
    /// </summary>
    void RemoveJars()
    {
        for (int index = 0; index < m_cacheJarsToBeRemoved.Count; index++)
        {
            ItemJamJar item = m_cacheJarsToBeRemoved[index];
            item.triggerLightOnDestroy = false;
            r_board.addForRemoval(item.column, item.row, 0);
            int key = Utils.EncodeCoord(item.column, item.row, Board.WIDTH);
            item.SetIsAtBottomMostCell(m_bottomMostGrids.Contains(key));
            item.MarkIsStolen();
        }
    }

    /// <summary>
    /// Plans the descent for each remaining jar in list order and skips jars that an earlier
    /// recursion already handled.
    /// </summary>
    void MoveRemainingJars()
    {
        m_cacheHandledJars.Clear();

        for (int index = 0; index < m_cacheRemainingJars.Count; index++)
        {
            Item currItem = m_cacheRemainingJars[index];
            if (currItem == null)
                continue;
            if (m_cacheHandledJars.Contains(currItem))      // may handled in recursive function
                continue;
            RecursiveMoveJar(currItem);
        }
    }

    /// <summary>
    /// Plans moving one jar down a row by swapping entries in m_involvedCells, and returns whether
    /// it moved. The jar stays put when an edge lies below, when the empty cell below is a static
    /// tile, or when the item below is locked. A jar below is moved first; if that succeeds,
    /// whatever it swapped into its old cell rises into this jar's cell. Example: jar A at row 2,
    /// jar B at row 3 and gem G at row 4 give B at row 4 and G at row 3, then A at row 3 and G at
    /// row 2.
    /// </summary>
    bool RecursiveMoveJar(Item currJar)
    {
        m_cacheHandledJars.Add(currJar);

        int encodedCurrCoord = Utils.EncodeCoord(currJar.column, currJar.row, Board.WIDTH);
        int encodedLowerCoord = Utils.EncodeCoord(currJar.column, currJar.row + 1, Board.WIDTH);
        // RefreshInvolvedCells added the lower cell of each remaining jar, so this indexer finds
        // its key for them.
        Item lowerItem = m_involvedCells[encodedLowerCoord];
        bool successfullyMoved = false;

        // Bottom-most jars were split off for removal, so reaching one here is logged as an error
        // and treated as not moved.
        if (m_bottomMostGrids.Contains(encodedCurrCoord))
        {
            Debug.LogError("<color=red>Something is wrong, each jar in recursion should never be at the bottom most grid.</color>");
            return false;
        }

        // An edge between this cell and the one below blocks the descent.
        if (r_board.edgeModel.HasEdge(currJar.column, currJar.row, new IntCoord(0, 1)))
        {
            successfullyMoved = false;
        }
        else if (lowerItem == null)
        {
            if (r_board.isStaticTile(currJar.column, currJar.row + 1))
            {
                successfullyMoved = false;
            }
            else
            {
                // A plain empty cell below: the jar drops into it and leaves its own cell empty.
                m_involvedCells[encodedCurrCoord] = null;
                m_involvedCells[encodedLowerCoord] = currJar;
                successfullyMoved = true;
            }
        }
        else if (ItemType.isJamJar(lowerItem.special))
        {
            bool successfullyMovedChild = RecursiveMoveJar(lowerItem);
            if (successfullyMovedChild)
            {
                Item childHoldedItem = m_involvedCells[encodedLowerCoord];
                m_involvedCells[encodedCurrCoord] = childHoldedItem;
                m_involvedCells[encodedLowerCoord] = currJar;
                successfullyMoved = true;
            }
            else
            {
                successfullyMoved = false;
            }
        }
        else if (lowerItem.hasLock())
        {
            successfullyMoved = false;
        }
        else
        {
            // Any other unlocked item trades places with the jar and moves up.
            m_involvedCells[encodedCurrCoord] = lowerItem;
            m_involvedCells[encodedLowerCoord] = currJar;
            successfullyMoved = true;
        }

        if (successfullyMoved)
        {
            // Only jars that moved play the swap animation here; the positional tween starts later
            // in StartITweenMovement.
            JamJarItemView jamjarView = currJar.view as JamJarItemView;
            if (jamjarView != null)
            {
                jamjarView.triggerSwapAnimation();
            }
        }

        return successfullyMoved;
    }

    /// <summary>
    /// Tweens each planned occupant whose target cell differs from the column and row it still
    /// reports, since the board is updated only later in ApplyMovementResult. Each started tween
    /// adds one to the counter and calls OnJarMoveComplete when it finishes.
    /// </summary>
    void StartITweenMovement()
    {
        m_swapCompleteCounter = 0;

        foreach(var keyValue in m_involvedCells)
        {
            int targetCellX, targetCellY;
            Utils.DecodeCoord(keyValue.Key, out targetCellX, out targetCellY, Board.WIDTH);
            Item item = keyValue.Value;
            if (item != null)
            {
                int origX = item.column;
                int origY = item.row;
                if (targetCellX != origX || targetCellY != origY)
                {
                    m_swapCompleteCounter++;
                    item.beginSwapWithEaseType(
                        targetCellX, targetCellY, TuningMgr.inst.JamJarSwapTuning.m_durationRootMotion, 
                        true, OnJarMoveComplete, iTween.EaseType.easeInQuad);

                    JamJarItemView jamjarView = item.view as JamJarItemView;
                    if (jamjarView != null)
                    {
                        jamjarView.ShakeWater(TuningMgr.inst.JamJarSwapTuning.m_durationRootMotion);
                    }
                }
            }
        }

        // Check if no swapping start
        if (m_swapCompleteCounter <= 0)
        {
            // With nothing to wait for, withdrawal is armed here instead of in OnJarMoveComplete.
            m_swapCompleteCounter = 0;
            m_readyToWithdraw = true;
            // no jar moves: the movement is over as well.
            Logic.inst.jamjarMoving = false;
            Logic.inst.waitForJamjar = false;
        }
    }

    /// <summary>
    /// Writes every planned cell into the board, including null for emptied cells, then refreshes
    /// the bottom-most flag of each non-full jar at its new cell.
    /// </summary>
    void ApplyMovementResult()
    {
        foreach(var keyValue in m_involvedCells)
        {
            int targetCellX, targetCellY;
            Utils.DecodeCoord(keyValue.Key, out targetCellX, out targetCellY, Board.WIDTH);
            Item item = keyValue.Value;
            r_board.setItemAtGridPos(targetCellX, targetCellY, item);
            if (JamJarExtension.IsJamJarAndIsNotFull(item))
            {
                ItemJamJar jam = item as ItemJamJar;
                jam.SetIsAtBottomMostCell(m_bottomMostGrids.Contains(keyValue.Key));
            }
        }
    }

    /// <summary>
    /// Counts down finished tweens; clamping at zero means that extra calls cannot push the counter
    /// negative.
    /// </summary>
    void OnJarMoveComplete()
    {
        m_swapCompleteCounter--;
        if (m_swapCompleteCounter <= 0)
        {
            m_swapCompleteCounter = 0;
            m_readyToWithdraw = true;
            // finish all movement.
            Logic.inst.jamjarMoving = false;
			Logic.inst.waitForJamjar = false;
        }
    }

    /// <summary>
    /// Order matters: the plan is built before the bottom jars are queued for removal, one frame
    /// passes before the descent is planned, and the tuning delay passes before the tweens start.
    /// </summary>
    IEnumerator coJarMovementHandler()
    {
        // Refresh involved cells
        RefreshInvolvedCells();

        // remove the bottom most jars (ignore static tile issue)
        RemoveJars();

        yield return null;

        // move the remaining items
        MoveRemainingJars();

        yield return new WaitForSeconds(TuningMgr.inst.JamJarSwapTuning.m_delayRootMotion);
        
        // Start Tween
        StartITweenMovement();
    }

    #region IBoardUnstabilityClient implementation

    public void chanceToRequestUnstableBoard(IBoardUnstabilityRequester request)
    {
        // The flag is cleared first so one armed swap starts only one descent; the push that stops
        // items falling is matched by the pop in chanceToWithdrawRequestForUnstableBoard.
        if (m_readyToRequest)
        {
            m_readyToRequest = false;
            request.requestUnstableBoard();
            Logic.inst.jamjarMoving = true;
            Board.inst.pushPreventAllItemsFromFalling();
            Logic.inst.StartCoroutine(coJarMovementHandler());
        }
    }

    public void chanceToWithdrawRequestForUnstableBoard (IBoardUnstabilityRequestWithdrawer withdrawReq)
    {
        if (m_readyToWithdraw)
        {
            // The planned layout is written before falling is allowed again and before the request
            // is withdrawn.
            ApplyMovementResult();
            Board.inst.popPreventAllItemsFromFalling();
            m_readyToWithdraw = false;
            withdrawReq.withdrawRequestForUnstableBoard();
        }
    }

    #endregion
}
