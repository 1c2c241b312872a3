/*
 * Shows and hides the settings panel and its credits. Each change plays an animation through
 * AnimationManager and is announced on a static event, and the credits scroll returns to its
 * starting height on every open and close.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SettingsPanelController : Singletone<SettingsPanelController> {
    public GameObject BackgroundFrame;
    public GameObject CreditsButton;
	public GameObject Credits;	
	public GameObject Version;
	public ScrollRect CreditsScroll;
	public float ScrollStartY;

	/// <summary>
	/// These start as empty delegates, so raising one with no subscribers doesn't throw.
	/// </summary>
	public static Action SettingsOnScreen = delegate { return; };
	public static Action SettingsOutOFScreen = delegate { return; };
	public static Action CreditsOnScreen = delegate { return; };
	public static Action CreditsOutOFScreen = delegate { return; };   

	void Awake()
	{
		// The local Y that the credits are reset to, as they are written back.
		ScrollStartY = CreditsScroll.content.transform.localPosition.y;
	}
	
    private void Start()
    {
        BackgroundFrame.SetActive(false);
    }

    /// <summary>
    /// The clip name is the object's name plus Show or Hide, so renaming the object changes which
    /// clip is requested.
    /// </summary>
    public void Show()
    {
        BackgroundFrame.SetActive(true);
        CreditsButton.SetActive(true);		
        Version.SetActive(true);
        SettingsOnScreen();
        Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(gameObject, name + "Show");
        
    }

    public void Hide()
    {
        BackgroundFrame.SetActive(false);
        CreditsButton.SetActive(false);		
        Version.SetActive(false);
        SettingsOutOFScreen();
        Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(gameObject, name + "Hide");
    }

    public void HideCredits()
    {
		CreditsScroll.content.transform.localPosition = new Vector2(CreditsScroll.content.transform.localPosition.x, ScrollStartY);
		CreditsOutOFScreen();
		Singletone<AnimationManager>.Instance.PlayAnimationBackwardAnyway(Credits);

    }

   /// <summary>
   /// The event fires before the scroll reset and the animation; HideCredits plays the same Credits
   /// animation backward.
   /// </summary>
   public void ShowCredits()
    {
		CreditsOnScreen();
		CreditsScroll.content.transform.localPosition = new Vector2(CreditsScroll.content.transform.localPosition.x, ScrollStartY);
		Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(Credits);

    }
}
