/*
 * Runs the arrow booster: the player drags an arrow vertically, and releasing it on a valid row
 * collects that row's targets, which tick then clears left to right as the launched arrow passes
 * them. movedAtRaw keeps the arrow under the pointer, and pressedAt and releasedAt handle the
 * drag. m_isRemoving blocks new presses while clearing runs. The board is locked from construction
 * until the last target is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngameBoosterArrow : IngamePowerUp {

    // r_ means reference, just a naming convention
    private BoosterArrow r_boosterViewScript;
    private bool m_isDraging;
    private bool m_isRemoving;

    /// <summary>
    /// Targets in column order, at most one per cell of the chosen row; tick always works on index
    /// 0.
    /// </summary>
    private List<IImmutableGridItem> m_listToBeRemoved;
    /// <summary>
    /// Seconds that each column stays fall-blocked after launch.
    /// </summary>
    private float m_cleanDuration;

    public IngameBoosterArrow(string id, Logic logic, GameObject boosterGO) : base(id, logic) {
        _readyToExecute = true;
        r_boosterViewScript = boosterGO.GetComponent<BoosterArrow>();
        m_isDraging = false;
        m_isRemoving = false;

        m_listToBeRemoved = new List<IImmutableGridItem>();
        m_cleanDuration = 2.3f;

        _logic.lockBoard(null);
    }

    /// <summary>
    /// Sets the drag flag one frame after the press, so a release in the same frame is treated as a
    /// null drag.
    /// </summary>
    IEnumerator waitButtonPressRespond() {
        yield return null;
        m_isDraging = true;
    }

    protected override void pressedAt(IntCoord coord) {
        Debug.Log("Arrow Drag Start");
        if (m_isRemoving) {
            return;
        }

        Logic.inst.StartCoroutine(waitButtonPressRespond());
    }

    protected override void releasedAt(IntCoord coord) {
        Debug.Log("Arrow Drag Released, coord: " + coord.x + ", " + coord.y);
        // null drag
        if (!m_isDraging) {
            return;
        }
        m_isDraging = false;

        // released outside, bring back the arrow and early return
        if (!_board.inRange(4, coord.y)) {
            r_boosterViewScript.SetToRow(_board.getCenterRowIndex());
            return;
        }
        // A row with no cells is handled like a release outside the board.
        if (_board.isNullRowAt(coord.y)) {
            r_boosterViewScript.SetToRow(_board.getCenterRowIndex());
            return;
        }

        // construct the listToBeRemoved from relased position
        int nReleaseCol = coord.x;
        int nReleaseRow = coord.y;

        Item curItem = null;
        IBlocker curBlocker = null;
        TileLight curTileLight = null;
        // For each column the first match wins: a non-shot-glass item, else a blocker, else nectar
        // under a non-void tile. For example, an item in column 0 and a lone blocker in column 1
        // give the list [item, blocker].
        for (int col = 0; col < Board.WIDTH; col++) {
            var cell = new IntCoord(col, nReleaseRow);

            curItem = _board.getGridItem(cell.x, cell.y);
            if (curItem != null && !ItemType.isShotGlass(curItem.special)) {
                m_listToBeRemoved.Add(curItem);
            } else if ((curBlocker = _board.getBlocker(cell.x, cell.y, true)) != null) {
                m_listToBeRemoved.Add(curBlocker);
            } else if (!_board.getTile(col, nReleaseRow).isVoid()) {
                if ((curTileLight = SafeGetNectarBeneath(cell)) != null) {
                    m_listToBeRemoved.Add(curTileLight);
                }
            }
        }

        if (m_listToBeRemoved.Count == 0) {
            r_boosterViewScript.SetToRow(_board.getCenterRowIndex());
            return;
        }

        // Every column gets a fall blocker of type All that lasts m_cleanDuration.
        for (int col = 0; col < Board.WIDTH; ++col) {
            _board._fallBlocking.PushFallBlocker(FallBlocking.FallBlocker.EType.All, col, 9, m_cleanDuration);
        }

        r_boosterViewScript.LaunchArrow();
        m_isRemoving = true;
        _isPerforming = true;
    }

    protected override void movedAtRaw(Vector3 rawPos) {
        r_boosterViewScript.SetGOPosition(rawPos.y);
    }

    public override void tick() {
        // do nothing when not removing item, including start drag
        if (!m_isRemoving) {
            return;
        }

        var boardItem = m_listToBeRemoved[0];

        // Waits until the arrow animation is past 0.083 of its length and the arrow's grid column
        // has reached the head target's column.
        if (r_boosterViewScript._animation["arrowAnimation"].normalizedTime < 0.083) {
            return;
        }

        if (boardItem.column > r_boosterViewScript.GetArrowGridPos().x) {
            return;
        }

        r_boosterViewScript.moveEffect.SetActive(true);

        if (boardItem is Item) {
            Item curItem = boardItem as Item;
            // Items with a dependent, lock or mine bug have their locks broken, and lock score is
            // added when locked. They stay at the head of the list and are checked again on a
            // later tick.
            if (curItem.hasDependent || curItem.hasLock() || curItem.hasMineBug()) {
                if (curItem.hasLock()) _board.scoreCalculator.calculateBasicScoreForBoosterAffectLock(curItem.column, curItem.row, (int)BoardEnum.LOCK_A);
                _board.breakItemLock(curItem, curItem.numLocks);
            } else {
                damageItem(curItem, 0);
                m_listToBeRemoved.RemoveAt(0);
            }
        } else if (boardItem is IBlocker) {
            IBlocker curBlocker = boardItem as IBlocker;
            // A blocker also damages any nectar beneath it in the same step.
            damageBlocker(curBlocker, -1, true);

            var blockerCoord = new IntCoord(curBlocker.column, curBlocker.row);
            var curNectar = SafeGetNectarBeneath(blockerCoord);
            if (curNectar != null) {
                damagaNectar(curNectar);
            }
            m_listToBeRemoved.RemoveAt(0);
        } else if (boardItem is TileLight) {
            TileLight curTileLight = boardItem as TileLight;
            damagaNectar(curTileLight);
            m_listToBeRemoved.RemoveAt(0);
        }

        // When the list is empty, the board unlocks, tick goes idle and the booster is marked
        // consumed.
        if (m_listToBeRemoved.Count == 0) {
            _logic.unlockBoard();
            m_isRemoving = false;
            MarkSuccessfullyConsumed();
        }
    }

    /// <summary>
    /// Only plays the exit tween; the flags and the board lock are left as they are.
    /// </summary>
    public override void powerUpcancel() {
        r_boosterViewScript.playExitTween();
    }
}
