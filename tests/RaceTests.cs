/*
 * Runs races through the track loader and the test host's frame clock, and checks the gameplay
 * controller, its UI and the data they save. Covered are spawn and checkpoint positions, crashes
 * and respawns, the several kinds of restart, helmets, finishing with stars, unlocks, leaderboard
 * scores, ads and offers. Daily attempts, network matches, pause, screenshots, replays and input
 * events are checked as well. Console output is captured to see ads, shares and replays that have
 * no on-screen result. Game data, coins and service state carry across the loads within one test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : EngineTest
{
	static GameUIController UI { get { return GameUIController.Instance; } }
	static int Coins { get { return Singletone<MoneyController>.Instance.CurrentMoneyQuantity; } }

	/// <summary>Loads a track as the map does (or a scene by name) and runs its first frame.</summary>
	static GamePlayController Race(string track = "Track1")
	{
		// Helmet protection is cleared here because it survives scene loads.
		Rider.IsHelmetProtected = false;
		// A known track id loads through the level loader, as the map does. Any other name loads
		// as a plain scene. Two frames then let the race set itself up.
		if (TracksConfig.Instance.Tracks.ContainsKey(track)) SA_Singleton<LevelLoader>.Instance.LoadTrack(TracksConfig.Instance.Tracks[track]);
		else Application.LoadLevel(track);
		EngineHost.Frames(2);
		return GamePlayController.Instance;
	}


	static string Notification { get { return TricksNotificationController.Instance.NotificationText.text; } }


	[Fact]
	public void SingleRaceChecksTheBikeSpawnsItAndStarts()
	{
		GamePlayController race = Race("Track2");
		Assert.True(BikeCheckUIController.Instance.Panel.activeSelf);
		// Track2 spawns with a bike check panel, a tube of mass 5 and the camera on the player.
		// Track3 spawns lower and has no tube.
		Assert.Equal(new Vector3(2, 1.4f, 0), race.CurrentPlayer.transform.position);
		Assert.Equal(5f, race.CurrentPlayer.GetComponentInChildren<TrackTube>().GetComponent<Rigidbody>().mass);
		Assert.Equal(race.CurrentPlayer.transform.position, Camera.main.transform.position);
		Assert.True(UI.HelmetButton.gameObject.activeSelf);
		Assert.Equal(LightShadows.Hard, UnityEngine.Object.FindObjectOfType<Light>().shadows);
		Assert.Equal("Track2", Data.LastPlayedTrackId);

		BikeCheckUIController.Instance.Close();
		Assert.Equal("Track 2", Notification);
		race.StartRace();
		Assert.Equal("GO!", Notification);
		Assert.Equal("GO!", UI.InfoLabel.LabelText.text);
		EngineHost.RunFor(1f);
		Assert.Equal("00:01:000", UI.TimerPanel.GetComponentInChildren<UnityEngine.UI.Text>().text);

		Race("Track3");
		Assert.Equal(new Vector3(2, 1, 0), GamePlayController.Instance.CurrentPlayer.transform.position);
		Assert.Null(GamePlayController.Instance.CurrentPlayer.GetComponentInChildren<TrackTube>());
	}

	[Fact]
	public void CheckpointKeepsTimeAndTricksAndLiftsTheRespawn()
	{
		GamePlayController race = Race();
		race.StartRace();
		EngineHost.RunFor(1f);
		TrickController.instance.Score = 40;
		race.RegisterNewCheckpoint(new Vector3(10, 2, 5));
		// The respawn point is raised 0.85 and its z set to 0, so (10, 2, 5) becomes (10, 2.85,
		// 0).
		Assert.Equal(new Vector3(10, 2.85f, 0), race.SpawnPosition);
		EngineHost.RunFor(1f);
		TrickController.instance.Score = 90;
		// Restarting at the checkpoint restores the score and the 1000 ms clock saved when it was
		// reached. The score and time gained after it are dropped.
		race.RestartLevel();
		Assert.Equal(40, TrickController.instance.Score);
		Assert.Equal(1000, RaceTimer.Instance.GetCurrentGlobalTimeInMilliSec());
		Assert.Equal(new Vector3(10, 2.85f, 0), race.CurrentPlayer.transform.position);
	}

	[Fact]
	public void CrashRespawnsAtTheCheckpointAndEveryTenthOffersHelmets()
	{
		GamePlayController race = Race();
		race.StartRace();
		Rider.IsHelmetProtected = true;
		// A helmet takes the crash: the rider stays alive, and the protection is gone by 1.1 s.
		race.Die();
		Assert.False(race.IsDead);
		EngineHost.RunFor(1.1f);
		Assert.False(Rider.IsHelmetProtected);

		int released = 0;
		UI.OnGoRelease += () => released++;
		UI.OnTiltLeftRelease += () => released++;
		race.RegisterNewCheckpoint(new Vector3(5, 1, 0));
		Player crashed = race.CurrentPlayer;
		// A crash slows time to 0.3, shows the death panel and mark, and puts the marker 1 unit
		// behind the bike in z. After 2.05 s a new player spawns 0.85 above the checkpoint. Both
		// release handlers fire, and time runs at 1 again.
		race.Die();
		Assert.True(race.IsDead && crashed.rider.IsFallen && UI.DiePanel.activeSelf && UI.TrackBar().DeathPoint.activeSelf);
		Assert.Equal(0.3f, Time.timeScale, 3);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "DeathMark" && t.position == crashed.bike.transform.position + new Vector3(0, 0, 1));
		EngineHost.RunFor(2.05f);
		Assert.False(race.IsDead || UI.DiePanel.activeSelf);
		Assert.True(crashed == null);
		Assert.Equal(new Vector3(5, 1.85f, 0), race.CurrentPlayer.transform.position);
		Assert.Equal(2, released);
		Assert.Equal(1f, Time.timeScale);

		// Every tenth crash pauses the race with a helmet offer. Yes opens the store, and closing
		// it resumes at half speed. Crash 20 repeats the offer. No leaves the speed at 0.5, and a
		// later store close restores 1.
		for (int i = 2; i < 10; i++) { race.Die(); EngineHost.RunFor(2.05f); }
		race.Die();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Tough track?", ShownPopUp().Content1Title.text);
		ShownPopUp().ButtonClick(PopUpResults.YES);
		Assert.True(StoreUIController.Instance.IsOnScreen);
		StoreUIController.Instance.CloseStore();
		Assert.Equal(0.5f, Time.timeScale);

		EngineHost.RunFor(4.1f);
		for (int i = 11; i < 20; i++) { race.Die(); EngineHost.RunFor(2.05f); }
		race.Die();
		ShownPopUp().ButtonClick(PopUpResults.NO);
		Assert.Equal(0.5f, Time.timeScale);
		StoreUIController.Instance.ShowStore(StoreSections.helmets);
		StoreUIController.Instance.CloseStore();
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RestartsFollowTheirRules()
	{
		GamePlayController race = Race();
		race.StartRace();
		race.Die();
		Player crashed = race.CurrentPlayer;
		// While the rider is down a normal restart does nothing. The immediate restart respawns
		// the rider, and no second respawn follows.
		UI.RestartLevel();
		Assert.Same(crashed, race.CurrentPlayer);
		UI.RestartLevelImmediate();
		Player respawned = race.CurrentPlayer;
		Assert.False(race.IsDead);
		EngineHost.RunFor(2.1f);
		Assert.Same(respawned, race.CurrentPlayer);
		Assert.False(race.WasQuickRestart);

		UI.RestartTrack();
		EngineHost.Frame();
		Assert.NotSame(race, GamePlayController.Instance);

		Data.MultiplayerGame = true;
		Data.CurrentMultiplayerEfforts = 1;
		race = Race();
		Assert.True(race.IsNetworkRace);
		// A network restart uses one of the attempts. With none left it shows the no-attempts
		// pop-up instead.
		UI.RestartTrack();
		Assert.Equal(0, Data.CurrentMultiplayerEfforts);
		EngineHost.Frames(2);
		UI.RestartTrack();
		Assert.Equal("No attempts left", ShownPopUp().Content2Title.text);
	}

	[Fact]
	public void HelmetButtonSpendsAHelmetOrPausesWithItsPopUp()
	{
		GamePlayController race = Race();
		// With no helmets the button pauses with a pop-up. Yes resumes and No opens the store.
		// With helmets in stock each click uses one only while unprotected, so two clicks leave
		// one of two.
		UI.UseHelmetClick();
		Assert.Equal(0f, Time.timeScale);
		ShownPopUp().ButtonClick(PopUpResults.YES);
		Assert.Equal(1f, Time.timeScale);
		UI.UseHelmetClick();
		ShownPopUp().ButtonClick(PopUpResults.NO);
		Assert.True(StoreUIController.Instance.IsOnScreen);
		StoreUIController.Instance.CloseStore();

		Singletone<InventoryController>.Instance.AddItemQuantity(ST_Item.Helmet, 2);
		UI.UseHelmetClick();
		UI.UseHelmetClick();
		Assert.Equal(1, Singletone<InventoryController>.Instance.GetItemQuantity(ST_Item.Helmet));
		Assert.True(Rider.IsHelmetProtected && race.Rider.GetComponentInChildren<BonusHelmet>() != null);
		Assert.Equal("Helmet on!", Notification);
	}

	[Fact]
	public void FinishGivesStarsOpensTheNextTrackAndTheBlock()
	{
		Singletone<ST_GameServiceManager>.Instance.Connect();
		foreach (string bike in new[] { "fastmax", "torpedo", "nuker" }) Data.UnlockBike(bike);
		// Tracks 0 to 5 are marked gold and three bikes unlocked before Track10 is finished.
		for (int i = 0; i < 6; i++) TracksConfig.Instance.GetTrackTemplate(i).State = TrackState.Gold;
		GamePlayController race = Race("Track10");
		race.StartRace();
		EngineHost.RunFor(1.5f);
		// Finishing in 1.5 s gives gold and three stars, opens Track11 and submits 1500 ms to the
		// board. It also shows an interstitial and no offer. The rate panel follows after 2.6 s,
		// then a new-block pop-up whose close loads Track11.
		string output = Captured(() => { race.FinishRace(); EngineHost.Frame(); });
		Assert.Equal(TrackState.Gold, TracksConfig.Instance.GetTrackTemplate("Track10").State);
		Assert.Equal(TrackState.Played, TracksConfig.Instance.GetTrackTemplate("Track11").State);
		Assert.Equal(1500, ServiceState.GetScore("lb_track10", ServiceState.LocalPlayerId));
		Assert.True(UI.WinScreen.activeSelf);
		Assert.Equal("***", UI.WinScreen.GetComponent<NewWinScreen>().StarsText.text);
		Assert.Contains("Interstitial ad: shown", output);
		Assert.False(OffersController.WasOffer);
		EngineHost.RunFor(2.6f);
		Assert.True(UI.WinScreen.GetComponent<NewWinScreen>().RatePanel.activeSelf);

		Assert.Equal("New block unlocked!", ShownPopUp().Content1Title.text);
		ShownPopUp().ButtonClick(PopUpResults.CLOSE);
		EngineHost.Frame();
		Assert.Equal("Track11", EngineHost.SceneName);

		Data.CurrentOfferID = string.Empty;
		PlayerPrefs.SetInt("BikeUnlocked_torpedo", 0);
		race = Race("Track11");
		race.RegisterNewCheckpoint(Vector3.zero);
		// Four checkpoint restarts bring the result down to one star. With torpedo locked again
		// this finish makes a torpedo offer and shows no interstitial.
		race.RestartLevel(); race.RestartLevel(); race.RestartLevel(); race.RestartLevel();
		output = Captured(() => race.FinishRace());
		Assert.Equal("*", UI.WinScreen.GetComponent<NewWinScreen>().StarsText.text);
		Assert.True(OffersController.WasOffer);
		Assert.Equal("torpedo_50", Data.CurrentOfferID);
		Assert.DoesNotContain("Interstitial", output);
	}

	[Fact]
	public void DailyAttemptsRunOutAndAskExitAdOrCoins()
	{
		Data.DailyChallengeProgress = 3;
		GamePlayController race = Race("DailyTrack1");
		Assert.True(race.IsDailyMode);
		Assert.Equal("fastmax", race.Bike.BikeId);
		Assert.Equal("3", UI.EffortsText.text);
		Assert.False(UI.TimerPanel.activeSelf);
		// Three crashes use up the daily attempts. The pop-up offers a 200-coin refill. Yes with
		// no coins opens the store. With 250 coins Yes spends 200, leaving 50, and restores three
		// attempts.
		for (int i = 0; i < 3; i++) { race.Die(); EngineHost.RunFor(2.05f); }
		Assert.Equal(0, Data.DailyChallengeProgress);
		Assert.Equal("0", UI.InGameEffortsText.text);
		PopUpUI pop = ShownPopUp();
		Assert.Equal("200", pop.Buttons3List[0].AdditiveTextObject.GetComponentInChildren<UnityEngine.UI.Text>().text);

		pop.ButtonClick(PopUpResults.YES);
		Assert.True(StoreUIController.Instance.IsOnScreen);
		StoreUIController.Instance.CloseStore();
		Singletone<MoneyController>.Instance.AddMoney(250, ST_MoneyRewardType.Cheat);
		ShownPopUp().ButtonClick(PopUpResults.YES);
		EngineHost.Frames(2);
		Assert.Equal(50, Coins);
		Assert.Equal("3", GameUIController.Instance.EffortsText.text);

		race = GamePlayController.Instance;
		for (int i = 0; i < 3; i++) { race.Die(); EngineHost.RunFor(2.05f); }
		// No reloads the daily track with three attempts. Close returns to the garage without the
		// sofa flag.
		ShownPopUp().ButtonClick(PopUpResults.NO);
		EngineHost.Frames(2);
		Assert.NotSame(race, GamePlayController.Instance);
		Assert.Equal("3", GameUIController.Instance.EffortsText.text);

		race = GamePlayController.Instance;
		for (int i = 0; i < 3; i++) { race.Die(); EngineHost.RunFor(2.05f); }
		ShownPopUp().ButtonClick(PopUpResults.CLOSE);
		EngineHost.Frames(2);
		Assert.Equal("Garage", EngineHost.SceneName);
		Assert.False(Data.UserReturnedToSofa);
	}

	[Fact]
	public void PauseResumeGiveUpAndTheWaysBack()
	{
		Race();
		UI.Pause();
		// Pause shows the game menu, hides go and disables the bike check. Play undoes all three
		// and leaves no blur on the camera.
		Assert.True(UI.IsPaused && UI.GameMenu.activeSelf && !UI.Go.activeSelf && !BikeCheckUIController.Instance.enabled);
		UI.Play();
		EngineHost.Frame();
		Assert.False(UI.IsPaused);
		Assert.True(BikeCheckUIController.Instance.enabled && Camera.main.GetComponent<BlurEffect>() == null);

		// Each way back sets its flag and a pending scene. The main menu leads to the map.
		UI.GoGarage();
		Assert.True(Data.UserReturnedToChooseBike);
		Assert.Equal("Garage", EngineHost.PendingScene);
		UI.GoSofa();
		Assert.True(Data.UserReturnedToSofa);
		UI.GoMainMenu();
		Assert.Equal("Map", EngineHost.PendingScene);

		UM_TBM_Match match = ServiceState.AddMatch("m1", "p2", "Bob", true);
		Singletone<ST_GameServiceManager>.Instance.Connect();
		MultiplayerGameController.InitMatchData(match);
		Data.MultiplayerGame = true;
		Race();
		// No on the give-up pop-up keeps the race running. Yes marks the match as left and heads
		// to the garage.
		UI.NetworkGiveUpPopUp();
		ShownPopUp().ButtonClick(PopUpResults.NO);
		Assert.Equal("Track1", EngineHost.SceneName);
		UI.NetworkGiveUpPopUp();
		ShownPopUp().ButtonClick(PopUpResults.YES);
		Assert.True(Data.UserReturnedToMultiplayer);
		Assert.Equal(UM_TBM_Outcome.Left, match.LocalParticipant.Outcome);
		Assert.Equal("Garage", EngineHost.PendingScene);
	}

	[Fact]
	public void WinScreensAndTheirAdRewards()
	{
		Race("DailyTrack1").FinishRace();
		Assert.True(UI.DailyWinScreen.activeSelf);
		Assert.Equal(1, Data.DailyChallengeProgress);
		// The daily win ad pays 300 coins after 0.6 s. A track win ad pays the track's ad coins.
		UI.AdsButtonClick();
		EngineHost.RunFor(0.6f);
		Assert.Equal(300, Coins);

		Race("Track4").FinishRace();
		UI.AdsButtonClick();
		EngineHost.RunFor(0.6f);
		Assert.Equal(300 + TracksConfig.Instance.GetTrackTemplate("Track4").AdsFreeCoins, Coins);

		Singletone<ST_GameServiceManager>.Instance.Connect();
		UM_TBM_Match match = ServiceState.AddMatch("m1", "p2", "Bob", true, UM_TBM_Outcome.None, Run("p_2", 300, 50f));
		MultiplayerGameController.InitMatchData(match);
		MultiplayerGameController.Pot = 300;
		Data.MultiplayerGame = true;
		Data.CurrentMultiplayerEfforts = 2;
		GamePlayController race = Race();
		race.StartRace();
		EngineHost.RunFor(2f);
		// Beating the rival's 50 s with 2 s ends the match as won. The pot of 300 shows as 600,
		// and the ad then adds one attempt, from 2 to 3.
		race.FinishRace();
		MultiplayerWinScreen screen = UI.MultiplayerWinScreen.GetComponent<MultiplayerWinScreen>();
		Assert.Equal(new[] { "You won", "00:02:000", "00:50:000", "600" }, new[] { screen.ResultText.text, screen.PlayerTimeText.text, screen.EnemyTimeText.text, screen.PotText.text });
		Assert.Equal(UM_TBM_MatchStatus.Ended, match.Status);
		Assert.Equal(UM_TBM_Outcome.Won, match.LocalParticipant.Outcome);
		UI.AdsButtonClick();
		EngineHost.RunFor(0.6f);
		Assert.Equal(3, Data.CurrentMultiplayerEfforts);

		match = ServiceState.AddMatch("m2", "p3", "Cy", true);
		MultiplayerGameController.InitMatchData(match);
		race = Race();
		race.FinishRace();
		// On a match with no rival run yet, the finish passes the turn and keeps the 300 pot.
		// Leaving sets no outcome.
		Assert.Equal("Your run is in: now it's their turn", UI.MultiplayerWinScreen.GetComponent<MultiplayerWinScreen>().ResultText.text);
		Assert.False(match.IsLocalPlayerTurn);
		Assert.Equal(300, new ST_TBM_MatchData(match).LocalPlayerPot);
		UI.GoMainMenu();
		Assert.Equal(UM_TBM_Outcome.None, match.LocalParticipant.Outcome);

		Data.TutorialMultiplayerState = MultiplayerTutorialState.InProgress;
		SA_Singleton<LevelLoader>.Instance.LoadLevel(Scene.Track1);
		EngineHost.Frames(2);
		// Finishing the first track during the tutorial ends the tutorial.
		GamePlayController.Instance.FinishRace();
		Assert.Equal(MultiplayerTutorialState.Ended, Data.TutorialMultiplayerState);
	}

	[Fact]
	public void ScreenshotsAreSavedAndSharedAndTheWinPictureIsTakenOnce()
	{
		GamePlayController race = Race();
		race.Die();
		// The screenshot hides the death panel, pauses time and makes a 1280-wide image. Each of
		// the five share or save buttons sends it once.
		UI.MakeScreenShot();
		Assert.False(UI.DiePanel.activeSelf);
		Assert.True(UI.ScreenshotPanel.activeSelf && UI.ScreenshotPanel.GetComponent<Animator>().GetBool("Visible"));
		Assert.Equal(1280, UI.ScreenshotImage.sprite.rect.width);
		Assert.Equal(0f, Time.timeScale);
		string shares = Captured(() =>
		{
			UI.SaveToGalleryButtonClick();
			UI.ShareFacebookButtonClick();
			UI.ShareTwitterButtonClick();
			UI.ShareGooglePlusButtonClick();
			UI.ShareInstagramButtonClick();
		});
		Assert.Contains("Message: Success", shares);
		Assert.Equal(5, shares.Split("[image 1280x720]").Length - 1);
		// Closing the screenshot panel also clears the crash state.
		UI.ScreenshotBackPanelClick();
		Assert.False(UI.ScreenshotPanel.GetComponent<Animator>().GetBool("Visible"));
		Assert.False(race.IsDead);

		race.FinishRace();
		int pictures = 0;
		// The win picture is taken once and reused by all four win shares, so the handler counts a
		// single picture.
		ScreenShotMaker.Instance.OnWinScreenshotReady += t => pictures++;
		shares = Captured(() =>
		{
			UI.ShareFacebookWinScreenButtonClick();
			UI.ShareTwitterWinScreenButtonClick();
			EngineHost.RunFor(0.6f);
			UI.ShareInstagramWinScreenButtonClick();
			UI.ShareGooglePlusWinScreenButtonClick();
			EngineHost.RunFor(0.6f);
		});
		Assert.Equal(1, pictures);
		Assert.Equal(4, shares.Split("[image 1280x720]").Length - 1);
	}

	[Fact]
	public void ReplayWarnsFirstThenSharesWithItsStars()
	{
		GamePlayController race = Race();
		race.StartRace();
		race.FinishRace();
		UI.WatchReplay();
		// The first replay asks with a pop-up, and after Yes the replay shares with its stars. One
		// checkpoint restart lowers them from 3 to 2.
		Assert.Equal("Record your rides", ShownPopUp().Content2Title.text);
		ShownPopUp().ButtonClick(PopUpResults.YES);
		Assert.Contains("level_name=Track 1, stars=3}", Captured(() => UI.WatchReplay()));

		race = Race();
		race.StartRace();
		race.RegisterNewCheckpoint(Vector3.zero);
		race.RestartLevel();
		race.FinishRace();
		Assert.Contains("stars=2}", Captured(() => UI.WatchReplay()));
	}

	[Fact]
	public void InputsRaiseTheirEventsAndGyroSwapsTheButtons()
	{
		Race();
		string raised = "";
		UI.OnGoPress += () => raised += "go ";
		UI.OnStopPress += () => raised += "stop ";
		UI.OnStopRelease += () => raised += "stopped ";
		UI.OnTiltRightPress += () => raised += "right ";
		UI.OnTiltRightRelease += () => raised += "level ";
		// Each input call raises its own event in order.
		UI.Gas(); UI.Break(); UI.ReelaseBreak(); UI.TitRight(); UI.TitRightReleace();
		Assert.Equal("go stop stopped right level ", raised);

		// With gyro control the tilt and brake buttons are hidden and the gyro brake shows.
		Data.ControlType = ControlType.gyro;
		Race();
		Assert.False(UI.LeftTilt.activeSelf || UI.RightTilt.activeSelf || UI.BreakButton.activeSelf);
		Assert.True(UI.BreakGyro.activeSelf);
	}

	[Fact]
	public void PlayerPhotoShowsTheParticipantAndFollowsTheHead()
	{
		GamePlayController race = Race();
		MultiplayerPlayerPhoto photo = Add<MultiplayerPlayerPhoto>(p => { p.DistanceX = 1; p.DistanceY = 2; });
		photo.SetPlayer(ServiceState.AddMatch("m1", "p2", "Bob", true).Competitor);
		Assert.Equal("p2", photo.AvatarImage.overrideSprite.name);
		// The photo follows at the target position plus (1, 3.5, 0) with the distances set here.
		photo.SetFollowedTransform(race.CurrentPlayer.gameObject);
		EngineHost.Frame();
		Assert.Equal(race.CurrentPlayer.transform.position + new Vector3(1, 3.5f, 0), photo.transform.position);
		Assert.Equal(new Vector3(10000, 10000, 10000), UI.transform.position);
	}

	[Fact]
	public void PauseStopsTheRaceClock()
	{
		Race().StartRace();
		// While paused the clock holds at 500 ms. After resuming it adds the next second, reaching
		// 1500.
		EngineHost.RunFor(0.5f);
		UI.Pause();
		EngineHost.RunFor(1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("00:00:500", RaceTimer.Instance.TimerText.text);
		UI.Play();
		EngineHost.RunFor(1f);
		Assert.Equal("00:01:500", RaceTimer.Instance.TimerText.text);
	}

	[Fact]
	public void NetworkRaceCarriesThePlayersPhotoOverTheRider()
	{
		Singletone<ST_GameServiceManager>.Instance.Connect();
		MultiplayerGameController.InitMatchData(ServiceState.AddMatch("m1", "p2", "Bob", true));
		Data.MultiplayerGame = true;
		GamePlayController race = Race();
		MultiplayerPlayerPhoto photo = UnityEngine.Object.FindObjectOfType<MultiplayerPlayerPhoto>();
		// In a network race the photo shows the local player. It moves with the respawn to (5,
		// 4.15, 0).
		Assert.Equal(ServiceState.LocalPlayerId, photo.AvatarImage.overrideSprite.name);
		race.RegisterNewCheckpoint(new Vector3(5, 1, 0));
		race.RestartLevel();
		EngineHost.Frame();
		Assert.Equal(new Vector3(5, 4.15f, 0), photo.transform.position);
	}

	[Fact]
	public void EndedOffersAreGoneForGoodAndAdsComeBack()
	{
		Data.UnlockBike("nuker");
		// An offer that started 48 hours ago still shows on the win screen at -50%. The next win,
		// with three races in the session, shows no offer and shows an interstitial.
		Data.CurrentOfferID = "fastmax_special_30";
		Data.OfferStartDate = DateTime.Now.AddHours(-48);
		Race().FinishRace();
		Assert.Equal("-50%", UnityEngine.Object.FindObjectOfType<DiscountOfferPanel>().OfferSizeText.text);

		Data.OfferStartDate = DateTime.Now.AddHours(-48);
		Data.CurrentSessionRaces = 3;
		string output = Captured(() => Race().FinishRace());
		Assert.Null(UnityEngine.Object.FindObjectOfType<DiscountOfferPanel>());
		Assert.Contains("Interstitial ad: shown", output);
	}
}

/// <summary>
/// Adds a short way for the tests to reach the track bar under the game UI.
/// </summary>
static class RaceTestExtensions
{
	public static TrackBarUI TrackBar(this GameUIController ui) { return ui.GetComponentInChildren<TrackBarUI>(); }
}
