/*
 * Sets up a fudge blocker view: after the base setup, it sends the object an INIT message with
 * type "fudge", no color and the active flag off.
 */
using UnityEngine;

public class FudgeView : BlockerView
{
	public FudgeView(IBlocker blocker, GameObject gObj) : base(blocker, gObj)
	{
	}

	public override void init()
	{
		base.init();
		AdapterMessage adapterMessage = new AdapterMessage();
		adapterMessage.messageType = (int)AdapterMessage.MESSAGE_TYPES.INIT;
		adapterMessage.objType = "fudge";
		adapterMessage.objColor = string.Empty;
		adapterMessage.objActive = false;
		this.blockerObj.SendMessage("MessageHandler", adapterMessage, SendMessageOptions.DontRequireReceiver);
	}
}
