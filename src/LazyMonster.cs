/*
 * A board item with removeBlockersOnDestroy turned off; it returns false from prepareToBeHammered
 * and has the fixed name lazyMonster.
 */
using UnityEngine;

public class LazyMonster : Item, IMonster
{
    
    public LazyMonster(float x, float y)
        : base(x, y,0)
    {
        removeBlockersOnDestroy = false;
    }
    public string name
    {
        get
        {
            return "lazyMonster";
        }
    }

    public override bool prepareToBeHammered()
    {
        return false;
    }
}
