using UnityEngine;

/// <summary>
/// Plays the particle effects of a board piece.
/// </summary>
public class ParticlePlayer : MonoBehaviour
{
	public enum Effect
	{
		DoubleSwirlEffect
	}
}
