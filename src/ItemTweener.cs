/*
 * Moves, scales and fades its own game object with iTween, converting board cell coordinates to
 * local positions through LayoutHelper. Each tween names onComplete as its completion message on
 * this same object and passes the caller's Action as the parameter, so that Action runs when the
 * tween ends. In beginMove, onUpdate plays the same role every frame. The mine-bug move waits in a
 * coroutine before starting, and the special-create move reads its duration and easing from the
 * inspector fields.
 */
using UnityEngine;
using System.Collections;

public class ItemTweener : MonoBehaviour {
	
	/// <summary>
	/// These two fields are read only by beginCreateSpecialMove, so changing them in the inspector
	/// retimes that move alone.
	/// </summary>
	public float createSpecialTime = 0.50f;
	public iTween.EaseType createSpecialEaseType = iTween.EaseType.linear;
	
	public void beginMove(float targetX,float targetY,float seconds,System.Action callback=null, System.Action updateCallBack = null,iTween.EaseType easeType = iTween.EaseType.linear){
        Vector3 targetPos = LayoutHelper.GetItemLocalPositionFrom(targetX, targetY);
        // The current depth is kept, because LayoutHelper always returns z = 0 and the move would
        // otherwise flatten the object's layering.
        targetPos.z = this.gameObject.transform.localPosition.z;
		
        // The onupdate keys are added only when there is an update action, so a plain move does
        // not send a per-frame message.
        if (updateCallBack != null)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", targetPos, "time", seconds, "easetype", easeType, "islocal", true,
			                                           "oncomplete", "onComplete", "oncompletetarget", this.gameObject, "oncompleteparams", callback,
                                                       "onupdate", "onUpdate", "onupdatetarget", this.gameObject, "onupdateparams", updateCallBack));
		}
		else 
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", targetPos, "time", seconds, "easetype", easeType, "islocal", true,
			                                           "oncomplete", "onComplete", "oncompletetarget", this.gameObject, "oncompleteparams", callback));
		}
	}
	
	public void beginMoveMineBug(double targetX,double targetY,float seconds,Vector3 addPos,float time,System.Action callback=null){
		StartCoroutine (yieldMoveMineBug (targetX, targetY, seconds, addPos, time, callback));
	}
	
	public IEnumerator yieldMoveMineBug(double targetX,double targetY,float seconds,Vector3 addPos,float time,System.Action callback=null) {
		// The delay runs before the target is computed. addPos is added to the cell position,
		// including its z, instead of keeping the object's current depth.
		yield return new WaitForSeconds (time);
		Vector3 localPosition = LayoutHelper.GetItemLocalPositionFrom(targetX, targetY) + addPos;
		iTween.MoveTo(this.gameObject, iTween.Hash("position", localPosition, 
		                                           "time", seconds, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true, 
		                                           "oncomplete", "onComplete", "oncompletetarget", this.gameObject, "oncompleteparams", callback));
	}

	public void beginCreateSpecialMove(double targetX,double targetY,System.Action callback=null){
		Vector3 localPosition = LayoutHelper.GetItemLocalPositionFrom(targetX, targetY);
		iTween.MoveTo(this.gameObject, iTween.Hash("position", localPosition, 
			                                           "time", createSpecialTime, "easetype", createSpecialEaseType, "islocal", true, 
			                                           "oncomplete", "onComplete", "oncompletetarget", this.gameObject, "oncompleteparams", callback));
	}
	
	
	public void beginTeleport(double fromX,double fromY,double toX,double toY,float seconds,System.Action callback=null){
		Vector3 fromLocalPosition = LayoutHelper.GetItemLocalPositionFrom(fromX, fromY);
		// The object snaps to the start cell immediately, so the tween always begins from there
		// regardless of where the object was.
		this.gameObject.transform.localPosition = fromLocalPosition;
		Vector3 toLocalPosition = LayoutHelper.GetItemLocalPositionFrom(toX, toY);
		iTween.MoveTo(this.gameObject, iTween.Hash("position", toLocalPosition, 
		                                           "time", seconds, "islocal", true, 
		                                           "oncomplete", "onComplete", "oncompletetarget", this.gameObject, "oncompleteparams", callback));		
	}
	
	public void scaleTo(Vector3 scale,float seconds,iTween.LoopType looptype=iTween.LoopType.none,System.Action callback=null){
		Hashtable hold = iTween.Hash ("scale", scale, "time", seconds, "looptype", looptype, "islocal", true);
		// Completion keys are attached only for a non-looping scale with a callback. A looping
		// tween never gets its callback.
		if (looptype == iTween.LoopType.none) {
			if (null != callback) {
				hold ["oncomplete"] = "onComplete";
				hold ["oncompletetarget"] = this.gameObject;
				hold ["oncompleteparams"] = callback;
			}
		}
		iTween.ScaleTo (this.gameObject, hold);
	}
	
	public void fadeTo(float alpha,float seconds,System.Action callback=null){
		iTween.FadeTo(this.gameObject, iTween.Hash("alpha", alpha,
		                                           "time", seconds, 
		                                           "oncomplete", "onComplete", 
		                                           "oncompletetarget", this.gameObject, 
		                                           "oncompleteparams", callback));		
	}
	
	/// <summary>
	/// This stops every iTween running on this object, so pending completion actions do not run.
	/// </summary>
	public void stop(){
		iTween.Stop (this.gameObject);
	}

	/// <summary>
	/// iTween sends this message by name, so the method must stay public and keep its name and
	/// single Action parameter.
	/// </summary>
	public void onComplete(System.Action callback)
	{
		if(callback != null)
		{
			callback();
		}
	}

	public void onUpdate(System.Action callback)
	{
		if(callback != null)
		{
			callback();
		}
	}

	public void bounced(){
	}

    public void beginSlide(int targetX, int targetY, float seconds, System.Action callback)
    {
    }

}
