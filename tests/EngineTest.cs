using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine with the host's scenes and prefabs registered.</summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		EngineHost.Reset();
		Scenes.Register();
	}

	/// <summary>A component on a new object, with its scene values set before it wakes.</summary>
	protected static T Add<T>(System.Action<T> setup = null, GameObject go = null) where T : Component
	{
		go = go ?? new GameObject(typeof(T).Name);
		bool active = go.activeSelf;
		go.SetActive(false);
		T c = go.AddComponent<T>();
		setup?.Invoke(c);
		go.SetActive(active);
		return c;
	}
}
