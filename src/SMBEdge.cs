/*
 * Animator state behaviour that spawns an effect prefab when an edge object's animator enters its
 * damage or crush state. OnEnable hashes the serialized state names and the Damage, Crush and
 * CurrLives parameter names. OnStateEnter runs all three handlers, and each acts only when the
 * entered state's short-name hash matches its own state. Callers drive the animator through
 * SetCurrentLives, SetDamage and SetCrush, while CacheDirection picks which of the two serialized
 * effect groups is used. The lives count stored in the animator chooses the prefab within that
 * group.
 */
using UnityEngine;

public class SMBEdge : StateMachineBehaviour {

	public enum Direction {
		Horizontal, Vertical
	}
	#region EdgeFXGroup
	/// <summary>
	/// One prefab per lives transition, chosen by the count left after the hit, so a count of 4
	/// picks layer5To4.
	/// </summary>
	[System.Serializable]
	private struct EdgeFXGroup {
		public GameObject layer5To4;
		public GameObject layer4To3;
		public GameObject layer3To2;
		public GameObject layer2To1;
		public GameObject layer1To0;
	}
	#endregion // EdgeFXGroup

	#region StateNameGroup
	[System.Serializable]
	private struct StateNameGroup {
		public string stateCreation;
		public string stateIdle;
		public string stateDamage;
		public string stateCrush;
	}
	#endregion // StateNameGroup

	#region StateHashGroup
	// hashed state names for state comparisons
	private struct StateHashGroup {
		public int hashCreation;
		public int hashIdle;
		public int hashDamage;
		public int hashCrush;
	}
	#endregion // StateHashGroup

	// state names as strings
	[SerializeField]
	private StateNameGroup m_stateNames;
	private StateHashGroup m_stateHashes = default(StateHashGroup);

	// parameter hashes for performance
	private int m_hashDamage;
	private int m_hashCrush;
	private int m_hashCurrLives;

	// FX
	[SerializeField]
	private EdgeFXGroup m_FXGroupHor = default(EdgeFXGroup);
	[SerializeField]
	private EdgeFXGroup m_FXGroupVer = default(EdgeFXGroup);
	private GameObject m_edgeGO = null;
	private ParticlePlayer m_particlePlayer = null;
	/// <summary>
	/// Holds Horizontal, the enum's first member, until CacheDirection is called.
	/// </summary>
	private Direction m_direction;

	void OnEnable() {
		m_stateHashes.hashCreation = Animator.StringToHash(m_stateNames.stateCreation);
		m_stateHashes.hashIdle = Animator.StringToHash(m_stateNames.stateIdle);
		m_stateHashes.hashDamage = Animator.StringToHash(m_stateNames.stateDamage);
		m_stateHashes.hashCrush = Animator.StringToHash(m_stateNames.stateCrush);

		m_hashDamage = Animator.StringToHash("Damage");
		m_hashCrush = Animator.StringToHash("Crush");
		m_hashCurrLives = Animator.StringToHash("CurrLives");
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		HandleOnEnterCreation(animator, stateInfo);
		HandleOnEnterDamage(animator, stateInfo);
		HandleOnEnterCrush(animator, stateInfo);
	}

	private void HandleOnEnterCreation(Animator animator, AnimatorStateInfo stateInfo) {
		if (stateInfo.shortNameHash != m_stateHashes.hashCreation) {
			return;
		}

		m_edgeGO = animator.gameObject;
		m_particlePlayer = m_edgeGO.GetComponent<ParticlePlayer>();
	}

	private void HandleOnEnterDamage(Animator animator, AnimatorStateInfo stateInfo) {
		if (stateInfo.shortNameHash != m_stateHashes.hashDamage) {
			return;
		}

		// A hit that leaves no lives is left to the crush state, so the two handlers never both
		// spawn effects for the same count.
		if (animator.GetInteger(m_hashCurrLives) <= 0) {
			return;
		}

		PlayFX(animator);
	}

	private void HandleOnEnterCrush(Animator animator, AnimatorStateInfo stateInfo) {
		if (stateInfo.shortNameHash != m_stateHashes.hashCrush) {
			return;
		}

		// A negative count passes this check, but only a count of exactly zero reaches layer1To0
		// in PlayFX.
		if (animator.GetInteger(m_hashCurrLives) > 0) {
			return;
		}

		PlayFX(animator);
	}

	/// <summary>
	/// CurrLives must already hold the post-hit count when the damage or crush state is entered,
	/// because both entry checks and PlayFX read it.
	/// </summary>
	public void SetCurrentLives(Animator animator, int CurrLives) {
		animator.SetInteger(m_hashCurrLives, CurrLives);
	}

	public void SetDamage(Animator animator) {
		animator.SetTrigger(m_hashDamage);
	}

	public void SetCrush(Animator animator) {
		animator.SetTrigger(m_hashCrush);
	}

	public void CacheDirection(Direction direction) {
		m_direction = direction;
	}

	void PlayFX(Animator animator) {
		EdgeFXGroup fxGroup = new EdgeFXGroup();
		switch (m_direction) {
		case Direction.Horizontal:
			fxGroup = m_FXGroupHor;
			break;
		case Direction.Vertical:
			fxGroup = m_FXGroupVer;
			break;
		}

		GameObject toInstantiate = null;

		// For example, CurrLives 2 picks layer3To2, while values outside 0 to 4 leave
		// toInstantiate null and nothing is spawned.
		switch (animator.GetInteger(m_hashCurrLives)) {
		case 4:
			toInstantiate = fxGroup.layer5To4;
			break;
		case 3:
			toInstantiate = fxGroup.layer4To3;
			break;
		case 2:
			toInstantiate = fxGroup.layer3To2;
			break;
		case 1:
			toInstantiate = fxGroup.layer2To1;
			break;
		case 0:
			toInstantiate = fxGroup.layer1To0;
			break;
		}

		if(toInstantiate != null) {
			GameObject go = Instantiate(toInstantiate);
			// Sharing the edge's parent and copying its localPosition places the effect on the
			// edge in the same local space.
			go.transform.parent = animator.gameObject.transform.parent;
			go.transform.localPosition = animator.gameObject.transform.localPosition;
		}
	}
}
