/*
 * Sets up a mud blocker view by sending an INIT message of type "mud" with no color. Removing it
 * only hides the main sprite, and the object stays.
 */
using UnityEngine;

public class MudView : BlockerView
{
	public MudView(IBlocker blocker, GameObject gObj) : base(blocker, gObj)
	{
	}

	public override void init()
	{
		AdapterMessage adapterMessage = new AdapterMessage();
		adapterMessage.messageType = (int)AdapterMessage.MESSAGE_TYPES.INIT;
		adapterMessage.objType = "mud";
		adapterMessage.objColor = string.Empty;
		this.blockerObj.SendMessage("MessageHandler", adapterMessage, SendMessageOptions.DontRequireReceiver);
	}

	public override void remove()
	{
		// Does not call the base removal, so the GameObject stays alive with its sprite hidden.
		this._adapter.EnableMainSprite(false);
	}
}
