// The race scenes (the tracks Track1.., the test drive, the daily tracks) and the prefabs a race
// loads. Physics, collisions and the track's trigger objects are the engine's: the player's typed
// commands call StartRace, RegisterNewCheckpoint, Die and FinishRace as those triggers would.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Registers one scene per track under its Id, plus TestDrive and DailyTrack1 to DailyTrack3,
	/// and then the race prefabs. Only a track whose TrackNumber is 2 is built with the tube on,
	/// and only the daily tracks run in daily mode.
	/// </summary>
	static void RegisterRace()
	{
		foreach (TrackTemplate track in TracksConfig.Instance.Tracks.Values)
		{
			// Each lambda captures its own copy, so every registered scene builds its own track.
			TrackTemplate t = track;
			EngineHost.RegisterScene(t.Id, () => Track(t.Id, false, t.TrackNumber == 2));
		}
		EngineHost.RegisterScene("TestDrive", () => Track("TestDrive", false, false));
		for (int i = 1; i <= 3; i++)
		{
			// name is declared inside the loop body, so each daily scene's lambda keeps its own
			// name. Capturing i itself would give every lambda the counter's final value, 4.
			string name = "DailyTrack" + i;
			EngineHost.RegisterScene(name, () => Track(name, true, false));
		}
		EngineHost.RegisterPrefab("Prefabs/GameUI", GameUI);
		EngineHost.RegisterPrefab("Prefabs/Bike", Bike);
		EngineHost.RegisterPrefab("Prefabs/BikeCheckUI", BikeCheck);
		EngineHost.RegisterPrefab("Prefabs/TricksNotificationController", Notifications);
		EngineHost.RegisterPrefab("Prefabs/DeathMark", () => Make("DeathMark"));
		// The tube prefab gets a Rigidbody and then its TrackTube component.
		EngineHost.RegisterPrefab("Prefabs/TrackTube", () => { GameObject tube = Make("TrackTube"); tube.AddComponent<Rigidbody>(); tube.AddComponent<TrackTube>(); return tube; });
		EngineHost.RegisterPrefab("Prefabs/DiscountOfferPanel", () => Row<DiscountOfferPanel>("DiscountOfferPanel"));
		EngineHost.RegisterPrefab("Prefabs/MultiplayerPlayerPhoto", PlayerPhoto);
	}

	/// <summary>A track: camera, light, spawn point, the race controller and the track's settings.</summary>
	static void Track(string name, bool daily, bool tube)
	{
		// Every track shares this layout: the spawn point at (2, 1, 0), a light with soft shadows,
		// and tube settings with a mass of 5 whether or not the tube is used.
		Built(name, root =>
		{
			MainCamera(root.transform);
			Part<Light>("Light", root.transform).shadows = LightShadows.Soft;
			Make("SpawnPoint", root.transform).transform.position = new Vector3(2, 1, 0);
			Part<GamePlayController>("Race", root.transform).IsDailyMode = daily;
			ST_TrackSettings settings = Part<ST_TrackSettings>("TrackSettings", root.transform);
			settings.UseTube = tube;
			settings.TubeMass = 5f;
		});
	}

	/// <summary>
	/// A Panel that also carries GameUIElement, used for the race controls and HUD parts; it is
	/// active unless a caller passes false.
	/// </summary>
	static GameObject Element(string name, Transform parent, string text, bool active = true)
	{
		GameObject go = Panel(name, parent, text, active);
		go.AddComponent<GameUIElement>();
		return go;
	}

	/// <summary>The race screen.</summary>
	static GameObject GameUI()
	{
		return Built("GameUI", root =>
		{
			// Wires each field of GameUIController to a child of the root. The pause menu, the win
			// screens, the die panel and the screenshot button start hidden.
			GameUIController ui = root.AddComponent<GameUIController>();
			Transform t = root.transform;
			ui.Menu = Make("Menu", t);
			ui.Menu.AddComponent<Animation>();
			GameObject fader = Make("MenuFader", t);
			fader.AddComponent<Image>();
			ui.MenuFader = fader.AddComponent<AlphaFader>();
			// The fader gets a FadeTime of 0.3 and a target of black at alpha 0.6.
			ui.MenuFader.FadeTime = 0.3f;
			ui.MenuFader.To = new Color(0, 0, 0, 0.6f);
			ui.GameMenu = Panel("GameMenu", t, "Paused", false);
			ui.WinScreen = Panel("WinScreen", t, "Finish!", false);
			ui.WinScreen.AddComponent<NewWinScreen>().RatePanel = Panel("RatePanel", ui.WinScreen.transform, "Rate the game", false);
			ui.DailyWinScreen = Panel("DailyWinScreen", t, null, false);
			ui.DailyWinScreen.AddComponent<DailyWinScreen>();
			ui.MultiplayerWinScreen = Panel("MultiplayerWinScreen", t, null, false);
			ui.MultiplayerWinScreen.AddComponent<MultiplayerWinScreen>();
			ui.Helmet = Make("Helmet", t);
			ui.Helmet.AddComponent<Animation>();
			// The helmet button is a Button on a Panel inside Helmet, with the count display on
			// the same object. It is switched off after both are added.
			ui.HelmetButton = Panel("HelmetButton", ui.Helmet.transform, "Helmet").AddComponent<Button>();
			ui.HelmetButton.gameObject.AddComponent<HelmentCountDsiplay>();
			ui.HelmetButton.gameObject.SetActive(false);
			// The RaceTimer is a separate child of the root, but the time label it owns is placed
			// inside the timer panel.
			ui.TimerPanel = Element("TimerPanel", t, null);
			Part<RaceTimer>("RaceTimer", t).TimerText = Label("Time", ui.TimerPanel.transform, "");
			ui.PauseButton = Element("PauseButton", t, "Pause").AddComponent<Button>();
			ui.InfoLabel = Part<InfoLabel>("InfoLabel", t);
			ui.DiePanel = Panel("DiePanel", t, "Crash!", false);
			ui.ScreenShotButton = Element("ScreenShotButton", t, "Screenshot", false);
			// The three animation objects are made in a loop and then fetched back by name. Find
			// takes the first direct child with that name, so these names must stay unique among
			// GameUI's children.
			foreach (string anim in new[] { "DiePanelAnim", "DownGradient", "UpGradient" })
				Make(anim, t).AddComponent<Animation>();
			ui.DiePanelAnim = t.Find("DiePanelAnim").gameObject;
			ui.DownGradient = t.Find("DownGradient").gameObject;
			ui.UpGradient = t.Find("UpGradient").gameObject;
			ui.ScreenshotPanel = Make("ScreenshotPanel", t);
			ui.ScreenshotPanel.AddComponent<Animator>();
			ui.ScreenshotImage = Part<Image>("ScreenshotImage", ui.ScreenshotPanel.transform);
			ui.ScreenshotImage.gameObject.AddComponent<UIHightDependence>();
			ui.ScreenshotPanel.SetActive(false);
			ui.NormalReset = Panel("NormalReset", t, "Restart");
			// Each of the three efforts indicators gets its own Efforts label. The general and
			// in-game ones start hidden, while the multiplayer one stays on and its checker holds
			// its label.
			ui.EffortsIndicator = Make("EffortsIndicator", t);
			ui.EffortsText = Label("Efforts", ui.EffortsIndicator.transform, "");
			ui.EffortsIndicator.SetActive(false);
			ui.InGameEffortsIndicator = Make("InGameEffortsIndicator", t);
			ui.InGameEffortsText = Label("Efforts", ui.InGameEffortsIndicator.transform, "");
			ui.InGameEffortsIndicator.SetActive(false);
			ui.MultiplayerEffortsIndicator = Make("MultiplayerEffortsIndicator", t);
			ui.MultiplayerEffortsText = Label("Efforts", ui.MultiplayerEffortsIndicator.transform, "");
			ui.MultiplayerEffortsIndicator.AddComponent<MultiplayerInGameEffortsChecker>().EffortsCounter = ui.MultiplayerEffortsText;
			ui.Go = Element("Gas", t, "Gas");
			ui.BreakButton = Element("Brake", t, "Brake");
			ui.BreakGyro = Panel("BrakeGyro", t, "Brake", false);
			ui.LeftTilt = Element("TiltLeft", t, "<");
			ui.RightTilt = Element("TiltRight", t, ">");
			// C# evaluates Part, the receiver of this assignment, before the right side, so the
			// TrackBar child already exists when Find looks it up and the death point is placed
			// inside it.
			Part<TrackBarUI>("TrackBar", t).DeathPoint = Panel("DeathPoint", t.Find("TrackBar"), "x", false);
		});
	}

	/// <summary>A bike with its rider, whose head carries a customization point and the bonus helmet waits hidden.</summary>
	static GameObject Bike()
	{
		// The prefab's root is Player. Bike and rider are sibling children, each with its own
		// Rigidbody, and only the bike carries DeadCollider.
		return Built("Player", root =>
		{
			Player player = root.AddComponent<Player>();
			player.bike = Part<BikeControl>("Bike", root.transform);
			player.bike.gameObject.AddComponent<Rigidbody>();
			player.bike.gameObject.AddComponent<DeadCollider>();
			player.rider = Part<Rider>("Rider", root.transform);
			player.rider.gameObject.AddComponent<Rigidbody>();
			GameObject head = Make("Head", player.rider.transform);
			// The head sits 1.5 above the rider's origin; the helmet gets its Animation before
			// being switched off.
			head.transform.localPosition = new Vector3(0, 1.5f, 0);
			Part<CustomizationPoint>("HeadPoint", head.transform).pointType = PartsType.head;
			BonusHelmet helmet = Part<BonusHelmet>("BonusHelmet", head.transform);
			helmet.gameObject.AddComponent<Animation>();
			helmet.gameObject.SetActive(false);
		});
	}

	/// <summary>The player's photo in a network race, held a little above the rider's head.</summary>
	static GameObject PlayerPhoto()
	{
		// Made directly with Make rather than through Built, as a single object with DistanceY
		// 0.8.
		MultiplayerPlayerPhoto photo = Make("MultiplayerPlayerPhoto").AddComponent<MultiplayerPlayerPhoto>();
		photo.DistanceY = 0.8f;
		return photo.gameObject;
	}

	static GameObject BikeCheck()
	{
		return Built("BikeCheckUI", root =>
		{
			BikeCheckUIController check = root.AddComponent<BikeCheckUIController>();
			// The check panel starts hidden, with an empty bike label inside it.
			check.Panel = Panel("Panel", root.transform, "Bike check", false);
			check.BikeText = Label("Bike", check.Panel.transform, "");
		});
	}

	static GameObject Notifications()
	{
		return Built("Notifications", root =>
		{
			// The notification text is an empty label inside a plain panel.
			TricksNotificationController notes = root.AddComponent<TricksNotificationController>();
			notes.Panel = Make("Panel", root.transform);
			notes.NotificationText = Label("Text", notes.Panel.transform, "");
		});
	}
}
