/*
 * Blocker whose starting strength comes straight from the strength argument.
 */
using UnityEngine;

public class Mud : Blocker {

	public Mud(int col, int row, int type, int strength) : base(col, row, type) {
		_strength = strength;
	}


}
