using System;
using UnityEngine;

/// <summary>
/// Scene singleton: the instance is the component found in the scene, or a new object holding it.
/// </summary>
public class Singletone<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get { return Find (() => new GameObject (typeof(T).Name).AddComponent<T> ()); }
	}

	/// <summary>
	/// The instance kept, else the component found in the scene, else the one create makes.
	/// </summary>
	public static T Find (Func<T> create)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<T> ();
			if (_instance == null)
				_instance = create ();
		}
		return _instance;
	}

	public static bool HasInstance
	{
		get { return _instance != null || FindObjectOfType<T> () != null; }
	}
}
