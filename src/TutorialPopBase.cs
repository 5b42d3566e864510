using System.Collections;
using UnityEngine;

/// <summary>
/// A tutorial pop: the mask over the board, an arrow, a dialog with an NPC, next and skip buttons.
/// The subclass sets the show flags and the arrow before calling Init; the pop then enters, and
/// enterFinished runs once it has entered. onSkip or removePop take it away.
/// </summary>
public class TutorialPopBase : MonoBehaviour
{
	[SerializeField] protected TutorialMask mask;
	[SerializeField] protected UISprite arrowSprite;
	[SerializeField] protected GameObject dialogObj;
	[SerializeField] protected GameObject npcObj;
	[SerializeField] protected GameObject nextBtn;
	[SerializeField] protected GameObject skipBtn;

	protected string type;
	protected bool showBoard = true;
	protected bool showDialog = true;
	protected bool showArrow = true;
	protected bool showNextBtn = true;
	protected bool showSkipBtn = true;
	protected bool forceShowSkipBtn;
	protected bool showNpc = true;
	protected Vector3 arrowPos;
	protected Vector3 arrowOffset;
	protected Vector3 arrowRotation;

	public virtual void Init(string type, object info)
	{
		this.type = type;
		mask.gameObject.SetActive(showBoard);
		dialogObj.SetActive(showDialog);
		npcObj.SetActive(showNpc);
		nextBtn.SetActive(showNextBtn);
		skipBtn.SetActive(showSkipBtn || forceShowSkipBtn);
		resetArrow(false);
		StartCoroutine(enter());
	}

	private IEnumerator enter()
	{
		// The pop takes a frame to come in.
		yield return null;
		enterFinished();
	}

	protected virtual void enterFinished() {}

	/// <summary>Places the arrow at arrowPos plus arrowOffset, turned by arrowRotation, at once (nothing is animated here).</summary>
	protected void resetArrow(bool animate)
	{
		arrowSprite.gameObject.SetActive(showArrow);
		arrowSprite.transform.position = arrowPos;
		arrowSprite.transform.localPosition += arrowOffset;
		arrowSprite.transform.localEulerAngles = arrowRotation;
	}

	public virtual void resetPosition(float multi)
	{
		mask.resetPosition(multi);
	}

	protected Camera getUICamera()
	{
		return GOUtils.FindComponent<Camera>("Camera", GOUtils.UI_ROOT);
	}

	/// <summary>The back key takes the pop away; true means it was handled.</summary>
	public virtual bool Back()
	{
		onSkip();
		return true;
	}

	protected void onSkip()
	{
		removePop();
	}

	public void removePop()
	{
		onExit();
		TutorialHandler.instance.onPopRemoved(this);
		Destroy(gameObject);
	}

	protected virtual void onExit() {}
}
