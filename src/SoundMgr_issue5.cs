using UnityEngine;

/// <summary>
/// Only the sounds the board files ask for; made on first use.
/// </summary>
public partial class SoundMgr : MonoBehaviour
{
	static SoundMgr s_inst;

	public static SoundMgr inst
	{
		get { return s_inst ? s_inst : (s_inst = new GameObject("SoundMgr").AddComponent<SoundMgr>()); }
	}

	public AudioPlayer audioPlayer = new AudioPlayer();

	/// <summary>
	/// Plays the game's effects; remembers the last one played.
	/// </summary>
	public class AudioPlayer
	{
		public string lastPlayed;

		public void playStripedFruitForms() { lastPlayed = "StripedFruitForms"; }
		public void playBubbleFruitForms() { lastPlayed = "BubbleFruitForms"; }
		public void playColorSwirlForms() { lastPlayed = "ColorSwirlForms"; }
		public void playShotGlassSpawned() { lastPlayed = "ShotGlassSpawned"; }
		public void playStripeBubbleMerges() { lastPlayed = "StripeBubbleMerges"; }
	}
}
