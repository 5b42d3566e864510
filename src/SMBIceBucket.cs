using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Worker StateMachineBehaviour for IceBucket.
/// </summary>
public class SMBIceBucket : StateMachineBehaviour
{
	#region Tuning data.

	[System.Serializable]
	public class TuningData
	{
		#region Properties.

		/// <summary>
		/// Returns the total length before the visual replacement.
		/// </summary>
		public float m_durationBeforeReplace
		{
			get
			{
				// With the default tuning of 1.0 s fuse and 0.5 s flight, this gives 1.5 s.
				return m_fuseLength + m_missileFlyTime;
			}
		}

		#endregion

		[Tooltip("Duration of the fuse needed to be burnt out,\n or the seconds before launch.")]
		public float m_fuseLength = 1.0f;

		[Tooltip("fly time of missiles.")]
		public float m_missileFlyTime = 0.5f;
	}

	/// <summary>
	/// Read on every access rather than cached, so edits to the shared tuning take effect on the
	/// next frame.
	/// </summary>
	private TuningData tuningData { get { return TuningMgr.inst.IceBucketTuning; } }

	#endregion

	#region Assets, prefabs and GOs.

	private GameObject m_prefabMissile;

	#endregion

	#region Hashes and caches.

	private int m_stateLaunch;

	// The animator parameter hash of the curr stage.
	private int m_hashCurrStage;

	// The animator parameter hash of the trigger to play the charging part within curr stage.
	private int m_hashDamage;

	// The animator parameter hash of the trigger to ignite the fuse to launch missiles.
	private int m_hashLightFuse;

	// A cached reference of the view logic of the IceBucket.
	private IceBucketView r_bucketView;

	#endregion

	#region Misc vars.

	// Record elapsed time during fuse burning.
	private float m_elapsedTime;

	// A flag indicates whether the missiles have been launched.
	private bool m_isLaunched;

	#endregion

	#region Ctors and initializations.

	/// <summary>
	/// Caches the view.
	/// </summary>
	/// <param name="view"> The IceBucket's derived view. </param>
	public void CacheView(IceBucketView view)
	{
		r_bucketView = view;
	}

	/// <summary>
	/// Hashes are computed here because StateMachineBehaviour instances are created by the
	/// Animator, not through a constructor.
	/// </summary>
	void OnEnable()
	{
		m_stateLaunch = Animator.StringToHash("Launch");
		m_hashCurrStage = Animator.StringToHash("stage");
		m_hashDamage = Animator.StringToHash("damage");
		m_hashLightFuse = Animator.StringToHash("lightFuse");

		m_elapsedTime = 0;
		m_isLaunched = false;
	}

	#endregion

	#region Smb events.

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		HandleOnEnterLaunch(animator, stateInfo);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		HandleOnUpdateLaunch(animator, stateInfo);
	}

	#endregion

	#region Impl.

	private void HandleOnEnterLaunch(Animator animator, AnimatorStateInfo stateInfo)
	{
		// This behaviour may sit on several states, so each handler filters by the short name hash
		// of the state entered.
		if (stateInfo.shortNameHash != m_stateLaunch) { return; }

		// Re-arm on every entry so that a later entry into Launch fires a fresh volley.
		m_isLaunched = false;
		m_elapsedTime = 0.0f;
	}

	private void HandleOnUpdateLaunch(Animator animator, AnimatorStateInfo stateInfo)
	{
		// Only the Launch state counts the fuse; time spent in other states never advances it.
		if (stateInfo.shortNameHash != m_stateLaunch) { return; }

		// Return if missiles had been launched.
		if (m_isLaunched) { return; }

		// Commence the fuse countdown.
		m_elapsedTime += Time.deltaTime;
		// Fires once per entry: the flag stays set until the next OnStateEnter for Launch.
		if (m_elapsedTime >= tuningData.m_fuseLength)
		{
			// Launch missiles.
			m_isLaunched = true;
			// The countdown resets on launch, so it does not carry over to the next entry.
			m_elapsedTime = 0.0f;
			LaunchMissiles(animator);
		}
	}

	#endregion

	#region API.

	/// <summary>
	/// Sets the curr stage.
	/// </summary>
	/// <param name="animator">the Animator reference</param>
	/// <param name="currStage">
	/// The stage index.\n
	/// If it's 0, that means it's in the last, or safe, stage.
	/// </param>
	public void SetStage(Animator animator, int currStage)
	{
		animator.SetInteger(m_hashCurrStage, currStage);
	}

	/// <summary>
	/// A continuous charging from refreshment against the bomb bucket.
	/// </summary>
	/// <param name="animator">the Animator reference</param>
	public void ChargeOnce(Animator animator)
	{
		animator.SetTrigger(m_hashDamage);
	}

	/// <summary>
	/// Ignites the fuse to launch the missiles.
	/// </summary>
	/// <param name="animator">the Animator reference</param>
	public void LightFuse(Animator animator)
	{
		animator.SetTrigger(m_hashLightFuse);
	}

	#endregion

	#region Misc.

	private void LaunchMissiles(Animator animator)
	{
		// Early out.
		if (r_bucketView == null) { return; }

		// Cache necessary assets.
		if (m_prefabMissile == null)
		{
			// Cached after the first lookup, so a later change to the adapter's prefab is not
			// picked up by this behaviour.
			m_prefabMissile = animator.gameObject.GetComponent<GameObjAdapterIceBucket>().missilePrefab;
		}
		// Without a prefab, no missiles spawn, yet the launch flag is already set, so this entry
		// makes no retry.
		if (m_prefabMissile == null) { return; }

		// Cache the tuning data.
		float flyTime = tuningData.m_missileFlyTime;

		// Retrieve targets and launch missiles.
		List<int> listTargets = r_bucketView.GetMissileTargets();
		// An empty target list launches nothing.
		for (int i = 0, count = listTargets.Count; i < count; ++i)
		{
			// Cache the row&col of the target cell.
			int theCol, theRow;
			// Targets are packed ints decoded with a width of 9, so they must be encoded with the
			// same width.
			Utils.DecodeCoord(listTargets[i], out theCol, out theRow, Board.WIDTH);

			// Get the pos of the target.
			Vector3 posTarget = LayoutHelper.GetItemWorldPositionFromGrid(new IntCoord(theCol, theRow));

			// Spawn a Missile prefab.
			GameObject go = Object.Instantiate(m_prefabMissile);
			// Detached from the bucket so the missile keeps flying if the bucket is moved or
			// removed.
			go.transform.parent = null;
			go.transform.position = animator.transform.position;

			// Launch the missile.
			IceBucketMissile script = go.GetComponent<IceBucketMissile>();
			// Every field must be set before Launch, which starts the flight.
			script.targetPos = posTarget;
			script.flyTime = flyTime;
			script.SetMissileColor(r_bucketView.missileColor);
			script.Launch();
		}
	}

	#endregion
}
