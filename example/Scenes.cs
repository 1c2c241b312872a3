// The scenes and prefabs the game loads, composed minimally by name, with the few values a scene
// holds. Scene files are not part of the scripts; these builders stand in for them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>The game-service state file the run names (--service).</summary>
	public static string ServiceFile;

	public static void Register()
	{
		EngineHost.RegisterScene("Garage", Garage);
	}

	/// <summary>A new object under a parent (or at the root), inactive until its root is activated.</summary>
	public static GameObject Make(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static Text Label(string name, Transform parent, string text)
	{
		Text t = Make(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Camera MainCamera(Transform parent = null)
	{
		GameObject cam = Make("Main Camera", parent);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return cam.GetComponent<Camera>();
	}

	static void Garage()
	{
		GameObject root = Make("Garage");
		root.SetActive(false);
		MainCamera(root.transform);
		GameObject tv = Make("TV", root.transform);
		GarageTVController tvc = tv.AddComponent<GarageTVController>();
		tvc.Football = Make("Football", tv.transform);
		Label("Label", tvc.Football.transform, "football");
		tvc.Lottery = Make("Lottery", tv.transform);
		Label("Label", tvc.Lottery.transform, "lottery");
		tvc.Lottery.SetActive(false);
		root.SetActive(true);
	}
}
