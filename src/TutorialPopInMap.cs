/*
 * Points the base tutorial's arrow at a map object, passed as info, without showing the board.
 */
using UnityEngine;

public class TutorialPopInMap : TutorialPopBase {
	public TutorialPopInMap () {
	}

	private static Vector3 ANCHOR_OFFSET = new Vector3(75f, 100f, 0f);
	private static Vector3 ANCHOR_ROTATION = new Vector3(0f, 0f, 140f);
	
	public override void Init(string type, object info){
		showBoard = false;
		// info must be a GameObject, or the cast throws.
		setArrowPos ((GameObject)info);
		base.Init (type, info);
	}
	
	private void setArrowPos(GameObject highlightObj) {
		// The target's world position goes through the main camera to screen space, then back out
		// through the UI camera, with z cleared.
		Vector3 screenPos = Camera.main.WorldToScreenPoint(highlightObj.transform.position);
		Vector3 worldPos = getUICamera().ScreenToWorldPoint(screenPos);
		worldPos.z = 0;
		arrowPos = worldPos;
		arrowRotation = ANCHOR_ROTATION;
		arrowOffset = ANCHOR_OFFSET;
	}
}
