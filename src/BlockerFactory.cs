/*
 * Builds the blocker subclass that matches a definition's element type at a board cell, then gives
 * it a sequential id from this factory's counter.
 */
using UnityEngine;

public class BlockerFactory
{
	
	private int runningId;
	
	public int getNextBlockerId()
	{
		// Pre-increments, so the first id is 1 and ids don't repeat within one factory.
		return ++this.runningId;
	}
	
	public Blocker CreateBlocker(int col, int row, BoardElementDefinition.BaseElementDef def)
	{
		Blocker blocker = null;
		switch (def.elementType)
		{
			case (int)BoardEnum.BLOCKER:
			{
				blocker = new Snow(col, row, def.elementType, 1);
				break;
			}
			case (int)BoardEnum.BLOCKER_2:
			{
				blocker = new Fudge(col, row, def.elementType, 1);
				break;
			}
			case (int)BoardEnum.MULTICOOKIE:
			{
				// Only the multi-layer cookie takes its count from def.life; snow and fudge are
				// created with 1.
				blocker = new MultiLayerCookie(col, row, def.elementType, def.life);
				break;
			}
			case (int)BoardEnum.ICE_BUCKET:
			{
				blocker = new IceBucket(col, row, def);
				break;
			}
		}
		blocker.id = this.getNextBlockerId();
		return blocker;
	}
}
