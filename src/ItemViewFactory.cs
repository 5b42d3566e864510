/*
 * Builds or reuses the view for a board item. It spawns a pooled GameObject under the shared item
 * parent, then looks for a view already stored on that object's GameObjAdapter. A stored view is
 * rebound to the new item and told it was spawned. Otherwise a view class is chosen from the
 * item's special, initialised with the item and object, and the object's rotation and clip rect
 * are reset. Returns null when spawning fails.
 */
using UnityEngine;

public static class ItemViewFactory
{
    public static ItemView createView(Item item)
    {
		GameObject go;
		// Jam-jar items use their own prefab and pass null as the third Spawn argument; every
		// other item uses the cell prefab and passes the special's name there.
		if (ItemType.isJamJar(item.special))
		{
			go = PoolsManager.inst.Spawn(PrefabMgr.inst.JamJar, PrefabMgr.inst.itemParent, null);
		}
		else
		{
			go = PoolsManager.inst.Spawn(PrefabMgr.inst.Cell, PrefabMgr.inst.itemParent, item.special.ToString());
		}

        // Callers must handle a null result, since no view exists without a spawned object.
        if (go == null)
        {
            Debuger.LogWarning("ItemViewFactory.createView failed");
            return null;
        }

        GameObjAdapter adapter = go.GetComponent<GameObjAdapter>();
        ItemView itemView = null;
        if (adapter != null)
        {
            itemView = adapter.itemView;
        }
        
        // A null view means this object has never held a view, or it has no adapter to store one
        // on.
        if (itemView == null)
        {
			switch (item.special)
			{
                case ItemSpecial.NONE:
                    itemView = new BasicItemView();
                    break;
                case ItemSpecial.STRIPED_HORISONTAL:
                    itemView = new StripedItemView();
                    break;
                // Both striped directions share one view class.
                case ItemSpecial.STRIPED_VERTICAL:
                    itemView = new StripedItemView();
                    break;
                case ItemSpecial.BUBBLE:
                    itemView = new BubbleItemView();
                    break;
                case ItemSpecial.SCRAMBLER:
                    itemView = new SwirlItemView();
                    break;
                case ItemSpecial.LIQ_FRUIT:
                    itemView = new LiquoriceSquareItemView();
                    break;
                case ItemSpecial.MYSTERY_ITEM:
                    itemView = new MysteryFruitItemView();
                    break;
                case ItemSpecial.LAZY_MONSTER:
                    itemView = new LazyMonsterView();
                    break;
                case ItemSpecial.MUD_MONSTER:
                    itemView = new MudMonsterView();
                    break;
                case ItemSpecial.DROP_DOWN_MONSTER:
                    itemView = new DropDownMonsterItemView();
                    break;
                case ItemSpecial.RANDOM_MOVE_MONSTER:
                    itemView = new MonsterRandomMoveView();
                    break;
                case ItemSpecial.TIME_BOMB:
                    itemView = new TimeBombFruitItemView();
                    break;
                case ItemSpecial.FIRE_MONSTER:
                    itemView = new FireMonsterView();
                    break;
                case ItemSpecial.SHOT_GLASSE:
                    itemView = new ShotGlasseView();
                    break;
                case ItemSpecial.BUTTERFLY:
                    itemView = new ButterflyView();
                    break;
                case ItemSpecial.POPSICLE:
                    itemView = new PopsicleItemView();
                    break;
                case ItemSpecial.BEE:
                    itemView = new BeeItemView();
                    break;
                case ItemSpecial.JAM_JAR:
                    itemView = new JamJarItemView();
                    break;
                case ItemSpecial.DONUT:
                    itemView = new DonutItemView();
                    break;
                default:
                    // Any special not listed throws instead of returning null.
                    throw new System.ArgumentException("Unsupported item special: " + item.special);
                
			}
			
			// Stores the view on the adapter so a later spawn of this object takes the reuse
			// branch; an object without an adapter builds a new view each time.
			if (adapter != null) adapter.itemView = itemView;
            itemView.init(item, go);

            // Rotation and clip rect are reset only on this first-time path; the reuse branch
            // leaves them as they are.
            go.transform.localRotation = Quaternion.identity;

            tk2dClippedSprite clippedSprite = go.GetComponent<tk2dClippedSprite>();
            if (clippedSprite != null)
            {
                // Rect is a struct, so the whole value is read, rebuilt and written back; only y
                // is zeroed, e.g. (0.1, 0.4, 0.8, 0.6) becomes (0.1, 0, 0.8, 0.6).
                var clip = clippedSprite.ClipRect;
                clippedSprite.ClipRect = new Rect(clip.x, 0, clip.width, clip.height);
            }
        }
        else
        {
            // The reused view is not initialised again; it is bound to the new item first, then
            // OnSpawn runs.
            itemView.Bind(item);
            itemView.OnSpawn();
        }

        return itemView;
    }
}
