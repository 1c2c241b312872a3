using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : EngineTest
{
	static GarageUIController Garage { get { return GarageUIController.Instance; } }

	/// <summary>Loads the Garage as a later load of the run: the services were started by the first.</summary>
	static void LoadGarage(bool firstOfRun = false)
	{
		typeof(GarageUIController).GetField("IsFirstGarageSceneLaunch", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, firstOfRun);
		EngineHost.LoadScene("Garage");
		EngineHost.Frame();
	}



	[Fact]
	public void EachReturnFlagLeadsToItsScreenAndIsCleared()
	{
		Data.UserReturnedToUpgrades = true;
		Data.UserReturnedToSofa = true;
		LoadGarage();
		Assert.False(Data.UserReturnedToUpgrades);
		Assert.True(Data.UserReturnedToSofa);
		Assert.Equal(GarageStates.BikeUpgradesScreen, Data.GarageState);
		Assert.True(UpgradesUIController.Instance.UpgradesUI.activeSelf && Garage.ButtonBack.BackButton.activeSelf);
		Assert.False(Garage.WelcomePanel.Panel.activeSelf || Garage.WelcomePanel.IsFirstStart);

		LoadGarage();
		Assert.False(Data.UserReturnedToSofa);
		Assert.Equal(GarageStates.SofaScreen, Data.GarageState);

		Data.UserReturnedToChooseBike = true;
		LoadGarage();
		Assert.Equal(GarageStates.ChooseBikeScreen, Data.GarageState);
		Assert.True(ChooseBikeController.Instance.ChooseBikeUI.activeSelf);

		Data.UserReturnedToCustomization = true;
		LoadGarage();
		Assert.Equal(GarageStates.StickmanCustomizationScreen, Data.GarageState);
		Assert.True(CustomizationUIController.Instance.CustomizationUI.activeSelf);

		Data.UserReturnedFromMap = true;
		LoadGarage();
		Assert.False(Data.UserReturnedFromMap || Garage.WelcomePanel.Panel.activeSelf);
		Assert.Equal(GarageStates.SofaScreen, Data.GarageState);

		Data.UserReturnedToMultiplayer = true;
		LoadGarage();
		Assert.False(Data.UserReturnedToMultiplayer);
		Assert.True(MultiplayerUIController.Instance.GetComponentInChildren<MultiplayerDuelList>() != null);
		Assert.True(MultiplayerUIController.Instance.MultiplayerAnimator.GetBool("IsVisible"));

		Data.GarageState = GarageStates.ChooseBikeScreen;
		LoadGarage();
		Assert.True(Garage.WelcomePanel.Panel.activeSelf);
		EngineHost.RunFor(0.4f);
		Assert.Equal(GarageStates.ChooseBikeScreen, Data.GarageState);
		EngineHost.RunFor(0.2f);
		Assert.Equal(GarageStates.SofaScreen, Data.GarageState);
	}

	[Fact]
	public void ServicesStartOncePerRun()
	{
		LoadGarage(true);
		EngineHost.RunFor(1.9f);
		Assert.False(SA_Singleton<UM_GameServiceManager>.Instance.IsConnected);
		EngineHost.RunFor(0.2f);
		Assert.True(SA_Singleton<UM_GameServiceManager>.Instance.IsConnected);

		SA_Singleton<UM_GameServiceManager>.Instance.Disconnect();
		EngineHost.LoadScene("Garage");
		EngineHost.RunFor(3f);
		Assert.False(SA_Singleton<UM_GameServiceManager>.Instance.IsConnected);
	}

	[Fact]
	public void ScreensOpenAndTheBackButtonClosesThemInOrder()
	{
		LoadGarage();
		Animation camera = Camera.main.GetComponent<Animation>();
		Garage.ButtonGarageInWelcomeClick();
		Assert.Equal(GarageStates.ChooseBikeScreen, Data.GarageState);
		Assert.Equal("CameraAnimationToBikeFromSofa", camera.lastPlayed);
		ChooseBikeInfoPanel info = ChooseBikeController.Instance.InfoPanel;
		Assert.True(ChooseBikeController.Instance.ChooseBikeUI.activeSelf && info.Panel.activeSelf && !info.BackToMultiplayerLabel.activeSelf);

		Garage.OnCustomizationButtonClick();
		Assert.Equal(GarageStates.StickmanCustomizationScreen, Data.GarageState);
		Assert.True(ComicsUIController.Instance.GetComponentInChildren<ComicsSingle>() != null);
		Assert.False(ChooseBikeController.Instance.ChooseBikeUI.activeSelf);
		Garage.ButtonBackClick();
		Assert.Equal(GarageStates.ChooseBikeScreen, Data.GarageState);
		Assert.False(CustomizationUIController.Instance.CustomizationUI.activeSelf);

		Garage.OnUpgradeButtonClick();
		Assert.True(UpgradesUIController.Instance.UpgradesUI.activeSelf);
		Garage.ButtonBackClick();
		Assert.False(UpgradesUIController.Instance.UpgradesUI.activeSelf);
		Garage.ButtonBackClick();
		Assert.Equal(GarageStates.SofaScreen, Data.GarageState);
		Assert.False(info.Panel.activeSelf);

		Garage.ToOutfitFromWelcome();
		Assert.True(CustomizationUIController.Instance.CustomizationUI.activeSelf);
		Garage.ButtonBackClick();
		Assert.Equal("CameraAnimationToSofaFromOutfit", camera.lastPlayed);
		Assert.True(Garage.WelcomePanel.Panel.activeSelf && !CustomizationUIController.Instance.CustomizationUI.activeSelf);

		Garage.ShowDailyChallengeSreen();
		Assert.True(DailyChallengeController.Instance.Callendar.activeSelf && !Garage.TopPanel.gameObject.activeSelf);
		Garage.ButtonBackClick();
		Assert.True(!DailyChallengeController.Instance.Callendar.activeSelf && Garage.TopPanel.gameObject.activeSelf);

		Garage.ButtonSettingsClick();
		Garage.ButtonLotteryClick();
		Assert.True(Garage.IsSettingsOnScreen && LotteryController.Instance.LotteryPanel.activeSelf);
		Assert.True(Camera.main.GetComponent<BlurEffect>().enabled);
		Garage.ButtonBackClick();
		Assert.True(Garage.IsSettingsOnScreen && !LotteryController.Instance.LotteryPanel.activeSelf);
		Garage.ButtonBackClick();
		Assert.False(Garage.IsSettingsOnScreen || Camera.main.GetComponent<BlurEffect>().enabled);

		Garage.GoGarageFromMultiplayer();
		Assert.True(info.BackToMultiplayerLabel.activeSelf);
		camera["CameraAnimationToSofaFromBike"].length = 1f;
		Garage.ButtonBackClick();
		Assert.Equal(GarageStates.SofaScreen, Data.GarageState);
		Assert.True(MultiplayerUIController.Instance.MultiplayerAnimator.GetBool("IsVisible"));
		Garage.ButtonGarageInWelcomeClick();
		Assert.Equal(GarageStates.SofaScreen, Data.GarageState);

		EngineHost.RunFor(1.1f);
		SingletonePrefab<StoreUIController>.Instance.ShowStore(StoreSections.helmets);
		Garage.ButtonGarageInWelcomeClick();
		Garage.ButtonBackClick();
		Assert.Equal(GarageStates.ChooseBikeScreen, Data.GarageState);
		Garage.OntestDriveButtonClick();
		Assert.Null(EngineHost.PendingScene);
		StoreUIController.Instance.CloseStore();
		Garage.OntestDriveButtonClick();
		Assert.Equal("TestDrive", EngineHost.PendingScene);
		Garage.ButtonGoOnMap();
		Assert.Equal("TrackBlocks", EngineHost.PendingScene);
		EngineHost.Frame();
		Assert.Equal("TrackBlocks", EngineHost.SceneName);
	}

	[Fact]
	public void PopUpsLinksCheatAndSessionAnalytics()
	{
		LoadGarage();
		Data.SessionCounter = 5;
		Data.UserReturnedToSofa = true;
		LoadGarage();
		Assert.Contains("Analytics event: Session 5 / 0-2500", Captured(() => EngineHost.RunFor(3.1f)));
		Singletone<MoneyController>.Instance.AddMoney(2500, ST_MoneyRewardType.Cheat);
		LoadGarage();
		Assert.DoesNotContain("Analytics event: Session", Captured(() => EngineHost.RunFor(3.1f)));

		Data.WasUnsuccessfulPurchase = true;
		Garage.ButtonGarageInWelcomeClick();
		Assert.Equal("Free bike!", ShownPopUp().Content1Title.text);
		Assert.False(Data.WasUnsuccessfulPurchase);
		ShownPopUp().ButtonClick(PopUpResults.NO);
		Assert.True(ST_Facebook.Instance.IsLoggedIn);

		string links = Captured(() =>
		{
			Garage.ButtonFacebookClick();
			Garage.ButtonCyreVexClick();
			EngineHost.RunFor(0.6f);
		});
		Assert.Contains("OpenURL: http://www.publisher.example/", links);
		Assert.Contains("OpenURL: https://www.facebook.com", links);

		Garage.ClickCheatButton();
		Assert.Equal("69166", Garage.TopPanel.CoinsClickableZone.GetComponentInChildren<Text>().text);

		Garage.ButtonEveryplayClick();
		Assert.Equal("Record your rides", ShownPopUp().Content2Title.text);
		string video = Captured(() =>
		{
			ShownPopUp().ButtonClick(PopUpResults.YES);
			EngineHost.RunFor(0.6f);
			Garage.ButtonEveryplayClick();
			EngineHost.RunFor(0.6f);
		});
		Assert.True(Data.RePlayState);
		Assert.Null(ShownPopUp());
		Assert.Equal(2, video.Split("Video: no recording").Length - 1);

	}
}
