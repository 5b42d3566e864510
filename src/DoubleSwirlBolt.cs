/*
 * Draws a line-renderer bolt from its own position toward a list of grid targets. After flyTime it
 * hits the first target, then one more each hitInterval, and calls a callback for each hit. Once
 * every target is hit, it calls the done callback, spawns an optional final boom and unspawns
 * itself. Play starts the coroutine, and the coroutine and Update share the target index and the
 * timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoubleSwirlBolt : MonoBehaviour
{
	[System.Serializable]
	public class TuningData
	{
		[TooltipAttribute("Seconds before the bolt hit the first target (per)")]
		public float flyTime = 0.5f;
		[TooltipAttribute("Seconds before the bolt moves to the next target")]
		public float hitInterval = 0.1f;
		[TooltipAttribute("Z vaule for bolt in world space")]
		public float trailLayer = -5f;
	}

	public DoubleSwirlBolt.TuningData tuning
	{
		get
		{
			// Timing values come from the shared TuningMgr, not from fields on this component.
			return TuningMgr.inst.DoubleSwirlTuning;
		}
	}

	public LineRenderer lineRenderer;
	public Transform transTrailStart;
	public Transform transTrailEnd;
	public GameObject finalBoomPrefab;

	/// <summary>
	/// This is the same list instance passed to Play, so clearing it at the end also empties the
	/// caller's list.
	/// </summary>
	private List< IntCoord > r_listTargetCoords;
	private IntCoord r_targetCoord;
	private System.Action<IntCoord> m_hitTargetCallback;
	private System.Action m_DoneCallback;

	private int m_targetIndex;

	private bool m_startUpdate;

	private float m_elapsedTime;

	private float m_elapesdHitInterval; // it will add faster to trigger the hit action
	private float m_elapesdHitFactor;

	void Awake()
	{
		r_listTargetCoords = null;
		r_targetCoord = null;

		m_hitTargetCallback = null;
		m_targetIndex = 0;
		m_startUpdate = false;

		m_elapsedTime = 0f;
		m_elapesdHitInterval = 0f;

		m_elapesdHitFactor = 0;

		lineRenderer.enabled = false;
		transTrailEnd.gameObject.SetActive(false);
		transTrailStart.gameObject.SetActive(false);
	}

	void Update()
	{
		if (!m_startUpdate)
			return;

		m_elapsedTime += Time.deltaTime;
		m_elapesdHitInterval += Time.deltaTime * m_elapesdHitFactor;

		// This check runs before the hit step, so completion comes one frame after the last hit.
		if ( m_targetIndex >= r_listTargetCoords.Count)
		{
			m_startUpdate = false;
			OnAllHitComplete();
			return;
		}
		
		// Subtracting instead of zeroing keeps the overshoot. With flyTime 0.5, hitInterval 0.1
		// and three targets, hits land near 0.5, 0.6 and 0.7 seconds.
		if (m_elapesdHitInterval > tuning.hitInterval)
		{
			m_elapesdHitInterval -= tuning.hitInterval;
			OnHitTarget();
		}

		// Vector3.Lerp clamps this ratio at 1, so after flyTime the line end sits on the current
		// target. The current target jumps to each newly hit coordinate.
		float lerpVal = m_elapsedTime / tuning.flyTime;
		Vector3 targetPos = LayoutHelper.GetItemWorldPositionFromGrid(r_targetCoord);
		Vector3 point1 =  Vector3.Lerp( transform.position, targetPos, lerpVal);
		point1.z = tuning.trailLayer;
		lineRenderer.SetPosition(1, point1);
		transTrailEnd.position = point1;
	}

	public void Play(List< IntCoord > listTargetCoords, System.Action<IntCoord> OnHitTargetCallback, System.Action OnDoneCallback)
	{
		r_listTargetCoords = listTargetCoords;
		m_hitTargetCallback = OnHitTargetCallback;
		m_DoneCallback = OnDoneCallback;
		// The list must hold at least one coordinate, since index 0 is read here.
		r_targetCoord = r_listTargetCoords[0];
		StartCoroutine(StartFly());
	}

	private IEnumerator StartFly()
	{
		m_startUpdate = true;

		Vector3 lineStartPos = transform.position;
		lineStartPos.z = tuning.trailLayer;
		lineRenderer.SetPosition(0, lineStartPos);
		lineRenderer.SetPosition(1, lineStartPos);
		lineRenderer.enabled = true;
		transTrailEnd.position = lineStartPos;
		transTrailEnd.gameObject.SetActive(true);
		transTrailStart.gameObject.SetActive(true);

		yield return new WaitForSeconds(tuning.flyTime);

		OnHitTarget();
		// Until this point the factor is zero, so the hit interval does not accumulate before the
		// first hit.
		m_elapesdHitFactor = 1f;
	}

	private void OnHitTarget()
	{
		if (m_targetIndex >= r_listTargetCoords.Count)
			return;

		r_targetCoord = r_listTargetCoords[m_targetIndex];
		if (m_hitTargetCallback != null)
		{
			m_hitTargetCallback(r_targetCoord);
		}

		m_targetIndex++;
	}

	private void OnAllHitComplete()
	{
		if (m_DoneCallback != null)
		{
			m_DoneCallback();
		}
		
		if (finalBoomPrefab != null)
		{
			// Add Boom Particle
			GameObject boom = GameObject.Instantiate(finalBoomPrefab);
			boom.transform.parent = null;
			boom.transform.position = transform.position;
			boom.transform.localScale = Vector3.one;

		}

		r_listTargetCoords.Clear();
		m_hitTargetCallback = null;
		m_DoneCallback = null;

		lineRenderer.enabled = false;
		GetComponent<UnspawnHandler>().Unspawn();
	}
}
