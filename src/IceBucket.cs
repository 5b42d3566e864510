/*
 * Blocker that hits never wear down: each hit adds the hit amount to its charge stage, capped at
 * three, and updates its bucket view, and Reset empties it again.
 */
using BoardElementDefinition;
using UnityEngine;

public class IceBucket : Blocker {
	public const int c_stageMax = 3;
	int m_popsicleColor;
	int m_currStage;
	IceBucketView r_bucketView = null;

	public IceBucket(int col, int row, BaseElementDef def) : base(col, row, def.elementType) {
		// Maximum strength, together with decreaseStrength returning 0, keeps hits from reducing
		// it.
		_strength = int.MaxValue;
		var iceBucketDef = def as IceBucketElementDef;
		if (iceBucketDef != null) {
			m_popsicleColor = iceBucketDef.subType;
			m_currStage = 0;
			return;
		}
		// Reached when def is not an IceBucketElementDef, so color and stage keep their defaults.
		Debug.LogError("Failed to construct ice bucket, correct element define is not found.");
	}

	public int popsicleColor {
		get {
			return m_popsicleColor;
		}
	}

	public int currStage {
		get {
			return m_currStage;
		}
	}

	public bool isFullCharged {
		get {
			return m_currStage == c_stageMax;
		}
	}


	public IceBucketView bucketView {
		get {
			// Caches the cast view on first use.
			return r_bucketView ?? (r_bucketView = this.view as IceBucketView);
		}
	}

	public override int decreaseStrength(int decreaseAmount) {
		if (!isFullCharged) {
			Charge(decreaseAmount);
			bucketView.Charge();
		}
		return 0;
	}

	public override void markScoreGiven() {
		//ignore
	}

	void Charge(int amount) {
		// Example: stage 2 charged by 3 gives min(3, 5) = 3.
		m_currStage = Mathf.Min(c_stageMax, m_currStage + amount);
	}

	public void Reset() {
		m_currStage = 0;
		bucketView.Reset();
	}
}
