using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine with the host's scenes and prefabs registered.</summary>
public abstract class EngineTest
{
	static Dictionary<FieldInfo, object> initialHandlers;

	protected EngineTest()
	{
		EngineHost.Reset();
		ServiceState.Reset();
		Scenes.Register();
		RestoreStaticHandlers();
	}

	/// <summary>
	/// Static events outlive the objects of a test: each test starts with the handlers the types
	/// began with.
	/// </summary>
	static void RestoreStaticHandlers()
	{
		if (initialHandlers == null)
			initialHandlers = typeof(PopUpController).Assembly.GetTypes().Concat(typeof(SA_Singleton<>).Assembly.GetTypes())
				.Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly)
				.ToDictionary(f => f, f => f.GetValue(null));
		foreach (var kv in initialHandlers) kv.Key.SetValue(null, kv.Value);
	}

	protected static PlayerData Data { get { return Singletone<PlayerData>.Instance; } }

	/// <summary>Loads the Garage as a later load of the run (the services were started by the first), or as the first.</summary>
	protected static void LoadGarage(bool firstOfRun = false)
	{
		typeof(GarageUIController).GetField("IsFirstGarageSceneLaunch", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, firstOfRun);
		EngineHost.LoadScene("Garage");
		EngineHost.Frame();
	}

	/// <summary>The pop-up view while a pop-up is up, else null.</summary>
	protected static PopUpUI ShownPopUp()
	{
		foreach (UnityEngine.Object o in EngineHost.FindAll(typeof(PopUpUI), false)) return (PopUpUI)o;
		return null;
	}

	/// <summary>What the stand-ins print while the action runs.</summary>
	protected static string Captured(Action act)
	{
		System.IO.TextWriter old = Console.Out;
		var writer = new System.IO.StringWriter();
		Console.SetOut(writer);
		try { act(); } finally { Console.SetOut(old); }
		return writer.ToString();
	}

	/// <summary>A match's data holding one participant's run on Track1 with its stake.</summary>
	protected static byte[] Run(string participantId, int pot, float time)
	{
		var run = new MultiplayerReplayData(participantId, pot, new GhostReplayData("nuker", 3, "Track1", time, new byte[0], ""));
		var stream = new System.IO.MemoryStream();
		var writer = new System.IO.BinaryWriter(stream);
		writer.Write(1);
		writer.Write(run.Package.Length);
		writer.Write(run.Package);
		return stream.ToArray();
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
