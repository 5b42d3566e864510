/*
 * Licorice item built at a float position with color 0, whose destruction leaves blockers.
 */
using UnityEngine;

public class ItemLicoriceSquare : Item
{
    public ItemLicoriceSquare(float x, float y)
        : base(x, y, 0)
	{
        removeBlockersOnDestroy = false;
	}
}
