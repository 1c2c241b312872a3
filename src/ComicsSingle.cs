/*
 * Shows one comic page. Awake fills the tap prompt and info labels with localized strings. Each
 * time the page is enabled, it plays every image's animation forward and restarts a timer. Update
 * reveals the tap label after two seconds of unscaled time, then stops checking.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ComicsSingle : MonoBehaviour 
{
	public Comics ComicsName;	
	public List<GameObject> ImageList = new List<GameObject>();

	public GameObject TapLabelObject;
	public bool TapToOnScreen;

	public Text TapToText;
	public Text InfoText;

	public string TapToTextToken = "continue";
	public string InfoToken;

	private float StartComicsTime;

	void Awake()
	{
		TapToText.text = SA_Singleton<LocalizationController>.Instance.GetLocalizedString(TapToTextToken);
		InfoText.text = SA_Singleton<LocalizationController>.Instance.GetLocalizedString(InfoToken);
	}

	void OnEnable()
	{
		// Unscaled time keeps the two-second delay running even when Time.timeScale is zero.
		StartComicsTime = Time.unscaledTime;

		foreach(var item in ImageList)
		{
			Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(item);
		}
	}

	private void ShowTapToText()
	{
		TapToOnScreen = true;
		TapLabelObject.SetActive(true);
	}

	void Update()
	{
		// Once the label is shown, this flag ends the check for every later frame.
		if(TapToOnScreen)
			return;
		
		if(Time.unscaledTime-StartComicsTime>2)
		{
			ShowTapToText();
		}
	}
}
