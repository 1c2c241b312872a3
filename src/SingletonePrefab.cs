using UnityEngine;

/// <summary>
/// Singleton whose object comes from its prefab: the instance is found in the scene, or the
/// prefab Prefabs/ClassName is instantiated.
/// </summary>
public class SingletonePrefab<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance
	{
		get { return Singletone<T>.Find (() => (Instantiate (Resources.Load ("Prefabs/" + typeof(T).Name)) as GameObject).GetComponentInChildren<T> (true)); }
	}

	public static bool HasInstance
	{
		get { return Singletone<T>.HasInstance; }
	}
}
