/*
 * Checks small UI and data pieces one at a time: each test builds its objects by hand or loads the
 * Garage scene, drives them through their handlers, EngineHost frames and Input.mousePosition,
 * then asserts on what is shown. Slider tests feed screen points made with the slider camera's
 * WorldToScreenPoint, so each expected value follows from the world positions of the Min and Max
 * markers. The last test runs commands through Program and expects it to turn down calls that
 * would grant coins or bikes without a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FoundationTests : EngineTest
{
	[Fact]
	public void FadeInAndOutReachTheirColoursOverFadeTime()
	{
		var go = new GameObject("Fader");
		Image img = go.AddComponent<Image>();
		// The alpha is already 0 right after the fader is added, before any frame runs; 25 frames
		// are expected to land near half of the 0.5 s fade and 55 frames past its end.
		AlphaFader fader = Add<AlphaFader>(f => { f.FadeTime = 0.5f; f.From = new Color(1, 1, 1, 0); f.To = new Color(1, 1, 1, 1); }, go);
		Assert.Equal(0f, img.color.a);

		fader.FadeIn();
		EngineHost.Frames(25);
		Assert.InRange(img.color.a, 0.4f, 0.6f);
		EngineHost.Frames(30);
		// The ranges leave room for a last step that ends slightly past 1 or below 0.
		Assert.InRange(img.color.a, 1f, 1.03f);

		fader.FadeOut();
		EngineHost.Frames(55);
		Assert.InRange(img.color.a, -0.03f, 0f);
	}

	[Fact]
	public void CheckBoxAndCheckButtonsSwapWhatTheyShow()
	{
		var box = new GameObject("Box");
		// The mark is child 0 of the box, and checking and unchecking switch its active state.
		Scenes.Make("Mark", box.transform);
		CheckBoxUI check = Add<CheckBoxUI>(null, box);
		check.Check();
		Assert.True(check.IsChecked && box.transform.GetChild(0).gameObject.activeSelf);
		check.Uncheck();
		Assert.False(check.IsChecked || box.transform.GetChild(0).gameObject.activeSelf);

		var tabs = new GameObject("Tabs");
		// Two buttons share one parent so that Check can be seen moving the checked button after
		// its sibling, to index 1.
		MultiplayerCheckButton first = Add<MultiplayerCheckButton>(null, Scenes.Make("First", tabs.transform));
		Add<MultiplayerCheckButton>(null, Scenes.Make("Second", tabs.transform));
		Assert.False(first.CheckedSprite.activeSelf);
		Assert.True(first.UncheckedSprite.activeSelf);

		MultiplayerCheckButton raised = null;
		System.Action<MultiplayerCheckButton> handler = b => raised = b;
		// WasCheckedEvent is static, so the handler is removed right after the click and cannot
		// fire in later tests.
		MultiplayerCheckButton.WasCheckedEvent += handler;
		first.OnClickButton();
		MultiplayerCheckButton.WasCheckedEvent -= handler;
		Assert.Same(first, raised);
		// A click only raises the event with the button itself; it does not check the button.
		Assert.False(first.IsChecked);

		first.Check();
		Assert.True(first.IsChecked && first.CheckedSprite.activeSelf && !first.UncheckedSprite.activeSelf);
		Assert.Equal(1, first.transform.GetSiblingIndex());
		// Hiding the checked sprite and calling Check again shows that Check does nothing to a
		// button that is already checked.
		first.CheckedSprite.SetActive(false);
		first.Check();
		Assert.False(first.CheckedSprite.activeSelf);
		first.Uncheck();
		Assert.True(!first.IsChecked && first.UncheckedSprite.activeSelf);
	}

	[Fact]
	public void HorizontalSliderFollowsADragBetweenItsMarkers()
	{
		MyHorizontalSlider slider = Add<MyHorizontalSlider>();
		slider.Min.position = new Vector3(-2, 0, 0);
		slider.Max.position = new Vector3(2, 0, 0);
		float reported = -1f;
		slider.OnValueChanged += v => reported = v;
		EngineHost.Frame();
		// With Min at x = -2 and Max at x = 2, the value starts at 0 and the handle sits on Min
		// after the first frame.
		Assert.Equal(-2f, slider.Handler.position.x);

		slider.StartMove();
		// A drag to world x = 1 gives (1 - (-2)) / 4 = 0.75; the y of 5 is ignored, so the handle
		// stays at y = 0.
		Input.mousePosition = slider.Cam.WorldToScreenPoint(new Vector3(1, 5, 0));
		EngineHost.Frame();
		Assert.Equal(0.75f, reported, 3);
		Assert.Equal(0.75f, slider.BGFill.localScale.x, 3);
		Assert.Equal(0f, slider.Handler.position.y);

		// A point far to the right clamps the value to 1, and after StopMove the mouse no longer
		// moves it.
		Input.mousePosition = new Vector3(5000, 0, 0);
		EngineHost.Frame();
		Assert.Equal(1f, slider.SliderValue);
		slider.StopMove();
		Input.mousePosition = Vector3.zero;
		EngineHost.Frame();
		Assert.Equal(1f, slider.SliderValue);
	}

	[Fact]
	public void VerticalSliderClampsStepsWhileHeldAndFillsWhenDisabled()
	{
		MyVerticalSlider slider = Add<MyVerticalSlider>();
		slider.Min.position = new Vector3(0, 2, 0);
		// Min lies above Max, so the value grows as the handle goes down: y = 1 gives (2 - 1) / 4
		// = 0.25.
		slider.Max.position = new Vector3(0, -2, 0);
		EngineHost.Frame();

		slider.StartMove();
		Input.mousePosition = slider.Cam.WorldToScreenPoint(new Vector3(0, 1, 0));
		EngineHost.Frame();
		Assert.Equal(0.25f, slider.SliderValue, 3);
		slider.StopMove();

		// Holding the down button for ten frames raises the value from 0.25 to 0.35, which puts
		// the handle at 2 - 0.35 * 4 = 0.6; a hundred more frames stop at 1.
		slider.ButtonDownDown();
		EngineHost.Frames(10);
		slider.ButtonDownUp();
		Assert.Equal(0.35f, slider.SliderValue, 3);
		Assert.Equal(0.6f, slider.Handler.position.y, 3);
		slider.ButtonDownDown();
		EngineHost.Frames(100);
		slider.ButtonDownUp();
		Assert.Equal(1f, slider.SliderValue);

		// Values set from code are clamped as well, so -3 becomes 0 and the fill is empty.
		slider.SliderValue = -3f;
		Assert.Equal(0f, slider.SliderValue);
		Assert.Equal(0f, slider.BGFill.localScale.y);

		// A disabled slider hides its handle and shows a full fill; enabling it again draws the
		// fill from the value.
		slider.DisableSlider();
		Assert.False(slider.Handler.gameObject.activeSelf);
		Assert.Equal(1f, slider.BGFill.localScale.y);
		slider.ButtonUpDown();
		EngineHost.Frames(5);
		Assert.Equal(0f, slider.SliderValue);
		slider.EnableSlider();
		Assert.True(slider.Handler.gameObject.activeSelf);
		Assert.Equal(0f, slider.BGFill.localScale.y);
	}

	[Fact]
	public void TextSizeFixerSetsTheSizeOnceAndRemovesItself()
	{
		var go = new GameObject("Label");
		Text text = go.AddComponent<Text>();
		text.fontSize = 36;
		text.resizeTextForBestFit = true;
		go.AddComponent<TextSizeFixer>();
		// Within three frames the fixer lowers the size by one, from 36 to 35, turns best fit off
		// and destroys itself.
		EngineHost.Frames(3);
		Assert.Equal(35, text.fontSize);
		Assert.False(text.resizeTextForBestFit);
		Assert.True(go.GetComponent<TextSizeFixer>() == null);
	}

	[Fact]
	public void GarageTvShowsTheAskedProgrammeOnce()
	{
		// ShowProgramme acts only when the programme changes: asking for the one already shown
		// leaves both screens as they are, even a football screen turned on by hand.
		EngineHost.LoadScene("Garage");
		GarageTVController tv = GarageTVController.Instance;
		tv.ShowProgramme(TVProgramme.lottery);
		Assert.True(tv.Lottery.activeSelf && !tv.Football.activeSelf);

		tv.Football.SetActive(true);
		tv.ShowProgramme(TVProgramme.lottery);
		Assert.True(tv.Football.activeSelf);

		tv.ShowProgramme(TVProgramme.football);
		Assert.True(tv.Football.activeSelf && !tv.Lottery.activeSelf);
	}

	[Fact]
	public void MultiplayerReplayPackageReadsBackEveryField()
	{
		// Every field passes through Package and back into a new object, so a field the package
		// drops or misorders fails one of these asserts.
		var ghost = new GhostReplayData("fastmax", 3, "Track7", 42.5f, new byte[] { 1, 2, 3 }, "GreenBody");
		var sent = new MultiplayerReplayData("player-2", 300, ghost);

		var read = new MultiplayerReplayData(sent.Package);
		Assert.Equal("player-2", read.ParticipantID);
		Assert.Equal(300, read.Pot);
		Assert.Equal("fastmax", read.BikeId);
		Assert.Equal(3, read.BikeLevel);
		Assert.Equal("Track7", read.Track);
		Assert.Equal(42.5f, read.FinishTime);
		Assert.Equal(new byte[] { 1, 2, 3 }, read.RawData);
		Assert.Equal("GreenBody", read.Customization);
	}

	[Fact]
	public void HostRefusesCallsThatWouldPassThePurchaseCheck()
	{
		// Both commands must throw, and the coins, the bike unlock and the first-purchase flag
		// must stay as before; the getter call shows that the command path itself still answers.
		EngineHost.LoadScene("Garage");
		EngineHost.Frame();
		int coins = Singletone<MoneyController>.Instance.CurrentMoneyQuantity;
		Assert.Throws<System.ArgumentException>(() => Program.Run("call ST_BillingManager.OnServerValidationResponce item_coin1 True"));
		Assert.Throws<System.ArgumentException>(() => Program.Run("call PlayerData.UnlockBike nuker"));
		Assert.Equal(coins, Singletone<MoneyController>.Instance.CurrentMoneyQuantity);
		Assert.False(Data.IsBikeUnlocked("nuker"));
		Assert.Equal("ok: False", Program.Run("call PlayerData.get_WasFirstPurchase"));
	}
}
