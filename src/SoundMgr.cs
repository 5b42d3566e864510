using UnityEngine;

/// <summary>
/// The game's sounds and music. Sound is a device output that this build has not got, so each
/// sound is written to the log as it plays.
/// </summary>
public class SoundMgr : MonoBehaviour
{
	public static SoundMgr inst;

	public AudioPlayer audioPlayer = new AudioPlayer();
	public MusicPlayer musicPlayer = new MusicPlayer();

	void Awake()
	{
		inst = this;
	}
}

public class AudioPlayer
{
	public void playPopupOpen() { play("PopupOpen"); }
	public void playPopupClose() { play("PopupClose"); }
	public void playOrderClickDown() { play("OrderClickDown"); }
	public void playBoosterArrowReleased() { play("BoosterArrowReleased"); }
	public void playBoosterScooperAppear() { play("BoosterScooperAppear"); }
	public void playBoosterScooperLoop() { play("BoosterScooperLoop"); }
	public void playBubbleFruitForms() { play("BubbleFruitForms"); }
	public void playColorSwirlForms() { play("ColorSwirlForms"); }
	public void playShotGlassSpawned() { play("ShotGlassSpawned"); }
	public void playStripeBubbleMerges() { play("StripeBubbleMerges"); }
	public void playStripedFruitForms() { play("StripedFruitForms"); }

	public void stopLoopingSound(string name)
	{
		Debug.Log("SoundMgr: stop " + name);
	}

	void play(string name)
	{
		Debug.Log("SoundMgr: play " + name);
	}
}

public class MusicPlayer
{
	public enum Track
	{
		MapMusic
	}

	public void Play(Track track)
	{
		Debug.Log("SoundMgr: music " + track);
	}
}
