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

	/// <summary>
	/// Plays an effect beside the piece rather than on it (under the piece's parent), so it stays where
	/// the caller puts it when the piece moves or goes; it ends by itself after two seconds.
	/// </summary>
	public GameObject playParticleWithoutLink(ParticleMG.Creator.Type type)
	{
		GameObject go = Instantiate(ResMgr.inst.GetGO("effects/" + type, ResMgr.UnloadType.CUR_LEVEL));
		go.transform.SetParent(transform.parent, false);
		Destroy(go, 2f);
		return go;
	}
}
