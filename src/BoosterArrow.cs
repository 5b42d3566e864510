/*
 * Runs one arrow booster on the board. Awake turns on the base and hint effects, shows the upper
 * camera and starts the looping sound. SetToRow and SetGOPosition place the bow. LaunchArrow snaps
 * it to a grid row and plays the arrow animation. Once that animation is far enough along, Update
 * starts the alpha fade of bow and string. When the bow fade ends, removeGameObj stops the loop,
 * destroys the object and hides the upper camera again.
 */
using System;
using UnityEngine;

public class BoosterArrow : MonoBehaviour
{
	public GameObject baseEffect;

	public GameObject HintEffect;

	public GameObject moveEffect;

	public Animation _animation;

	public TweenPosition enterTween;

	public TweenAlpha exitTween_bow;

	public TweenAlpha exitTween_string;

	private Transform r_transform;

	public Transform arrow_transform;

	/// <summary>
	/// Clip name used both to play the animation in LaunchArrow and to read its progress in Update.
	/// </summary>
	private string arrowAnimation = "arrowAnimation";

	private void Awake()
	{
		this.baseEffect.SetActive(true);
		this.HintEffect.SetActive(true);
		this.moveEffect.SetActive(false);
		this.r_transform = base.gameObject.transform;
		Logic.inst.showUpperCamera(true);
		SoundMgr.inst.audioPlayer.playBoosterScooperAppear();
		SoundMgr.inst.audioPlayer.playBoosterScooperLoop();
	}

	private void Update()
	{
		// Fires once the clip passes 17% of its length, so the fade overlaps the end of the shot.
		if (this._animation[this.arrowAnimation].normalizedTime > 0.17f)
		{
			this.playExitTweenAlpha();
		}
	}

	public void SetToRow(int rowIndex)
	{
		int shownRow = rowIndex;
		if (TutorialConstants.isTutorialForArrow(TutorialHandler.instance.getCurrentTutorial()))
		{
			// In the arrow tutorial the argument is ignored and row 3 is always shown.
			shownRow = 3;
		}
		// The column is always 0, so the bow sits at the left edge of the grid.
		Vector3 itemLocalPositionFromGrid = LayoutHelper.GetItemLocalPositionFromGrid(new IntCoord(0, shownRow));
		itemLocalPositionFromGrid.z = -5f;
		base.transform.localPosition = itemLocalPositionFromGrid;
	}

	public void SetGOPosition(float newY)
	{
		Vector3 localPosition = this.r_transform.localPosition;
		localPosition.y = newY;
		this.r_transform.localPosition = localPosition;
	}

	public IntCoord GetBoosterGridPos()
	{
		return LayoutHelper.GetGridCoordFromItemLocalPosition(this.r_transform.localPosition);
	}

	public IntCoord GetArrowGridPos()
	{
		return LayoutHelper.GetGridCoordFromItemLocalPosition(this.arrow_transform.localPosition);
	}

	public void LaunchArrow()
	{
		// Snapping comes first so that the arrow fires from the center of a row after free
		// vertical dragging.
		this.SnapGOPositionToGrid();
		this.HintEffect.SetActive(false);
		this.moveEffect.SetActive(false);
		this._animation.Play(this.arrowAnimation);
		SoundMgr.inst.audioPlayer.stopLoopingSound("BoosterScooperLoop");
		SoundMgr.inst.audioPlayer.playBoosterArrowReleased();
	}

	private void SnapGOPositionToGrid()
	{
		IntCoord boosterGridPos = this.GetBoosterGridPos();
		// Converts the position to a grid cell and back, keeping only y, so x and z stay as they
		// were.
		this.SetGOPosition(LayoutHelper.GetItemLocalPositionFromGrid(boosterGridPos).y);
	}

	public void playExitTweenAlpha()
	{
		EventDelegate finishedDelegate = new EventDelegate(this, "removeGameObj");
		this.exitTween_bow.AddOnFinished(finishedDelegate);
		this.exitTween_bow.PlayForward();
		this.exitTween_string.PlayForward();
	}

	public void playExitTween()
	{
		EventDelegate finishedDelegate = new EventDelegate(this, "removeGameObj");
		this.enterTween.AddOnFinished(finishedDelegate);
		// Exit path that reverses the entry slide; the same removeGameObj cleanup runs when it
		// finishes.
		this.enterTween.PlayReverse();
	}

	public void removeGameObj()
	{
		SoundMgr.inst.audioPlayer.stopLoopingSound("BoosterScooperLoop");
		UnityEngine.Object.Destroy(base.gameObject);
		Logic.inst.showUpperCamera(false);
	}
}
