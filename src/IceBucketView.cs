/*
 * Links an IceBucket blocker to its adapter and the SMBIceBucket behaviour on its animator. It
 * copies the popsicle color so that missileColor can read it from the adapter. init caches these
 * references, so it must run before Charge, Reset or LightFuse. Charge shows the ice for the
 * bucket's current stage and plays one charge step. Missile targets pile up in a list until
 * ClearAllTargets empties it.
 */
using System.Collections.Generic;
using UnityEngine;

public class IceBucketView : BlockerView
{
	private IceBucket r_bucket;

	private GameObjAdapterIceBucket r_bucketAdapter;

	private Animator r_animator;

	private SMBIceBucket r_smbBucket;

	private List<int> m_listMissileTarget;

	public int missileColor
	{
		get
		{
			return this.r_bucketAdapter.popsicleColor;
		}
	}

	public IceBucketView(IBlocker blocker, GameObject blockerGO) : base(blocker, blockerGO)
	{
		this.m_listMissileTarget = new List<int>();
	}

	public override void init()
	{
		this.r_bucket = (this._blocker as IceBucket);
		this.r_bucketAdapter = this.blockerObj.GetComponent<GameObjAdapterIceBucket>();
		this.r_bucketAdapter.popsicleColor = this.r_bucket.popsicleColor;
		AdapterMessage adapterMessage = new AdapterMessage();
		adapterMessage.messageType = (int)AdapterMessage.MESSAGE_TYPES.INIT;
		adapterMessage.objType = "0";
		adapterMessage.objColor = string.Empty;
		this.blockerObj.SendMessage("MessageHandler", adapterMessage, SendMessageOptions.DontRequireReceiver);
		this.r_animator = this._animController.animator;
		this.r_smbBucket = this.r_animator.GetBehaviour<SMBIceBucket>();
		// Hands this view to the state machine behaviour so animation states can call back into
		// it.
		this.r_smbBucket.CacheView(this);
	}

	public void Charge()
	{
		// Stages map to content indices 0 to 2: stage 0 gives -1, clamped to 0; stage 2 gives 1;
		// stage 5 gives 4, clamped to 2.
		int contentIndex = this.r_bucket.currStage - 1;
		if (contentIndex < 0)
		{
			contentIndex = 0;
		}
		else if (contentIndex > 2)
		{
			contentIndex = 2;
		}
		this.r_bucketAdapter.SwitchIceContent(contentIndex);
		this.r_smbBucket.SetStage(this.r_animator, this.r_bucket.currStage);
		this.r_smbBucket.ChargeOnce(this.r_animator);
	}

	public void Reset()
	{
		// Puts the animator back to stage 0 without changing the ice content shown.
		this.r_smbBucket.SetStage(this.r_animator, 0);
	}

	public void LightFuse()
	{
		this.r_smbBucket.LightFuse(this.r_animator);
	}

	public void AddMissileTarget(int col, int row)
	{
		// Targets are stored as encoded ints with Board.WIDTH as the width argument, so col and row are
		// expected to fit that encoding.
		this.m_listMissileTarget.Add(Utils.EncodeCoord(col, row, Board.WIDTH));
	}

	public List<int> GetMissileTargets()
	{
		// Returns the list itself, not a copy, so ClearAllTargets also empties what callers hold.
		return this.m_listMissileTarget;
	}

	public void ClearAllTargets()
	{
		this.m_listMissileTarget.Clear();
	}
}
