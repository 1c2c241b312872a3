/*
 * Builds single UI components or controllers on bare game objects and checks how they mirror the
 * saved Data values and singleton state. Some components are added while their object is inactive,
 * get their fields set, and are then enabled, since several read their inputs only on enable.
 * Static events are subscribed inside try blocks and removed in finally, so later tests see no
 * extra handlers. Time-driven checks run a fixed number of engine frames, some with Time.timeScale
 * at zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StateTests : EngineTest
{
	static MoneyController Money { get { return Singletone<MoneyController>.Instance; } }

	[Fact]
	public void MoneyLabelShowsTheMoneyAndFollowsEveryChange()
	{
		// The label reads the balance when added, then updates on each add or consume without
		// waiting for a frame.
		Money.AddMoney(500, ST_MoneyRewardType.Cheat);
		MoneyLabelUI label = Add<MoneyLabelUI>();
		EngineHost.Frame();
		Assert.Equal("500", label.MoneyText.text);
		Money.AddMoney(250, ST_MoneyRewardType.Lottery);
		Assert.Equal("750", label.MoneyText.text);
		// ConsumeCoins returns true when the balance covers the amount: 750 - 700 = 50.
		Assert.True(Money.ConsumeCoins(700));
		Assert.Equal("50", label.MoneyText.text);
	}

	[Fact]
	public void InRaceEffortsCounterShowsTheCurrentEfforts()
	{
		Data.CurrentMultiplayerEfforts = 2;
		MultiplayerInGameEffortsChecker checker = Add<MultiplayerInGameEffortsChecker>();
		EngineHost.Frames(2);
		Assert.Equal("2", checker.EffortsCounter.text);
		// The counter refreshes on a frame, so the decrement shows only after one runs.
		Data.CurrentMultiplayerEfforts--;
		EngineHost.Frame();
		Assert.Equal("1", checker.EffortsCounter.text);
	}

	[Fact]
	public void StatsPanelShowsTheStatsWhenItOpens()
	{
		Data.MultiplpayerWins = 4;
		Data.MultiplpayerLosses = 3;
		Data.MultiplpayerCoinsEarned = 900;
		Data.MultiplpayerBestWinStreak = 2;
		Data.CurrentBikeId = "fastmax";
		// Two races on fastmax and one on nuker make Fast Max the favourite shown.
		Data.IncreaseCurrentMultiplayerBikeCounter();
		Data.IncreaseCurrentMultiplayerBikeCounter();
		Data.CurrentBikeId = "nuker";
		Data.IncreaseCurrentMultiplayerBikeCounter();

		// The object stays inactive while the panel is added and is enabled afterwards, so the
		// panel fills its texts on enable.
		var go = new GameObject("Stats");
		go.SetActive(false);
		MultiplayerStatsPanel panel = go.AddComponent<MultiplayerStatsPanel>();
		go.SetActive(true);
		Assert.Equal(new[] { "4", "3", "900", "2", "Fast Max" },
			new[] { panel.Wins.text, panel.Losses.text, panel.CoinsEarned.text, panel.WinStreak.text, panel.FavouriteBike.text });

		// Values are not read again after opening: a later win leaves the text at 4.
		Data.MultiplpayerWins = 5;
		Assert.Equal("4", panel.Wins.text);
	}

	[Fact]
	public void NewVersionAnswersTrueOnceAndOnlyAfterTheTutorial()
	{
		// For an older version, both before and after the tutorial ends, the check answers false.
		Assert.False(UpdateController.IsVersionUpdatedTo("v0.9"));
		Data.TutorialEnded = true;
		Assert.False(UpdateController.IsVersionUpdatedTo("v0.9"));

		// The first check for v130 answers true and records it, so the second answers false.
		Assert.True(UpdateController.IsVersionUpdatedTo(UpdateController.v130));
		Assert.False(UpdateController.IsVersionUpdatedTo(UpdateController.v130));
	}

	[Fact]
	public void DiscountPanelShowsTheDiscountAndCountsDownPastADay()
	{
		DiscountOfferTemplate offer = DiscountOffersConfig.Instance.GetOfferByID("fastmax_special_30");
		Data.CurrentOfferID = offer.Id;
		// The offer started a minute ago, so the timer must begin with 47:5, showing the remaining
		// time past a day without wrapping; the prefix leaves room for elapsed seconds.
		Data.OfferStartDate = DateTime.Now.AddMinutes(-1);
		DiscountOfferPanel panel = Add<DiscountOfferPanel>();
		panel.CreatePanel(offer);
		EngineHost.Frame();
		Assert.Equal("-30%", panel.OfferSizeText.text);
		Assert.StartsWith("47:5", panel.OfferTimerText.text);
	}

	[Fact]
	public void ComicsPageAnimatesAndShowsTheTapPromptAfterTwoUnscaledSeconds()
	{
		var page = new GameObject("Comics");
		// The page stays inactive while the image, token and tap label are wired, so the component
		// starts with them in place on activation.
		page.SetActive(false);
		ComicsSingle comics = page.AddComponent<ComicsSingle>();
		GameObject image = Scenes.Make("Image1", page.transform);
		Animation anim = image.AddComponent<Animation>();
		comics.ImageList.Add(image);
		comics.InfoToken = "go";
		comics.TapLabelObject = Scenes.Make("Tap", page.transform);
		comics.TapLabelObject.SetActive(false);
		page.SetActive(true);

		// Activation sets the texts and plays the image's animation, named after the image.
		Assert.Equal("Tap to continue", comics.TapToText.text);
		Assert.Equal("GO!", comics.InfoText.text);
		Assert.Equal("Image1", anim.lastPlayed);

		// With time scale zero, only unscaled time moves on: 95 frames are still under the
		// two-second delay, and ten more pass it.
		Time.timeScale = 0f;
		EngineHost.Frames(95);
		Assert.False(comics.TapLabelObject.activeSelf);
		EngineHost.Frames(10);
		Assert.True(comics.TapToOnScreen && comics.TapLabelObject.activeSelf);

		// Re-enabling the page keeps the tap label shown after a frame.
		page.SetActive(false);
		page.SetActive(true);
		EngineHost.Frame();
		Assert.True(comics.TapLabelObject.activeSelf);
	}

	[Fact]
	public void MultiplayerTutorialUnlocksWithElevenTracksAndStepsToItsEnd()
	{
		int changes = 0;
		Action counted = () => changes++;
		MultiplayerTutorialController.TutorialStateChanged += counted;
		try
		{
			// Gold on tracks 1 to 9 keeps the tutorial locked; marking track 10 Played is what
			// unlocks and starts it.
			for (int i = 1; i < 10; i++) TracksConfig.Instance.GetTrackTemplate(i).State = TrackState.Gold;
			MultiplayerTutorialController.TryStartMultiplayerTutorial();
			Assert.True(MultiplayerTutorialController.IsLocked());

			TracksConfig.Instance.GetTrackTemplate(10).State = TrackState.Played;
			MultiplayerTutorialController.TryStartMultiplayerTutorial();
			Assert.False(MultiplayerTutorialController.IsLocked());
			Assert.True(MultiplayerTutorialController.IsTutorInProgress());

			// Two steps reach the end. The later start attempt leaves the state Ended, and the
			// handler must have counted exactly two state changes.
			MultiplayerTutorialController.GoNextStep();
			MultiplayerTutorialController.GoNextStep();
			MultiplayerTutorialController.TryStartMultiplayerTutorial();
			Assert.Equal(MultiplayerTutorialState.Ended, Data.TutorialMultiplayerState);
			Assert.Equal(2, changes);
		}
		finally { MultiplayerTutorialController.TutorialStateChanged -= counted; }
	}

	[Fact]
	public void SettingsPanelShowsAndHidesWithEventsAndCreditsStartAtTheTop()
	{
		var go = new GameObject("Settings");
		go.SetActive(false);
		SettingsPanelController settings = go.AddComponent<SettingsPanelController>();
		Animation anim = go.AddComponent<Animation>();
		settings.CreditsScroll = Scenes.Make("Scroll", go.transform).AddComponent<ScrollRect>();
		// The credits content starts at y 40, and the panel object sits at y 100 before it first
		// enables.
		settings.CreditsScroll.content.localPosition = new Vector3(0, 40, 0);
		go.transform.position = new Vector3(0, 100, 0);
		go.SetActive(true);
		EngineHost.Frame();
		// After the first frame the background frame is hidden.
		Assert.False(settings.BackgroundFrame.activeSelf);

		string seen = "";
		Action shown = () => seen += "show ", hidden = () => seen += "hide ", credits = () => seen += "credits ", creditsOut = () => seen += "out ";
		SettingsPanelController.SettingsOnScreen += shown;
		SettingsPanelController.SettingsOutOFScreen += hidden;
		SettingsPanelController.CreditsOnScreen += credits;
		SettingsPanelController.CreditsOutOFScreen += creditsOut;
		try
		{
			// Show turns on the frame, the credits button and the version, and plays SettingsShow.
			settings.Show();
			Assert.True(settings.BackgroundFrame.activeSelf && settings.CreditsButton.activeSelf && settings.Version.activeSelf);
			Assert.Equal("SettingsShow", anim.lastPlayed);

			settings.CreditsScroll.content.localPosition = new Vector3(0, 300, 0);
			// ShowCredits and HideCredits both put the content back at y 40, its starting
			// position, wherever it was moved.
			settings.ShowCredits();
			Assert.Equal(40f, settings.CreditsScroll.content.localPosition.y);
			settings.CreditsScroll.content.localPosition = new Vector3(0, 500, 0);
			settings.HideCredits();
			Assert.Equal(40f, settings.CreditsScroll.content.localPosition.y);

			settings.Hide();
			Assert.False(settings.BackgroundFrame.activeSelf || settings.CreditsButton.activeSelf || settings.Version.activeSelf);
			Assert.Equal("SettingsHide", anim.lastPlayed);
			// The events fire in call order: shown, credits on, credits out, hidden.
			Assert.Equal("show credits out hide ", seen);
		}
		finally
		{
			SettingsPanelController.SettingsOnScreen -= shown;
			SettingsPanelController.SettingsOutOFScreen -= hidden;
			SettingsPanelController.CreditsOnScreen -= credits;
			SettingsPanelController.CreditsOutOFScreen -= creditsOut;
		}
	}
}
