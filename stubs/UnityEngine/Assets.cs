// Stand-in for Unity's assets, audio, animation and rendering components (not the engine): plain
// holders of what is set on them. Audio sources report each sound that starts to the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Font : Object { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader here, unlike Unity, where Shader.Find returns null when no
		/// shader of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			colors = new Color[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public int particleCount;

		public void ClearParticles() { particleCount = 0; }
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds; the host sets it on the blank clips it makes.</summary>
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		bool playing;
		float endTime;
		float oneShotEndTime;

		public bool isPlaying
		{
			get
			{
				float now = Time.realtimeSinceStartup;
				return (playing && (loop || now < endTime)) || now < oneShotEndTime;
			}
		}

		public void Play()
		{
			if (!clip) return;
			playing = true;
			endTime = Time.realtimeSinceStartup + clip.length;
			Report(clip);
		}

		public void Pause() { playing = false; }

		public void Stop()
		{
			playing = false;
			oneShotEndTime = 0;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (!clip) return;
			oneShotEndTime = Mathf.Max(oneShotEndTime, Time.realtimeSinceStartup + clip.length);
			Report(clip);
		}

		static void Report(AudioClip clip)
		{
			Engine.Sounds.Add(clip.name);
			Engine.Write("sound: " + clip.name);
		}
	}

	public class AnimationClip : Object { }

	public enum AnimationPlayMode { Stop, Queue, Mix }

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		string playing;

		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }

		public bool IsPlaying(string name) { return playing == name; }

		public bool Play()
		{
			if (!clip) return false;
			playing = clip.name;
			return true;
		}

		public bool Play(string animation, AnimationPlayMode mode)
		{
			if (!clips.ContainsKey(animation)) return false;
			playing = animation;
			return true;
		}

		public void Stop() { playing = null; }
	}

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	/// <summary>Editor drawing: compiles, does nothing.</summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireSphere(Vector3 center, float radius) { }

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
