// Stand-in for Unity's GameObject, Transform and RectTransform: a plain hierarchy with positions
// (rotation and scale do not turn or stretch children), active flags and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		internal Func<GameObject> builder;
		internal bool isAsset;

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = new RectTransform();
			transform.owner = this;
			components.Add(transform);
			isAsset = !inScene;
			if (inScene) EngineHost.roots.Add(this);
		}

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset) return false;
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (!was && now) EngineHost.Activate(this);
			else if (was && !now) EngineHost.Deactivate(this);
		}

		/// <summary>The legacy Animation component of this object (null when it has none).</summary>
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			// Unity's AddComponent also adds the types named by [RequireComponent]; here the
			// component is only created and appended.
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour mb) EngineHost.Wake(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			foreach (GameObject go in EngineHost.Walk(this))
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				found.AddRange(go.GetComponents<T>());
			}
			return found.ToArray();
		}

		/// <summary>An active object by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject root in EngineHost.roots.ToArray())
				foreach (GameObject go in EngineHost.Walk(root))
					if (go.activeInHierarchy && (go.name == name || EngineHost.PathOf(go).EndsWith("/" + name) || EngineHost.PathOf(go) == name))
						return go;
			return null;
		}
	}

	public class Transform : Component, IEnumerable<Transform>
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		private Vector3 _localPosition;
		private Vector3 _euler;

		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }

		public Vector3 position
		{
			get { return parentT == null ? _localPosition : parentT.position + _localPosition; }
			set { _localPosition = parentT == null ? value : value - parentT.position; }
		}

		/// <summary>Read back between 0 and 360 on each axis, as the engine does.</summary>
		public Vector3 eulerAngles
		{
			get { return _euler; }
			set { _euler = new Vector3(Mathf.Repeat(value.x, 360f), Mathf.Repeat(value.y, 360f), Mathf.Repeat(value.z, 360f)); }
		}

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }

		public Transform GetChild(int index) { return children[index]; }

		public int GetSiblingIndex() { return parentT == null ? EngineHost.roots.IndexOf(gameObject) : parentT.children.IndexOf(this); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			else EngineHost.roots.Remove(gameObject);
			parentT = p;
			if (p != null) p.children.Add(this);
			else if (!gameObject.destroyed && !gameObject.isAsset) EngineHost.roots.Add(gameObject);
			if (worldPositionStays) position = world;
			bool now = gameObject.activeInHierarchy;
			if (!was && now) EngineHost.Activate(gameObject);
			else if (was && !now) EngineHost.Deactivate(gameObject);
		}

		public void SetAsLastSibling() { List<Transform> list = parentT?.children; if (list != null) { list.Remove(this); list.Add(this); } else { EngineHost.roots.Remove(gameObject); EngineHost.roots.Add(gameObject); } }

		public Transform Find(string n)
		{
			string[] parts = n.Split('/');
			Transform t = this;
			foreach (string part in parts)
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator<Transform> GetEnumerator() { return children.ToList().GetEnumerator(); }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>Every object of the stand-in carries a RectTransform; anchoredPosition is the local x, y.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		/// <summary>
		/// The size here is sizeDelta alone, always centred on the origin; in Unity, stretched
		/// anchors add the parent's size, and the pivot shifts x and y.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
	}
}
