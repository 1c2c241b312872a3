/*
 * Drives the garage menu scene. On load it reads one-shot return flags on PlayerData to pick the
 * screen and camera pose to open, then routes button clicks to camera animations, panel show and
 * hide calls, and GarageState changes. PlayerData.GarageState is the shared record of the current
 * screen; the back button and the store callbacks read it to decide what to restore. Overlays
 * (store, multiplayer, lottery, settings, daily challenge) are tracked by local flags and event
 * callbacks, and ButtonBackClick closes them in a fixed priority order. Delayed calls go through
 * Invoke by method name, and service start-up runs at most once per app run.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageUIController : Singletone<GarageUIController>
{
	/// <summary>
	/// Set from Camera.main in Start; every camera animation here is played on its GameObject.
	/// </summary>
	private Camera MainCamera;
	
	public WelcomePanelUI WelcomePanel;
	public TopPanelController TopPanel;
	public ButtonBackMenuController ButtonBack;
	
	/// <summary>
	/// Overlay flags read by ButtonBackClick. The Show and Hide methods set and clear them and
	/// return early when already in that state, so repeated clicks change nothing.
	/// </summary>
	private bool SettingsOnScreen = false;
	private bool LotteryOnScreen = false;
	
	/// <summary>
	/// Set by GoGarageFromMultiplayer. It makes back on the bike screen return to the sofa and
	/// reopen multiplayer, and it stops ActionMultiplayerHide from resetting to the sofa.
	/// isMultiplayerOnScreen follows the multiplayer show and hide events and makes ActionStoreHide
	/// skip restoring garage panels.
	/// </summary>
	private bool IsFromMultiplayer = false;
	private bool isMultiplayerOnScreen = false;
	/// <summary>
	/// Set when the outfit screen is entered from the welcome panel, so back plays the
	/// outfit-to-sofa move and shows the welcome panel instead of going to the bike screen; that
	/// back press clears it.
	/// </summary>
	private bool InOutfitFromWelcome = false;
	
	/// <summary>
	/// Clip names handed to AnimationManager together with the camera object; the upgrades screen
	/// reuses the customization pair.
	/// </summary>
	private string CameraAnimationToSofaFromBike = "CameraAnimationToSofaFromBike";
	private string CameraAnimationToBikeFromSofa = "CameraAnimationToBikeFromSofa";
	private string CameraAnimationToCustomizationFromGarage = "CameraAnimationToCustomizationFromGarage";
	private string CameraAnimationToGarageFromCustomization = "CameraAnimationToGarageFromCustomization";
	private string CameraAnimationToOutfitFromSofa = "CameraAnimationToOutfitFromSofa";
	private string CameraAnimationToSofaFromOutfit = "CameraAnimationToSofaFromOutfit";
	
	#region New Atom Backgrounds data
	
	/// <summary>
	/// Static, so it survives scene reloads; DelayedServicesInitialization clears it.
	/// </summary>
	private static bool IsFirstGarageSceneLaunch = true;	// for services initialization
	
	#endregion
	/// <summary>
	/// Time.timeScale is global and outlasts scene loads, so it is reset to 1 here in case the
	/// scene just left was paused or slowed; the multiplayer flag is cleared before Start reads any
	/// state.
	/// </summary>
	private void Awake()
	{
		Time.timeScale = 1f;
		Singletone<PlayerData>.Instance.MultiplayerGame = false;
	}
	
	private void Start()
	{		
		MainCamera = Camera.main;
		
		#region RETURN TO GARAGE
		// Only the first set return flag is handled, checked in this order. That flag is cleared
		// so a later plain load of the garage falls through to FirstStart. Each return branch
		// marks the welcome panel as not first start, hides it and turns the blur off.
		if (Singletone<PlayerData>.Instance.UserReturnedFromMap)
		{			
			Singletone<PlayerData>.Instance.UserReturnedFromMap = false;
			
			WelcomePanel.IsFirstStart = false;
			GarageBlurOff();
			WelcomePanel.HidePanel();
			Singletone<PlayerData>.Instance.GarageState = GarageStates.SofaScreen;
		}
		else if (Singletone<PlayerData>.Instance.UserReturnedToMultiplayer)
		{
			Singletone<PlayerData>.Instance.UserReturnedToMultiplayer = false;
			
			WelcomePanel.IsFirstStart = false;
			Singletone<PlayerData>.Instance.GarageState = GarageStates.SofaScreen;
			GarageBlurOff();
			WelcomePanel.HidePanel();
			// The section is set before ShowMultiplayer so the panel opens on duels.
			SingletonePrefab<MultiplayerUIController>.Instance.SetSection(MultiplayerSections.Duels);
			SingletonePrefab<MultiplayerUIController>.Instance.ShowMultiplayer();
		}
		else if (Singletone<PlayerData>.Instance.UserReturnedToChooseBike)
		{
			Singletone<PlayerData>.Instance.UserReturnedToChooseBike = false;
			
			WelcomePanel.IsFirstStart = false;
			WelcomePanel.HidePanel();
			GarageBlurOff();
			Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToBikeFromSofa);
			Singletone<PlayerData>.Instance.GarageState = GarageStates.ChooseBikeScreen;
			Singletone<ChooseBikeController>.Instance.ShowChooseBikeUI();			
		}
		else if (Singletone<PlayerData>.Instance.UserReturnedToCustomization)
		{
			Singletone<PlayerData>.Instance.UserReturnedToCustomization = false;
			
			WelcomePanel.IsFirstStart = false;
			WelcomePanel.HidePanel();
			GarageBlurOff();
			Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToCustomizationFromGarage);
			Singletone<PlayerData>.Instance.GarageState = GarageStates.StickmanCustomizationScreen;
			Singletone<ChooseBikeController>.Instance.HideChooseBikeUI();
			Singletone<CustomizationUIController>.Instance.ShowUI();
		}
		else if (Singletone<PlayerData>.Instance.UserReturnedToUpgrades)
		{
			Singletone<PlayerData>.Instance.UserReturnedToUpgrades = false;
			
			WelcomePanel.IsFirstStart = false;
			WelcomePanel.HidePanel();
			GarageBlurOff();
			// Upgrades reuse the customization camera move; the back button is shown explicitly
			// here, unlike in the customization return.
			Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToCustomizationFromGarage);
			Singletone<PlayerData>.Instance.GarageState = GarageStates.BikeUpgradesScreen;
			Singletone<ChooseBikeController>.Instance.HideChooseBikeUI();
			Singletone<UpgradesUIController>.Instance.Show();	
			ButtonBack.ShowBackButton();
		}
		else if (Singletone<PlayerData>.Instance.UserReturnedToSofa)
		{
			Singletone<PlayerData>.Instance.UserReturnedToSofa = false;
			
			WelcomePanel.IsFirstStart = false;
			WelcomePanel.HidePanel();
			GarageBlurOff();
			Singletone<PlayerData>.Instance.GarageState = GarageStates.SofaScreen;
		}
		else 
		{
			// FirstStart runs 0.5 s later, by which time the subscriptions below already exist.
			Invoke("FirstStart", 0.5f );	
		}
		#endregion

		#region SUBSCRIBES
		// These are static events that outlive this object, so each += here has a matching -= in
		// OnDestroy; without it a reloaded garage would leave handlers pointing at a destroyed
		// instance.
		StoreUIController.ActionStoreHide += ActionStoreHide;
		StoreUIController.ActionStoreShow += ActionStoreShow;
		MultiplayerUIController.ActionMultipleyerShow += ActionMultiplayerShow;
		MultiplayerUIController.ActionMultiplayerHide += ActionMultiplayerHide;
		Singletone<PlayerData>.Instance.GarageStateChanged += GarageStateChangedHandle;
		#endregion
		
		
		if (IsFirstGarageSceneLaunch)
		{
			// Delay keeps service start-up off the first frames of the scene; the flag is cleared
			// when it runs, so a garage left sooner schedules it again on the next load.
			Invoke("DelayedServicesInitialization", 2f);
		}

		// send analytics package
		Invoke("SendAnalytickPack", 3f);
	}
	
	/// <summary>
	/// Removes what Start added. PlayerData is checked with HasInstance first because it may
	/// already be destroyed during teardown.
	/// </summary>
	void OnDestroy ()
	{		
		#region SUBSCRIBES
			StoreUIController.ActionStoreHide -= ActionStoreHide;
			StoreUIController.ActionStoreShow -= ActionStoreShow;
			MultiplayerUIController.ActionMultipleyerShow -= ActionMultiplayerShow;
			MultiplayerUIController.ActionMultiplayerHide -= ActionMultiplayerHide;
			if (Singletone<PlayerData>.HasInstance)
			{
				Singletone<PlayerData>.Instance.GarageStateChanged -= GarageStateChangedHandle;
			}
		#endregion
	}
	
	/// <summary>
	/// Starts the platform services in sequence. The flag is cleared first, so a later garage load
	/// in the same run doesn't schedule this again.
	/// </summary>
	private void DelayedServicesInitialization ()
	{
		IsFirstGarageSceneLaunch = false;
		NonMonoSingleton<ST_WebServerManager>.Instance.Init();
		Singletone<ST_GameServiceManager>.Instance.Connect();
		Singletone<ST_BillingManager>.Instance.Init();
		NonMonoSingleton<ST_Facebook>.Instance.Init();
		SA_Singleton<ST_AnalyticManager>.Instance.Init();
		SA_Singleton<ST_AdMediationController>.Instance.Initialize();
		
	}
	
	public bool IsSettingsOnScreen
	{
		get{
			return SettingsOnScreen;
		}
	}
	
	/// <summary>
	/// Called by name through Invoke from Start.
	/// </summary>
	private void FirstStart()
	{
		Singletone<PlayerData>.Instance.GarageState = GarageStates.SofaScreen;
	}
	
	public void PlayClickSound()
	{
		ESoundManager.PlaySound("Sound/UI/Button_push");
	}
	
	/// <summary>
	/// Only NO, the login button's code, triggers the Facebook login; any other result is ignored.
	/// </summary>
	private void HandleMopedkaPopUp (int res)
	{
		if(res == PopUpResults.NO)
		{
			NonMonoSingleton<ST_Facebook>.Instance.LogIn();
		}
	}
	
	/// <summary>
	/// Runs on each GarageStateChanged. When a purchase has failed and the bike with id "burrito"
	/// is still locked, it shows the popup with HandleMopedkaPopUp as the result handler and clears
	/// WasUnsuccessfulPurchase, so one failed purchase yields one popup.
	/// </summary>
	private void GarageStateChangedHandle ()
	{
		if (!Singletone<UnlockController>.Instance.IsBikeUnlocked("burrito") &&
			Singletone<PlayerData>.Instance.WasUnsuccessfulPurchase)
		{
			Singletone<PopUpController>.Instance.ShowPopUp(PopUp.mopedka_fb, HandleMopedkaPopUp);
			Singletone<PlayerData>.Instance.WasUnsuccessfulPurchase = false;
		}
	}
	
	#region Callbacks
	
	/// <summary>
	/// Loads the map through BlackLevelLoader; unlike ButtonGoOnMap, it does not check for a
	/// running animation.
	/// </summary>
	public void OnMapButtonClick()
	{
		SA_Singleton<BlackLevelLoader>.instance.LoadLevel(Scene.TrackBlocks);
	}
	
	/// <summary>
	/// Ignored while the store is open. WasFirstOutfitClick lives on PlayerData, so the outfit
	/// comics show only on the first outfit visit, whether it comes from here or from
	/// ToOutfitFromWelcome.
	/// </summary>
	public void OnCustomizationButtonClick()
	{
		if (SingletonePrefab<StoreUIController>.Instance.IsOnScreen)
			return;
		
		Singletone<PlayerData>.Instance.GarageState = GarageStates.StickmanCustomizationScreen;
		
		if (!Singletone<PlayerData>.Instance.WasFirstOutfitClick)
        {
            Singletone<PlayerData>.Instance.WasFirstOutfitClick = true;
            SingletonePrefab<ComicsUIController>.Instance.ShowComics(Comics.Outfit);
        }

		Singletone<ChooseBikeController>.Instance.HideChooseBikeUI();		
		Singletone<CustomizationUIController>.Instance.ShowUI();
		Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToCustomizationFromGarage);
	}
	
	public void OntestDriveButtonClick()
	{
        if (SingletonePrefab<StoreUIController>.Instance.IsOnScreen)
			return;

		SA_Singleton<LevelLoader>.instance.LoadLevel(Scene.TestDrive);
	}
	
	/// <summary>
	/// Uses the same camera move as customization; back from this state returns to the bike screen.
	/// </summary>
	public void OnUpgradeButtonClick()
    {
        if (SingletonePrefab<StoreUIController>.Instance.IsOnScreen)
			return;
		
		Singletone<PlayerData>.Instance.GarageState = GarageStates.BikeUpgradesScreen;
		Singletone<ChooseBikeController>.Instance.HideChooseBikeUI();
		Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToCustomizationFromGarage);
		Singletone<UpgradesUIController>.Instance.Show();
	}
	
	/// <summary>
	/// Back is handled in priority order. It is ignored during a camera animation. With the store
	/// open, the current screen's own panels are brought back and nothing else changes. Next, the
	/// multiplayer return, the lottery and the settings each close on their own press. Only then
	/// does the GarageState switch move between screens. For example, with settings open on the
	/// sofa, the first press hides settings; a second press only hides the bike info panel, since
	/// SofaScreen has no case.
	/// </summary>
	public void ButtonBackClick()
	{
	    if (Singletone<AnimationManager>.Instance.AnimationIsRunning)
			return;
		
		if (SingletonePrefab<StoreUIController>.Instance.IsOnScreen)
		{
			switch (Singletone<PlayerData>.Instance.GarageState)
			{
			case GarageStates.ChooseBikeScreen:
				Singletone<ChooseBikeController>.Instance.InfoPanel.ShowPanel(false);
				break;
				
			case GarageStates.StickmanCustomizationScreen:
				Singletone<CustomizationUIController>.Instance.ResetToCurrent();
				Singletone<CustomizationUIController>.Instance.ShowUI();					
				break;
				
			case GarageStates.BikeUpgradesScreen:
				Singletone<UpgradesUIController>.Instance.Show();					
				break;
			}
			return;
		}
		
		// A bike screen opened by GoGarageFromMultiplayer goes back to the sofa and reopens
		// multiplayer instead of following the plain sofa flow.
		if (IsFromMultiplayer && Singletone<PlayerData>.Instance.GarageState == GarageStates.ChooseBikeScreen)
		{
			Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToSofaFromBike);
			Singletone<ChooseBikeController>.Instance.InfoPanel.HidePanel();
			IsFromMultiplayer = false;
			Singletone<PlayerData>.Instance.GarageState = GarageStates.SofaScreen;
			SingletonePrefab<MultiplayerUIController>.Instance.ShowMultiplayer();
			
			return;
		}
		
		if (LotteryOnScreen)
		{
			HideLottery();
			return;
		}
		
		if (SettingsOnScreen)
		{
			HideSettings();
            return;
		}
		
		Singletone<ChooseBikeController>.Instance.InfoPanel.HidePanel();
		switch (Singletone<PlayerData>.Instance.GarageState)
		{
		case GarageStates.ChooseBikeScreen:
			Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToSofaFromBike);
			Singletone<PlayerData>.Instance.GarageState = GarageStates.SofaScreen;
			break;
			
		case GarageStates.StickmanCustomizationScreen:
            // Coming from the welcome panel, back returns to the sofa and shows the welcome panel;
            // otherwise it returns to the bike screen. Both paths call ResetToCurrent first.
            if (InOutfitFromWelcome)
            {
                InOutfitFromWelcome = false;

                Singletone<CustomizationUIController>.Instance.ResetToCurrent();
                Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToSofaFromOutfit);
                Singletone<CustomizationUIController>.Instance.HideUI();
                WelcomePanel.ShowPanel();
                Singletone<PlayerData>.Instance.GarageState = GarageStates.SofaScreen;
            }
            else
            {
                Singletone<CustomizationUIController>.Instance.ResetToCurrent();
                Singletone<ChooseBikeController>.Instance.ShowChooseBikeUI();
                Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToGarageFromCustomization);		
			    Singletone<CustomizationUIController>.Instance.HideUI();
                Singletone<PlayerData>.Instance.GarageState = GarageStates.ChooseBikeScreen;
            }
			break;
			
		case GarageStates.BikeUpgradesScreen:
			
			// When the upgrade prompt was shown but its info step isn't finished, the step is
			// marked finished and Track3 is requested; the rest of this case still runs after that
			// request.
			if (!Singletone<PlayerData>.Instance.NeedUpgradeInfoFinished && Singletone<PlayerData>.Instance.NeedUpgradePopUpShowed)
			{
				Singletone<PlayerData>.Instance.NeedUpgradeInfoFinished = true;
				SA_Singleton<LevelLoader>.instance.LoadLevel(Scene.Track3);
			}
			
			Singletone<ChooseBikeController>.Instance.ShowChooseBikeUI();
			Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToGarageFromCustomization);
			Singletone<UpgradesUIController>.Instance.Hide();
			
			Singletone<PlayerData>.Instance.GarageState = GarageStates.ChooseBikeScreen;
			break;
			
		case GarageStates.DailyChallengeScreen:
			HideDailyChallengeSreen();			
			break;
		}
	}
	
	/// <summary>
	/// IsFromMultiplayer is set first, so the info panel receives true and the back button and
	/// ActionMultiplayerHide later take their multiplayer paths.
	/// </summary>
	public void GoGarageFromMultiplayer()
	{
		IsFromMultiplayer = true;
		Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToBikeFromSofa);
		
		Singletone<ChooseBikeController>.Instance.InfoPanel.ShowPanel(IsFromMultiplayer);
		
		ButtonBack.ShowBackButton();
	    Singletone<PlayerData>.Instance.GarageState = GarageStates.ChooseBikeScreen;
	}
	
	/// <summary>
	/// Guarded entry to OnMapButtonClick: ignored while a camera animation runs.
	/// </summary>
	public void ButtonGoOnMap()
	{
		if (Singletone<AnimationManager>.Instance.AnimationIsRunning)
			return;
		
		OnMapButtonClick();
	}
	
	/// <summary>
	/// Like OnCustomizationButtonClick but started from the sofa. It sets InOutfitFromWelcome, uses
	/// the sofa-to-outfit camera move, shows the back button and has no store check.
	/// </summary>
	public void ToOutfitFromWelcome()
	{
        if (Singletone<AnimationManager>.Instance.AnimationIsRunning)
			return;

        InOutfitFromWelcome = true;
        Singletone<PlayerData>.Instance.GarageState = GarageStates.StickmanCustomizationScreen;

	    if (!Singletone<PlayerData>.Instance.WasFirstOutfitClick)
	    {
	        Singletone<PlayerData>.Instance.WasFirstOutfitClick = true;
	        SingletonePrefab<ComicsUIController>.Instance.ShowComics(Comics.Outfit);
	    }

	    ButtonBack.ShowBackButton();
		Singletone<ChooseBikeController>.Instance.HideChooseBikeUI();				
		Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToOutfitFromSofa);
		Singletone<CustomizationUIController>.Instance.ShowUI();
	}
	
	/// <summary>
	/// Sofa-to-bike move from the welcome panel; it passes false to the info panel, unlike
	/// GoGarageFromMultiplayer.
	/// </summary>
	public void ButtonGarageInWelcomeClick()
	{
		if (Singletone<AnimationManager>.Instance.AnimationIsRunning)
			return;
		
		Singletone<AnimationManager>.Instance.PlayAnimationForward(MainCamera.gameObject, CameraAnimationToBikeFromSofa);
		Singletone<PlayerData>.Instance.GarageState = GarageStates.ChooseBikeScreen;
	    Singletone<ChooseBikeController>.Instance.ShowChooseBikeUI();
		Singletone<ChooseBikeController>.Instance.InfoPanel.ShowPanel(false);
	}
	
	
	/// <summary>
	/// The social buttons defer opening through Invoke by method name, so renaming a Go* method
	/// breaks the call only at run time, with no compile error.
	/// </summary>
	public void ButtonFacebookClick()
	{
		Invoke("GoFacebook", 0.5f);
	}
	
	public void ButtonTwitterClick()
	{
		Invoke("GoTwitter", 0.5f);
	}
	
	public void ButtonGooglePlusClick()
	{
		Invoke("GoGooglePlus", 0.5f);
	}
	
	public void ButtonInstagramClick()
	{
		Invoke("GoInstagram", 0.5f);
	}
	
	public void ButtonCyreVexClick()
	{
		Invoke("GoCyreVex", 0.1f);
	}
	
    public void ButtonLorbeVoClick()
	{
		Invoke("GoLorbeVo", 0.1f);	
	}
	#region Multiplayer
	
	public void ClickMultiplayerButton()
	{
		SingletonePrefab<MultiplayerUIController>.Instance.ShowMultiplayer();
	}

    /// <summary>
    /// The lock popup appears 0.3 s after the click, with no result handler.
    /// </summary>
    public void ClickMultiplayerLock()
	{
		Invoke("ShowMultiplayerLockWithDelay", 0.3f);
	}
	
	private void ShowMultiplayerLockWithDelay()
	{
		Singletone<PopUpController>.Instance.ShowPopUp(PopUp.multiplayer_closed, null);
	}
	
	#endregion
	public void ClickCheatButton ()
	{
		Singletone<MoneyController>.Instance.AddMoney(66666, ST_MoneyRewardType.Cheat);
	}
	
	/// <summary>
	/// The first use shows a warning; only YES in EveryPlayPopUpHandler sets
	/// RePlayState, so later clicks skip the popup.
	/// </summary>
	public void ButtonEveryplayClick()
	{
		if(!Singletone<PlayerData>.Instance.RePlayState)
		{
			Singletone<PopUpController>.Instance.ShowPopUp(PopUp.everyplay_warning, EveryPlayPopUpHandler);
			return;
		}
		
		Invoke("GoEveryplay", 0.5f);
	}
	
	/// <summary>
	/// ShowSettings returns early if settings are already open.
	/// </summary>
	public void ButtonSettingsClick()
	{
		ShowSettings();
	}
	
	/// <summary>
	/// Lottery and the daily challenge are both blocked while the multiplayer tutorial runs.
	/// </summary>
	public void ButtonLotteryClick()
	{
	    if (MultiplayerTutorialController.IsTutorInProgress())
			return;
		
		ShowLottery();
    }
	
	/// <summary>
	/// Hides the whole top panel. HideDailyChallengeSreen, reached through ButtonBackClick, turns
	/// it back on and returns to the sofa.
	/// </summary>
	public void ShowDailyChallengeSreen()
	{
	    if (MultiplayerTutorialController.IsTutorInProgress())
			return;
		
		ButtonBack.ShowBackButton();
		TopPanel.gameObject.SetActive(false);
		Singletone<DailyChallengeController>.Instance.ShowCallendar();
		Singletone<PlayerData>.Instance.GarageState = GarageStates.DailyChallengeScreen;
	}
	
	#endregion
	

	
	/// <summary>
	/// YES stores RePlayState so ButtonEveryplayClick skips the warning next time, then opens the
	/// replay UI after the same delay as the direct path.
	/// </summary>
	private void EveryPlayPopUpHandler(int actionType)
	{
		if(actionType == PopUpResults.YES)
		{
			Singletone<PlayerData>.Instance.RePlayState = true;
			Invoke("GoEveryplay", 0.5f);
		}
	}
	
	private void GoEveryplay()
	{
		Singletone<ST_ReplayController>.Instance.OpenEveryplayUI();
	}
	
	/// <summary>
	/// Each Go* method sends a WS_SocialAction with its own pair of numbers, then opens the link in
	/// the system browser.
	/// </summary>
	private void GoCyreVex()
	{
		new WS_SocialAction(5, 2).Send();
		Application.OpenURL("http://www.publisher.example/");
	}
	
	private void GoLorbeVo()
	{
		new WS_SocialAction(6, 2).Send();
		Application.OpenURL("http://www.studio.example/");
	}
	
	private void GoFacebook()
	{
		new WS_SocialAction(1, 2).Send();
		Application.OpenURL("https://www.facebook.com/examplegame");
	}
	
	private void GoTwitter()
	{
		new WS_SocialAction(3, 2).Send();
		Application.OpenURL("https://twitter.com/ExampleGame");
	}
	
	private void GoGooglePlus()
	{
		new WS_SocialAction(2, 2).Send();
		Application.OpenURL("https://plus.google.com/+ExampleStudio");
	}
	
	private void GoInstagram()
	{
		new WS_SocialAction(4, 2).Send();
		Application.OpenURL("http://instagram.com/example_game");
	}
	
	
	#region Cabin Appearance
	
	/// <summary>
	/// Invoked 3 s after Start. It sends one bucketed event, only in sessions 5, 9, 13, 17, 21 and
	/// 25; any other session number sends nothing. The event is "Session N" with a TotalEarnedMoney
	/// range, and the first matching test wins. For example, session 5 with 3000 earned fails the
	/// under-2500 test and sends "Session 5" with "2500-3500".
	/// </summary>
	private void SendAnalytickPack()
	{
		int tryNumber = SessionManager.CurrentSesionNumber;
		int money = Singletone<MoneyController>.Instance.TotalEarnedMoney;
		
		switch (tryNumber)
		{
			#region try 5; cabin #1
		case 5:
				if (money < 2500)
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "0-2500");
				break;
				}
				if ((money > 2500) && (money < 3500))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "2500-3500");				
				break;
				}
				if ((money > 3500) && (money < 5000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "3500-5000");				
				break;
				}
				if ((money > 5000) && (money < 6000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "5000-6000");				
				break;
				}
				if ((money > 6000) && (money < 8000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "6000-8000");				
				break;
				}
				if ((money > 8000) && (money < 11000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "8000-11000");				
				break;
				}
				if ((money > 11000) && (money < 13000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "11000-13000");				
				break;
				}
				if ((money > 13000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "13000+");					
				break;
				}
				break;
			#endregion
			
			#region try 9; cabin #2
		case 9:
				if (money < 5000)
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "0-5000");
				break;
				}
				if ((money > 5000) && (money < 7000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "5000-7000");				
				break;
				}
				if ((money > 6000) && (money < 9000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "6000-9000");				
				break;
				}
				if ((money > 9000) && (money < 13000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "9000-13000");				
				break;
				}
				if ((money > 13000) && (money < 18000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "13000-18000");				
				break;
				}
				if ((money > 18000) && (money < 25000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "18000-25000");				
				break;
				}
				if ((money > 25000) && (money < 28000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "25000-28000");				
				break;
				}
				if ((money > 28000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "28000+");				
				break;
				}
				break;
			#endregion
			#region try 13; cabin #3
		case 13:
				if (money < 9000)
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "0-9000");
				break;
				}
				if ((money > 9000) && (money < 13000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "9000-13000");				
				break;
				}
				if ((money > 13000) && (money < 16000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "13000-16000");				
				break;
				}
				if ((money > 16000) && (money < 23000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "16000-23000");				
				break;
				}
				if ((money > 23000) && (money < 32000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "23000-32000");				
				break;
				}
				if ((money > 32000) && (money < 45000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "32000-45000");				
				break;
				}
				if ((money > 45000) && (money < 55000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "45000-55000");				
				break;
				}
				if ((money > 55000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "55000+");				
				break;
				}
				
				break;
			#endregion
			#region try 17; cabin #4
		case 17:
				if (money < 14000)
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "0-14000");
				break;
				}
				if ((money > 14000) && (money < 19000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "14000-19000");				
				break;
				}
				if ((money > 19000) && (money < 25000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "19000-25000");				
				break;
				}
				if ((money > 25000) && (money < 35000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "25000-35000");				
				break;
				}
				if ((money > 35000) && (money < 50000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "35000-50000");				
				break;
				}
				if ((money > 50000) && (money < 65000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "50000-65000");				
				break;
				}
				if ((money > 65000) && (money < 75000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "65000-75000");				
				break;
				}
				if ((money > 75000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "75000+");				
				break;
				}
				
				break;
			#endregion
			#region try 21; cabin #5
		case 21:
				if (money < 20000)
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "0-20000");
				break;
				}
				if ((money > 20000) && (money < 25000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "20000-25000");				
				break;
				}
				if ((money > 25000) && (money < 35000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "25000-35000");				
				break;
				}
				if ((money > 35000) && (money < 47000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "35000-47000");				
				break;
				}
				if ((money > 47000) && (money < 74000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "47000-74000");				
				break;
				}
				if ((money > 74000) && (money < 100000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "74000-100000");				
				break;
				}
				if ((money > 100000) && (money < 115000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "100000-115000");				
				break;
				}
				if ((money > 115000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "115000+");				
				break;
				}
				
				break;
			#endregion
			#region try 25; cabin #6
		case 25:
				if (money < 31000)
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "0-31000");
				break;
				}
				if ((money > 31000) && (money < 40000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "31000-40000");				
				break;
				}
				if ((money > 40000) && (money < 50000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "40000-50000");				
				break;
				}
				if ((money > 50000) && (money < 75000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "50000-75000");				
				break;
				}
				if ((money > 75000))
				{
				ST_AnalyticManager.SendEvent("Session "+tryNumber, "75000+");				
				break;
				}
				
				break;
			#endregion
		}
	}
	#endregion
	
	/// <summary>
	/// When multiplayer closes, the back button returns. Unless the player left multiplayer for the
	/// bike screen, the garage goes back to the sofa with the welcome panel.
	/// </summary>
	private void ActionMultiplayerHide()
	{
		ButtonBack.ShowBackButton();
		
		isMultiplayerOnScreen = false;
		if (!IsFromMultiplayer)
		{
			Singletone<PlayerData>.Instance.GarageState = GarageStates.SofaScreen;
        	WelcomePanel.ShowPanel();
		}
		
		TopPanel.ShowStoreButton();
	}
	
	/// <summary>
	/// While multiplayer is open, the welcome panel, store button and back button are hidden, and
	/// isMultiplayerOnScreen makes ActionStoreHide skip its restore.
	/// </summary>
	private void ActionMultiplayerShow()
	{
        isMultiplayerOnScreen = true;
		WelcomePanel.HidePanel();
		
		TopPanel.HideStoreButton();
		ButtonBack.HideBackButton();
	}
	
	
    /// <summary>
    /// Blur is turned off before the multiplayer check, so it clears even when the store closes
    /// over multiplayer. Otherwise the store button comes back, and each screen's back button and
    /// panel are restored according to GarageState.
    /// </summary>
    private void ActionStoreHide ()
    {
		GarageBlurOff();
        if (isMultiplayerOnScreen)
            return;
		
		TopPanel.ShowStoreButton();
		switch (Singletone<PlayerData>.Instance.GarageState)
		{
		case GarageStates.ChooseBikeScreen:
			Singletone<ChooseBikeController>.Instance.InfoPanel.ShowPanel(false);
			ButtonBack.ShowBackButton();
			break;
			
		case GarageStates.StickmanCustomizationScreen:
			Singletone<CustomizationUIController>.Instance.ShowUI();
			ButtonBack.ShowBackButton();
			break;
			
		case GarageStates.BikeUpgradesScreen:
			ButtonBack.ShowBackButton();
			break;
		}
	}
	
	/// <summary>
	/// Counterpart of ActionStoreHide: the per-screen panels are hidden, then the top and back
	/// buttons, then the blur is turned on.
	/// </summary>
	private void ActionStoreShow ()
	{
		
		switch (Singletone<PlayerData>.Instance.GarageState)
		{
		case GarageStates.ChooseBikeScreen:
			Singletone<ChooseBikeController>.Instance.InfoPanel.HidePanel();
			break;
		case GarageStates.StickmanCustomizationScreen:
			Singletone<CustomizationUIController>.Instance.HideUI();
			break;
		}		
		
		TopPanel.HideStoreButton();
		ButtonBack.HideBackButton();
		GarageBlurOn();
	}
	
	#region CORE VIEW HANDLER
	private void  HideDailyChallengeSreen()
	{	
		ButtonBack.HideBackButton();		
		TopPanel.gameObject.SetActive(true);
		Singletone<DailyChallengeController>.Instance.HideCallendar();
		Singletone<PlayerData>.Instance.GarageState = GarageStates.SofaScreen;
	}
	#endregion	
	
	/// <summary>
	/// Both look up Camera.main and its BlurEffect on every call instead of using MainCamera, so
	/// the main camera must carry a BlurEffect.
	/// </summary>
	private void GarageBlurOn()
	{
		Camera.main.GetComponent<BlurEffect>().enabled = true;
	}
	
	private void GarageBlurOff()
	{
		Camera.main.GetComponent<BlurEffect>().enabled = false;
	}
	
	/// <summary>
	/// The lottery hides the welcome panel's camera, blurs the garage and disables the coin tap
	/// zone; HideLottery undoes each step in the same order.
	/// </summary>
	private void ShowLottery()
	{
		if (LotteryOnScreen)
            return;
		
		LotteryOnScreen = true;
		WelcomePanel.HideCamera();
		GarageBlurOn();
		ButtonBack.ShowBackButton();
		TopPanel.HideStoreButton();
		TopPanel.CoinsClickableZoneState(false);
		SingletonePrefab<LotteryController>.Instance.ShowLottery();
	}
	
	private void HideLottery()
	{
		if (!LotteryOnScreen)
			return;
		
		LotteryOnScreen = false;
		WelcomePanel.ShowCamera();
		GarageBlurOff();
		ButtonBack.HideBackButton();
		TopPanel.ShowStoreButton();
		TopPanel.CoinsClickableZoneState(true);
		SingletonePrefab<LotteryController>.Instance.HideLottery();
	}
	
	/// <summary>
	/// Settings hide the welcome panel while open, and HideSettings shows it again, so closing
	/// settings from any screen leaves the welcome panel visible.
	/// </summary>
	private void ShowSettings()
	{
		if (SettingsOnScreen)
			return;
		
		SettingsOnScreen = true;
		GarageBlurOn();
		WelcomePanel.HidePanel();
        ButtonBack.ShowBackButton();
		Singletone<SettingsPanelController>.Instance.Show();
	}
	
	private void HideSettings()
	{
		if (!SettingsOnScreen)
			return;
		
		GarageBlurOff();
		SettingsOnScreen = false;
        WelcomePanel.ShowPanel();
		ButtonBack.HideBackButton();
		Singletone<SettingsPanelController>.Instance.Hide();

	}
}
