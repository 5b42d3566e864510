/*
 * Flies one acorn sprite along an iTween path from a start point to an end point. On arrival it
 * plays an animation and shows an effect, raises OnAcornArrive, and destroys itself after the
 * "AcornFly" clip's length. Awake reparents the object under the dialog UI root and gives its path
 * a unique name. Init or InitPosition must fill the path nodes before Start runs, because Start
 * launches the flight with the positions they store.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class AcornFlyEffect : MonoBehaviour
{
	[SerializeField]
	private Animation acornArriveAnim;
	[SerializeField]
	private GameObject	_arriveEffect;
	[SerializeField]
	private iTweenPath		m_tweenPath;
	[SerializeField]
	private TweenRotation	m_tweenRot;
	[SerializeField]
    private UITexture       m_tex;

	[SerializeField]
	private float m_speed = 1;

	private float m_generateDelay = 1;
	[SerializeField]
	private float m_flyDelay = 1;
	
	private Vector3 m_startPos;
	private Vector3 m_endPos;

	private static int s_pathNameSuffixCounter;

	public System.Action OnAcornArrive;

	private void Awake()
    {
        Transform root = DialogManager.inst.uiRoot.transform;

		acornArriveAnim.Stop();
		_arriveEffect.SetActive( false );

		if (root)
        {
            transform.parent = root;
            transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
        }
		
		//making sure this is a unique name
		m_tweenPath.pathName += " _ " + s_pathNameSuffixCounter;
		s_pathNameSuffixCounter++;
		
		//tweenrotation will occur manualled after moving is complete
		m_tweenRot.enabled = false;
	}

	
	private void Start ()
	{
		StartWork(m_startPos, m_endPos);
	}

    public void Init( Vector3 startPosition, Vector3 endPosition )
    {
		m_startPos = startPosition;
		m_endPos = endPosition;
		
		// Only nodes 0 and 1 are written, so the path is expected to have just two nodes here.
		m_tweenPath.nodes[0] = m_startPos;
		m_tweenPath.nodes[1] = m_endPos;
	}

	public void InitPosition( Vector3 startPosition, Vector3 middlePos, Vector3 endPosition, float generateTime )
	{
		m_startPos = startPosition;
		m_endPos = endPosition;

		m_generateDelay = generateTime;
		
		// Index of the last node. The middle point always goes to index 1 whatever the node count,
		// so nodes in between keep their authored values.
		int count = m_tweenPath.nodeCount - 1;

		m_tweenPath.nodes[0] = m_startPos;
		m_tweenPath.nodes[1] = middlePos;
		m_tweenPath.nodes[count] = m_endPos;
	}

	public void StartWork(Vector3 startPosition, Vector3 endPosition)
	{ 
		StartCoroutine(StartWorkCo(startPosition, endPosition));
	}

	private IEnumerator StartWorkCo(Vector3 startPosition, Vector3 endPosition)
	{
		yield return null;

		m_tex.enabled = true;
		//calculate how long the fly should be
		float distance = Vector3.Distance (startPosition, endPosition);
		// Flight seconds are distance over speed: 4 units at speed 2 gives 2 seconds, and
		// m_flyDelay is passed to iTween separately as its start delay.
		float flyTime = distance / m_speed;

		Hashtable args = iTween.Hash(
			"position",	endPosition,
			"path",		iTweenPath.GetPath(m_tweenPath.pathName), 
			"time",		flyTime, 
			"delay",	m_flyDelay,
			"easetype",	iTween.EaseType.easeInQuad, 
			"islocal", 	false,
			"oncomplete",	"OnMoveComplete",
			"oncompletetarget",gameObject
			);

		iTween.MoveTo (gameObject, args);
		
		//shouldn't do the rotation until the move is complete
		m_tweenRot.enabled = true;
		m_tweenRot.Play();
	}

	public void OnMoveComplete()
	{ 
		acornArriveAnim.Play();
		_arriveEffect.SetActive( true );
		if (null != OnAcornArrive)
		{
			OnAcornArrive();
		}
		
		StartCoroutine( DestroyCo() );
	}

	private IEnumerator DestroyCo()
	{
		// The object is destroyed only after the arrival clip's length, so that animation can
		// finish first.
		yield return new WaitForSeconds( acornArriveAnim.GetClip( "AcornFly" ).length );
		Destroy( gameObject );
	}
}
