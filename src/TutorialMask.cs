using UnityEngine;

/// <summary>
/// The dark layer of a tutorial pop with a hole over what the player should look at.
/// </summary>
public class TutorialMask : MonoBehaviour
{
	/// <summary>Back to the pop's centre, with the hole scaled by multi.</summary>
	public void resetPosition(float multi)
	{
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one * multi;
	}
}
