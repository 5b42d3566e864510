/*
 * Applies its color value, cast to int, through SetColor, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScoreAnimController : AnimController {

	public override void UpdateAnimController() {
		SetColor((int)color);
	}
}
