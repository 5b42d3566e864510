/*
 * Switches an item's main sprite between a frozen look and a normal look by sending an INIT
 * adapter message with a sprite prefix and the item's color; changeView sets the frozen look and
 * destroy restores the normal one.
 */
using UnityEngine;

public class DependentIce : DependentBlocker {

	public DependentIce() : base() {

	}

	public override void changeView( ItemView view ) {
		// destroy later sends its message through this stored view, so changeView must run before
		// destroy.
		_view = view;
		AdapterMessage message = new AdapterMessage();
		message.messageType = (int)AdapterMessage.MESSAGE_TYPES.INIT;
		message.objType = "frozen_nor_";
		message.objColor = _item.color.ToString();
		_view.getMainSprite().SendMessage( "MessageHandler", message, SendMessageOptions.DontRequireReceiver );

	}

	public override void destroy() {

		AdapterMessage message = new AdapterMessage();
		message.messageType = (int)AdapterMessage.MESSAGE_TYPES.INIT;
		message.objType = "nor_";
		message.objColor = _item.color.ToString();
		message.yieldFrame = 2;
		_view.getMainSprite().SendMessage( "MessageHandler", message, SendMessageOptions.DontRequireReceiver );


		base.destroy();

	}

}
