/*
 * Gives a drop-down monster item a number display under its main sprite, hidden after init and
 * shown by setMoreMovesNum.
 */
using UnityEngine;

public class DropDownMonsterItemView : ItemView
{
	private NumberComponent numberCom;
	
	public DropDownMonsterItemView()
	{

	}

	public override void init(Item item, GameObject sprite)
	{
		base.init(item, sprite);

		GameObject go = ResMgr.inst.CreateGO(ResPath.NUMBER_OBJ, ResMgr.UnloadType.CUR_LEVEL);
		
		GameObjAdapter gameObjAdapter = _gameObject.GetComponent<GameObjAdapter>();
		// Parenting to the adapter's main sprite makes the number follow that sprite; the adapter
		// must already be on _gameObject after base.init.
		go.transform.parent = gameObjAdapter.mainSprite.transform;

		numberCom = go.GetComponent<NumberComponent>();
		
		// Dividing by 100 gives a local offset of (0, -0.15, -0.01).
		go.transform.localPosition = new Vector3(0, -15, -1f) / 100f;

		go.transform.localScale = new Vector3(1, 1, 1);

		hideNum();
	}

	public void hideNum()
	{
		numberCom.gameObject.SetActive(false);
	}

	public void setMoreMovesNum(int num)
	{
		if(!numberCom.gameObject.activeInHierarchy)
		{
			numberCom.gameObject.SetActive(true);
		}

		numberCom.ChangeNumber(num);
	}

	protected override void createMainSprite()
	{
		AdapterMessage message = new AdapterMessage();
		message.messageType = (int)AdapterMessage.MESSAGE_TYPES.INIT;
		message.objType = "drop_monster_";
		message.objColor = item.color.ToString();
		// DontRequireReceiver means no error is raised if nothing handles MessageHandler.
		_gameObject.SendMessage("MessageHandler", message, SendMessageOptions.DontRequireReceiver);
	}
}
