using UnityEngine;

/// <summary>
/// Closing this dialog puts a running level back into the preparation state, re-entering the board
/// after a 0.3 second delay.
/// </summary>
public class DialogRemove : MonoDialog
{
	public override void onClose ()
	{
		if (Logic.inst && Logic.inst.state != GameState.STATE_GAME_PREPARE) 
		{
			Logic.inst.setState(GameState.STATE_GAME_PREPARE);
		}
		if (Logic.inst) Logic.inst.getBoard().setBoardEnterAnimDelay(0.3F);
		base.onClose();
	}
}
