/*
 * Exposes the pop-up's panels, texts, images, button layouts and button sprites as public fields
 * for other code to fill. It turns a button press into the static OnClick event. SetCornerImage
 * loads its sprite by name from Resources. ShowNote sets and shows the note panel, and OnDisable
 * hides it again, so a note does not carry over to the next showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pop-up view that PopUpController fills. Each button of the prefab calls ButtonClick with
/// its result code.
/// </summary>
public class PopUpUI : MonoBehaviour
{
	/// <summary>
	/// The empty starting delegate lets ButtonClick raise the event when nobody listens. Because
	/// the event is static, one subscription hears every PopUpUI instance.
	/// </summary>
	public static event Action<int> OnClick = delegate { };

	public Camera PopUpCamera;

	public RectTransform Content1;
	public Text Content1Title;
	public Text Content1Text;
	public Image Content1Img;

	public RectTransform Content2;
	public Text Content2Title;
	public Text Content2Text;
	public Image Content2Img;

	public Image CornerImage;
	public GameObject Note;
	public Text NoteText;

	public RectTransform Button1;
	public RectTransform Button2;
	public RectTransform Button3;
	public RectTransform Button2Facebook;

	public List<PopUpButtonUI> Buttons1List = new List<PopUpButtonUI> ();
	public List<PopUpButtonUI> Buttons2List = new List<PopUpButtonUI> ();
	public List<PopUpButtonUI> Buttons3List = new List<PopUpButtonUI> ();
	public List<PopUpButtonUI> Buttons2FacebookList = new List<PopUpButtonUI> ();

	public Sprite ButtonPinkSprite;
	public Sprite ButtonGreenSprite;
	public Sprite ButtonBlueSprite;
	public Sprite ButtonDarkBlueSprite;
	public Sprite ButtonOrangeSprite;
	public Sprite ButtonGreySprite;
	public Sprite ButtonGoldSprite;

	void OnDisable ()
	{
		Note.SetActive (false);
	}

	public void ButtonClick (int resultCode)
	{
		OnClick (resultCode);
	}

	/// <summary>
	/// The corner picture, hidden when the pop-up has none.
	/// </summary>
	public void SetCornerImage (string imgName)
	{
		// A null or empty name hides the image and leaves its old sprite in place; a name such as
		// "star" would load Resources/PopUpImages/star.
		bool hasImage = !string.IsNullOrEmpty (imgName);
		CornerImage.enabled = hasImage;
		if (hasImage)
			CornerImage.sprite = Resources.Load<Sprite> ("PopUpImages/" + imgName);
	}

	public void ShowNote (string str)
	{
		NoteText.text = str;
		Note.SetActive (true);
	}
}
