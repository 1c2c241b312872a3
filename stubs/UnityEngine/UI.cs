// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): the components keep
// their values; the host's `screen` command prints the texts of the active ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>>();
		public void AddListener(Action<T> a) { listeners.Add(a); }
		public void RemoveListener(Action<T> a) { listeners.Remove(a); }
		public void Invoke(T arg) { foreach (Action<T> a in listeners.ToArray()) a(arg); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize { get; set; } = 14;
		public bool resizeTextForBestFit { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public Sprite overrideSprite;
	}

	public class Button : Behaviour
	{
	}

	public class ScrollRect : Behaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		RectTransform _content;

		/// <summary>Made on first use when the scene set none, as a scene's scroll view holds one.</summary>
		public RectTransform content
		{
			get
			{
				if (_content == null)
				{
					var go = new GameObject("Content");
					go.transform.SetParent(transform, false);
					_content = (RectTransform)go.transform;
				}
				return _content;
			}
			set { _content = value; }
		}
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		Vector2 normalized = new Vector2(0f, 1f);

		public float verticalNormalizedPosition
		{
			get { return normalized.y; }
			set { if (normalized.y != value) { normalized.y = value; onValueChanged.Invoke(normalized); } }
		}
	}
}
