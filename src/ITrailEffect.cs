/*
 * Plays a particle trail effect from a given emitter and can be reset.
 */
using UnityEngine;

public interface ITrailEffect
{
	GameObject emitterGO
	{
		get;
	}

	void PlayTrailEffect(ParticlePlayer.Effect fxType, GameObject emitterGO);

	void Reset();
}
