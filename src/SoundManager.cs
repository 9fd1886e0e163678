/*
 * Manages audio as a pool of AudioSource components on its own GameObject. One looping music
 * channel is created in Start, and effect channels are added on demand and reused once idle. The
 * music and effect toggles are saved through Game settings. Music fades go through one shared
 * VolumeTransition, which Update samples every frame; a finished fade-out stops the channel. Start
 * must run before AddChannel or any music method, because it creates the list and the music
 * channel.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	
	/// <summary>
	/// This holds the music channel too, which FindFreeChannel skips.
	/// </summary>
	List<AudioSource> channels;
	AudioSource musicChannel;

	enum TransitionState {
		None,
		FadeIn,
		FadeOut
	}
	VolumeTransition musicVolumeTransition;
	TransitionState musicTransitionState = TransitionState.None;
	class VolumeTransition {
		float startVolume;
		float endVolume;
		float startTime;
		float endTime;
	
		public VolumeTransition () {
		}
		
		public void Start(float startVolume, float endVolume, float duration) {
			startTime = Time.time ;
			endTime = startTime+duration;
			this.startVolume = startVolume;
			this.endVolume = endVolume;
			Debug.Log ("Starting volume transition from "+startVolume.ToString("N2")+" to "+endVolume.ToString("N2")+" over "+duration.ToString("N2")+" seconds ");
		}
		
		public float Volume {
			get {
				// t is the fraction of the duration elapsed. For example, fading 0 to 1 over 2
				// seconds, at half a second after start t = 1 - 1.5/2 = 0.25, giving volume 0.25.
				// Callers only start a transition with a positive duration.
				float t = Mathf.Clamp(1f - (endTime-Time.time)/(endTime-startTime), 0f, 1f);
				return Mathf.Lerp(startVolume, endVolume, t);
			}
		}
		
		public bool IsFinished {
			get {
				// The comparison is strict, so the transition ends on the first frame after
				// endTime.
				return endTime<Time.time;
			}
		}
	}
		
	bool autoCenterOnCamera = true;
	
	#region State
	public bool IsFadingMusic {
		get {
			return (musicTransitionState!=TransitionState.None);
		}
	}


#region Music Channel
	bool musicEnabled = true;
	public bool MusicEnabled {
		get {
			return musicEnabled;
		}
		set {
			// The setter acts only on a change, so setting the same value neither saves again nor
			// touches playback.
			if (value!=musicEnabled) {
				musicEnabled = value;
				Game.SaveBoolSetting("music", musicEnabled);
				if (musicChannel) {
					if (musicEnabled) {
						// This avoids restarting a clip that is already playing.
						if (!musicChannel.isPlaying)
							musicChannel.Play();
					} else {
						musicChannel.Pause();
					}
				}
			}
		}
	}

	public AudioClip CurrentMusic {
		get {
			return musicChannel ? musicChannel.clip : null;
		}
	}
#endregion
#region SoundFx Channels
	bool soundFxEnabled = true;
	public bool SoundFxEnabled {
		get {
			return soundFxEnabled;
		}
		set {
			if (soundFxEnabled!=value) {
				soundFxEnabled = value;
				Game.SaveBoolSetting("sound", soundFxEnabled);
			}
		}
	}
#endregion
#endregion
	#region MonoBehaviour interface
	
	// Use this for initialization
	void Start () {
		musicVolumeTransition = new VolumeTransition();
		
		// Create our set of channels
		channels = new List<AudioSource>();
		
		musicChannel = AddChannel();
		musicChannel.loop = true;
		// Starting at zero volume lets the first faded PlayMusic rise from silence.
		musicChannel.volume = 0;
		
		// The saved values are written straight into the fields, bypassing the setters, so loading
		// neither saves again nor plays or pauses.
		soundFxEnabled = Game.GetBoolSetting("sound", soundFxEnabled);
		musicEnabled = Game.GetBoolSetting("music", musicEnabled);
	}
	
	void OnLevelWasLoaded(int level) {
		if (autoCenterOnCamera && Camera.main!=null)
			transform.position = Camera.main.transform.position;
	}
	#endregion
	
	#region Channel Management
	/// <summary>
	/// Add a new channel to the mix.
	/// </summary>
	public AudioSource AddChannel() {
		AudioSource channel = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		channels.Add (channel);
		return channel;
	}
	
	/// <summary>
	/// Find an audio channel that is free for playing.   It will add a new one if one isn't available.
	/// </summary>
	public AudioSource FindFreeChannel() {
		// This is a linear scan. The pool grows only when every effect channel is busy, and
		// channels are never removed.
		foreach (AudioSource channel in channels) {
			if (channel == musicChannel)
				continue;
			if (!channel.isPlaying) {
				return channel;
			}
		}
		
		return AddChannel();		
	}
	#endregion
	#region Play Methods
	/// <summary>
	/// Play effect sound.
	/// </summary>
	public void Play(AudioClip clip) {
		if (!SoundFxEnabled)
			return;

		AudioSource channel = FindFreeChannel();
		channel.PlayOneShot(clip);
	}
	
	public void PlayRandom(AudioClip[] clips) {
		// The integer overload of Random.Range excludes its upper bound, so any index is valid for
		// a non-empty array. For an empty array the index 0 is out of range.
		Play(clips[Random.Range(0, clips.Length)]);
	}
	#endregion
	#region Music Fading
	
	
	// Update is called once per frame
	void Update () {
		UpdateMusicVolumeTransition();
	}
	
	/// <summary>
	/// Plays the music clip with the given
	/// fade-in.
	/// </summary>
	/// <param name='music'>
	/// Music.
	/// </param>
	/// <param name='fadeInTime'>
	/// Fade time.
	/// </param>
	/// <param name='volume'>
	/// Target volume.
	/// </param>
	public void PlayMusic(AudioClip music, float fadeInTime, float volume) {
		if (!musicChannel)
			return;
		
		musicChannel.clip = music;
		
		// The fade begins from the current volume, so calling this again in the middle of a fade
		// continues without a jump.
		if (fadeInTime>0) {
			musicTransitionState = TransitionState.FadeIn;
			musicVolumeTransition.Start(musicChannel.volume, volume, fadeInTime);
		} else {
			// A non-positive fade time sets the volume at once and cancels any fade in progress.
			musicChannel.volume = volume;
			musicTransitionState = TransitionState.None;
		}
		
		// The clip and volume are set even when music is off, so the MusicEnabled setter can start
		// the clip later.
		if (MusicEnabled)
			musicChannel.Play();
	}

	public void StopMusic() {
		StopMusic(0);
	}
	
	public void StopMusic(float fadeOutTime) {
		if (!musicChannel)
			return;
		
		if (fadeOutTime>0) {
			musicTransitionState = TransitionState.FadeOut;
			// The channel keeps playing while it fades to zero. UpdateMusicVolumeTransition stops
			// it once the transition is finished.
			musicVolumeTransition.Start(musicChannel.volume, 0, fadeOutTime);
		} else {
			musicChannel.Stop();
		}
	}
	public void PauseMusic() {
		musicChannel.Pause();
	}
	public void ResumeMusic() {
		musicChannel.Play();
	}

	public bool IsPlayingMusic {
		get {
			return musicChannel != null && musicChannel.isPlaying;
		}
	}
	
	void UpdateMusicVolumeTransition() {
		if (!musicChannel)
			return;
		
		if (musicTransitionState == TransitionState.None)
			return;
		
		// Set the volume
		float v = musicVolumeTransition.Volume;
		musicChannel.volume = v;
		
		// If the transition is finished, stop or end it.
		if (musicVolumeTransition.IsFinished) {
			Debug.Log (musicTransitionState.ToString() + " transition complete");
			if (musicTransitionState == TransitionState.FadeOut) {
				// With a zero fade time this stops the channel immediately. The state is cleared
				// afterwards, which ends the transition.
				StopMusic();
			}
			musicTransitionState = TransitionState.None;
		}
	}
	#endregion
}
