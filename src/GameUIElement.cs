using UnityEngine;

/// <summary>
/// Marks a race control that GameUIController hides and shows with the race UI.
/// </summary>
public class GameUIElement : MonoBehaviour
{
	void Awake ()
	{
		Singletone<GameUIController>.Instance.UI.Add (gameObject);
	}
}
