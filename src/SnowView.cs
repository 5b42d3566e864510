/*
 * Sets up a frosting blocker view: after the base setup, it sends the object an INIT message with
 * type "frosting" and an empty color.
 */
using UnityEngine;

public class SnowView : BlockerView
{
	public SnowView(IBlocker blocker, GameObject gObj) : base(blocker, gObj)
	{
	}

	public override void init()
	{
		base.init();
		AdapterMessage adapterMessage = new AdapterMessage();
		adapterMessage.messageType = (int)AdapterMessage.MESSAGE_TYPES.INIT;
		adapterMessage.objType = "frosting";
		adapterMessage.objColor = string.Empty;
		this.blockerObj.SendMessage("MessageHandler", adapterMessage, SendMessageOptions.DontRequireReceiver);
	}
}
