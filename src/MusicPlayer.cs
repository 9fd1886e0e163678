/*
 * Waits delay seconds, then passes the clip to the shared sound manager; when disabled, it stops
 * music only if that clip is still current, playing and not fading.
 */
using UnityEngine;
using System.Collections;

public class MusicPlayer : MonoBehaviour
{
	public AudioClip music;

	public float delay = 0.0f;
	public float fadeInTime = 0.0f;
	public float volume = 1.0f;
	public bool stopOnDisable = true;
	
	void Start ()
	{
		// Started by name, so the coroutine gets delay as its one argument.
		StartCoroutine("PlayMusic", delay);
	}
	
	IEnumerator PlayMusic(float delay)
	{
		yield return new WaitForSeconds(delay);
	    Game.SoundManager.PlayMusic(music, fadeInTime, volume);
	}

	void OnDisable ()
	{
	    if (stopOnDisable && Game.SoundManager.IsPlayingMusic && !Game.SoundManager.IsFadingMusic && Game.SoundManager.CurrentMusic == music)
		Game.SoundManager.StopMusic();
	}
}
