/*
 * Adapts the double swirl bolt to ITrailEffect. The constructor stores the targets and callbacks,
 * and PlayTrailEffect spawns a DoubleSwirlBolt in front of the emitter and starts it with them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoubleSwirlEffect : ITrailEffect
{
	/// <summary>
	/// Loaded once through ResMgr and shared by all instances. CUR_LEVEL ties its unloading to the
	/// current level.
	/// </summary>
	private static GameObject swirlBoltPrefab = null;
	private List<IntCoord> _coords;
	private System.Action<IntCoord> _onHitTarget;
	private System.Action _onDone;

	public GameObject emitterGO { get; private set; }

	//-------------------------------------------------------------------------------------
	private DoubleSwirlEffect() {}
	public DoubleSwirlEffect(List<IntCoord> targetCoords,
							System.Action<IntCoord> OnHitTargetCallback,
							System.Action OnDoneCallback)
	{
		_coords = targetCoords;
		_onHitTarget = OnHitTargetCallback;
		_onDone = OnDoneCallback;
		if (swirlBoltPrefab == null)
		{
	        swirlBoltPrefab = ResMgr.inst.GetGO("effects/DoubleSwirlBolt", ResMgr.UnloadType.CUR_LEVEL);
		}
	}

	public void PlayTrailEffect(ParticlePlayer.Effect fxType, GameObject emitterGO)
	{
		this.emitterGO = emitterGO;

		// For any other effect type only the emitter is recorded.
		if (fxType == ParticlePlayer.Effect.DoubleSwirlEffect)
		{
			PlayDoubleSwirlEffect();
		}
	}

	public void Reset ()
	{
	}

	private void PlayDoubleSwirlEffect()
	{
		GameObject doubleSwirl = GameObject.Instantiate(swirlBoltPrefab);
		if (doubleSwirl == null)
			return;
		
		// Set Postion
		doubleSwirl.transform.parent = null;
		doubleSwirl.transform.position = emitterGO.transform.position + Vector3.back;  // 要在前面 所以-1 
		// Copies the emitter's layer onto the bolt and its children so that the same camera
		// renders them.
		NGUITools.SetLayer(doubleSwirl, emitterGO.layer);

		// Play
		DoubleSwirlBolt bolt = doubleSwirl.GetComponent<DoubleSwirlBolt>();
		bolt.Play( _coords, _onHitTarget, _onDone );
	}

}
