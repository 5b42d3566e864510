/*
 * Attaches to a map background object; its Start does nothing.
 */
using UnityEngine;

public class MapBgSprite : MonoBehaviour {

	private void Start () {
	
	}
}
