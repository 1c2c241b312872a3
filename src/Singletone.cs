using UnityEngine;

/// <summary>
/// Scene singleton: the instance is the component found in the scene, or a new object holding it.
/// </summary>
public class Singletone<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T> ();
				if (_instance == null)
					_instance = new GameObject (typeof(T).Name).AddComponent<T> ();
			}
			return _instance;
		}
	}

	public static bool HasInstance
	{
		get { return _instance != null || FindObjectOfType<T> () != null; }
	}
}
