/*
 * Plays the popup open sound after the base Enter and the close sound after the base Exit.
 * Subclasses can clear soundEnabled or override either play method.
 */
using UnityEngine;

public class SoundDialog : MonoDialog 
{
	protected bool soundEnabled 
	{
		get;
		set;
	}

	protected override void Awake()
	{
		soundEnabled = true;
		base.Awake();
	}

	public override void  Enter(){
		base.Enter();
		playEnterSound();
	}

	public override void  Exit(){
		base.Exit();
		playExitSound();
	}

	protected virtual void playEnterSound()
	{
		if(soundEnabled)
		{
			SoundMgr.inst.audioPlayer.playPopupOpen();
		}
	}

	protected virtual void playExitSound()
	{
		if (soundEnabled)
		{
			SoundMgr.inst.audioPlayer.playPopupClose();
		}
	}
}
