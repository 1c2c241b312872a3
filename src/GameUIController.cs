/*
 * Drives the in-race HUD and its overlays: the control buttons, pause menu, death panel,
 * screenshot panel and end-of-race screens, and it turns button presses into events that other
 * code subscribes to. Awake hooks it to death, restart, screenshot-ready and block-unlock events
 * from other singletons. Those callbacks change which overlays are active and set the time scale.
 * In daily mode each restart spends an effort through UpdateChallengeEffortsIndicators; at zero a
 * popup leads to exit, an ad or a coin refill. Win-screen share buttons set social_type, then
 * request or reuse a win screenshot that OnWinScreenShotMaker sends to the chosen network.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public class GameUIController : Singletone<GameUIController>
{
	#region Variables
	
	/// <summary>
	/// Objects that HideUI and ShowUI switch as a group; null entries are skipped, so objects
	/// destroyed while still listed cause no error.
	/// </summary>
	[HideInInspector]
	public List<GameObject> UI = new List<GameObject >();

	private const string CameraDieEffect = "CamerraDieEffect";
	
    private const int MAX_EFFORTS = 4;

	public GameObject Menu;

	public AlphaFader MenuFader;
	
	public GameObject WinScreen;
	
	public GameObject DailyWinScreen;
	
	public GameObject MultiplayerWinScreen;

	public GameObject Helmet;

	public GameObject TimerPanel;

	public Button PauseButton;

    public Button HelmetButton;
	
	public InfoLabel InfoLabel;
	
	public GameObject DiePanel;
	
		
	public GameObject ScreenShotButton;
	
	public GameObject DiePanelAnim;
	
	public GameObject DownGradient;
	
	public GameObject UpGradient;
	
	public GameObject GameMenu;

	public GameObject ScreenshotPanel;

	public Image ScreenshotImage;

	public GameObject NormalReset;

	public GameObject EffortsIndicator;

    public Text EffortsText;
    
    public GameObject InGameEffortsIndicator;

	public Text InGameEffortsText;
	
	public GameObject MultiplayerEffortsIndicator;

	public Text MultiplayerEffortsText;

    public GameObject Go;
    
    public GameObject BreakButton;
    
    public GameObject BreakGyro;
    
    public GameObject TiltAngleIndicator;
    
    public GameObject LeftTilt;
    
    public GameObject RightTilt;

    /// <summary>
    /// Each input event starts with an empty handler that outside code can't remove, so the button
    /// methods below can raise it without a null check even when nothing else is subscribed.
    /// </summary>
    public event Action OnGoPress = () => { };
    
    public event Action OnGoRelease = () => { };
    
    public event Action OnStopPress = () => { };
    
    public event Action OnStopRelease = () => { };
    
    public event Action OnTiltLeftPress = () => { };
    
    public event Action OnTiltLeftRelease = () => { };
    
    public event Action OnTiltRightPress = () => { };
    
    public event Action OnTiltRightRelease = () => { };
    
    /// <summary>
    /// Set by Pause and cleared by Play; exposed read-only through IsPaused.
    /// </summary>
    private bool _IsPaused = false;


    /// <summary>
    /// Counts screenshots taken in this session of the controller; the running total is sent with
    /// each screenshot analytics event.
    /// </summary>
    private int ScreenShotCounter;
    
    private Texture2D Screenshot;

    private Texture2D WinScreenshot;
    
    /// <summary>
    /// Network chosen by the last Go...WinScreen call; OnWinScreenShotMaker reads it when the
    /// screenshot arrives, so it must be set before the capture is requested.
    /// </summary>
    private share_type social_type;
    
    /// <summary>
    /// Block passed in by the unlock event, kept until the popup answers so OnBlockUnlockedResult
    /// can find its first track.
    /// </summary>
    private TrackBlockTemplate NewUnlockedBlock;

    enum share_type
    {
    	FACEBOOK,
    	TWITTER,
    	INSTA,
    	GPLUS
    }
    #endregion
    
    #region MonoBehaviour
    
    /// <summary>
    /// Starts true so the first ShowHelmetButton call can show it; Show and Hide each flip it, so
    /// repeated calls don't replay the helmet animation.
    /// </summary>
    private bool IsHelmetHidden = true;
	
    /// <summary>
    /// In gyro mode the tilt buttons are hidden and the gyro brake shown from the start. The
    /// subscriptions here are the only way this controller learns of screenshots, death, restarts
    /// and block unlocks.
    /// </summary>
    void Awake()
    {
        if (Singletone<PlayerData>.Instance.ControlType == ControlType.gyro)
        {
            HideLeftRight();
            ShowGyroBreak();
        }

        Singletone<ScreenShotMaker>.Instance.OnScreenshotReady += OnScreenShotMaker;
        Singletone<ScreenShotMaker>.Instance.OnWinScreenshotReady += OnWinScreenShotMaker;

        Singletone<GamePlayController>.Instance.OnDieAction += OnDie;
        Singletone<GamePlayController>.Instance.OnRestartAction += OnBorn;
    	
    	if (GoogleAnalyticsSettings.Instance.IsTestingModeEnabled)
    	{
     		Singletone<FPSCounter>.Instance.Init(); 
    	}

        UnlockController.ActionBlockUnlocked += HandleBlockUnlockedAction;
    }

    /// <summary>
    /// Passing true shows the daily efforts without spending one; OnBorn passes false, so only
    /// restarts consume efforts.
    /// </summary>
    void Start()
    {
    	UpdateChallengeEffortsIndicators ( true );
    	UpdateMultiplayerEffortsIndicators ();
    }
    
    

    
	#endregion

    #region Properties

	public bool IsPaused
    {
        get { return _IsPaused; }
    }

    #endregion

    #region Public Methods
    public void HideUI()
    {
        HideUI(null);
    }
    
    /// <summary>
    /// Turns off every listed object except skip; Pause passes GameMenu so the menu it just enabled
    /// stays visible. In gyro mode the gyro brake and, in every mode, the trick notifications are
    /// hidden too.
    /// </summary>
    public void HideUI(GameObject skip)
    {
        foreach (GameObject go in UI)
        {
            if (go != null && go != skip)
            {
                go.SetActive(false);
            }
        }
        if (Singletone<PlayerData>.Instance.ControlType == ControlType.gyro)
        {
            BreakGyro.SetActive(false);
        }
        
        SingletonePrefab<TricksNotificationController>.Instance.SetActiveUI(false);
    }
    
    /// <summary>
    /// Re-enables every listed object, then reapplies the gyro layout and hides the screenshot
    /// button while the rider is alive, undoing anything the blanket loop turned on that shouldn't
    /// be visible.
    /// </summary>
    public void ShowUI()
    {
        foreach (GameObject go in UI)
        {
            if (go != null)
            {
                go.SetActive(true);
            }
        }

        if (Singletone<PlayerData>.Instance.ControlType == ControlType.gyro)
        {
            HideLeftRight();
            ShowGyroBreak();
        }
        
        if (!Singletone<GamePlayController>.Instance.IsDead)
        {
            ScreenShotButton.SetActive(false);
        }
        
        SingletonePrefab<TricksNotificationController>.Instance.SetActiveUI(true);
    }
    
    #region GyroUI
    public void ShowGyroBreak()
    {
        BreakButton.SetActive (false);
        BreakGyro.SetActive(true);
    }
    public void ShowGoBreak()
    {
        Go.SetActive(true);	
        BreakButton.SetActive(true);
    }
    
    public void HideGoBreak()
    {
        Go.SetActive(false);	
        BreakButton.SetActive(false);
    }
    
    public void ShowLeftRight()
    {
        LeftTilt.SetActive(true);	
        RightTilt.SetActive(true);
    }
    
    public void HideLeftRight()
    {
        LeftTilt.SetActive(false);	
        RightTilt.SetActive(false);
    }
    #endregion
    #region Click
    #region Common

    public void PlayClickSound()
    {
        ESoundManager.PlaySound("Sound/UI/Button_push");
    }
	
    /// <summary>
    /// Marks the race as started and retracts the helmet button, so the helmet can only be offered
    /// before the start or after ShowHelmetButton is called again.
    /// </summary>
    public void StartRace()
    {
		InfoLabel.ShowLabelWhite("go");
        
    	Singletone<GamePlayController>.Instance.IsRaceStarted = true;
    	
    	HideHelmetButton();
    }

    public void RestartTrack()
    {
        Singletone<GamePlayController>.Instance.RestartLevelGlobal();
    }

    /// <summary>
    /// Restarts without the dead check that RestartLevel applies, and flags the restart as quick;
    /// the screenshot panel's back button uses this path.
    /// </summary>
    public void RestartLevelImmediate()
    {
        Singletone<GamePlayController>.Instance.RestartLevel();
        Singletone<GamePlayController>.Instance.WasQuickRestart = true;
    }

    /// <summary>
    /// Ignored while the rider is dead, so this button can't restart from the death state.
    /// </summary>
    public void RestartLevel()
    {
        if (Singletone<GamePlayController>.Instance.IsDead)
        {
            return;
        }
        Singletone<GamePlayController>.Instance.RestartLevel();
    }

    /// <summary>
    /// Adds a new BlurEffect to the main camera on each call; HideBlur destroys the one that
    /// GetComponent finds.
    /// </summary>
    public void ShowBlur()
    {
        BlurEffect be = Camera.main.gameObject.AddComponent<BlurEffect>();

        be.blurShader = Shader.Find("Hidden/BlurEffectConeTap");
        be.enabled = true;
    }

    public void HideBlur()
    {
        Destroy(Camera.main.gameObject.GetComponent<BlurEffect>());
    }

    /// <summary>
    /// Undoes Pause: restores time scale 1, fades the menu out, removes the blur, re-enables trick
    /// notifications and resumes replay recording.
    /// </summary>
    public void Play ()
    {
    	// Pause sets the time scale to 0 and Play sets it back to 1.
    	TimeManager.SetTimeScale (1, false);
    	
    	_IsPaused = false;

        MenuFader.FadeOut();
        
        SingletonePrefab<TricksNotificationController>.Instance.SetActiveUI(true);

        Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(Menu, "GameMenuFadeOut");

        HideBlur ();
        
		Singletone<ST_ReplayController>.Instance.ResumeRecording();

		// Invoke counts scaled time, so this delay only runs because the time scale was set back
		// to 1 above; after 0.1 s the gyro layout is reapplied over the restored UI.
		if (Singletone<PlayerData>.Instance.ControlType == ControlType.gyro)
		{
			Invoke("UpdateGyroUI", 0.1f);
		}
	    if (Singletone<GamePlayController>.Instance.IsSingleRace)
	    {
		    Singletone<BikeCheckUIController>.Instance.EnableUI(true);
	    }
    }

	private void UpdateGyroUI()
	{
		if (Singletone<PlayerData>.Instance.ControlType == ControlType.gyro)
		{
			HideLeftRight();
			ShowGyroBreak();
		}
	}

	/// <summary>
	/// Popup callback: YES leaves through GoMainMenu; any other answer restores the HUD and resumes
	/// the race.
	/// </summary>
	private void GiveUpAction(int action)
	{
		if (action == PopUpResults.YES)
		{
			GoMainMenu ();
		}
		else
		{
			ShowUI();
			Play ();
		}
	}

	public void NetworkGiveUpPopUp()
	{
		Singletone<PopUpController>.Instance.ShowPopUp (PopUp.multiplayer_give_up, GiveUpAction);
	}

	/// <summary>
	/// Restores time scale before leaving. A network race flags the return to multiplayer and quits
	/// through the multiplayer controller; any other race loads the map scene.
	/// </summary>
	public void GoMainMenu ()
	{
		TimeManager.SetTimeScale(1, true);

        if (Singletone<GamePlayController>.Instance.IsNetworkRace)
        {
        	Singletone<PlayerData>.Instance.UserReturnedToMultiplayer = true;
        	Singletone<GamePlayController>.Instance.MultiplayerController.Quit();
        }
        else
        {
    		SA_Singleton<LevelLoader>.instance.LoadLevel(Scene.Map);
        }
	}
	
	/// <summary>
	/// Both GoSofa and GoGarage load the garage scene; only the PlayerData flag they set differs.
	/// </summary>
	public void GoSofa ()
	{
		TimeManager.SetTimeScale(1, true);
		Singletone<PlayerData>.Instance.UserReturnedToSofa = true;
		SA_Singleton<LevelLoader>.instance.LoadLevel(Scene.Garage);
	}
	
	public void GoGarage ()
	{
		TimeManager.SetTimeScale(1, true);
		Singletone<PlayerData>.Instance.UserReturnedToChooseBike = true;
		SA_Singleton<LevelLoader>.instance.LoadLevel(Scene.Garage);
	}
	
	/// <summary>
	/// Defers the ad by half a second of scaled time and picks the reward by race type: multiplayer
	/// efforts for network races, coins otherwise.
	/// </summary>
	public void AdsButtonClick()
	{
		if (Singletone<GamePlayController>.Instance.IsNetworkRace)
		{
			Invoke("MultiplayerMenuAdButtonClick", 0.5f);
		}
		else
		{
			Invoke("SinglePlayerMenuAdButtonAction", 0.5f);
		}
	}
	
	/// <summary>
	/// Daily mode grants a fixed 300 coins, other races the current track's AdsFreeCoins; the
	/// analytics label records which win screen the ad came from.
	/// </summary>
	private void SinglePlayerMenuAdButtonAction ()
	{
		int coins = 0;
		
		if (Singletone<GamePlayController>.Instance.IsDailyMode)
		{
		    coins = 300;
		    ST_AnalyticManager.SendEvent("AdView", "DailyWinScreen", Singletone<PlayerData>.Instance.SessionCounter.ToString());
		}
		else
		{
		    coins = NonMonoSingleton<TracksConfig>.Instance.CurrentTrack.AdsFreeCoins;
		    ST_AnalyticManager.SendEvent("AdView", "NormalWinScreen", Singletone<PlayerData>.Instance.SessionCounter.ToString());
		}
		SA_Singleton<ST_AdMediationController>.Instance.StartVideoAd(new AdRewardTemplate(AdRewardType.coins, coins), "WinScreen");
	}
	
	private void MultiplayerMenuAdButtonClick ()
	{
		ST_AnalyticManager.SendEvent("AdView", "MultiplayerInGame", Singletone<PlayerData>.Instance.SessionCounter.ToString());
		
		SA_Singleton<ST_AdMediationController>.Instance.StartVideoAd(new AdRewardTemplate(AdRewardType.multiplayer_efforts, 1), "MultiplayerInGame");
	}
	
	/// <summary>
	/// Activates the daily win screen before calling BeginAction on it, since GetComponent on an
	/// inactive object's scripts is fine but BeginAction expects a visible screen.
	/// </summary>
	private void ShowDailyWinScreen()
	{
		DailyWinScreen.SetActive (true);
		DailyWinScreen dws = DailyWinScreen.GetComponent<DailyWinScreen>();
		dws.BeginAction ();
	}
	
	/// <summary>
	/// The multiplayer controller fills the win screen, so this controller doesn't read any race
	/// results itself.
	/// </summary>
	private void ShowMultiplayerWinScreen ()
	{
		MultiplayerWinScreen.SetActive (true);
		MultiplayerWinScreen winScreen = MultiplayerWinScreen.GetComponent<MultiplayerWinScreen>();
		Singletone<GamePlayController>.Instance.MultiplayerController.FillUpWinScreen (winScreen);
	}
	
	/// <summary>
	/// Schedules the rate prompt 2.5 seconds later and unsubscribes OnScreenShotMaker, so
	/// screenshots taken after the win no longer open the in-race screenshot panel.
	/// </summary>
	private void ShowSingleWinScreen()
	{
		WinScreen.SetActive(true);

		NewWinScreen ws = WinScreen.GetComponent<NewWinScreen>();
		ws.SetAllValues ();
		Invoke("RateUs", 2.5f);

        Singletone<GamePlayController>.Instance.SentMoneyStateAnalytic();
		
		Singletone<ScreenShotMaker>.Instance.OnScreenshotReady -= OnScreenShotMaker;
	}

    /// <summary>
    /// Freezes time (scale 0), shows the game menu with fade and blur, hides the rest of the HUD
    /// and pauses replay recording; Play reverses each step.
    /// </summary>
    public void Pause()
    {
        _IsPaused = true;
        
        TimeManager.SetTimeScale (0, false);

        GameMenu.SetActive(true);
        
        SingletonePrefab<TricksNotificationController>.Instance.SetActiveUI(false);

        Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(Menu);

        MenuFader.FadeIn();
        
        ShowBlur();

        HideUI(GameMenu);
        
        Singletone<ST_ReplayController>.Instance.PauseRecording();
        
        if (Singletone<GamePlayController>.Instance.IsSingleRace)
       	{
		    Singletone<BikeCheckUIController>.Instance.EnableUI(false);
       	}
    }
    
    /// <summary>
    /// Resets time scale to 1 so Invoke calls made from the win screens can run, hides the HUD
    /// behind blur, then chooses the win screen: daily mode first, then network, otherwise the
    /// single-race screen.
    /// </summary>
    public void FinishRace()
    {
    	TimeManager.SetTimeScale (1, true);
    	HideUI();
        ShowBlur();
    	MenuFader.FadeIn();

    	if (Singletone<GamePlayController>.Instance.IsDailyMode)
    	{
    		ShowDailyWinScreen();
    	}
    	else if (Singletone<GamePlayController>.Instance.IsNetworkRace)
    	{
    		ShowMultiplayerWinScreen ();
    	}
		else
		{
			ShowSingleWinScreen();
		}
    }

    public void TitlLeft()
    {
        OnTiltLeftPress();
    }
    
    public void TitlLeftReleace()
    {
        OnTiltLeftRelease();
    }

    public void TitRight()
    {
        OnTiltRightPress();
    }

    public void TitRightReleace()
    {
        OnTiltRightRelease();
    }
    
    /// <summary>
    /// If replay isn't enabled, asks first; EveryPlayPopUpHandler only turns the setting on, so the
    /// user must press again to share.
    /// </summary>
    public void WatchReplay()
    {
        if (!Singletone<PlayerData>.Instance.RePlayState)
        {
            Singletone<PopUpController>.Instance.ShowPopUp(PopUp.everyplay_warning, EveryPlayPopUpHandler);
        }
        else
        {
        	Singletone<ST_ReplayController>.Instance.ShareNewVideo ();
        }
    }

	private void RateUs ()
	{
		WinScreen.GetComponent<NewWinScreen>().RateIt();
	}

    private void EveryPlayPopUpHandler(int actionType)
    {
        if (actionType == PopUpResults.YES)
        {
            Singletone<PlayerData>.Instance.RePlayState = true;
        }
    }

    /// <summary>
    /// Only acts in daily mode: swaps the normal reset and timer for the effort counters and spends
    /// one effort unless isFirst. Example: with 1 effort left a restart calls this with false,
    /// efforts drop to 0, so RemainProgress runs, the progress counter rises and the no-efforts
    /// popup freezes time.
    /// </summary>
    private void UpdateChallengeEffortsIndicators(bool isFirst = false)
    {
        if (Singletone<GamePlayController>.Instance.IsDailyMode)
        {
        	NormalReset.SetActive (false);
			EffortsIndicator.SetActive(true);
        	InGameEffortsIndicator.SetActive(true);
        	TimerPanel.SetActive(false);
            if (!isFirst)
            {
                Singletone<DailyChallengeController>.Instance.DecrementEfforts();
            }
            int currentEfforts = Singletone<DailyChallengeController>.Instance.GetEfforts();
            EffortsText.text = currentEfforts.ToString();
			InGameEffortsText.text = currentEfforts.ToString();
            if (currentEfforts < 1)
            {
            	Singletone<DailyChallengeController>.Instance.RemainProgress();
                Singletone<PlayerData>.Instance.DailyChallengeCurrentProgressCounter++;
                CreatePopUpNoEfforts ();
            }
        }
    }
    
    /// <summary>
    /// Network races only show the stored multiplayer efforts; nothing is spent here.
    /// </summary>
    private void UpdateMultiplayerEffortsIndicators ()
    {
    	if (Singletone<GamePlayController>.Instance.IsNetworkRace)
        {
			MultiplayerEffortsText.text = Singletone<PlayerData>.Instance.CurrentMultiplayerEfforts.ToString();
        }
    }
	#endregion
	
	#region Gas/Stop
	/// <summary>
	/// Gas, brake and tilt methods only relay UI presses to the matching events; the bike logic
	/// lives with the subscribers.
	/// </summary>
	public void Gas()
	{
	    OnGoPress();
	}
	public void ReelaseGas()
	{
	    OnGoRelease();
	}
	
	public void Break()
	{
	    OnStopPress();
	}

	public void ReelaseBreak()
	{
	    OnStopRelease();
	}
	#endregion
	
	public void UseHelmetClick ()
	{
        Singletone<GamePlayController>.Instance.OnUseHelmet();
	}

    /// <summary>
    /// Does nothing when the button is already shown or in daily or tutorial mode; otherwise
    /// activates it, refreshes the count it shows and plays the helmet animation forward.
    /// </summary>
    public void ShowHelmetButton()
    {
        if (!IsHelmetHidden || Singletone<GamePlayController>.Instance.IsDailyMode ||
            Singletone<GamePlayController>.Instance.IsTutorialMode)
        {
            return;
        }
        HelmetButton.gameObject.SetActive(true);
        HelmetButton.GetComponentInChildren<HelmentCountDsiplay>().UpdateCount();
        IsHelmetHidden = false;
        Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(Helmet);
    }

    /// <summary>
    /// Plays the helmet animation backward; the button's GameObject itself stays active.
    /// </summary>
    public void HideHelmetButton()
    {
        if (IsHelmetHidden)
        {
            return;
        }

        IsHelmetHidden = true;
        Singletone<AnimationManager>.Instance.PlayAnimationBackwardAnyway(Helmet);
    }
	
	/// <summary>
	/// Hides the death panel and screenshot button first, counts the shot for analytics, then
	/// requests a capture; the result comes back through OnScreenShotMaker.
	/// </summary>
	public void MakeScreenShot()
	{
		DiePanel.SetActive(false);
        ScreenShotButton.SetActive(false);
        ScreenShotCounter++;
        ST_AnalyticManager.SendEvent("Screenshots", Application.loadedLevelName, 	
        							 ScreenShotCounter.ToString());

        Singletone<ScreenShotMaker>.Instance.GetScreenshot(false);
	}

	/// <summary>
	/// Saves the last in-race capture held in Screenshot; the success message is shown right after
	/// the call returns.
	/// </summary>
	public void SaveToGalleryButtonClick()
	{
		SA_Singleton<UM_Camera>.instance.SaveImageToGalalry(Screenshot);
		
		AndroidMessage.Create("Success", "Screenshot successfully saved to Gallery");
	}

	/// <summary>
	/// Closing the panel removes the blur and restarts at once through RestartLevelImmediate,
	/// bypassing the dead check in RestartLevel.
	/// </summary>
	public void ScreenshotBackPanelClick()
	{
		SetScreenshotPanelAnimation(false);
		HideBlur ();
		RestartLevelImmediate();
	}

	private void SetScreenshotPanelAnimation(bool visible)
	{
		Animator animator = ScreenshotPanel.GetComponent<Animator>();
		animator.SetBool("Visible", visible);
	}
	
	/// <summary>
	/// Each win-screen share button waits half a second of scaled time before its Go...WinScreen
	/// method runs.
	/// </summary>
	public void ShareFacebookWinScreenButtonClick()
	{
		Invoke("GoFacebookWinScreen", 0.5f);
	}
	
	public void ShareTwitterWinScreenButtonClick()
	{
		Invoke("GoTwitterWinScreen", 0.5f);
	}
	
	public void ShareGooglePlusWinScreenButtonClick()
	{
		Invoke("GoGooglePlusWinScreen", 0.5f);
	}
	public void ShareInstagramWinScreenButtonClick()
	{
		Invoke("GoInstagramWinScreen", 0.5f);
	}

	/// <summary>
	/// These buttons share the in-race Screenshot, not the win screenshot.
	/// </summary>
	public void ShareFacebookButtonClick()
	{
		new WS_SocialAction (1, 1).Send ();
		UM_ShareUtility.FacebookShare(string.Empty, Screenshot);
	}
	
	public void ShareTwitterButtonClick()
	{
		new WS_SocialAction (3, 1).Send ();
		UM_ShareUtility.TwitterShare ("@StickmanTrials #StickmanTrials", Screenshot);
	}
	
	public void ShareGooglePlusButtonClick()
	{
		new WS_SocialAction (2, 1).Send ();
		AndroidSocialGate.StartShareIntent("Stickman Trials", string.Empty, Screenshot, "apps.plus");
	}
	
	public void ShareInstagramButtonClick()
	{
		UM_ShareUtility.InstagramShare(Screenshot);
	}

    /// <summary>
    /// Records the target network, then reuses the cached win screenshot or requests one; either
    /// way OnWinScreenShotMaker does the sharing.
    /// </summary>
    private void GoFacebookWinScreen()
    {
        social_type = share_type.FACEBOOK;
        if (WinScreenshot == null)
        {
            Singletone<ScreenShotMaker>.Instance.GetScreenshot(true);
        }
        else
        {
            OnWinScreenShotMaker(WinScreenshot);
        }
    }
    
    private void GoTwitterWinScreen()
    {
        social_type = share_type.TWITTER;
        if (WinScreenshot == null)
        {
            Singletone<ScreenShotMaker>.Instance.GetScreenshot(true);
        }
        else
        {
            OnWinScreenShotMaker(WinScreenshot);
        }
    }
    
    private void GoGooglePlusWinScreen()
    {
        social_type = share_type.GPLUS;
        if (WinScreenshot == null)
        {
            Singletone<ScreenShotMaker>.Instance.GetScreenshot(true);
        }
        else
        {
            OnWinScreenShotMaker(WinScreenshot);
        }
    }
    
    private void GoInstagramWinScreen()
    {
        social_type = share_type.INSTA;
        if (WinScreenshot == null)
        {
            Singletone<ScreenShotMaker>.Instance.GetScreenshot(true);
        }
        else
        {
            OnWinScreenShotMaker(WinScreenshot);
        }
    }
    
    /// <summary>
    /// Builds the no-efforts popup from its template, disables closing by any click, shows the
    /// refill coin price on the first button and freezes time until the user answers.
    /// </summary>
    private void CreatePopUpNoEfforts ()
    {
    	PopUpTemplate pop = SA_Singleton<PopUpConfig>.instance.GetPopUpTemplate (PopUp.no_efforts_left);
        pop.CloseByAnyClick = false;
        pop.Buttons[0].AdditiveText = NonMonoSingleton<DailyChallengeConfig>.Instance.GetCurrentDailyChallengeTpl.
                                                                                            CoinsToRestore.ToString ();
    	Singletone<PopUpController>.Instance.ShowPopUp (pop,	HandlePopUpDailyNoEfforts);
    	TimeManager.SetTimeScale (0, true);
    }
    
    /// <summary>
    /// CLOSE leaves to the garage; NO plays an ad and waits for AdClosed; YES buys a refill and
    /// reloads the daily track, or, if the purchase fails, waits for the store to close and reopens
    /// this popup. The reward label then goes to analytics and stays empty for any other result.
    /// </summary>
    private void HandlePopUpDailyNoEfforts (int result)
    {
        string reward = String.Empty;
		switch (result)
		{
			case PopUpResults.CLOSE:
				reward = "Exit";
                TimeManager.SetTimeScale(1, true);
                Singletone<PopUpController>.Instance.DismissPopUp();
				GoSofa ();
				break;
			case PopUpResults.NO:
                // Subscribed before the ad starts so the close callback can't be missed.
                ST_AdMediationController.AdClosed += RestartAfterAd;
			    reward = "Advertise";
                ST_AnalyticManager.SendEvent("AdView", "DailyEffortsRestore", Singletone<PlayerData>.Instance.SessionCounter.ToString());
                SA_Singleton<ST_AdMediationController>.Instance.StartVideoAd(new AdRewardTemplate(AdRewardType.challenge_efforts, 1), "DailyChallengeEfforts");
		    	break;
			case PopUpResults.YES:
 				if (Singletone<MoneyController>.Instance.PurchaseDailyChalangeRefil(NonMonoSingleton<DailyChallengeConfig>.Instance.GetCurrentDailyChallengeTpl))
                {
				    reward = "Coins";
					Singletone<DailyChallengeController>.Instance.RestoreEfforts();
					TimeManager.SetTimeScale(1, true);
					SA_Singleton<LevelLoader>.instance.LoadDailyTrack();
                }
 				else
                {
					StoreUIController.ActionStoreHide += HandleActionStoreHide;
                }
				Singletone<PopUpController>.Instance.DismissPopUp();
		    	break;
		}
        
        ST_AnalyticManager.SendEvent("DailyChallenge " + Singletone<PlayerData>.Instance.DailyChallengeProgress, "Restart " + 		
                                Singletone<PlayerData>.Instance.DailyChallengeCurrentProgressCounter, reward);

        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Number", Singletone<PlayerData>.Instance.DailyChallengeProgress);
        eventData.Add("Type", reward);

        ST_AnalyticManager.SendEvent(EventName.DailyChalangeRestore, eventData);
    }

    /// <summary>
    /// Unsubscribes itself before reopening the popup, so each store visit reopens it only once.
    /// </summary>
    private void HandleActionStoreHide()
    {
        StoreUIController.ActionStoreHide -= HandleActionStoreHide;
        CreatePopUpNoEfforts();
    }
   
    /// <summary>
    /// One-shot handler; reloads the daily track only if the ad restored efforts, otherwise the
    /// popup stays up.
    /// </summary>
    private void RestartAfterAd()
    {
        ST_AdMediationController.AdClosed -= RestartAfterAd;
        if (Singletone<DailyChallengeController>.Instance.GetEfforts() > 0)
        {
            Singletone<PopUpController>.Instance.DismissPopUp();
            TimeManager.SetTimeScale(1, true);
            SA_Singleton<LevelLoader>.instance.LoadDailyTrack();
        }
    }
    
    private void HandleBlockUnlockedAction(TrackBlockTemplate block)
    {
    	Debug.Log ("HandleBlockUnlockedAction");
    	NewUnlockedBlock = block;
    	Singletone<PopUpController>.Instance.ShowPopUp (PopUp.next_block_unlocked, OnBlockUnlockedResult);
    }
    
    /// <summary>
    /// Only CLOSE loads a track: the one at FirstTrackIndex - 1, e.g. template 4 for a block whose
    /// FirstTrackIndex is 5.
    /// </summary>
    private void OnBlockUnlockedResult(int buttonId)
    {
    	
    	switch (buttonId)
    	{
  		case PopUpResults.CLOSE:
  			TrackTemplate tpl = NonMonoSingleton<TracksConfig>.Instance.GetTrackTemplate(NewUnlockedBlock.FirstTrackIndex - 1);
  			SA_Singleton<LevelLoader>.instance.LoadTrack (tpl);
  			break;
    	}
	}
    
   	/// <summary>
   	/// Shows the capture in the screenshot panel and freezes time. The image height is its width
   	/// times the screen aspect: on a 1080x1920 portrait screen screenK is about 1.78, so a width of
   	/// 500 gives a height of about 889.
   	/// </summary>
   	private void OnScreenShotMaker(Texture2D img)
   	{
   		ShowBlur ();
		Screenshot = img;

		Sprite sp = Sprite.Create(img, new Rect(0,0,img.width,img.height), new Vector2(0.5f, 0.5f));
		
		float screenK = (float)Screen.height / Screen.width;

		UIHightDependence dep = ScreenshotImage.gameObject.GetComponent<UIHightDependence>();

        dep.InitialRect = new Rect(dep.InitialRect.x, dep.InitialRect.y, dep.InitialRect.width, dep.InitialRect.width * screenK);
        
		ScreenshotPanel.SetActive(true);
		SetScreenshotPanelAnimation (true);
        ScreenshotImage.sprite = sp;
        TimeManager.SetTimeScale (0, true);
    }

    /// <summary>
    /// Unsubscribes after the first capture; the texture stays cached in WinScreenshot, so later
    /// shares skip the capture and call this method directly.
    /// </summary>
    private void OnWinScreenShotMaker(Texture2D img)
    {
        Singletone<ScreenShotMaker>.Instance.OnWinScreenshotReady -= OnWinScreenShotMaker;

        WinScreenshot = img;
        
       	switch (social_type)
        {
            case share_type.FACEBOOK:
				new WS_SocialAction (1, 1).Send ();
                UM_ShareUtility.FacebookShare(string.Empty, WinScreenshot);
                break;
            case share_type.TWITTER:
				new WS_SocialAction (3, 1).Send ();
                UM_ShareUtility.TwitterShare("@StickmanTrials #StickmanTrials", WinScreenshot);
                break;
            case share_type.INSTA:
				new WS_SocialAction (4, 1).Send ();
                UM_ShareUtility.InstagramShare(WinScreenshot);
                break;
            case share_type.GPLUS:
				new WS_SocialAction (2, 1).Send ();
                AndroidSocialGate.StartShareIntent("Stickman Trials", string.Empty, WinScreenshot, "apps.plus");
                break; 
        }
	}

    /// <summary>
    /// Replaces the HUD with the death panel and screenshot button, then plays the panel and both
    /// gradients forward; HideDieUI plays the gradients back.
    /// </summary>
    private void OnDie()
    {
        HideUI();
        DiePanel.SetActive(true);
        ScreenShotButton.SetActive(true);
        Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(DiePanelAnim);
        Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(UpGradient);
        Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway(DownGradient);
    }

    /// <summary>
    /// Tutorial mode hides the HUD and shows only the go/brake and tilt buttons; other modes
    /// restore the full HUD. Every input is then released so no button stays held across the
    /// restart, child animators reset to Normal, and a daily effort is spent.
    /// </summary>
    private void OnBorn()
    {
        if (!Singletone<GamePlayController>.Instance.IsTutorialMode)
        {
            ShowUI();
        }
        else
        {
            Helmet.SetActive(false);
            HideUI();
            ShowGoBreak();
            ShowLeftRight();
        }
        HideDieUI();
        ReelaseGas();
        ReelaseBreak();
        TitRightReleace();
        TitlLeftReleace();
        Animator[] animators = GetComponentsInChildren<Animator>();
        foreach (Animator an in animators)
        {
            an.SetBool("Normal", true);
        }
        UpdateChallengeEffortsIndicators(false);
    }

    public void HideDieUI()
    {
        DiePanel.SetActive(false);
        ScreenShotButton.SetActive(false);
        Singletone<AnimationManager>.Instance.PlayAnimationBackwardAnyway(UpGradient);
        Singletone<AnimationManager>.Instance.PlayAnimationBackwardAnyway(DownGradient);
    }

    /// <summary>
    /// Static events outlive this object, so their handlers are removed here to stop callbacks into
    /// a destroyed controller.
    /// </summary>
    private void OnDestroy()
    {
        UnlockController.ActionBlockUnlocked -= HandleBlockUnlockedAction;
        ST_AdMediationController.AdClosed -= RestartAfterAd;
        StoreUIController.ActionStoreHide -= HandleActionStoreHide;
    }
    #endregion
    #endregion
}
