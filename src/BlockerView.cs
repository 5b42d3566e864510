using UnityEngine;

/// <summary>
/// The look of a blocker: the pooled prefab instance it drives, with that object's adapter and
/// animation controller.
/// </summary>
public class BlockerView
{
	protected IBlocker _blocker;
	public GameObject blockerObj;
	protected GameObjAdapter _adapter;
	protected AnimController _animController;

	public BlockerView(IBlocker blocker, GameObject gObj)
	{
		_blocker = blocker;
		blockerObj = gObj;
		_adapter = gObj.GetComponent<GameObjAdapter>();
		_animController = gObj.GetComponent<AnimController>();
	}

	public virtual void init()
	{
	}

	/// <summary>
	/// The blocker is gone: its object goes back to the pool.
	/// </summary>
	public virtual void remove()
	{
		PoolsManager.inst.Unspawn(blockerObj, 0, 0f);
	}
}
