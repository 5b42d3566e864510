using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on a board piece's prefab and sets its look when a view sends it "MessageHandler": an INIT
/// message names the main sprite (objType + objColor) and whether it shows. A message with a
/// yieldFrame waits that many frames first. Pooled item objects keep their view here.
/// </summary>
public class GameObjAdapter : MonoBehaviour
{
	public GameObject mainSprite;

	public ItemView itemView;

	public virtual void SetSprite(bool objActive, string spriteName)
	{
		mainSprite.SetActive(objActive);
		mainSprite.GetComponent<tk2dBaseSprite>().SetSprite(spriteName);
	}

	public void EnableMainSprite(bool enable)
	{
		mainSprite.SetActive(enable);
	}

	public void MessageHandler(AdapterMessage message)
	{
		if (message.yieldFrame > 0)
		{
			StartCoroutine(handleLater(message));
			return;
		}
		if (message.messageType == (int)AdapterMessage.MESSAGE_TYPES.INIT)
		{
			SetSprite(message.objActive, message.objType + message.objColor);
		}
	}

	private IEnumerator handleLater(AdapterMessage message)
	{
		for (int i = 0; i < message.yieldFrame; i++)
		{
			yield return null;
		}
		message.yieldFrame = 0;
		MessageHandler(message);
	}
}
