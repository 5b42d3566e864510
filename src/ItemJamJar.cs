/*
 * Jam jar item that counts absorbed fruit up to three and keeps its JamJarItemView in step with
 * that count. AbsorbFruits sends fruits moving onto the jar cell, Fill raises the count and
 * updates the view, and IsFull and the extension methods let other code test the jar. After each
 * swap the jar re-checks whether it sits in a bottom-most cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ---------------------------------------------
// jelly jar - has a counter, and is edible only when is full.
// ---------------------------------------------
public class ItemJamJar : Item
{
    /// <summary>
    /// Fill clamps to this value and IsFull compares against it, so both treat three as full.
    /// </summary>
    public const int c_Capacity = 3;

    private int m_currFullness;
    private JamJarItemView r_jarView;

    /// <summary>
    /// Static, so every new jar overwrites these values for all jars; the constructor reloads them
    /// from TuningMgr each time.
    /// </summary>
    private static float absorbDuration;
    private static iTween.EaseType absorbCurveType;

    // ------------------------------------
    // Properties

    public float currPercent { get { return m_currFullness / (float)c_Capacity; } }
    public int currFullness { get { return m_currFullness; } }
    public int currSurplus { get { return c_Capacity - m_currFullness; } }
    /// <summary>
    /// Casts _view once and caches it; if the cast yields null, the cast is retried on every
    /// access.
    /// </summary>
    JamJarItemView jarView { get { return r_jarView == null ? (r_jarView = _view as JamJarItemView) : r_jarView; } }
    // ------------------------------------

    public ItemJamJar(int col, int row, int color)
        : base(col, row, color)
    {
        m_currFullness = 0;
        r_jarView = null;

        absorbDuration = TuningMgr.inst.JamJarSwapTuning.m_durationAbsorb;
        absorbCurveType = TuningMgr.inst.JamJarSwapTuning.m_curveTypeAbsorb;
    }

    /// <summary>
    /// Remembers the previous _busy so tick reacts only to the change from not busy to busy.
    /// </summary>
    bool isBusyLastFrame;
    public override void tick(float deltaTime)
    {
        base.tick(deltaTime);
        
        // Fires once per transition into busy, not on every busy frame.
        if(!isBusyLastFrame && _busy)
        {
            jarView.TrySetForceToIdle();
        }
        isBusyLastFrame = _busy;
    }

    public override void swapComplete()
    {
        base.swapComplete();
        // Encodes with the same width, Board.WIDTH, used to build the board's bottom-most grid set; both
        // must agree for Contains to match.
        int jarCoord = Utils.EncodeCoord(column, row, Board.WIDTH);

        SetIsAtBottomMostCell(Board.inst.getBottomMostGrids().Contains(jarCoord));
    }

    // fruits: must have passed the capacity check.
    public void AbsorbFruits(List<Item> fruits)
    {
        GameObject particle = view.particlePlayer.playParticleWithoutLink(ParticleMG.Creator.Type.JamJarAbsorb);
        if(particle != null)
        {
            Transform pt = particle.transform;
            pt.localPosition = LayoutHelper.GetItemLocalPositionFromGrid(new IntCoord(column, row));
        }

        for(int i = 0; i < fruits.Count; i++)
        {
            Item fruit = fruits[i];
            // Every fruit in the list gets the jar as its target, even locked or special ones that
            // do not move.
            fruit.targetJamJar = this;

            if (ItemType.isNormalFruit(fruit.special) && !fruit.hasLock()) {
                GameObject effect = fruit.view.particlePlayer.playParticleWithoutLink(ParticleMG.Creator.Type.FruitMovesToJamJar);
                if (effect != null) {
                    Transform et = effect.transform;
                    et.localPosition = LayoutHelper.GetItemLocalPositionFromGrid(new IntCoord(fruit.column, fruit.row));
                }

                fruit.setCanShowParticle(false, 100);
                // Moves the fruit onto the jar cell with the shared tuning duration and curve.
                fruit.beginMove(column, row, absorbDuration, absorbCurveType);
            }
        }
    }

    public void Fill(int amount = 1)
    {
        // A full jar ignores further fills, so the view is not updated again.
        if (m_currFullness >= c_Capacity)
            return;

        m_currFullness += amount;
        // Example: fullness 2 plus amount 2 gives 4, clamped to 3; a negative amount cannot drop
        // below 0.
        m_currFullness = Mathf.Clamp(m_currFullness, 0, c_Capacity);

        jarView.UpdateCapacityView(m_currFullness);
        // The absorb animation starts only while the jar still has room after this fill.
        if (m_currFullness < c_Capacity)
            jarView.SetStartAbsorb();
    }

    public void SetIsAtBottomMostCell(bool isAt)
    {
        jarView.SetIsAtBottomMostCell(isAt);
    }

    public void MarkIsStolen()
    {
        jarView.MarkIsStolen();
    }

    public bool IsFull()
    {
        return m_currFullness >= c_Capacity;
    }
}

public static class JamJarExtension
{
    /// <summary>
    /// Null, a non-jar special, or a jar special on an object that is not an ItemJamJar all return
    /// false.
    /// </summary>
    public static bool IsJamJarAndIsFull(this Item itemToCheck)
    {
        if (itemToCheck == null)
            return false;

        if (!ItemType.isJamJar(itemToCheck.special))
            return false;

        ItemJamJar jarItem = itemToCheck as ItemJamJar;
        if (jarItem == null)
            return false;

        if (!jarItem.IsFull())
            return false;

        return true;
    }

    /// <summary>
    /// Not the negation of IsJamJarAndIsFull: the same non-jar cases return false here too.
    /// </summary>
    public static bool IsJamJarAndIsNotFull(this Item itemToCheck)
    {
        if (itemToCheck == null)
            return false;

        if (!ItemType.isJamJar(itemToCheck.special))
            return false;

        ItemJamJar jarItem = itemToCheck as ItemJamJar;
        if (jarItem == null)
            return false;

        if (jarItem.IsFull())
            return false;

        return true;
    }
}
