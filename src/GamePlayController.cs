/*
 * Runs one race scene from load to finish. Awake adds helper components to this object, applies
 * shadow settings, hooks the static store events, and either loads the bike-check UI (single race)
 * or schedules the track banner. Start sets volume and gravity, reads the spawn point and calls
 * SpawnBike, which only asks BikeFactory for a bike; HandleActionBikeLoaded finishes the placement
 * when the bike arrives. Checkpoints move _SpawnPosition and open restart slots, Die slows time
 * and schedules RestartLevel to respawn there, and FinishRace sets the finished flag that makes
 * later restarts return early.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GamePlayController : Singletone<GamePlayController>
{
	/// <summary>
	/// Together with IsNetworkRace these two flags decide IsSingleRace, which is true only when
	/// none of tutorial, daily or network applies.
	/// </summary>
	public bool IsDailyMode;
	public bool IsTutorialMode;

	/// <summary>
	/// Set by Die and cleared by SpawnBike; while it is true further Die calls do nothing, so one
	/// crash schedules one RestartLevel.
	/// </summary>
	public bool IsDead = false;
	public bool IsLowGravity;

	private Player _player;
	private GameObject SpawnPoint;
	/// <summary>
	/// Starts at the origin, and Start replaces it with the SpawnPoint position when one exists.
	/// RegisterNewCheckpoint then overwrites only x and y, so z always keeps the spawn point's
	/// value.
	/// </summary>
	private Vector3 _SpawnPosition = new Vector3(0.0f,0.0f,0.0f);

	public AudioClip FinishRaceSound;

	private EPooledSound music;

	private int _RestartsQuantity = 0;
	private int _DieQuantity = 0;
	public bool InputDisabled = false;

	public int CheckPointCounter;
	private List<int> RestartsByCheckpoint = new List<int>() { -1 };

	/// <summary>
	/// Only FinishRace sets this flag and nothing here clears it; once it is set, RestartLevel
	/// returns at once.
	/// </summary>
	private bool _IsRaceFinished = false;
    /// <summary>
    /// Written from outside through IsRaceStarted, since StartRace does not set it;
    /// HandleActionBikeLoaded reads it to tell a respawn during the race from the first spawn.
    /// </summary>
    private bool _IsRaceStarted = false;

	private MultiplayerGameController _netController;

	/// <summary>
	/// Becomes true at the first checkpoint; until then RestartLevel does not call
	/// _Stats.RegisterRestart.
	/// </summary>
	private bool IsFirstCheckpointReached = false;

	//Death Mark
	private GameObject DeathMark;
	private ST_TrackSettings TrackSettings;

	/// <summary>
	/// Each event starts with an empty delegate, so raising it without subscribers needs no null
	/// check.
	/// </summary>
	public event Action OnDieAction = delegate {};
	public event Action OnRestartAction = delegate {};
	public event Action OnLevelStartedAction = delegate {};
	public event Action OnLevelFinishedAction = delegate {};
	public event Action OnSpawnBike = delegate {};
	public event Action OnCheckpointReach = delegate {};
	
	private ST_RaceStats _Stats = new ST_RaceStats();

	/// <summary>
	/// When set from outside, the next RestartLevel call (for example the one Die schedules) clears
	/// it and returns without a respawn.
	/// </summary>
	public bool WasQuickRestart = false;
	private BikeMovementController _BikeMovControl;
	private BikeCheckUIController _bikeCheckUIController;

	/// <summary>
	/// The multiplayer controller is added only for multiplayer games, and IsNetworkRace just tests
	/// whether it exists, so this must run before Awake reads IsSingleRace.
	/// </summary>
	private void InitAdditionalServices()
	{
		gameObject.AddComponent<GameUILoader>();
		gameObject.AddComponent<TrackMusicController>();
		gameObject.AddComponent<ParticleController>();
		_BikeMovControl = gameObject.AddComponent<BikeMovementController>();
		if (Singletone<PlayerData>.Instance.MultiplayerGame)
			_netController = gameObject.AddComponent<MultiplayerGameController>();
		gameObject.AddComponent<ST_GhostController>();
	}

	void Awake()
	{
		// Resets time to normal speed on load, because Die and the helmet popups leave it at 0.3,
		// 0 or 0.5.
		TimeManager.SetTimeScale(1f, true);

		InitAdditionalServices();
		
		Singletone<CustomizationController>.Instance.Init();

		_player = FindObjectOfType<Player>();
		// Places a DeathMark before any crash has happened; each later death loads another
		// DeathMark prefab.
		GenerateDeathMark(new Vector3(10000,10000,10000));
		
		// These events are reached through the type, so OnDestroy has to unhook them or they would
		// keep calling this controller after the scene ends.
		StoreUIController.ActionStoreHide += HandleActionStoreHide;
		StoreUIController.ActionStoreShow += HandleActionStoreShow;
		
		ApplySettings();

		// In a single race the track banner waits until bike checking finishes; other modes show
		// it after 0.5 s through Invoke by method name, so renaming ShowTrackInfo silently breaks
		// that call.
		if (IsSingleRace)
		{
			_bikeCheckUIController = ResourcesManager.LoadObjectPrefab("BikeCheckUI").GetComponent<BikeCheckUIController>();
			Singletone<BikeCheckUIController>.Instance.OnBikeCheckingFinished += BikeCheckingFinishedCallback;
			ShowBikeCheckUI();
		}
		else
			Invoke("ShowTrackInfo",0.5f);
	}

	void Start()
	{
		ESoundManager.masterVolume = Singletone<PlayerData>.Instance.SoundVolume;
		Singletone<LevelPhysicsController>.Instance.RegisterPhysicsStates();
		// Passes -4 to SetGravity in low-gravity levels and -7.81 otherwise, after
		// RegisterPhysicsStates has run.
		if (IsLowGravity)
			Singletone<LevelPhysicsController>.Instance.SetGravity(-4f);
		else
			Singletone<LevelPhysicsController>.Instance.SetGravity(-7.81f);

		if (TracksConfig.Instance.CurrentTrack!=null)
			Singletone<PlayerData>.Instance.LastPlayedTrackId = TracksConfig.Instance.CurrentTrack.Id;

		
		// Looked up by object name; without an object named SpawnPoint the bike spawns at the
		// origin.
		SpawnPoint = GameObject.Find("SpawnPoint");
		if (SpawnPoint!=null) _SpawnPosition = SpawnPoint.transform.position;
		
		// Any Player already in the scene is removed, so SpawnBike creates the only player used in
		// play.
		if (_player != null)
			Destroy(_player.gameObject);

		SpawnBike();
	}

	/// <summary>
	/// Only lights that cast shadows are changed: with shadows enabled a soft shadow becomes hard,
	/// and with shadows disabled the light stops casting them.
	/// </summary>
	private void ApplySettings()
	{
		Light[] lights = FindObjectsOfType<Light>();
		foreach(Light l in lights)
		{
			if (l.shadows!=LightShadows.None)
			{
				if(Singletone<PlayerData>.Instance.GameShadowsState)
				{
					if (l.shadows == LightShadows.Soft)
						l.shadows = LightShadows.Hard;
				}
				else
				{
					l.shadows = LightShadows.None;
				}	
			}	
		}
	}

	private void ShowTrackInfo()
	{
		if (!IsTutorialMode && !IsDailyMode)
			SingletonePrefab<TricksNotificationController>.Instance.ShowInfoNotification(
				"start_track",
				TricksNotificationColor.Default,
				string.Empty,
				" " + TracksConfig.Instance.CurrentTrack.TrackNumber.ToString());
	}

	public void SetSettings(ST_TrackSettings settings)
	{
		TrackSettings = settings;
	}

	/// <summary>
	/// Spawning is split in two. The handler is hooked before CreateBike so it also catches a bike
	/// raised at once, and it unhooks itself, so each spawn handles one loaded bike. Daily mode
	/// takes bike and level from the challenge template, other modes use the current bike with
	/// level -1, and tutorial always asks for "fastmax" at level 1.
	/// </summary>
	public void SpawnBike()
	{
		// RestartsByCheckpoint starts as { -1 } and gains a 0 per checkpoint, so index
		// CheckPointCounter always exists; the first spawn lifts the start slot to 0, and later
		// respawns count restarts from the current checkpoint.
		RestartsByCheckpoint[CheckPointCounter]++;
		
		IsDead = false;
		string bikeId = string.Empty;
		int bikeLevel = -1;
		if (IsDailyMode)
		{
			DailyChallengeTemplate tpl = DailyChallengeConfig.Instance.GetCurrentDailyChallengeTpl;
			bikeId = tpl.Bike;
			bikeLevel = tpl.BikeLevel;
		}
		else
			bikeId = Singletone<PlayerData>.Instance.CurrentBikeId;

		BikeFactory.ActionBikeLoaded += HandleActionBikeLoaded;
		if (IsTutorialMode)
			BikeFactory.CreateBike("fastmax", BikeCreationMode.Gameplay, 1);
		else
			BikeFactory.CreateBike(bikeId, BikeCreationMode.Gameplay, bikeLevel);
	}

	void BikeCheckingFinishedCallback()
	{
		ShowTrackInfo();
		Singletone<BikeCheckUIController>.Instance.OnBikeCheckingFinished -= BikeCheckingFinishedCallback;
	}
	
	void HandleActionBikeLoaded (Player player)
	{
		BikeFactory.ActionBikeLoaded -= HandleActionBikeLoaded;
		_player = player;
		// settings never returns null: without SetSettings it builds a default ST_TrackSettings,
		// which hands itself to SetSettings when it wakes.
		if (settings.UseTube)
		{
			// With a tube the bike is raised 0.4 above the spawn point, and the tube is parented
			// to the player so it moves with the bike.
			_player.transform.position = new Vector3(_SpawnPosition.x, _SpawnPosition.y + 0.4f, _SpawnPosition.z);
			GameObject tube = ResourcesManager.LoadObjectPrefab("TrackTube");
			
			tube.GetComponent<Rigidbody>().mass = settings.TubeMass;
			tube.GetComponent<TrackTube>().SetMaterial(settings.TumeMaterial);
	
			tube.transform.position = _player.transform.position;
			tube.transform.parent = _player.transform;
		}
		else
			_player.transform.position = _SpawnPosition;

		// TrickController and particles are set up again for every new bike, because RestartLevel
		// destroys the old one.
		TrickController.instance.InitBike(_player.bike);
		
		Singletone<ParticleController>.Instance.CreateBikeParticles();
		
		// Protection survives a respawn, so the bonus helmet is put back on the new rider.
		if (Rider.IsHelmetProtected) Singletone<CustomizationController>.Instance.SetBounsHelment(CurrentPlayer.rider.gameObject);
		
		OnSpawnBike();
		
		SingletonePrefab<TricksNotificationController>.Instance.SetActiveUI(true);
		
		Camera.main.transform.position = _player.transform.position;

		// During a race that has already started (a respawn), the helmet button is shown and then
		// hidden again after 3 seconds.
		if (!IsDailyMode && !Rider.IsHelmetProtected)
			Singletone<GameUIController>.Instance.ShowHelmetButton();
		
		if (IsRaceStarted)
			Invoke("HideBonusHelm", 3f);
	}

	void HideBonusHelm()
	{
		Singletone<GameUIController>.Instance.HideHelmetButton();
	}

	private void ShowBikeCheckUI()
	{
		_bikeCheckUIController.Show();
	}

	public void PlayClickSound()
	{
		ESoundManager.PlaySound("Sound/UI/Button_push");
	}

	/// <summary>
	/// Timer and score are saved before the counter moves, so a restart returns to this
	/// checkpoint's time and score. Example: a checkpoint at (12, 3, 5) with spawn z 0 gives a
	/// respawn at (12, 3.85, 0).
	/// </summary>
	public void RegisterNewCheckpoint(Vector3 pos)
	{
		IsFirstCheckpointReached = true;
		RaceTimer.Instance.SaveCheckpointTime();
		TrickController.instance.SaveCheckpointScore();
		CheckPointCounter++;
		// A new slot per checkpoint keeps RestartsByCheckpoint.Count equal to CheckPointCounter +
		// 1, which SpawnBike depends on.
		RestartsByCheckpoint.Add(0);
		_SpawnPosition.x = pos.x;
		_SpawnPosition.y = pos.y + 0.85f;
		OnCheckpointReach();
		ESoundManager.PlaySound("Sound/GamePlay/Track/Checkpoint");
	}
	
	/// <summary>
	/// Reloads the whole track rather than respawning. In a network race it spends one effort, so 1
	/// becomes 0 and the track reloads, while 0 only shows the popup. Other modes send analytics
	/// and then reload.
	/// </summary>
	public void RestartLevelGlobal()
	{
		TimeManager.SetTimeScale(1f, true);

		if (IsNetworkRace)
		{
			if (Singletone<PlayerData>.Instance.CurrentMultiplayerEfforts > 0)
			{
				Singletone<PlayerData>.Instance.CurrentMultiplayerEfforts--;
				Singletone<PlayerData>.Instance.MultiplayerGame = true;
				LevelLoader.instance.LoadTrack(TracksConfig.Instance.CurrentTrack);
			}
			else
			{
				Singletone<PopUpController>.Instance.ShowPopUp(PopUp.multiplayer_none_eff, null);
			}
		}
		else
		{
			ST_AnalyticManager.SendEvent(
				"Track " + TracksConfig.Instance.CurrentTrack.TrackNumber,
				"Restart",
				RaceTimer.Instance.GetCurrentTimeForAnailitics());

			Dictionary<string,object> ev = new Dictionary<string, object>
			{
				{ "Number", TracksConfig.Instance.CurrentTrack.TrackNumber },
				{ "Checkpoint", CheckPointCounter },
				{ "Bike", Singletone<PlayerData>.Instance.CurrentBikeId },
				{ "BikeUpgrade", Singletone<PlayerData>.Instance.GetBikeLevel(Singletone<PlayerData>.Instance.CurrentBikeId) }
			};
			ST_AnalyticManager.SendEvent(EventName.TrackRestart, ev);
			
			LevelLoader.instance.LoadTrack(TracksConfig.Instance.CurrentTrack);
		}
	}

	/// <summary>
	/// Respawns inside the scene at the current _SpawnPosition. The restart stat counts only after
	/// the first checkpoint and only in single or network races, and both nested ifs must hold.
	/// Timer and trick score go back to the last checkpoint's saved values.
	/// </summary>
	public void RestartLevel()
	{
		if (IsRaceFinished)
			return;

		if (WasQuickRestart)
		{
			WasQuickRestart = false;
			return;
		}
		
		TimeManager.SetTimeScale(1f, true);
		
		Destroy(_player.gameObject);
		
		_RestartsQuantity ++;
		SpawnBike();
		if (IsFirstCheckpointReached)
		if (IsSingleRace || IsNetworkRace)
			_Stats.RegisterRestart();
		
		RaceTimer.Instance.BackToLastCheckpointTime(0);
		TrickController.instance.BackToLastCheckpointScore();

		OnRestartAction();
	}

	/// <summary>
	/// Daily mode sends only its start analytics. Single and network races also play the start
	/// sound, show "go", send analytics and begin replay recording. Only a single race hides the
	/// bike-check UI, because only Awake's single-race branch loads it.
	/// </summary>
	public void StartRace()
	{
		if (IsDailyMode)
		{
			ST_AnalyticManager.SendEvent("DailyChallengeStart","Progress " + Singletone<PlayerData>.Instance.DailyChallengeProgress.ToString(),"Session " + Singletone<PlayerData>.Instance.SessionCounter.ToString());
			
			Dictionary<string,object> ev = new Dictionary<string, object>
			{
				{ "Number", Singletone<PlayerData>.Instance.DailyChallengeProgress }
			};

			ST_AnalyticManager.SendEvent(EventName.DailyChalangeStart, ev);
		}

		if (IsSingleRace || IsNetworkRace)
		{
			ESoundManager.PlaySound("Sound/GamePlay/Track/RaceStart");
			if (IsSingleRace)
				_bikeCheckUIController.Hide();

			SingletonePrefab<TricksNotificationController>.Instance.ShowInfoNotification("go",
			                                                                             TricksNotificationColor.Green,
			                                                                             string.Empty,
			                                                                             string.Empty);
			int trackNo = TracksConfig.Instance.CurrentTrack.TrackNumber;
			ST_AnalyticManager.SendEvent("Track " + trackNo,
			                             "Start",
			                             Singletone<PlayerData>.Instance.CurrentBikeId + "_" +
			                             Singletone<PlayerData>.Instance.GetBikeLevel(
			                                                            Singletone<PlayerData>.Instance.CurrentBikeId).
			                             ToString());

			ST_AnalyticManager.SendEvent("Track " + trackNo,
			                             "Session",
			                             Singletone<PlayerData>.Instance.SessionCounter.ToString());

			Dictionary<string,object> ev = new Dictionary<string, object>
			{
				{ "Number", trackNo },
				{ "Bike", Singletone<PlayerData>.Instance.CurrentBikeId },
				{ "BikeUpgrade", Singletone<PlayerData>.Instance.GetBikeLevel(Singletone<PlayerData>.Instance.CurrentBikeId) }
			};

			ST_AnalyticManager.SendEvent(EventName.TrackStart, ev);

			ST_ReplayController.Instance.StartRecording();	
		}

		Singletone<GameUIController>.Instance.StartRace();
		OnLevelStartedAction();
	}

	/// <summary>
	/// The list index is the checkpoint number and the value is that slot's count, and only
	/// positive counts are sent. Example: {1, 0, 2} sends "Checkpoint 0" with 1 and "Checkpoint 2"
	/// with 2.
	/// </summary>
	private void SendCheckpointEvents()
	{
		int trackNumber = TracksConfig.Instance.CurrentTrack.TrackNumber;

		int counter = 0;
        foreach(int value in RestartsByCheckpoint)
        {
			if (value > 0)
			{
				ST_AnalyticManager.SendEvent("Track " + trackNumber,
			                             	 "Checkpoint " + counter.ToString(),
				                             value.ToString());
			}
			counter++;
		}
	}

	/// <summary>
	/// FinishRace increments CurrentSessionRaces first, so the first finished race counts as 1.
	/// Single races load an ad at counts 1, 4, 8, 12 and network races outside the tutorial at 1,
	/// 2, 4, 6. Nothing loads once an offer has been shown.
	/// </summary>
	private void ShowIntersticial()
	{
		if (OffersController.WasOffer) return;

		if (Singletone<PlayerData>.Instance.IsIntersticialsEnabled)
		{
			int raceCount = Singletone<PlayerData>.Instance.CurrentSessionRaces;
			if (IsSingleRace)
			if (raceCount == 1 || raceCount % 4 == 0)
				ST_OguryController.instance.LoadOguryAd();

			if (IsNetworkRace)
			if (!MultiplayerTutorialController.IsTutorInProgress())
			if (raceCount == 1 || raceCount % 2 == 0)
				ST_OguryController.instance.LoadOguryAd();

			if (IsDailyMode)
				ST_OguryController.instance.LoadOguryAd();
		}
	}

	public void SentMoneyStateAnalytic()
	{
		// Sends only on tracks whose number is a multiple of 10, such as 10 or 20.
		if (TracksConfig.Instance.CurrentTrack.TrackNumber % 10 == 0)
		{
			Dictionary<string,object> ev = new Dictionary<string, object>
			{
				{ "Number", TracksConfig.Instance.CurrentTrack.TrackNumber },
				{ "Earned", Singletone<MoneyController>.Instance.TotalEarnedMoney },
				{ "Current", Singletone<MoneyController>.Instance.CurrentMoneyQuantity },
				{ "Spent", Singletone<MoneyController>.Instance.TotalSpentMoney }
			};

			ST_AnalyticManager.SendEvent(EventName.MoneyState, ev);
		}
	}

	/// <summary>
	/// Tutorial returns before anything runs. Daily mode stops the replay, marks the race finished,
	/// plays the sound, raises the event and returns; it skips the session count, checkpoint
	/// analytics and ads. Other modes stop tricks and mark the race finished. Outside network races
	/// the stats are computed before the UI and the TrackEnd event read EarnedStars. A single race
	/// also opens the next track (Closed becomes Played) unless this is the last one, and submits
	/// the global time.
	/// </summary>
	public void FinishRace()
	{
		if (IsTutorialMode) return;
		
		ST_ReplayController.Instance.SetMetadata(SetEveryplayMetadata());
		ST_ReplayController.Instance.StopRecording();
		if (IsDailyMode)
		{
			_IsRaceFinished = true;
			Singletone<GameUIController>.Instance.FinishRace();
			ESoundManager.PlaySound(FinishRaceSound);
			OnLevelFinishedAction();
			return;
		}
		
		SendCheckpointEvents();

		Singletone<PlayerData>.Instance.CurrentSessionRaces++;
		
		TimeManager.SetTimeScale(1f, true);
		TrickController.instance.CheckForTricks = false;
		_IsRaceFinished = true;
		ESoundManager.PlaySound(FinishRaceSound);	
		
		if (!IsNetworkRace)
		{
			Stats.CalculateFinishRaceStats();
			Singletone<GameUIController>.Instance.FinishRace();
			
			TrickController.instance.SendTricksInfo();
			Dictionary<string,object> ev = new Dictionary<string, object>
			{
				{ "Number", TracksConfig.Instance.CurrentTrack.TrackNumber },
				{ "Bike", Singletone<PlayerData>.Instance.CurrentBikeId },
				{ "BikeUpgrade", Singletone<PlayerData>.Instance.GetBikeLevel(Singletone<PlayerData>.Instance.CurrentBikeId) },
				{ "Stars", Stats.EarnedStars },
				{ "Time", RaceTimer.Instance.GetCurrnetTimeInSeconds() }
			};

			ST_AnalyticManager.SendEvent(EventName.TrackEnd, ev);

			if (IsSingleRace)
			{
				OffersController.CheckForOffer();
				if (!TracksConfig.Instance.CurrentTrack.IsLastLevel)
					if (TracksConfig.Instance.NextTrack.State == TrackState.Closed)
						TracksConfig.Instance.NextTrack.State = TrackState.Played;

				Singletone<ST_GameServiceManager>.Instance.SubmitResult(
					TracksConfig.Instance.CurrentTrack, RaceTimer.Instance.GetCurrentGlobalTimeInMilliSec());
			}
		}

		ShowIntersticial();
		OnLevelFinishedAction();
	}

	private void PlayHelmentAnim()
	{
		BonusHelmet helm = Rider.GetComponentInChildren<BonusHelmet>();
		if (helm != null)
			helm.PlayHelmentAnim();
	}

	/// <summary>
	/// Builds the replay metadata; daily mode has no track entry, so it sends the scene name and no
	/// stars.
	/// </summary>
	private Dictionary<string,object> SetEveryplayMetadata()
	{
		Dictionary<string,object> dict = new Dictionary<string, object>();
		dict.Add("gamename","Stickman Trials");
		if (!IsDailyMode)
		{
			dict.Add("level_name",TracksConfig.Instance.CurrentTrack.Name);
			dict.Add("stars",Stats.EarnedStars);
		}
		else
		{
			dict.Add("level_name",Application.loadedLevelName);
		}
		return dict;
	}

	private void DisableHelmetProtection()
	{
		Rider.IsHelmetProtected = false;
	}

	/// <summary>
	/// Only the Z position of the rider's bodies is frozen, keeping the fall in the track plane,
	/// while the bike's bodies lose all constraints.
	/// </summary>
	private void PrepareStickmanToDie()
	{
		_player.rider.FallDown();
		DeadCollider[] colliders = _player.bike.GetComponentsInChildren<DeadCollider>();
		foreach(DeadCollider coll in colliders)
		{
			coll.ActivateDeadCollider();
		}

		Rigidbody[] riderRigids = Rider.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rg in riderRigids)
			rg.constraints = RigidbodyConstraints.FreezePositionZ;

		Rigidbody[] bikeRigids = Bike.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rg in bikeRigids)
			rg.constraints = RigidbodyConstraints.None;
	}

	/// <summary>
	/// A helmet absorbs any death that is not irreversible: it plays the animation and clears
	/// protection after 1 s without setting IsDead, so crashes in that second are absorbed too. A
	/// real death slows time to 0.3 and calls RestartLevel after 2 s. On every tenth death (10, 20,
	/// ...) with no helmets in stock, time is set to 0 and a helmet offer appears.
	/// </summary>
	public void Die(bool irreversibleDeath = false)
	{
		if (!IsDead)
		{
			if (Rider.IsHelmetProtected && !irreversibleDeath)
			{
				PlayHelmentAnim();
				Invoke("DisableHelmetProtection",1f);
				return;
			}

			IsDead = true;
			if (!IsTutorialMode && !IsDailyMode)
			{
				Vector3 pos = _player.bike.transform.position;
				// The death mark sits one unit further along z than the bike.
				pos.z =  pos.z + 1;
				GenerateDeathMark(pos);

				Singletone<TrackBarUI>.Instance.SetDeathPoint();
			}
			
			PrepareStickmanToDie();

			ESoundManager.PlaySound("Sound/GamePlay/Track/DieSoundSlowMotion");
			TimeManager.SetTimeScale(0.3f, true);
			Invoke("RestartLevel",2f);
			_DieQuantity++;

			if (_DieQuantity%10 == 0 && Singletone<InventoryController>.Instance.GetItemQuantity(ST_Item.Helmet) < 1 )
			{
				StoreUIController.ActionStoreHide += hideShop;
				TimeManager.SetTimeScale(0f, false);
				Singletone<PopUpController>.Instance.ShowPopUp(PopUp.buy_helm_after_10_deaths,buyHelmet);
			}

			OnDieAction();
			
			if (IsDailyMode)
			{
				Dictionary<string,object> ev = new Dictionary<string, object>
				{
					{ "Number", Singletone<PlayerData>.Instance.DailyChallengeProgress }
				};

				ST_AnalyticManager.SendEvent(EventName.DailyChalangeCrash, ev);
				
			}
			if (IsSingleRace)
			{
				Dictionary<string,object> ev = new Dictionary<string, object>
				{
					{ "Number", TracksConfig.Instance.CurrentTrack.TrackNumber },
					{ "Checkpoint", CheckPointCounter },
					{ "Bike", Singletone<PlayerData>.Instance.CurrentBikeId },
					{ "BikeUpgrade", Singletone<PlayerData>.Instance.GetBikeLevel(Singletone<PlayerData>.Instance.CurrentBikeId) }
				};
				
				ST_AnalyticManager.SendEvent(EventName.TrackCrash, ev);
			}
		}
	}

	/// <summary>
	/// On YES, hideShop stays hooked and sets time to 0.5 when the store closes.
	/// </summary>
	private void buyHelmet(int index)
	{
		// YES opens the helmet store; any other button resumes time at 0.5 without the store.
		if (index == PopUpResults.YES)
		{
			SingletonePrefab<StoreUIController>.Instance.ShowStore(StoreSections.helmets);
		}
		else
		{
			StoreUIController.ActionStoreHide -= hideShop;
			TimeManager.SetTimeScale(0.5f, false);
		}
	}

	private void hideShop()
	{
		// Unhooks itself, so it runs once for each death popup.
		StoreUIController.ActionStoreHide -= hideShop;
		TimeManager.SetTimeScale(0.5f, false);
	}

	/// <summary>
	/// Returns the stored settings; while none are stored, each read creates a new GameObject
	/// carrying ST_TrackSettings.
	/// </summary>
	private ST_TrackSettings settings
	{
		get
		{
			if (TrackSettings == null)
			{
				GameObject go = new GameObject("ST_TrackSettings");
				return go.AddComponent<ST_TrackSettings>();
			}
			else
				return TrackSettings;
		}
	}
	

	public int DieQuantity
	{
		get
		{
			return _DieQuantity;
		}
	}

	public Vector3 SpawnPosition
	{
		get
		{
			return _SpawnPosition;
		}
	}

	/// <summary>
	/// Bike and Rider read through the current _player, which every spawn replaces.
	/// </summary>
	public BikeControl Bike
	{
		get
		{
			return _player.bike;
		}
	}

	public MultiplayerGameController MultiplayerController
	{
		get
		{
			return _netController;
		}
	}

	public bool IsNetworkRace
	{
		get
		{
			if (_netController!=null)
				return true;
			else
				return false;
		}
	}

	public bool IsSingleRace
	{
		get
		{
			if(!IsTutorialMode && !IsDailyMode && !IsNetworkRace)
				return true;
			else
				return false;
		}
	}

	public Rider Rider
	{
		get
		{
			return _player.rider;
		}
	}

	public Player CurrentPlayer
	{
		get
		{
			return _player;
		}
	}

	public bool IsRaceFinished
	{
		get
		{
			return _IsRaceFinished;
		}
	}

    public bool IsRaceStarted {
        get{
            return _IsRaceStarted;
        }
        set{
            _IsRaceStarted = value;
        }
    }

	public int RestartsQuantity
	{
		get
		{
			return _RestartsQuantity;
		}
	}

    /// <summary>
    /// True only when the loaded scene is named "TestDrive".
    /// </summary>
    public bool IsTestDrive{
        get{
            if (Application.loadedLevelName.Equals("TestDrive"))
                return true;
            else
                return false;
        }
        }

	public ST_RaceStats Stats
	{
		get
		{
			return _Stats;
		}
	}

	public BikeMovementController BikeMovControl
	{
		get
		{
			return _BikeMovControl;
		}
	}

	/// <summary>
	/// Does nothing when protection is already on. With no helmets it sets time to 0 and shows the
	/// empty popup. Otherwise it uses one helmet, puts it on the rider, hides the button and turns
	/// protection on.
	/// </summary>
	public void OnUseHelmet()
	{
		if (Rider.IsHelmetProtected)
			return;
		int helmetCount = Singletone<InventoryController>.Instance.GetItemQuantity(ST_Item.Helmet);
		if (helmetCount <= 0)
		{
			TimeManager.SetTimeScale(0f, false);
			Singletone<PopUpController>.Instance.ShowPopUp(PopUp.helm_empty,HelmetPopUpClosed);
			return;
		}

		ESoundManager.PlaySound("Sound/GamePlay/Track/HelmetOn");
		SingletonePrefab<TricksNotificationController>.Instance.ShowInfoNotification("bonus_helmet", TricksNotificationColor.Green,string.Empty,string.Empty);
		Singletone<InventoryController>.Instance.RemoveItemQuantity(ST_Item.Helmet,1);
		Singletone<CustomizationController>.Instance.SetBounsHelment(CurrentPlayer.rider.gameObject);
		Singletone<GameUIController>.Instance.HideHelmetButton();
		Rider.IsHelmetProtected = true;
	}

	private void HelmetPopUpClosed(int index)
	{
		// NO opens the helmet store; the store hide handler then brings time back to 1.
		if (index == PopUpResults.NO)
		{
			SingletonePrefab<StoreUIController>.Instance.ShowStore(StoreSections.helmets);
		}
		else
		{
			// Any other answer closes the popup by hiding the button and setting time back to 1.
			Singletone<GameUIController>.Instance.HideHelmetButton();
			TimeManager.SetTimeScale(1f, false);
		}
	}

	void HandleActionStoreShow ()
	{
		Singletone<GameUIController>.Instance.ShowBlur();
		Singletone<GameUIController>.Instance.HideUI();
	}

	/// <summary>
	/// Every store close brings time back to 1 and restores the game UI that HandleActionStoreShow
	/// hid.
	/// </summary>
	void HandleActionStoreHide ()
	{
		Singletone<GameUIController>.Instance.HideBlur();
		Singletone<GameUIController>.Instance.ShowUI();
		TimeManager.SetTimeScale(1f, false);
	}

	/// <summary>
	/// The state is looked up by the name of the object that owns the animation; forward play
	/// starts at 0 with speed 1, backward play starts at the end with speed -1.
	/// </summary>
	private void PlayAnimationForward(GameObject obj)
	{
		obj.animation[obj.animation.name].normalizedTime = 0.0f;
		obj.animation[obj.animation.name].speed = 1.0f;
		obj.animation.Play();
	}

	private void PlayAnimationBackward(GameObject obj)
	{
		obj.animation[obj.animation.name].normalizedTime = 1.0f;
		obj.animation[obj.animation.name].speed = -1.0f;
		obj.animation.Play();
	}

	private void GenerateDeathMark(Vector3 point)
	{
		// Loads a new prefab on each call and keeps a reference only to the newest one.
		DeathMark = ResourcesManager.LoadObjectPrefab("DeathMark");
		DeathMark.transform.position = point;
	}

	void OnDestroy()
	{
		// The bike-loaded handler is removed too, in case the scene ends before a requested bike
		// arrives.
		BikeFactory.ActionBikeLoaded -= HandleActionBikeLoaded;
		StoreUIController.ActionStoreHide -= HandleActionStoreHide;
		StoreUIController.ActionStoreShow -= HandleActionStoreShow;
		StoreUIController.ActionStoreHide -= hideShop;
	}
}
