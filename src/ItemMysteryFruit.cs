/*
 * Mystery fruit item; its constructor passes position and color unchanged to Item.
 */
using UnityEngine;

public class ItemMysteryFruit : Item
{
    public ItemMysteryFruit(int x, int y, int color)
        : base(x, y, color)
	{
	}
}
