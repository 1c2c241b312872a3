/*
 * Queues and shows game pop-ups through one persistent view loaded from a Resources prefab.
 * Pending templates sit in a linked list kept in ascending priority order, and the last node is
 * the one displayed. The ShowPopUp overloads fetch a template, attach a close callback and insert
 * it; they render at once only when nothing was pending, or when insertion finds the newcomer
 * outranks every queued one. A button click comes back through PopUpUI.OnClick to ButtonClicked,
 * and DismissPopUp removes the current pop-up and shows the next highest or hides the view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using UnityEngine.UI;

public class PopUpController : Singletone<PopUpController> {

    private PopUpUI PopUpView;
    private LinkedList<PopUpTemplate> PopUpsCollection = new LinkedList<PopUpTemplate>();
    private List<PopUpButtonUI> CurrentButtonsList;
    private PopUpTemplate CurrentPopUp;

	void Awake () {
		// The controller, and in Init the view, survive scene loads, so queued pop-ups carry
		// across scenes.
		DontDestroyOnLoad (gameObject);
		Init();
        // PopUpUI reports each button click here as an index into the current pop-up's buttons.
        PopUpUI.OnClick += ButtonClicked;
    }

	/// <summary>
	/// The list picked by the last shown layout; null until a pop-up has been shown.
	/// </summary>
	public List<PopUpButtonUI> ButtonsList { get { return CurrentButtonsList; } }

	/// <summary>
	/// Show tooltip with note.
	/// </summary>
    public void ShowNote(string str)
    {
        // Notes only show over an open pop-up; with an empty queue the call does nothing.
        if (PopUpsCollection.Count > 0)
        {
            PopUpView.ShowNote(str);
        }
    }

    /// <summary>
    /// Inserts new popup to collection. Automatically remove another popups with the same type. Show popup, if ShowInQueue == false and PriorityPopupType == false.
    /// </summary>
    public void ShowPopUp(PopUpTemplate popup, System.Action<int> Act = null)
	{
		popup.OnClose = Act;
		// With pop-ups pending, insertion alone decides whether this one preempts the visible one.
		if (PopUpsCollection.Count > 0)
		{
			InsertPopUpToCollection(popup);
			return;
		}
		// The queue was empty, so the new pop-up is the last node and is shown at once.
		InsertPopUpToCollection(popup);
		ShowPopUp();
	}

    public void ShowPopUp(PopUp TypeName, System.Action<int> Act = null)
    {
        PopUpTemplate popup = SA_Singleton<PopUpConfig>.instance.GetPopUpTemplate(TypeName);
        popup.OnClose = Act;
        if (PopUpsCollection.Count > 0)
        {
            InsertPopUpToCollection(popup);
            return;
        }
        InsertPopUpToCollection(popup);
        ShowPopUp();
    }


    public void ShowPopUp(PopUp TypeName, string ItemId, System.Action<int> Act = null)
    {
        PopUpTemplate popup = SA_Singleton<PopUpConfig>.instance.GetPopUpTemplate(TypeName);
        popup.OnClose = Act;
        if (PopUpsCollection.Count > 0)
        {
            InsertPopUpToCollection(popup);
            return;
        }
        InsertPopUpToCollection(popup);
        // The item id selects the reward sprite in ShowPopUp(string).
        ShowPopUp(ItemId);
    }

    public void ShowPopUp(PopUp TypeName, Sprite img, System.Action<int> Act = null)
    {
        PopUpTemplate popup = SA_Singleton<PopUpConfig>.instance.GetPopUpTemplate(TypeName);
        popup.OnClose = Act;
        if (PopUpsCollection.Count > 0)
        {
            InsertPopUpToCollection(popup);
            return;
        }
        InsertPopUpToCollection(popup);
        // Uses the sprite layout, which stretches the content image to the sprite's aspect.
        ShowPopUp(img);
    }

    public void DismissPopUp()
    {
        // Remove(T) drops the first node equal to the current template; CurrentPopUp is cleared so
        // the same reference is not removed again.
        if (CurrentPopUp != null)
        {
            PopUpsCollection.Remove(CurrentPopUp);
			CurrentPopUp = null;
        }
        // Shows the new last node, the highest priority left, or hides the view when nothing
        // remains.
        if (PopUpsCollection.Count > 0)
        {
            ShowPopUp();
        }
        else
        {
            HidePopUp();
        }
    }

    private void Init()
    {
		// The prefab is instantiated once; later calls keep the existing view.
		if (PopUpView == null) {
			var popUpObject = Instantiate (Resources.Load ("Prefabs/PopUp")) as GameObject;
			PopUpView = popUpObject.GetComponentInChildren<PopUpUI>();
			DontDestroyOnLoad(PopUpView.gameObject);
		}
	}

    private void InsertPopUpToCollection(PopUpTemplate tpl)
    {
        if (PopUpsCollection.Count == 0)
        {
            PopUpsCollection.AddLast(tpl);
            return;
        }

        LinkedListNode<PopUpTemplate> node = null;

        // Walks from lowest to highest priority; Last.Next is null, so the loop covers every node.
        for (LinkedListNode<PopUpTemplate> t = PopUpsCollection.First; t != PopUpsCollection.Last.Next; t = t.Next)
        {
            // Finds the first node with equal or higher priority; e.g. priorities [1,3] plus 2
            // gives [1,2,3], and a new 3 lands before the old 3, so the visible one stays.
            if (t.Value.Priority >= tpl.Priority)
            {
                node = t;
                break;
            }
        }

        if (node != null)
        {
            PopUpsCollection.AddBefore(node, tpl);
        }
        else
        {
            // Nothing ranks as high, so the newcomer becomes last and preempts the visible pop-up;
            // e.g. [1,3] plus 5 shows 5 at once.
            PopUpsCollection.AddLast(tpl);
            HidePopUp();
            CurrentPopUp = tpl;
            ShowPopUp();
        }
    }

    private Sprite GetImage(string ImgName)
    {
        // Loads from the Resources PopUpImages folder; Resources.Load returns null for a name it
        // cannot find.
        return Resources.Load<Sprite>("PopUpImages/" + ImgName);
    }

    /// <summary>
    /// The callback receives the button index and runs before any dismissal. It may itself dismiss
    /// or replace the pop-up, which is why the click closes only the pop-up that was clicked.
    /// </summary>
    private void ButtonClicked(int button)
    {
        PopUpTemplate clicked = CurrentPopUp;
        if (CurrentPopUp.OnClose != null)
        {
            CurrentPopUp.OnClose(button);
        }
        if (CurrentPopUp != clicked) return;
        if (CurrentPopUp.CloseByAnyClick)
        {
            this.DismissPopUp();
        }
    }

    private PopUpTemplate GetNextPopUp()
    {
        // Last holds the highest priority; callers only reach this with a non-empty queue.
        return PopUpsCollection.Last.Value;
    }

    private void HidePopUp()
    {
        PopUpView.gameObject.SetActive(false);
    }

	void ShowPopUp(Sprite sprite)
	{
		CurrentPopUp = GetNextPopUp();
        // Higher priority draws above lower; priority 2 gives camera depth 8.
        PopUpView.PopUpCamera.depth = 6 + CurrentPopUp.Priority;
		PopUpView.gameObject.SetActive(true);
		// Hides the reward image that the string overload may have enabled.
		PopUpView.Content2Img.enabled = false;
		PopUpView.SetCornerImage (CurrentPopUp.CornerImgName);
		PopUpView.Content1.gameObject.SetActive(true);
		PopUpView.Content2.gameObject.SetActive(false);
		
		PopUpView.Content1Title.text = SA_Singleton<LocalizationController>.instance.GetLocalizedString (CurrentPopUp.Title);


		PopUpView.Content1Text.text = SA_Singleton<LocalizationController>.instance.GetLocalizedString (CurrentPopUp.Text);


		// Scales the image width so the sprite keeps its aspect at the image's height. ipx reduces
		// to image height over sprite height; with a 200x100 image and a 400x100 sprite, ipx is 1,
		// finalWidth 400 and scaleX 2.
		float ipx = PopUpView.Content1Img.rectTransform.rect.height / (sprite.rect.height / 100) / 100;
		float finalWidth = sprite.rect.width * ipx;
		float scaleX = finalWidth / (PopUpView.Content1Img.rectTransform.rect.width / 100) / 100;
		PopUpView.Content1Img.rectTransform.localScale = new Vector3(scaleX, 1, 1);
		PopUpView.Content1Img.sprite = sprite;
		
		// Picks the button layout by count; two buttons on the mopedka_fb pop-up use the Facebook
		// layout, and any count other than 2 or 3 falls back to the single-button layout.
		switch (CurrentPopUp.Buttons.Count)
		{
		case 1:
			PopUpView.Button1.gameObject.SetActive(true);
			PopUpView.Button2.gameObject.SetActive(false);
			PopUpView.Button3.gameObject.SetActive(false);
			PopUpView.Button2Facebook.gameObject.SetActive(false);
			CurrentButtonsList = PopUpView.Buttons1List;
			break;
		case 2:
			if (CurrentPopUp.ID.Equals("mopedka_fb"))
			{
				PopUpView.Button1.gameObject.SetActive(false);
				PopUpView.Button2.gameObject.SetActive(false);
				PopUpView.Button3.gameObject.SetActive(false);
				PopUpView.Button2Facebook.gameObject.SetActive(true);
				CurrentButtonsList = PopUpView.Buttons2FacebookList;
			}
			else
			{
				PopUpView.Button1.gameObject.SetActive(false);
				PopUpView.Button2.gameObject.SetActive(true);
				PopUpView.Button3.gameObject.SetActive(false);
				PopUpView.Button2Facebook.gameObject.SetActive(false);
				CurrentButtonsList = PopUpView.Buttons2List;
			}
			break;
		case 3:
			PopUpView.Button1.gameObject.SetActive(false);
			PopUpView.Button2.gameObject.SetActive(false);
			PopUpView.Button3.gameObject.SetActive(true);
			PopUpView.Button2Facebook.gameObject.SetActive(false);
			CurrentButtonsList = PopUpView.Buttons3List;
			break;
		default:
			PopUpView.Button1.gameObject.SetActive(true);
			PopUpView.Button2.gameObject.SetActive(false);
			PopUpView.Button3.gameObject.SetActive(false);
			PopUpView.Button2Facebook.gameObject.SetActive(false);
			CurrentButtonsList = PopUpView.Buttons1List;
			break;
		}
		
		UpdateButtonsSprite();
	}
	
    private void ShowPopUp(string itemId = null)
    {
        CurrentPopUp = GetNextPopUp();
        PopUpView.PopUpCamera.depth = 6 + CurrentPopUp.Priority;
		PopUpView.gameObject.SetActive(true);
		// Undoes any horizontal stretch left by the sprite overload.
		PopUpView.Content1Img.transform.localScale = Vector3.one;
		PopUpView.SetCornerImage (CurrentPopUp.CornerImgName);
        Sprite img;
        // An image name of empty selects the text-only Content2 layout.
        if (CurrentPopUp.ImgName != null && CurrentPopUp.ImgName.Equals("empty"))
        {
            PopUpView.Content2.gameObject.SetActive(true);
            PopUpView.Content1.gameObject.SetActive(false);
            PopUpView.Content2Title.text = SA_Singleton<LocalizationController>.instance.GetLocalizedString (CurrentPopUp.Title);

			PopUpView.Content2Text.text = SA_Singleton<LocalizationController>.instance.GetLocalizedString (CurrentPopUp.Text);
        }
        else
        {
            PopUpView.Content1.gameObject.SetActive(true);
            PopUpView.Content2.gameObject.SetActive(false);
            // With a reward_popup image and an item id, the item's sprite from the Customization
            // atlas is also shown in Content2Img.
            if (CurrentPopUp.ImgName.Equals("reward_popup") && itemId != null)
            {
                img = ResourcesManager.LoadAtlasSprite("Customization", itemId);
                PopUpView.Content2Img.enabled = true;
                PopUpView.Content2Img.sprite = img;
            }
            else
            {
                PopUpView.Content2Img.enabled = false;
            }
            PopUpView.Content1Title.text = SA_Singleton<LocalizationController>.instance.GetLocalizedString (CurrentPopUp.Title);

			PopUpView.Content1Text.text = SA_Singleton<LocalizationController>.instance.GetLocalizedString (CurrentPopUp.Text);

            PopUpView.Content1Img.sprite = GetImage(CurrentPopUp.ImgName);

        }
        // Same layout choice as in the sprite overload.
        switch (CurrentPopUp.Buttons.Count)
        {
            case 1:
                PopUpView.Button1.gameObject.SetActive(true);
                PopUpView.Button2.gameObject.SetActive(false);
                PopUpView.Button3.gameObject.SetActive(false);
                PopUpView.Button2Facebook.gameObject.SetActive(false);
                CurrentButtonsList = PopUpView.Buttons1List;
                break;
            case 2:
                if (CurrentPopUp.ID.Equals("mopedka_fb"))
                {
                    PopUpView.Button1.gameObject.SetActive(false);
                    PopUpView.Button2.gameObject.SetActive(false);
                    PopUpView.Button3.gameObject.SetActive(false);
                    PopUpView.Button2Facebook.gameObject.SetActive(true);
                    CurrentButtonsList = PopUpView.Buttons2FacebookList;
                }
                else
                {
                    PopUpView.Button1.gameObject.SetActive(false);
                    PopUpView.Button2.gameObject.SetActive(true);
                    PopUpView.Button3.gameObject.SetActive(false);
                    PopUpView.Button2Facebook.gameObject.SetActive(false);
                    CurrentButtonsList = PopUpView.Buttons2List;
                }
                break;
            case 3:
                PopUpView.Button1.gameObject.SetActive(false);
                PopUpView.Button2.gameObject.SetActive(false);
                PopUpView.Button3.gameObject.SetActive(true);
                PopUpView.Button2Facebook.gameObject.SetActive(false);
                CurrentButtonsList = PopUpView.Buttons3List;
                break;
            default:
                PopUpView.Button1.gameObject.SetActive(true);
                PopUpView.Button2.gameObject.SetActive(false);
                PopUpView.Button3.gameObject.SetActive(false);
                PopUpView.Button2Facebook.gameObject.SetActive(false);
                CurrentButtonsList = PopUpView.Buttons1List;
                break;
        }

        UpdateButtonsSprite();
    }

    private void UpdateButtonsSprite()
    {
        for (int i = 0; i < CurrentPopUp.Buttons.Count; i++)
        {
			// Glow is reset first because button objects are reused between pop-ups; only gold
			// turns it back on.
			CurrentButtonsList[i].SetGlowAnimationState(false);

            Sprite buttonSprite;
            // Maps the configured color name to a view sprite; unknown names fall back to green.
            switch (CurrentPopUp.Buttons[i].Color)
            {
                case "pink":
                    buttonSprite = PopUpView.ButtonPinkSprite;
                    break;
                case "green":
                    buttonSprite = PopUpView.ButtonGreenSprite;
                    break;
                case "blue":
                    buttonSprite = PopUpView.ButtonBlueSprite;
                    break;
                case "darkblue":
                    buttonSprite = PopUpView.ButtonDarkBlueSprite;
                    break;
                case "orange":
                    buttonSprite = PopUpView.ButtonOrangeSprite;
                    break;
                case "grey":
                    buttonSprite = PopUpView.ButtonGreySprite;
                    break;
                case "gold":
                    buttonSprite = PopUpView.ButtonGoldSprite;
				 	CurrentButtonsList[i].SetGlowAnimationState(true);
					break;
                default:
					buttonSprite = PopUpView.ButtonGreenSprite;
                    break;
            }

            string additiveTxt = CurrentPopUp.Buttons[i].AdditiveText;
			// Extra text is set before SetSpriteAndText stores the token and localizes the label.
			CurrentButtonsList [i].SetAdditiveText (additiveTxt);
			CurrentButtonsList[i].SetSpriteAndText(buttonSprite, CurrentPopUp.Buttons[i].Text);
        }
    }

}
