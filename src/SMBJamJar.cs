using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State machine-ish behavior for JamJar logic.
/// </summary>
public class SMBJamJar : StateMachineBehaviour
{
    #region Tuning data.

    [System.Serializable]
	public class TuningData
	{
		/// <summary>
		/// With the delay matched to HeldUp, the tween starts as the held-up pose ends.
		/// </summary>
		[Tooltip("Delay time before ITween animation is triggered, it ought to roughly equal to the length of \"HeldUp\" state.")]
		public float m_delayRootMotion;

		[Tooltip("Duration of the ITween animation, it ought to roughly equal to the length of the FALLING part of \"ThrownDown\" state.")]
		public float m_durationRootMotion;

		[Tooltip("Duration of the fruits absorbing ITween animation")]
		public float m_durationAbsorb;

		[Tooltip("Curve type of fruits absorbing ITween animation")]
		public iTween.EaseType m_curveTypeAbsorb;
	}

	#endregion

	#region Private serialized fields.

	/// <summary>
	/// Renderers without this tag keep their material and are never clipped.
	/// </summary>
	[Tooltip("Only the part that marked with specific tag should be clipped.")]
	[SerializeField]
	private string m_clipObjectTag;

	[Tooltip("Name of mole's ground game object, the GO's y is used as the clipping height.")]
	[SerializeField]
	private string m_nameGroundGO;

	[Tooltip("Used for resolving depth conflict.")]
	[SerializeField]
	private float m_jamjarZLayerOffset = 0;

	[SerializeField]
	private StateNameGroup m_stateNames = default(StateNameGroup);

	#endregion

	#region Assets and GOs.

	private GameObject m_molePrefab;

	[Tooltip("Make sure the index matchs the corresponding particle if it has color.")]
	private GameObject[] m_particlePrefabs;

	private GameObject m_moleGO;

	#endregion

	#region Caches.

	private Animator m_moleAnimator;
	private Transform m_transMole;
	private Transform m_transGround;
	private Transform m_transParentGO;

	// Record renderer's material in case we need multiple look-up during one frame. 
	private List<Material> m_clipJarMats;
	private List<Material> m_clipMoleMats;

	/// <summary>
	/// Set only when the mole is returned to the pool in Crush; no shown code reads it.
	/// </summary>
	private bool m_canDestroyMats;

	#endregion

	#region Misc vars&refs.

	// Color of the fruit inside JamJar.
	private int m_color;

	private ItemEvents m_boardFreezingHandler;

	#endregion

	#region States.

	// Hash of state names.
	private struct StateHashGroup
	{
		public int hashCreation;
		public int hashIdle;
		public int hashSwap_HeldUp;
		public int hashSwap_TrownDown;
		public int hashHint;
		public int hashAbsorb;
		public int hashStolen;
		public int hashCollected;
		public int hashCrush;
	}

	[System.Serializable]
	public struct StateNameGroup
	{
		public string targetLayer;
		public string stateCreation;
		public string stateIdle;
		public string stateSwap_HeldUp;
		public string stateSwap_TrownDown;
		public string stateHint;
		public string stateAbsorb;
		public string stateStolen;
		public string stateCollected;
		public string stateCrush;
	}

	private StateHashGroup m_stateHashes = default(StateHashGroup);

	#endregion

	#region Anim param hashes.

	private int m_hashForceToIdle;
	private int m_hashIsAtBottomMostCell;
	private int m_hashElapsedTime;
	private int m_hashStartAbsorb;
	private int m_hashIsStolen;

	#endregion

	#region Misc vars.

	// Elapsed time in idle state.
	private float m_elapsedTime;

	#endregion

	#region Ctors and initializations.

