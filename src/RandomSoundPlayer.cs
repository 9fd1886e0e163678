/*
 * Hands the whole sounds array to the sound manager's PlayRandom.
 */
using UnityEngine;

public class RandomSoundPlayer : AbstractSoundPlayer
{
	public AudioClip[] sounds;

	public override void Play()
	{
		Game.SoundManager.PlayRandom(sounds);
	}
}
