/*
 * Draws a leaderboard cup: a gray challenge shows locked at the gray size, and any other challenge
 * shows its golden fruit at the normal size, loaded from Resources under UITexture/Challenge. The
 * empty select and unselect overrides drop the selection visuals.
 */
using UnityEngine;

public class LeaderBoardCupView : CupItem
{
	public Color LeaderBoardCupColor;
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	public override void updateCupSprite()
	{
		ChallengeFruitState challengeFruitState = challenge.getFruitState();
		string texName = string.Empty;
		int spriteSize = 0;
		if (challengeFruitState == ChallengeFruitState.GRAY)
		{
			locked();
			backSprite.color = LeaderBoardCupColor;
			spriteSize = graySpriteSize;
		}
		else
		{
			normal();
			backSprite.color = LeaderBoardCupColor;
			spriteSize = normalSpriteSize;
			// Any non-gray state is replaced by GOLDEN before the sprite lookup.
			challengeFruitState = ChallengeFruitState.GOLDEN;
		}
		texName = challenge.getFruitSprite(challengeFruitState);
		cupTex.mainTexture = Resources.Load<Texture>("UITexture/Challenge/" + texName);
		cupTex.width = spriteSize;
		cupTex.height = spriteSize;
	}

	public override void select()
	{
		
	}
	
	public override void unselect ()
	{
		
	}
}
