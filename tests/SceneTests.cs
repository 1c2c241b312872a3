/*
 * Loads whole scenes through EngineHost and checks what the player would see, reading the rendered
 * screen as text lines of the form "path: value" through OnScreen. Each test loads a scene and
 * runs a couple of frames so the scene's objects finish starting. It then drives buttons or
 * singleton controllers directly and asserts on screen text, played animations or component state.
 * Drag is shared by the slider checks and returns the slider value before and after the pointer
 * moves between the slider's two markers.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The parts the host's scenes compose, as the player meets them.</summary>
public class SceneTests : EngineTest
{
	/// <summary>
	/// True when any line of the rendered screen contains the given text, so a check may match part
	/// of a line, such as a path prefix.
	/// </summary>
	static bool OnScreen(string line) { return Program.ShowScreen().Contains(line); }

	/// <summary>Moves the pointer from one marker to the other over a drag of the handle.</summary>
	static float[] Drag(System.Action start, Transform from, Transform to, System.Func<float> value)
	{
		// The pointer is placed over the start marker before start is called, so the grab begins
		// there; one frame then settles the value that is read first.
		Input.mousePosition = Camera.main.WorldToScreenPoint(from.position);
		start();
		EngineHost.Frame();
		float first = value();
		// The slider follows the pointer only once the next frame runs, so a drag from Min to Max
		// is expected to report 0 and then 1.
		Input.mousePosition = Camera.main.WorldToScreenPoint(to.position);
		EngineHost.Frame();
		return new[] { first, value() };
	}

	[Fact]
	public void GarageHoldsTheWheelForTheTVAndTheCredits()
	{
		EngineHost.LoadScene("Garage");
		// Two frames let the scene's objects run their start-up before anything is checked.
		EngineHost.Frames(2);
		Assert.True(OnScreen("TV/Lottery/Label: lottery") && !OnScreen("TV/Football"));

		SettingsPanelController.Instance.Show();
		SettingsPanelController.Instance.ShowCredits();
		Assert.Equal("Credits", SettingsPanelController.Instance.Credits.GetComponent<Animation>().lastPlayed);
		Assert.True(OnScreen("Content/Credits: Credits: thanks for playing!"));
	}

	[Fact]
	public void BackFromANetworkRaceTheMenuShowsItsCheckedTabAndListSliders()
	{
		// Five friends and five invitations are added before the scene loads, so the menu finds
		// them once it connects.
		for (int i = 1; i <= 5; i++) { ServiceState.AddFriend("f" + i, "F" + i); ServiceState.AddInvitation("i" + i, "p" + i, "P" + i); }
		// Set before loading, so the garage opens with the multiplayer menu already visible and
		// the Duels tab checked.
		Data.UserReturnedToMultiplayer = true;
		EngineHost.LoadScene("Garage");
		Singletone<ST_GameServiceManager>.Instance.Connect();
		EngineHost.Frames(2);
		MultiplayerUIController menu = MultiplayerUIController.Instance;
		Assert.True(menu.GetComponent<Animator>().GetBool("IsVisible"));
		Assert.True(OnScreen("Tabs/DuelsTab/Checked: checked") && !OnScreen("NewGameTab/Checked"));

		foreach (MultiplayerSections section in new[] { MultiplayerSections.Duels, MultiplayerSections.Friends })
		{
			menu.SetSection(section);
			EngineHost.Frame();
			MyVerticalSlider slider = menu.GetComponentInChildren<MyVerticalSlider>();
			// Each section has its own vertical slider, found again after the section switch and
			// its frame.
			Assert.Equal(new[] { 0f, 1f }, Drag(slider.StartMove, slider.Min, slider.Max, () => slider.SliderValue));
		}
	}

	[Fact]
	public void RaceScreenFollowsEffortsAndPromptsToRate()
	{
		Singletone<ST_GameServiceManager>.Instance.Connect();
		MultiplayerGameController.InitMatchData(ServiceState.AddMatch("m1", "p2", "Bob", true));
		Data.MultiplayerGame = true;
		Data.CurrentMultiplayerEfforts = 3;
		SA_Singleton<LevelLoader>.Instance.LoadTrack(TracksConfig.Instance.Tracks["Track1"]);
		EngineHost.Frames(2);
		GameUIController.Instance.AdsButtonClick();
		// The ad reward lands only after time passes, so 0.6 seconds are run before the effort
		// count is read, which goes from 3 to 4.
		EngineHost.RunFor(0.6f);
		Assert.Equal(4, Data.CurrentMultiplayerEfforts);
		Assert.True(OnScreen("MultiplayerEffortsIndicator/Efforts: 4"));

		Data.MultiplayerGame = false;
		SA_Singleton<LevelLoader>.Instance.LoadTrack(TracksConfig.Instance.Tracks["Track1"]);
		EngineHost.Frames(2);
		GamePlayController.Instance.FinishRace();
		// Right after finishing, the rate prompt must not be on screen yet; it has to appear
		// within the 2.6 seconds run next.
		Assert.False(OnScreen("RatePanel"));
		EngineHost.RunFor(2.6f);
		Assert.True(OnScreen("WinScreen/RatePanel/Label: Rate the game"));
	}

	[Fact]
	public void TheMapsTopPanelShowsTheCoinsAndOpensTheStore()
	{
		EngineHost.LoadScene("Map");
		EngineHost.Frames(2);
		Assert.True(OnScreen("TopPanel/Coins/Money: " + Singletone<MoneyController>.Instance.CurrentMoneyQuantity));
		Object.FindObjectOfType<TopPanelController>().ButtonStoreClick();
		Assert.True(StoreUIController.Instance.Window.activeSelf);
		// Opening the store from the top panel also hides the map's back button.
		Assert.False(Object.FindObjectOfType<MapUIController>().BackButton.activeSelf);
	}

	[Fact]
	public void WidgetsSceneHoldsACheckBoxASliderAndASizedText()
	{
		EngineHost.LoadScene("Widgets");
		EngineHost.Frames(2);
		Object.FindObjectOfType<CheckBoxUI>().Check();
		Assert.True(OnScreen("CheckBox/CheckMark: checked"));
		MyHorizontalSlider slider = Object.FindObjectOfType<MyHorizontalSlider>();
		Assert.Equal(new[] { 0f, 1f }, Drag(slider.StartMove, slider.Min, slider.Max, () => slider.SliderValue));
		// The expected font size is 1280 / 40, that is 32.
		Assert.Equal(1280 / 40, GameObject.Find("Text").GetComponent<Text>().fontSize);
	}
}
