// Stand-in for Unity's runtime services: Time, Input, Screen, Application, Debug, Resources,
// PlayerPrefs and the inspector attribute HideInInspector. The host sets the pointer and the prefs file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's clock, input, screen, platform, logging, resources and PlayerPrefs as
	/// static state the host drives.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float frame)
		{
			unscaledDeltaTime = frame;
			unscaledTime += frame;
			deltaTime = frame * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Input
	{
		/// <summary>Set by the host (the player's pointer).</summary>
		public static Vector3 mousePosition { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here, unlike Unity's read-only Screen.width and Screen.height.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		/// <summary>The game's target. Never an editor platform.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// Always false in this stub, unlike Unity, where it is true inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get { return EngineHost.SceneName; } }

		/// <summary>The load happens at the end of the current frame, after the scripts of this frame ran.</summary>
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }

		/// <summary>
		/// Only prints the address here; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = string.Empty;
	}

	public static class Resources
	{
		/// <summary>Where the game's Resources folder was copied beside the program.</summary>
		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static readonly Type[] art = { typeof(Sprite), typeof(Texture2D), typeof(AudioClip), typeof(Material), typeof(Shader) };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>A registered prefab, a text file under Resources, or a blank placeholder for art.</summary>
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				GameObject prefab = EngineHost.LoadPrefabAsset(path);
				if (prefab != null) return prefab;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindFile(path);
				if (file != null) return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
			}
			// Any path gives a blank art object here, unlike Unity, which returns null when no
			// asset is at the path.
			if (art.Contains(type))
			{
				var blank = (Object)Activator.CreateInstance(type, true);
				blank.name = path.Substring(path.LastIndexOf('/') + 1);
				return blank;
			}
			return null;
		}

		static string FindFile(string path)
		{
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(path);
			return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem);
		}
	}

	/// <summary>Kept in memory, and in a plain file of key, type and value lines when the host names one.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		/// <summary>Set by the host; loads what the file holds.</summary>
		public static string FilePath
		{
			get { return file; }
			set
			{
				file = value;
				values.Clear();
				if (file == null || !File.Exists(file)) return;
				foreach (string line in File.ReadAllLines(file))
				{
					string[] p = line.Split('\t');
					if (p.Length < 3) continue;
					string v = string.Join("\t", p.Skip(2));
					if (p[1] == "int") values[p[0]] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (p[1] == "float") values[p[0]] = float.Parse(v, CultureInfo.InvariantCulture);
					else values[p[0]] = Uri.UnescapeDataString(v);
				}
			}
		}

		internal static void Reset() { values.Clear(); file = null; }

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static int GetInt(string key, int def = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : def; }
		public static float GetFloat(string key, float def = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : def; }
		public static string GetString(string key, string def = "") { return values.TryGetValue(key, out object v) && v is string s ? s : def; }

		/// <summary>
		/// Each set writes the file at once here, while Unity saves on quit or on PlayerPrefs.Save.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value ?? string.Empty; Save(); }

		public static void Save()
		{
			if (file == null) return;
			File.WriteAllLines(file, values.Select(kv =>
				kv.Key + "\t" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" +
				(kv.Value is string s ? Uri.EscapeDataString(s) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}
