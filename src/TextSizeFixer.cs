/*
 * Once at start, sets the font size to screen width over the configured size (1080 over 40 gives
 * 27), then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSizeFixer : MonoBehaviour {

	Text txt;

	void Start () {
		txt = GetComponent<Text> ();
		txt.fontSize = Mathf.FloorToInt (Screen.height / (txt.fontSize * ((float)Screen.height / Screen.width)));
		txt.resizeTextForBestFit = false;
		Destroy (this);
	}
}
