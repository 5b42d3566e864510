/*
 * Animator state behaviour that sends the registered receiver the length of the first entered
 * state named clip.
 */
using UnityEngine;

public class TutorialVideoBehaviour : StateMachineBehaviour {
	public static GameObject receiver = null;
	public static string clip = string.Empty;
	
	private static bool callbackSent = false;
	
	public static void SetCallBackParam(GameObject go, string target) {
		receiver = go;
		clip = target;
		
		// Clearing the flag allows one new callback after each registration.
		callbackSent = false;
	}
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (callbackSent) return;
		if (receiver == null) return;
		
		if (stateInfo.IsName(clip)) {
			callbackSent = true;
			receiver.SendMessage("OnGetAnimatorStateInfo", stateInfo.length);
		}
	}
}
