// The scenes and prefabs the game loads, composed minimally by name, with the few values a scene
// holds. Scene files are not part of the scripts; these builders stand in for them.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The game-service state file the run names (--service).</summary>
	public static string ServiceFile;

	public static void Register()
	{
		EngineHost.RegisterScene("Widgets", Widgets);
		EngineHost.RegisterScene("Garage", Garage);
		EngineHost.RegisterScene("TrackBlocks", TrackBlocks);
		EngineHost.RegisterPrefab("Prefabs/PopUp", PopUpPrefab);
		RegisterGaragePrefabs();
		RegisterRace();
		RegisterMap();
	}

	/// <summary>A new object under a parent (or at the root), inactive until its root is activated.</summary>
	public static GameObject Make(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>A root that stays hidden while fill gives it its parts and scene values (so they wake with them), then shows.</summary>
	static GameObject Built(string name, System.Action<GameObject> fill)
	{
		GameObject root = Make(name);
		root.SetActive(false);
		fill(root);
		root.SetActive(true);
		return root;
	}

	public static Text Label(string name, Transform parent, string text)
	{
		Text t = Make(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>An object under a parent with a label, shown or hidden.</summary>
	public static GameObject Panel(string name, Transform parent, string text, bool active = true)
	{
		GameObject go = Make(name, parent);
		if (text != null) Label("Label", go.transform, text);
		go.SetActive(active);
		return go;
	}

	public static Camera MainCamera(Transform parent = null)
	{
		GameObject cam = Make("Main Camera", parent);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return cam.GetComponent<Camera>();
	}

	/// <summary>The pop-up view: its contents and the one-, two-, three- and Facebook two-button layouts.</summary>
	static GameObject PopUpPrefab()
	{
		return Built("PopUp", root =>
		{
			GameObject view = Make("View", root.transform);
			PopUpUI ui = view.AddComponent<PopUpUI>();
			ui.Content1Img = Make("Image", Make("Content1", view.transform).transform).AddComponent<Image>();
			ui.Content1 = (RectTransform)ui.Content1Img.transform.parent;
			ui.Content1Title = Label("Title", ui.Content1, "");
			ui.Content1Text = Label("Text", ui.Content1, "");
			ui.Content2Img = Make("Reward", ui.Content1).AddComponent<Image>();
			ui.Content2 = (RectTransform)Make("Content2", view.transform).transform;
			ui.Content2Title = Label("Title", ui.Content2, "");
			ui.Content2Text = Label("Text", ui.Content2, "");
			ui.NoteText = Label("Note", view.transform, "");
			ui.Note = ui.NoteText.gameObject;
			ui.Button1 = Layout(view, "Buttons1", ui.Buttons1List, PopUpResults.CLOSE);
			ui.Button2 = Layout(view, "Buttons2", ui.Buttons2List, PopUpResults.YES, PopUpResults.NO);
			ui.Button3 = Layout(view, "Buttons3", ui.Buttons3List, PopUpResults.YES, PopUpResults.NO, PopUpResults.CLOSE);
			ui.Button2Facebook = Layout(view, "Buttons2Facebook", ui.Buttons2FacebookList, PopUpResults.NO, PopUpResults.CLOSE);
		});
	}

	/// <summary>A row of pop-up buttons, one for each code in the order they answer it (`call PopUpUI.ButtonClick CODE`).</summary>
	static RectTransform Layout(GameObject view, string name, System.Collections.Generic.List<PopUpButtonUI> list, params int[] codes)
	{
		GameObject row = Make(name, view.transform);
		for (int i = 0; i < codes.Length; i++)
		{
			GameObject b = Make("Button" + (i + 1), row.transform);
			b.AddComponent<Image>();
			Label("Label", b.transform, "");
			PopUpButtonUI button = b.AddComponent<PopUpButtonUI>();
			button.AdditiveTextObject = Make("Additive", b.transform);
			Label("Text", button.AdditiveTextObject.transform, "");
			button.GlowAnimation = Make("Glow", b.transform);
			list.Add(button);
		}
		return (RectTransform)row.transform;
	}
}
