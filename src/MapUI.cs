using UnityEngine;

/// <summary>
/// The map's UI layer ("MapWidget" under the UI root): the acorn counter that flying acorns land
/// on, and its sparkle.
/// </summary>
public class MapUI : MonoBehaviour
{
	[SerializeField]
	private Transform m_acornCounter;

	[SerializeField]
	private GameObject m_acornParticle;

	public Vector3 GetAcornFlyPos()
	{
		return m_acornCounter.position;
	}

	public void ShowAcornParticle(bool show)
	{
		m_acornParticle.SetActive(show);
	}
}