	/// <summary>
	/// Mole references are cleared here, so each enable spawns a new mole in Creation instead of
	/// reusing one from before.
	/// </summary>
	void OnEnable()
	{
		// NOTE! The hierarchy of this jamjar prefab has changed (simplifed),
		// so previous spawned moleGO can't be find by Find("JamJar").FindChild("Mole").
		// If we want to prewarm JamJar, it's a little bit difficult.
		m_moleGO = null;
		m_moleAnimator = null;
		m_transMole = null;
		m_transParentGO = null;
		m_clipJarMats = new List<Material>();
		m_clipMoleMats = new List<Material>();
		m_canDestroyMats = false;

		// State hashes.
		m_stateHashes.hashCreation = Animator.StringToHash(m_stateNames.stateCreation);
		m_stateHashes.hashIdle = Animator.StringToHash(m_stateNames.stateIdle);
		m_stateHashes.hashSwap_HeldUp = Animator.StringToHash(m_stateNames.stateSwap_HeldUp);
		m_stateHashes.hashSwap_TrownDown = Animator.StringToHash(m_stateNames.stateSwap_TrownDown);
		m_stateHashes.hashHint = Animator.StringToHash(m_stateNames.stateHint);
		m_stateHashes.hashAbsorb = Animator.StringToHash(m_stateNames.stateAbsorb);
		m_stateHashes.hashStolen = Animator.StringToHash(m_stateNames.stateStolen);
		m_stateHashes.hashCollected = Animator.StringToHash(m_stateNames.stateCollected);
		m_stateHashes.hashCrush = Animator.StringToHash(m_stateNames.stateCrush);

		// Anim param hashes.
		m_hashForceToIdle = Animator.StringToHash("ForceToIdle");
		m_hashIsAtBottomMostCell = Animator.StringToHash("IsAtBottomMostCell");
		m_hashElapsedTime = Animator.StringToHash("ElapsedTime");
		m_hashStartAbsorb = Animator.StringToHash("StartAbsorb");
		m_hashIsStolen = Animator.StringToHash("IsStolen");

		m_elapsedTime = 0.0f;
	}

	#endregion

