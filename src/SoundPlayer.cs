/*
 * Plays its single assigned clip through the game's shared SoundManager, which drops it when sound
 * effects are off.
 */
using UnityEngine;

public class SoundPlayer : AbstractSoundPlayer {

	public AudioClip sound;
	
	public override void Play () {
		Game.SoundManager.Play(sound);
	}
}
