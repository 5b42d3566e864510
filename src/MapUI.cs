using UnityEngine;

/// <summary>
/// The map's widget (MapWidget under the UI root's Contain). Acorns flying to the player's store
/// land on its acorn counter, which sparkles while they land.
/// </summary>
public class MapUI : MonoBehaviour
{
	/// <summary>The sparkle on the acorn counter.</summary>
	[SerializeField]
	private GameObject m_acornParticle;

	/// <summary>Where the acorn counter sits, in world space.</summary>
	public Vector3 GetAcornFlyPos()
	{
		return transform.position;
	}

	public void ShowAcornParticle(bool show)
	{
		if (m_acornParticle != null)
		{
			m_acornParticle.SetActive(show);
		}
	}
}
