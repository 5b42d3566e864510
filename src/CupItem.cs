/*
 * Shows one challenge's cup. setup stores the challenge and draws it; updateCupSprite sets the
 * lock icon, texture and size from whether the cup is won. Selecting only toggles the frame, and a
 * tap broadcasts the challenge's number.
 */
using UnityEngine;

/// <summary>
/// A challenge's cup: its fruit drawn gray or golden, locked until won; a tap makes its challenge
/// the current one ("Challenge current cup changed").
/// </summary>
public class CupItem : MonoBehaviour
{
	[SerializeField]
	protected UISprite backSprite;
	[SerializeField]
	protected UITexture cupTex;
	[SerializeField]
	protected GameObject lockIcon;
	[SerializeField]
	protected GameObject selectFrame;
	[SerializeField]
	protected int graySpriteSize = 80;
	[SerializeField]
	protected int normalSpriteSize = 100;

	public Challenge challenge;

	protected virtual void Awake()
	{
	}

	/// <summary>
	/// Must run before updateCupSprite or a tap, since both read challenge.
	/// </summary>
	public void setup(Challenge challenge)
	{
		this.challenge = challenge;
		updateCupSprite();
	}

	public virtual void updateCupSprite()
	{
		// Gray until cupWon; for challenge 2 unwon, this loads UITexture/Challenge/fruit_2_gray at
		// graySpriteSize (80 by default).
		ChallengeFruitState state = challenge.getFruitState();
		if (state == ChallengeFruitState.GRAY)
			locked();
		else
			normal();
		cupTex.mainTexture = Resources.Load<Texture>("UITexture/Challenge/" + challenge.getFruitSprite(state));
		cupTex.width = cupTex.height = state == ChallengeFruitState.GRAY ? graySpriteSize : normalSpriteSize;
	}

	public virtual void select()
	{
		selectFrame.SetActive(true);
	}

	public virtual void unselect()
	{
		selectFrame.SetActive(false);
	}

	protected void locked()
	{
		lockIcon.SetActive(true);
	}

	protected void normal()
	{
		lockIcon.SetActive(false);
	}

	void OnClick()
	{
		Messenger.Broadcast<int>("Challenge current cup changed", challenge.challengeIndex);
	}
}
