// Stand-in for the Unity player loop and scene manager. Not part of Unity's API: the host program
// (example/) and the tests drive frames, register scene and prefab builders by name, and reset the
// engine through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Seconds of unscaled time one frame takes.</summary>
		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static string pendingScene;
		static float fixedAccumulator;
		static int fillDepth;

		public static string SceneName { get; private set; } = string.Empty;
		public static int FrameCount { get; private set; }

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		public static void RegisterPrefab(string path, Func<GameObject> builder) { prefabs[path] = builder; }

		/// <summary>Drops every object, the scene, the timers and the time itself; registrations stay.</summary>
		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray()) DestroyNow(go);
			roots.Clear();
			invokes.Clear();
			coroutines.Clear();
			pendingScene = null;
			SceneName = string.Empty;
			FrameCount = 0;
			fixedAccumulator = 0f;
			Time.Reset();
			Input.mousePosition = Vector3.zero;
			PlayerPrefs.Reset();
		}

		/// <summary>Loads a scene at once: drops what DontDestroyOnLoad did not keep and runs its builder.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
				throw new ArgumentException("Scene '" + name + "' is not registered");
			pendingScene = null;
			foreach (GameObject go in roots.ToArray())
				if (!go.keepOnLoad) DestroyNow(go);
			SceneName = name;
			build();
		}

		internal static void RequestLoad(string name) { pendingScene = name; }

		public static string PendingScene { get { return pendingScene; } }

		internal static GameObject LoadPrefabAsset(string path)
		{
			if (!prefabs.TryGetValue(path, out Func<GameObject> build)) return null;
			var asset = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
			asset.builder = build;
			return asset;
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		/// <summary>Runs frames until that much game time has passed.</summary>
		public static void RunFor(float seconds) { Frames(FramesFor(seconds)); }

		/// <summary>The frames that make that much game time at the present speed (real time while time is stopped).</summary>
		public static int FramesFor(float seconds)
		{
			float step = Time.timeScale > 0f ? FrameTime * Time.timeScale : FrameTime;
			return Math.Max(1, Mathf.CeilToInt(seconds / step - 0.001f));
		}

		public static void Frame()
		{
			FrameCount++;
			// Each frame adds the fixed FrameTime to the clock, whereas a Unity frame lasts as
			// long as the real frame rate allows.
			Time.Advance(FrameTime);

			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Message(mb, "Start"); }

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 0.00001f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Behaviours())
					if (mb.started && mb.isActiveAndEnabled) Message(mb, "FixedUpdate");
			}

			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || Time.time < inv.due - 0.00001f) continue;
				if (inv.target.destroyed) { invokes.Remove(inv); continue; }
				invokes.Remove(inv);
				Call(inv.target, inv.method, true);
			}

			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.isActiveAndEnabled) Message(mb, "Update");

			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
				if (co.lastStep == FrameCount) continue;
				Step(co);
			}

			if (pendingScene != null && !scenes.ContainsKey(pendingScene))
			{
				Debug.LogError("Scene '" + pendingScene + "' is not registered; " + SceneName + " stays");
				pendingScene = null;
			}
			if (pendingScene != null) LoadScene(pendingScene);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Walk(root))
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			return list;
		}

		internal static IEnumerable<GameObject> Walk(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Walk(child.gameObject))
					yield return g;
		}

		/// <summary>Live objects of a type in hierarchy order (components or game objects).</summary>
		public static IEnumerable<Object> FindAll(Type type, bool includeInactive)
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Walk(root))
				{
					if (!includeInactive && !go.activeInHierarchy) continue;
					if (type.IsInstanceOfType(go)) { yield return go; continue; }
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
				}
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
			return path;
		}

		// ---- life cycle ----

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			FillPlaceholders(mb);
			Message(mb, "Awake");
			if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
		}

		internal static void Activate(GameObject go)
		{
			foreach (GameObject g in Walk(go).ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (!mb.awoken) Wake(mb);
					else if (mb.enabled) Message(mb, "OnEnable");
				}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject g in Walk(go).ToArray())
			{
				if (g != go && !g.activeSelfFlag) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed)
					{
						StopCoroutines(mb);
						Message(mb, "OnDisable");
					}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && mb.awoken)
					{
						if (active && mb.enabled) Message(mb, "OnDisable");
						Message(mb, "OnDestroy");
					}
					c.destroyed = true;
				}
				go.destroyed = true;
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				roots.Remove(go);
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				if (comp is MonoBehaviour mb && mb.awoken)
				{
					if (mb.isActiveAndEnabled) Message(mb, "OnDisable");
					Message(mb, "OnDestroy");
				}
				comp.destroyed = true;
				comp.owner.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		/// <summary>A blank stand-in for each unassigned inspector reference, as a scene would have held it.</summary>
		static void FillPlaceholders(MonoBehaviour mb)
		{
			if (fillDepth > 6) return;
			fillDepth++;
			try
			{
				// Unity leaves an unassigned inspector reference null. Here each null public field
				// of a concrete Object type gets a fresh child GameObject, a component on such a
				// child, or a bare instance, with a cap on how deep nested fills go.
				foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) continue;
					if (f.GetValue(mb) is Object existing && existing != null) continue;
					if (f.FieldType == typeof(GameObject))
						f.SetValue(mb, Child(mb, f.Name));
					else if (typeof(Component).IsAssignableFrom(f.FieldType))
					{
						GameObject child = Child(mb, f.Name);
						Component c = typeof(Transform).IsAssignableFrom(f.FieldType) ? child.transform : child.AddComponent(f.FieldType);
						f.SetValue(mb, c);
					}
					else
						f.SetValue(mb, Activator.CreateInstance(f.FieldType, true));
				}
			}
			finally { fillDepth--; }
		}

		static GameObject Child(Component parent, string name)
		{
			var go = new GameObject(name);
			go.activeSelfFlag = false;
			go.transform.SetParent(parent.transform, false);
			go.activeSelfFlag = true;
			if (go.activeInHierarchy) Activate(go);
			return go;
		}

		// ---- messages, invokes, coroutines ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
			methods[(type, name)] = m;
			return m;
		}

		internal static void Message(Component target, string name) { Call(target, name, false); }

		static void Call(Component target, string name, bool required)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null)
			{
				if (required) Debug.LogError("Invoke: no method " + name + " on " + target.GetType().Name);
				return;
			}
			try
			{
				object result = m.Invoke(target, null);
				if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				// An exception from a message or an invoked method propagates to the caller, for
				// example out of Frame; Unity would log it and carry on with the other scripts.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time)
		{
			invokes.Add(new Invocation { target = mb, method = method, due = Time.time + time });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			var co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == mb).ToArray()) { co.done = true; coroutines.Remove(co); }
		}

		static void Step(Coroutine co)
		{
			co.lastStep = FrameCount;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				if (!top.MoveNext()) { co.stack.Pop(); continue; }
				if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
				// Any yield that is not an IEnumerator pauses the routine for exactly one frame;
				// in Unity, a yield instruction such as WaitForSeconds or WaitForFixedUpdate
				// decides the wait.
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}
	}
}