	#region Smb events.

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		HandleOnEnterCreation(animator, stateInfo);
		HandleOnEnterHint(animator, stateInfo);
		HandleOnEnterSwapSM(stateInfo);
		HandleOnEnterAbsorb(stateInfo);
		HandleOnEnterStolen(animator, stateInfo);
		HandleOnEnterCollected(stateInfo);
		HandleOnEnterCrush(stateInfo);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		HandleOnExitHint(animator, stateInfo);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		HandleOnUpdateIdle(animator, stateInfo);
	}

	#endregion

	#region Impl.

	private void HandleOnEnterCreation(Animator animator, AnimatorStateInfo stateInfo)
	{
		if (stateInfo.shortNameHash != m_stateHashes.hashCreation) { return; }

		// Cache necessary assets.
		GameObjAdapterJamJar adapter = animator.gameObject.GetComponent<GameObjAdapterJamJar>();
		// The mole prefab and particle prefabs come from the adapter, so that component must be on
		// the Animator's object.
		m_molePrefab = adapter.m_prefPack.molePrefab;
		m_particlePrefabs = adapter.m_prefPack.particlePrefabs;
		// With no mole prefab, the mole, its transform and ground stay null, and the later Hint,
		// Swap and Stolen handlers would dereference them.
		if (m_molePrefab == null) { return; }

		// Replace temporarily with the mole prefab.
        m_transParentGO = animator.transform;
        // Spawned under the jar's parent rather than the jar itself, so the jar's own animation
        // does not move the mole.
        m_moleGO = PoolsManager.inst.Spawn(m_molePrefab, m_transParentGO.parent, null);
		m_moleAnimator = m_moleGO.GetComponent<Animator>();
		m_transMole = m_moleGO.transform;

		// Set this detached mole to the fixed pos.
		m_transMole.localPosition = s_initPos;
		m_transMole.localScale = Vector3.one;

		// Cache transform reference for JamJar's clipping height.
		m_transGround = m_transMole.FindChild(m_nameGroundGO);

		// Find all objects that should be clipped, and buffer the materials referece.
		FindPartsToClip(m_transParentGO, m_clipJarMats);
		// Materials are appended, so another Creation entry without a Crush in between adds
		// duplicates to the lists.
		FindPartsToClip(m_transMole, m_clipMoleMats);
	}

	private void HandleOnEnterHint(Animator animator, AnimatorStateInfo stateInfo)
	{
		if (stateInfo.shortNameHash != m_stateHashes.hashHint) { return; }

		// Set elapsed time to zero.
		m_elapsedTime = 0.0f;
		animator.SetFloat(m_hashElapsedTime, m_elapsedTime);

		// Shows the mole and hides JamJar.
		SnapMoleToJamJar();
		// Jar and mole share one clip plane at ground height, so the mole seems to rise out of the
		// jar.
		SetClipHeight(m_clipJarMats, m_transGround.position.y);
		SetClipHeight(m_clipMoleMats, m_transGround.position.y);

		// Trigger the mole's animation.
		m_moleAnimator.SetTrigger("hint");
	}

	private void HandleOnEnterSwapSM(AnimatorStateInfo stateInfo)
	{
		if (stateInfo.shortNameHash != m_stateHashes.hashSwap_HeldUp) { return; }

		// Shows the mole and hides JamJar.
		SnapMoleToJamJar();
		// A plane at -1000 leaves the jar fully visible while only the mole is clipped.
		SetClipHeight(m_clipJarMats, -1000.0f);
		SetClipHeight(m_clipMoleMats, m_transGround.position.y);

		// Trigger the mole's animation.
		m_moleAnimator.SetTrigger("swap");
	}

	private void HandleOnEnterAbsorb(AnimatorStateInfo stateInfo)
	{
		if (stateInfo.shortNameHash != m_stateHashes.hashAbsorb) { return; }

		// NOTE!
		// It just spawns the particle node and the node wlll auto-destroy after the duration(curr 2s).
		// It's tide to particle's setting, currently.
		// If we need finer control to the destroying and destoryer, an extra behaviour will be neccessary.
		if (m_particlePrefabs == null || m_particlePrefabs.Length == 0) { return; }
		// The color doubles as the index into the particle prefabs, so the array order must follow
		// the color values.
		PlayParticle(m_color);
	}

	private void HandleOnEnterStolen(Animator animator, AnimatorStateInfo stateInfo)
	{
		if (stateInfo.shortNameHash != m_stateHashes.hashStolen) { return; }

		// Cleared as soon as the state is entered so the stolen bool does not fire this transition
		// again.
		animator.SetBool(m_hashIsStolen, false);

		// Shows the mole and hides JamJar.
		SnapMoleToJamJar();
		SetClipHeight(m_clipJarMats, m_transGround.position.y);
		SetClipHeight(m_clipMoleMats, m_transGround.position.y);

		// Trigger the mole's animation.
		m_moleAnimator.SetTrigger("steal");
	}

	private void HandleOnEnterCollected(AnimatorStateInfo stateInfo)
	{
		if (stateInfo.shortNameHash != m_stateHashes.hashCollected) { return; }

		// Without a freezing handler, the particles are skipped as well as the freeze.
		if (m_boardFreezingHandler == null) { return; }

		// Cache the length of the Collected transition.
		float theDuration = stateInfo.length;

		// Prevent the board from filling new items to avoid unnecessary
		// complexity and blocking.
		m_boardFreezingHandler.preventItemFallWithDuration(
			ItemEvents.PreventFallingType.Above, theDuration);

		if (m_particlePrefabs == null || m_particlePrefabs.Length == 0) { return; }
		// Play particle for the first time.
		PlayParticle(m_color);
		// Play another layer of rotating glow with no color.
		PlayParticle(0);
	}

	private void HandleOnEnterCrush(AnimatorStateInfo stateInfo)
	{
		if (stateInfo.shortNameHash != m_stateHashes.hashCrush) { return; }

		// The mole goes back to the pool here; the cached materials are kept and are not cleared.
		PoolsManager.inst.Unspawn(m_moleGO, 0, 0.0f);
		m_moleGO = null;
		m_moleAnimator = null;
		m_transMole = null;
		m_transParentGO = null;
		m_canDestroyMats = true;
	}

	private void HandleOnExitHint(Animator animator, AnimatorStateInfo stateInfo)
	{
		if (stateInfo.shortNameHash != m_stateHashes.hashHint) { return; }

		// Only the jar's clip is lifted on exit; the mole keeps the clip of the last state.
		SetClipHeight(m_clipJarMats, -1000.0f);
	}

	private void HandleOnUpdateIdle(Animator animator, AnimatorStateInfo stateInfo)
	{
		if (stateInfo.shortNameHash != m_stateHashes.hashIdle) { return; }

		// Return if isn't at bottom-most cell.
		if (!animator.GetBool(m_hashIsAtBottomMostCell)) { return; }

		// Start looping particle counter.
		m_elapsedTime += Time.deltaTime;
		// The animator reads this value, likely in transition conditions, so it must be written
		// every frame.
		animator.SetFloat(m_hashElapsedTime, m_elapsedTime);
	}

	#endregion

	#region API.

	/// <summary>
	/// Sets the color of inside fruit.
	/// </summary>
	/// <param name="color">Color.</param>
	public void SetColor(int color)
	{
		m_color = color;
	}

	/// <summary>
	/// Sets the board freezing handler.
	/// </summary>
	/// <param name="handler">Handler of freezing board.</param>
	public void SetBoardFreezingHandler(ItemEvents handler)
	{
		m_boardFreezingHandler = handler;
	}

	/// <summary>
	/// Tell the smb whether the at bottom-most cell of its parent
	/// or not.
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="isAt">Is or is not at buttom-most cell.</param>
	public void SetIsAtBottomMostCell(Animator animator, bool isAt)
	{
		animator.SetBool(m_hashIsAtBottomMostCell, isAt);
	}

	/// <summary>
	/// Invoke it to instruct the behaviour to start the absorb state.
	/// </summary>
	/// <param name="animator">Animator.</param>
	public void SetStartAbsorb(Animator animator)
	{
		animator.SetTrigger(m_hashStartAbsorb);
	}

	/// <summary>
	/// Invoke it to mark this JamJar is stolen.
	/// </summary>
	/// <param name="animator">Animator.</param>
	public void MarkIsStolen(Animator animator)
	{
		animator.SetBool(m_hashIsStolen, true);
	}

	/// <summary>
	/// Invoke to stop hint state.
	/// </summary>
	/// <param name="animator">Animator.</param>
	public void TrySetForceToIdle(Animator animator)
	{
		// Reads layer 0 only; the force trigger is sent only while the jar is in Hint, but the
		// timer resets in every case.
		if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash == m_stateHashes.hashHint)
		{
			animator.SetTrigger(m_hashForceToIdle);

            // The mole may be unspawned by now, so its trigger is optional.
            if (m_moleAnimator != null)
            {
                // The jar's parameter hash is reused, so the mole controller needs a trigger named
                // ForceToIdle.
                m_moleAnimator.SetTrigger(m_hashForceToIdle);
            }
		}

		m_elapsedTime = 0.0f;
		animator.SetFloat(m_hashElapsedTime, m_elapsedTime);
	}

    #endregion

    #region Misc.

    // Makes the mole begin at very deep part and gets it out, so whether the basic pre-settings are suitable or not
    // can be easier spot.
    private static Vector3 s_initPos = new Vector3(0.0f, -1000.0f, 0.0f);

	private void FindPartsToClip(Transform trans, List<Material> listMatsToAdd)
	{
		if (trans == null || listMatsToAdd == null) { return; }

		Renderer[] renderers = trans.GetComponentsInChildren<Renderer>(true);
		Renderer curr = null;
		for (int i = 0, count = renderers.Length; i < count; ++i)
		{
			curr = renderers[i];
			if (curr.CompareTag(m_clipObjectTag))
			{
				// Renderer.material makes an instance for each renderer, so a clip height set here
				// affects only that object.
				listMatsToAdd.Add(curr.material);
			}
		}
	}

	private void SetClipHeight(List<Material> listMatsToSet, float clipHeightInWorld)
	{
		for (int i = 0, count = listMatsToSet.Count; i < count; ++i)
		{
			listMatsToSet[i].SetFloat("_ClipHeight", clipHeightInWorld);
		}
	}

	private void SnapMoleToJamJar()
	{
		Vector3 localPos = m_transParentGO.localPosition;
		// Forces the jar's depth to a fixed offset before the mole copies its position, so both
		// end up at the same layered z.
		localPos.z = m_jamjarZLayerOffset;
		m_transParentGO.localPosition = localPos;
		m_transMole.localPosition = m_transParentGO.localPosition;
	}

	/// <summary>
	/// Plays the particle.
	/// </summary>
	/// <param name="index">Index.</param>
	private void PlayParticle(int index)
	{
		// Negative colors play nothing; an index past the array end is not checked.
		if (index < 0) { return; }

		// Spawn an effect particle.
		GameObject go = Instantiate(m_particlePrefabs[index]);
		Transform trans = go.transform;
		trans.parent = m_transParentGO.parent;
		trans.localPosition = m_transParentGO.localPosition;
		trans.localScale = Vector3.one;
	}
    #endregion
}
