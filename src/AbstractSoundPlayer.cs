/*
 * Base component whose Start calls the subclass's Play when playOnStart is set.
 */
using UnityEngine;

public abstract class AbstractSoundPlayer : MonoBehaviour
{
	public abstract void Play();

	public bool playOnStart = true;

	void Start()
	{
		if (playOnStart)
			Play();
	}
}
