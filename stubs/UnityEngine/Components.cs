// Stand-in for Unity's built-in components and assets: Camera (orthographic mapping), Light,
// Rigidbody, Animator, the legacy Animation, AudioSource and the blank art assets. They hold state;
// nothing is rendered, simulated or played: the Animation prints a line for each clip it plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;
		public bool orthographic = true;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return EngineHost.FindAll(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}

		float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 p = transform.position;
			return new Vector3((world.x - p.x) * PixelsPerUnit + Screen.width / 2f, (world.y - p.y) * PixelsPerUnit + Screen.height / 2f, world.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 p = transform.position;
			return new Vector3((screen.x - Screen.width / 2f) / PixelsPerUnit + p.x, (screen.y - Screen.height / 2f) / PixelsPerUnit + p.y, screen.z + p.z);
		}
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightShadows shadows = LightShadows.None;
	}

	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
	}

	/// <summary>Keeps its parameters; no state machine runs.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void Play(string state) { parameters["state"] = state; }
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		public float normalizedTime;
		public float time;
		public float length;
	}

	/// <summary>Legacy animation: clips are placeholders of no length, so a clip ends as soon as it plays.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public string lastPlayed;

		public AnimationState this[string clipName]
		{
			get
			{
				if (!states.TryGetValue(clipName, out AnimationState s))
					states[clipName] = s = new AnimationState { name = clipName };
				return s;
			}
		}

		public bool isPlaying { get { return false; } }
		public bool IsPlaying(string clipName) { return false; }
		public bool Play() { return Play(name); }

		/// <summary>Clips are blank: the clip ends at once, and a line says what would play.</summary>
		public bool Play(string clipName)
		{
			lastPlayed = clipName;
			this[clipName].normalizedTime = this[clipName].speed < 0 ? 0f : 1f;
			Console.WriteLine("animation " + EngineHost.PathOf(gameObject) + ": " + clipName + (this[clipName].speed < 0 ? " backward" : ""));
			return true;
		}
		public void Stop() { }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { rect = rect, texture = texture, name = texture != null ? texture.name : string.Empty };
		}
	}
}
