/*
 * Declares a Unity component whose Start and Update hooks do nothing, and a listener base that
 * gives each IBoardListener callback it declares an empty virtual body, so a subclass overrides
 * only the board events it needs.
 */
using System.Collections.Generic;
using UnityEngine;

public class EngineFactory : MonoBehaviour
{	
	void	Start(){}
	void	Update(){}

}

/// <summary>
/// Each method ignores its arguments and returns at once, so an override needs no base call.
/// </summary>
public class BoardListenerAdapter : IBoardListener
{
	public virtual void	switchMade(SwapInfo swap, SwitchState switchState){}
	public virtual void	addItem(Item item, int column, int row){}
	public virtual void	removeItem(Item item, int column, int row){}
	public virtual void	removeBlocker(IBlocker blocker, int column, int row){}
	public virtual void	removeLock(IntCoord coord){}
	public virtual void	removeEdge(int key){}
	public virtual void	damageBlocker(IBlocker blocker, int damage){}
	public virtual void	damageLock(Item lockedItem, int damage){}
	public virtual void	damageEdge(int key, int damage){}
	public virtual void	addBlocker(IBlocker blocker, int column, int row){}
	public virtual void	replaceItem(Item oldItem,Item newItem, int column, int row){}
	public virtual void	destroyItem(Item item){}
	/// <summary>
	/// items and coord default to null, so overrides must handle calls that omit them.
	/// </summary>
	public virtual void	specialMixed(int mixType, SwapInfo swap, List<Item> items = null, IntCoord coord = null){}
	public virtual void	boardStabilized(int matchWaves){}
	/// <summary>
	/// item and plan default to null, so score handlers should expect calls without them.
	/// </summary>
	public virtual void	addScore(double x, double y, int color, int score, Item item = null, IDestructionPlan plan = null){}

}
