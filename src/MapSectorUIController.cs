using System;
using UnityEngine;

/// <summary>
/// The map's sector of the current block; reports the player's press and release on it.
/// </summary>
public class MapSectorUIController : MonoBehaviour
{
	public event Action OnPointerDown = delegate { };
	public event Action OnPointerUp = delegate { };

	public void PointerDown ()
	{
		OnPointerDown ();
	}

	public void PointerUp ()
	{
		OnPointerUp ();
	}
}
