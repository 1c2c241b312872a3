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

	public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8 }

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public RigidbodyConstraints constraints;
	}

	/// <summary>Keeps its parameters; no state machine runs.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
	}

	public class AnimationState
	{
		public float speed = 1f;
		public float normalizedTime;
		public float length;
	}

	/// <summary>Legacy animation: clips are placeholders of no length, so a clip ends as soon as it plays.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string lastPlayed;

		public AnimationState this[string clipName]
		{
			get
			{
				if (!states.TryGetValue(clipName, out AnimationState s))
					states[clipName] = s = new AnimationState();
				return s;
			}
		}

		public bool Play() { return Play(name); }

		/// <summary>Clips are blank: the clip ends at once, and a line says what would play.</summary>
		public bool Play(string clipName)
		{
			lastPlayed = clipName;
			this[clipName].normalizedTime = this[clipName].speed < 0 ? 0f : 1f;
			Console.WriteLine("animation " + EngineHost.PathOf(gameObject) + ": " + clipName + (this[clipName].speed < 0 ? " backward" : ""));
			return true;
		}	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object { }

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

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { rect = rect, name = texture != null ? texture.name : string.Empty };
		}
	}
}
