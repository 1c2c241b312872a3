/*
 * Drives the multiplayer window as a set of sections, each optionally paired with a tab button by
 * section key. Awake gathers both from children and picks NewGame; tab clicks, pot requests and
 * friends requests all go through SetSection, which swaps the active section and the checked tab.
 * Showing and hiding toggle an Animator bool and raise static events, and a successful matchmaking
 * result hides the window and loads the match track. While the tutorial runs, only the Duels and
 * PotPanel sections can be opened.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiplayerUIController : SingletonePrefab<MultiplayerUIController> {
	/// <summary>
	/// Both events start with an empty delegate, so Invoke works even with no subscribers.
	/// </summary>
	public static event Action ActionMultiplayerHide = delegate { };
	public static event Action ActionMultipleyerShow = delegate { };

	MultiplayerCheckButton CurrentButton;
	MultiplayerSectionUI CurrentSection;

	Dictionary<MultiplayerSections, MultiplayerCheckButton> CheckButtonsCollection = new Dictionary<MultiplayerSections, MultiplayerCheckButton> ();
	Dictionary<MultiplayerSections, MultiplayerSectionUI> SectionsCollection = new Dictionary<MultiplayerSections, MultiplayerSectionUI> ();

	public Animator MultiplayerAnimator;

	void Awake () {
		GetMultiplayerUIParts ();
	}
	
	void Start () {
		MultiplayerCheckButton.WasCheckedEvent += UpdateButtons;
		TBM.Matchmaker.MatchFoundEvent += HandleMatchFoundEvent;
		TBM.Matchmaker.MatchLoadedEvent += HandleMatchFoundEvent;
		TBM.Matchmaker.InvitationAccepted += HandleMatchFoundEvent;

		// Opens the NewGame section chosen in Awake.
		UpdateButtons (CurrentButton);
		// Replaces any inspector-assigned Animator with this object's own.
		MultiplayerAnimator = GetComponent<Animator> ();
	}

	/// <summary>
	/// Unsubscribing here stops the static events from calling into this object once it is
	/// destroyed.
	/// </summary>
	void OnDestroy () {
		MultiplayerCheckButton.WasCheckedEvent -= UpdateButtons;
		TBM.Matchmaker.MatchFoundEvent -= HandleMatchFoundEvent;
		TBM.Matchmaker.MatchLoadedEvent -= HandleMatchFoundEvent;
		TBM.Matchmaker.InvitationAccepted -= HandleMatchFoundEvent;
	}

	/// <summary>
	/// Shared by found, loaded and accepted-invitation results. The preloader is hidden either way;
	/// on success the window hides, efforts reset to 3, analytics record bike, source, bet and
	/// coins, then the track loads; on failure a bad-connection pop-up appears.
	/// </summary>
	void HandleMatchFoundEvent (UM_TBM_MatchResult res) {
		MultiplayerGameController.HidePreloader ();
		if (res.IsSucceeded) {
			HideMultiplayer ();
			ST_TBM_MatchData matchData = MultiplayerGameController.InitMatchData (res.Match);
			PlayerData.Instance.MultiplayerGame = true;
			PlayerData.Instance.CurrentMultiplayerEfforts = 3;
			PlayerData.Instance.IncreaseCurrentMultiplayerBikeCounter();
			var info = new Dictionary<string,object> ();
			info.Add ("Bike", PlayerData.Instance.CurrentBikeId);
			info.Add ("Source", MultiplayerPotWindow.LastSource.ToString ());
			info.Add ("Bet", MultiplayerPotWindow.PotValue);
			info.Add ("EarnedCoins", PlayerData.Instance.MultiplpayerCoinsEarned);
			ST_AnalyticManager.SendEvent (EventName.MultiplayerStart, info);
			LevelLoader.Instance.LoadTrack (matchData.Track);
		} else {
			PopUpController.Instance.ShowPopUp(PopUp.multiplayer_bad_connection);
		}
	}

	void GetMultiplayerUIParts () {
		MultiplayerSectionUI[] Sections = GetComponentsInChildren<MultiplayerSectionUI> (true);

		foreach(MultiplayerSectionUI sect in Sections) {
			// Only the first component found per section is kept; later duplicates are skipped.
			if(!SectionsCollection.ContainsKey(sect.Section)) {
				SectionsCollection.Add(sect.Section, sect);
			}
		}

		MultiplayerCheckButton[] CheckButtons = GetComponentsInChildren<MultiplayerCheckButton> (true);

		foreach(MultiplayerCheckButton btn in CheckButtons) {
			if(!CheckButtonsCollection.ContainsKey(btn.Section)) {
				CheckButtonsCollection.Add(btn.Section, btn);
			}
		}

		// Both collections must contain NewGame, or these indexers throw during Awake.
		CurrentButton = CheckButtonsCollection [MultiplayerSections.NewGame];
		CurrentSection = SectionsCollection[MultiplayerSections.NewGame];
	}

	/// <summary>
	/// Показать елемент мультиплеера на экране
	/// </summary>
	public void ShowMultiplayer () {
		ActionMultipleyerShow.Invoke();
		// In the tutorial the window opens on Duels and no open event is sent.
		if(MultiplayerTutorialController.IsTutorInProgress()) {
			SetSection(MultiplayerSections.Duels);
		}
		else {
			var info = new Dictionary<string,object> ();
			ST_AnalyticManager.SendEvent (EventName.MultiplayerOpen, info);
		}
		
		if(CurrentSection != null)
			CurrentSection.gameObject.SetActive (true);
		MultiplayerAnimator.SetBool ("IsVisible", true);
	}

	/// <summary>
	/// Скрыть елемент мультиплеера с экрана
	/// </summary>
	public void HideMultiplayer () {
		ActionMultiplayerHide.Invoke();
		if(CurrentSection != null)
			CurrentSection.gameObject.SetActive (false);
		MultiplayerAnimator.SetBool ("IsVisible", false);
	}

	/// <summary>
	/// Нажата кнопка 'Назад' в MultiplusUI
	/// </summary>
	public void ButtonBackHandler () {
		HideMultiplayer ();
	}

	/// <summary>
	/// Нажата кнопка 'гараж' в MultiplusUI
	/// </summary>
	public void ButtonGarageHandler () {
		// The garage cannot be entered during the tutorial.
		if (MultiplayerTutorialController.IsTutorInProgress ()) {
			return;
		}
		GarageUIController.Instance.GoGarageFromMultiplayer ();
		HideMultiplayer ();
	}

	/// <summary>
	/// Играет звук клика для закладок в multiplayer window
	/// </summary>
	public void PlayClickSound () {
		ESoundManager.PlaySound("Sound/UI/Button_push");
	}

	/// <summary>
	/// Обновляет выбранную вкладку в multiplayer window
	/// </summary>
	public void UpdateButtons (MultiplayerCheckButton btn) {
		SetSection (btn.Section);
	}

	/// <summary>
	/// Показать окно выбора ставки против определённого соперника
	/// </summary>
	public void ShowPotPanel (string enemyName, MultiplayerMatchSource source) {
		// SetSection must first make the pot panel current so GetComponent reads its window.
		SetSection (MultiplayerSections.PotPanel);
		CurrentSection.GetComponent<MultiplayerPotWindow>().SetWindow(enemyName,source);
	}

	/// <summary>
	/// Показать окно выбора ставки против определённого соперника
	/// </summary>
	public void ShowPotPanel (UM_Player enemy, MultiplayerMatchSource source) {
		SetSection (MultiplayerSections.PotPanel);
		CurrentSection.GetComponent<MultiplayerPotWindow>().SetWindow(enemy,source);
	}
	
	public void ShowPotPanel (UM_TBM_Match match, MultiplayerMatchSource source) {
		SetSection (MultiplayerSections.PotPanel);
		CurrentSection.GetComponent<MultiplayerPotWindow>().SetWindow(match,source);
	}

	/// <summary>
	/// Показать окно выбора ставки против определённого соперника
	/// </summary>
	public void ShowPotPanel (UM_TBM_Invite invite, MultiplayerMatchSource source) {
		SetSection (MultiplayerSections.PotPanel);
		CurrentSection.GetComponent<MultiplayerPotWindow>().SetWindow(invite,source);
	}

	/// <summary>
	/// Показать окно выбора ставки против друзей
	/// </summary>
	public void ShowFriendsPanel() {
		// Ignored while the tutorial runs, since SetSection lets only Duels and PotPanel through.
		SetSection (MultiplayerSections.Friends);
	}

	/// <summary>
	/// Включить определённую закладку (Раздел) multiplayer window
	/// </summary>
	public void SetSection (MultiplayerSections sect) {
		// During the tutorial only Duels and PotPanel get through, each showing its pointer; any
		// other section returns here with nothing changed.
		if(MultiplayerTutorialController.IsTutorInProgress()) {
			if(sect == MultiplayerSections.Duels) {
				MultiplayerTutorialUI.Instance.ShowDuelPointer();
			}
			else if(sect == MultiplayerSections.PotPanel) {
				MultiplayerTutorialUI.Instance.ShowPotPlayPointer();
			}
			else {
				return;
			}
		}

		if (CurrentSection != null)
			CurrentSection.gameObject.SetActive (false);
		
		// The indexer throws if no section was collected for sect.
		CurrentSection = SectionsCollection [sect];
		CurrentSection.gameObject.SetActive (true);
		
		// If sect has no tab, the old tab stays unchecked but remains CurrentButton.
		if (CurrentButton != null)
			CurrentButton.Uncheck ();
		
			if (CheckButtonsCollection.ContainsKey (sect)) {
				CurrentButton = CheckButtonsCollection [sect];
				CurrentButton.Check ();
			}
	}
}
