/*
 * Configures one reusable pop-up button: its sprite, a label localized from a token, optional
 * extra text and a glow object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpButtonUI : MonoBehaviour {

	Text BtnTxt;
	Image BtnImg;

	public GameObject AdditiveTextObject;

	public GameObject GlowAnimation;

	void Awake () {
		BtnTxt = GetComponentInChildren<Text> ();
		BtnImg = GetComponent<Image> ();
	}

	void OnEnable () {
		// Re-localizes on enable only after SetSpriteAndText has stored a token.
		if (_token != null) {
			LocalizationUpdated ();
		}
	}

	/// <summary>
	/// Sets the label directly, but a later enable re-localizes from any token stored earlier.
	/// </summary>
	public void SetUnlocalizedText (string unlocalizedTxt) {
		BtnTxt.text = unlocalizedTxt;
	}

	public void SetAdditiveText (string txt) {
		// Null or empty text hides the extra text object instead of showing a blank.
		if (txt == null || txt == string.Empty) {
			AdditiveTextObject.SetActive (false);
		} else {
			AdditiveTextObject.SetActive (true);
			AdditiveTextObject.GetComponentInChildren<Text> ().text = txt;
		}
		
	}

	string _token;

	public void SetSpriteAndText(Sprite sp, string token) {
		BtnImg.sprite = sp;
		_token = token;
		LocalizationUpdated ();
	}

	void LocalizationUpdated () {
		BtnTxt.text = SA_Singleton<LocalizationController>.instance.GetLocalizedString (_token);
	}

	public void SetGlowAnimationState(bool state) {

		GlowAnimation.SetActive(state);
	}
}
