/*
 * One-strength blocker, ignoring the strength argument, destroyed after a one-tick delay.
 */
using UnityEngine;

public class Fudge : Blocker {

	public Fudge(int col, int row, int type, int strength) : base(col, row, type) {
		_defaultDestructionDelay = Ticks.ticks2Sec( 1 );
		_strength = 1;
	}


}
