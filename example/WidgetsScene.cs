// The Widgets scene: the controls that no script places (CheckBoxUI, MyHorizontalSlider,
// TextSizeFixer), one of each as a scene would hold it, to try them by hand.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>A check box whose first child is its check mark, a slider from a Min marker left of a Max marker, and a text whose inspector font size the fixer applies.</summary>
	static void Widgets()
	{
		Built("Widgets", root =>
		{
			Camera cam = MainCamera(root.transform);
			GameObject box = Make("CheckBox", root.transform);
			box.AddComponent<CheckBoxUI>();
			Label("CheckMark", box.transform, "checked").gameObject.SetActive(false);
			MyHorizontalSlider slider = Part<MyHorizontalSlider>("Slider", root.transform);
			slider.Cam = cam;
			slider.Min = Marker("Min", slider.transform, -3, 0);
			slider.Max = Marker("Max", slider.transform, 3, 0);
			slider.Handler = Marker("Handle", slider.transform, -3, 0);
			slider.BGFill = Marker("Fill", slider.transform, 0, 0);
			Text text = Label("Text", root.transform, "Sized to the screen");
			text.fontSize = 40;
			text.resizeTextForBestFit = true;
			text.gameObject.AddComponent<TextSizeFixer>();
		});
	}

	static RectTransform Marker(string name, Transform parent, float x, float y)
	{
		Transform t = Make(name, parent).transform;
		t.localPosition = new Vector3(x, y, 0);
		return (RectTransform)t;
	}
}
