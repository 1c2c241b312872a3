using UnityEngine;

/// <summary>
/// Singleton whose object comes from its prefab: the instance is found in the scene, or the
/// prefab Prefabs/ClassName is instantiated.
/// </summary>
public class SingletonePrefab<T> : MonoBehaviour where T : MonoBehaviour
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
				{
					GameObject go = Instantiate (Resources.Load ("Prefabs/" + typeof(T).Name)) as GameObject;
					_instance = go.GetComponentInChildren<T> (true);
				}
			}
			return _instance;
		}
	}

	public static bool HasInstance
	{
		get { return _instance != null || FindObjectOfType<T> () != null; }
	}
}
