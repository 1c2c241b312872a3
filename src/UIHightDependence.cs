using UnityEngine;

/// <summary>
/// Keeps an element at the size of its InitialRect.
/// </summary>
public class UIHightDependence : MonoBehaviour
{
	public Rect InitialRect = new Rect (0, 0, 100, 100);

	void Update ()
	{
		((RectTransform)transform).sizeDelta = new Vector2 (InitialRect.width, InitialRect.height);
	}
}
