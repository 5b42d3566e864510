/*
 * Spawns a fixed number of AcornFlyEffect acorns at real-time intervals, alternating between left
 * and right prefabs, and sends each one toward the map widget's acorn target. It counts arrivals
 * through a callback on each acorn. After the last arrival it raises its own OnAcornArrive and
 * destroys itself.
 */
using Holoville.HOTween;
using UnityEngine;

public class AcornFlyEffectMgr : MonoBehaviour
{
	[SerializeField]
	private float		m_generateDelay = 0.2f;
	
	[SerializeField]
	private int			m_maxAcorn = 10;
	[SerializeField]
	private float		m_flyDelay = 0;
	
	[SerializeField]
	private GameObject	m_leftObj;
	[SerializeField]
	private GameObject	m_rightObj;
	
	public System.Action OnAcornArrive;
	
	private Vector3 m_startPosLeft;
	private Vector3 m_startPosRight;
	
	private int m_acornNum = 0;
	private int m_generateIndex = 0;
	private int m_acornMax;
	
	/// <summary>
	/// Static, so all manager instances share one spawn clock and each Start resets it.
	/// </summary>
	private static float startTime;
	
	void Start()
	{
		startTime = Time.realtimeSinceStartup;
		m_acornNum = 0;
		m_generateIndex = 0;
		m_acornMax = m_maxAcorn;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Spawning stops once m_maxAcorn acorns exist. Arrivals are counted separately in
		// m_acornMax.
		if ( m_generateIndex >= m_maxAcorn )
			return;
		
		float now = Time.realtimeSinceStartup;
		
		float time = now - startTime;
		
		// realtimeSinceStartup ignores Time.timeScale. With a 0.2 delay and 10 acorns, the last
		// one spawns a little over two seconds after Start.
		if ( time > m_generateDelay )
		{
			startTime = now;
			GenerateAcorn();
			m_acornNum++;
			m_generateIndex++;
		}
	}
	
	private void GenerateAcorn()
	{
		MapUI ui = GOUtils.FindComponent<MapUI>("MapWidget", GOUtils.UI_ROOT_CONTAIN);
		// Falls back to the world origin when no MapUI is found under the UI root.
		Vector3 endPos = ui != null ? ui.GetAcornFlyPos() : Vector3.zero;
		
		m_startPosLeft = m_leftObj.transform.position;
		m_startPosRight = m_rightObj.transform.position;
		// Even indices use the left prefab and start object, odd ones the right, so 10 acorns give
		// five per side.
		if ( m_generateIndex % 2 == 0 )
		{
			GameObject acronPrefab = Resources.Load<GameObject>("effects/AcornFlyLeft");
		
			GameObject acorn = Instantiate(acronPrefab);
			AcornFlyEffect flyEffect = acorn.GetComponent<AcornFlyEffect>();
			flyEffect.transform.position = m_startPosLeft;
			
			if ( ui != null )
				flyEffect.transform.SetParent( ui.transform );
			
			// Init has to run here, right after Instantiate, because the effect's Start reads the
			// positions it stores.
			flyEffect.Init (m_startPosLeft, endPos);
			
			flyEffect.OnAcornArrive += AcornArrivedCallBack;
			
			m_leftObj.SetActive( false );
		}
		else
		{
			GameObject acronPrefab = Resources.Load<GameObject>("effects/AcornFlyRight");
			
			GameObject acorn = Instantiate(acronPrefab);
			AcornFlyEffect flyEffect = acorn.GetComponent<AcornFlyEffect>();
			flyEffect.transform.position = m_startPosRight;
			
			if ( ui != null )
				flyEffect.transform.SetParent( ui.transform );
			
			flyEffect.Init (m_startPosRight, endPos);
			
			flyEffect.OnAcornArrive += AcornArrivedCallBack;
			
			m_rightObj.SetActive( false );
		}
	}
	
	private void AcornArrivedCallBack()
	{
		MapUI ui = GOUtils.FindComponent<MapUI>("MapWidget", GOUtils.UI_ROOT_CONTAIN);
		if ( ui != null )
		{
			ui.ShowAcornParticle( true );
		}

		// Counts arrivals down from the value copied in Start. With m_maxAcorn at zero, no acorn
		// is spawned and this branch never runs.
		m_acornMax--;
		
		if ( m_acornMax == 0 )
		{
			if ( OnAcornArrive != null )
			{
				OnAcornArrive();
			}
			
			Destroy( gameObject );
		}
	}
}
