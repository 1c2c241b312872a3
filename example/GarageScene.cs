// The Garage scene, where the game starts, and the prefabs it loads: the multiplayer menu, the
// prize wheel, the store, the comics, the duel and friend rows and the search preloader.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Pairs each prefab path with the builder that makes it; the duel and friend rows both come
	/// from Row, each with its own component, and the search preloader is a single text panel.
	/// </summary>
	static void RegisterGaragePrefabs()
	{
		EngineHost.RegisterPrefab("Prefabs/MultiplayerUIController", MultiplayerMenu);
		EngineHost.RegisterPrefab("Prefabs/LotteryController", Wheel);
		EngineHost.RegisterPrefab("Prefabs/StoreUIController", Store);
		EngineHost.RegisterPrefab("Prefabs/ComicsUIController", ComicsPrefab);
		EngineHost.RegisterPrefab("Prefabs/MultiplayerDuelPanel", () => Row<MultiplayerDuelPanel>("DuelPanel"));
		EngineHost.RegisterPrefab("Prefabs/MultiplayerFriendPanel", () => Row<MultiplayerFriendPanel>("FriendPanel"));
		EngineHost.RegisterPrefab("Prefabs/MultiplayerPreloader", () => Panel("MultiplayerPreloader", null, "Searching for an opponent..."));
	}

	/// <summary>
	/// Creates a named child under parent through Make and adds one T to it. It returns the
	/// component, so callers can fill its fields and reach the object through its transform.
	/// </summary>
	static T Part<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Builds the Garage scene under one root: the main camera, the UI controller with each garage
	/// screen as a child of it, the TV, the prize wheel and the settings panel. Panels passed false
	/// for their active flag are the ones that start switched off.
	/// </summary>
	static void Garage()
	{
		Built("Garage", root =>
		{
			Camera cam = MainCamera(root.transform);
			cam.gameObject.AddComponent<Animation>();
			// The blur is added but disabled, so the camera renders unblurred until something
			// turns it on.
			cam.gameObject.AddComponent<BlurEffect>().enabled = false;

			GarageUIController garage = Part<GarageUIController>("UI", root.transform);
			Transform ui = garage.transform;
			// Each screen is a child of the UI object and its panel is a child of the screen, for
			// example UI/Welcome/Panel, so a controller and its panels share one subtree.
			garage.WelcomePanel = Part<WelcomePanelUI>("Welcome", ui);
			garage.WelcomePanel.Panel = Panel("Panel", garage.WelcomePanel.transform, "Welcome to the garage");
			garage.TopPanel = TopPanel(ui);
			garage.ButtonBack = Part<ButtonBackMenuController>("Back", ui);
			garage.ButtonBack.BackButton = Panel("BackButton", garage.ButtonBack.transform, "Back", false);

			ChooseBikeController choose = Part<ChooseBikeController>("ChooseBike", ui);
			choose.ChooseBikeUI = Panel("ChooseBikeUI", choose.transform, "Choose your bike", false);
			choose.InfoPanel = Part<ChooseBikeInfoPanel>("InfoPanel", choose.transform);
			choose.InfoPanel.Panel = Panel("Panel", choose.InfoPanel.transform, "Bike info", false);
			// The back-to-multiplayer label sits inside the info panel's own panel rather than
			// beside it. Unity treats children of an inactive object as inactive, so it is hidden
			// whenever that panel is.
			choose.InfoPanel.BackToMultiplayerLabel = Panel("BackToMultiplayer", choose.InfoPanel.Panel.transform, "Back to multiplayer", false);
			BikeRows(choose);
			CustomizationUIController outfit = Part<CustomizationUIController>("Customization", ui);
			outfit.CustomizationUI = Panel("CustomizationUI", outfit.transform, "Outfit", false);
			UpgradesUIController upgrades = Part<UpgradesUIController>("Upgrades", ui);
			upgrades.UpgradesUI = Panel("UpgradesUI", upgrades.transform, "Upgrades", false);
			DailyChallengeController daily = Part<DailyChallengeController>("DailyChallenge", ui);
			daily.Callendar = Panel("Callendar", daily.transform, "Daily challenge calendar", false);

			GameObject multiplayer = Panel("MultiplayerButton", ui, "Multiplayer");
			// The multiplayer button carries three parts: the checker with a lock overlay that
			// starts hidden, and a duel counter whose circle is a plain child holding an empty
			// label.
			multiplayer.AddComponent<MultiplayerGarageChecker>().LockPanel = Panel("LockPanel", multiplayer.transform, "Locked", false);
			MultiplayerDuelsCounter counter = multiplayer.AddComponent<MultiplayerDuelsCounter>();
			counter.CounterCircle = Make("Counter", multiplayer.transform);
			counter.CounterLabel = Label("Label", counter.CounterCircle.transform, "");
			MultiplayerTutorialUI pointers = Part<MultiplayerTutorialUI>("TutorialPointers", ui);
			pointers.MultikPointer = Panel("MultikPointer", pointers.transform, "Tap Multiplayer", false);
			pointers.DuelPointer = Panel("DuelPointer", pointers.transform, "Tap the duel", false);
			pointers.PotPointer = Panel("PotPointer", pointers.transform, "Tap Play", false);

			// The TV hangs off the scene root rather than the UI object; its Football panel starts
			// visible and its Lottery panel hidden.
			GarageTVController tv = Part<GarageTVController>("TV", root.transform);
			tv.Football = Panel("Football", tv.transform, "football");
			tv.Lottery = Panel("Lottery", tv.transform, "lottery", false);
			// Builds the prize wheel along with the garage; the object it returns is not kept
			// here.
			Wheel();

			// The credits scroll is placed inside the background frame rather than beside it, so
			// hiding the frame also hides the credits.
			GameObject settingsObject = Make("Settings", ui);
			settingsObject.AddComponent<Animation>();
			SettingsPanelController settings = settingsObject.AddComponent<SettingsPanelController>();
			settings.BackgroundFrame = Panel("Frame", settingsObject.transform, "Settings");
			settings.CreditsButton = Panel("CreditsButton", settingsObject.transform, "Credits", false);
			settings.Version = Panel("Version", settingsObject.transform, "v1.3", false);
			settings.CreditsScroll = Part<ScrollRect>("CreditsScroll", settings.BackgroundFrame.transform);
			// Label returns a component, so .gameObject takes the object it sits on, and the
			// credits' Animation goes on that same object.
			settings.Credits = Label("Credits", settings.CreditsScroll.content, "Credits: thanks for playing!").gameObject;
			settings.Credits.AddComponent<Animation>();
		});
	}

	/// <summary>The multiplayer menu: a tab button and a section for NewGame, Duels and Friends, and the stake window's section.</summary>
	static GameObject MultiplayerMenu()
	{
		// The Animator is added to the root and handed to the controller in one statement, so both
		// live on the menu's root object.
		return Built("MultiplayerMenu", root =>
		{
			root.AddComponent<MultiplayerUIController>().MultiplayerAnimator = root.AddComponent<Animator>();
			GameObject tabs = Make("Tabs", root.transform);
			// Only three sections get tabs; PotPanel gets a section below but no tab. Each tab is
			// named from the enum, e.g. NewGame gives NewGameTab, and its label shows the same
			// name.
			foreach (MultiplayerSections section in new[] { MultiplayerSections.NewGame, MultiplayerSections.Duels, MultiplayerSections.Friends })
			{
				MultiplayerCheckButton tab = Part<MultiplayerCheckButton>(section + "Tab", tabs.transform);
				tab.Section = section;
				tab.Label = Label("Label", tab.transform, section.ToString());
				tab.CheckedSprite = Label("Checked", tab.transform, "checked").gameObject;
			}
			// Section leaves every section hidden except NewGame, so the menu opens on the
			// new-game section with its stats panel.
			GameObject newGame = Section(root, MultiplayerSections.NewGame);
			newGame.AddComponent<MultiplayerNewGame>();
			Part<MultiplayerStatsPanel>("Stats", newGame.transform);
			// The duel and friend lists each start with a loading text panel and their own slider,
			// which ListSlider builds inside the section.
			MultiplayerDuelList duels = Section(root, MultiplayerSections.Duels).AddComponent<MultiplayerDuelList>();
			duels.WaitLabel = Panel("WaitLabel", duels.transform, "Loading duels...");
			duels.DuelsListSlider = ListSlider(duels.transform);
			MultiplayerFriendsList friends = Section(root, MultiplayerSections.Friends).AddComponent<MultiplayerFriendsList>();
			friends.WaitLabel = Panel("WaitLabel", friends.transform, "Loading friends...");
			friends.FriendsButton = Panel("FriendsButton", friends.transform, "Invite your friends");
			friends.FriendsListSlider = ListSlider(friends.transform);
			Section(root, MultiplayerSections.PotPanel).AddComponent<MultiplayerPotWindow>();
		});
	}

	/// <summary>
	/// Creates an object named after the section under the menu and tags it with
	/// MultiplayerSectionUI. Only NewGame stays active; Duels, Friends and PotPanel start switched
	/// off.
	/// </summary>
	static GameObject Section(GameObject menu, MultiplayerSections section)
	{
		GameObject go = Make(section.ToString(), menu.transform);
		go.AddComponent<MultiplayerSectionUI>().Section = section;
		go.SetActive(section == MultiplayerSections.NewGame);
		return go;
	}

	/// <summary>A list's slider: the garage camera, a Min marker above a Max marker, a handle at Min and a fill.</summary>
	static MyVerticalSlider ListSlider(Transform list)
	{
		// Cam is whatever Camera.main returns at the moment this runs, so it depends on which
		// camera is tagged main when the menu is loaded.
		MyVerticalSlider slider = Part<MyVerticalSlider>("Slider", list);
		slider.Cam = Camera.main;
		// The handle starts at the same offset as Min, 2, and the fill at 0, midway between Min at
		// 2 and Max at -2.
		slider.Min = Marker("Min", slider.transform, 0, 2);
		slider.Max = Marker("Max", slider.transform, 0, -2);
		slider.Handler = Marker("Handle", slider.transform, 0, 2);
		slider.BGFill = Marker("Fill", slider.transform, 0, 0);
		return slider;
	}

	/// <summary>The top panel of the garage and the map: the coins and the store button.</summary>
	static TopPanelController TopPanel(Transform parent)
	{
		TopPanelController top = Part<TopPanelController>("TopPanel", parent);
		top.StoreButton = Panel("StoreButton", top.transform, "Store");
		top.CoinsClickableZone = Make("Coins", top.transform);
		// The money text sits inside the coins zone, while its MoneyLabelUI component sits on the
		// top panel itself.
		top.gameObject.AddComponent<MoneyLabelUI>().MoneyText = Label("Money", top.CoinsClickableZone.transform, "");
		return top;
	}

	/// <summary>The prize wheel: eight sectors of 45 degrees with their values, and a spin curve that slows down.</summary>
	static GameObject Wheel()
	{
		// Everything below, including the wheel's own camera, panel and sector labels, is a child
		// of the root named Lottery.
		return Built("Lottery", root =>
		{
			LotteryController wheel = root.AddComponent<LotteryController>();
			wheel.LotteryCamera = Part<Camera>("LotteryCamera", root.transform);
			wheel.LotteryPanel = Panel("LotteryPanel", root.transform, null, false);
			wheel.Wheel = Make("Wheel", wheel.LotteryPanel.transform);
			// Nine angles, 0, 45, … 360: one more than the eight sectors, so the last one is a
			// full turn.
			for (int i = 0; i <= 8; i++) wheel.AngleList.Add(45f * i);
			// Templates are read from index 0 to 7, but the labels are numbered from one, Sector1
			// to Sector8. Each label reads the reward quantity, a space, then the reward.
			for (int i = 0; i < 8; i++)
			{
				LotteryTemplate sector = LotteryConfig.Instance.GetLotteryTpl(i);
				wheel.SectorsValuesList.Add(Label("Sector" + (i + 1), wheel.Wheel.transform, sector.LotteryRewardQuantity + " " + sector.LotteryReward));
			}
			wheel.SpinWheelLabel = Label("SpinWheelLabel", wheel.LotteryPanel.transform, "").gameObject;
			wheel.AdButton = Panel("AdButton", wheel.LotteryPanel.transform, "Watch a video for a spin", false);
			wheel.DarkBackground = Make("DarkBackground", wheel.LotteryPanel.transform);
			wheel.RewardPanel = Make("RewardPanel", wheel.LotteryPanel.transform);
			wheel.RewardName = Label("RewardName", wheel.RewardPanel.transform, "");
			// The reward panel starts hidden, and the whole LotteryPanel was also created with
			// false, so none of it shows until that panel is switched on.
			wheel.RewardPanel.SetActive(false);
			// Keyframes (0,0), (0.5,0.8) and (1,1): the curve covers 80 percent of its range in
			// the first half and only the last 20 percent in the second half.
			wheel.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.8f), new Keyframe(1f, 1f));
		});
	}

	static GameObject Store()
	{
		return Built("Store", root =>
		{
			StoreUIController store = root.AddComponent<StoreUIController>();
			store.Window = Panel("Window", root.transform, "Store", false);
			// The product list is a child of the store window. The cast requires Make to give it a
			// RectTransform; a plain Transform would throw InvalidCastException.
			store.ProductsList = (RectTransform)Make("Products", store.Window.transform).transform;
		});
	}

	static GameObject ComicsPrefab()
	{
		return Built("Comics", root =>
		{
			root.AddComponent<ComicsUIController>();
			// There is one comic page, Outfit, with the token comics_outfit and a tap prompt that
			// starts hidden. It also has two image objects, Image1 and Image2, each carrying an
			// Animation, and the page itself is hidden once built.
			ComicsSingle page = Part<ComicsSingle>("Outfit", root.transform);
			page.ComicsName = Comics.Outfit;
			page.InfoToken = "comics_outfit";
			page.TapLabelObject = Make("TapLabel", page.transform);
			page.TapToText = Label("Text", page.TapLabelObject.transform, "");
			page.TapLabelObject.SetActive(false);
			for (int i = 1; i <= 2; i++) page.ImageList.Add(Part<Animation>("Image" + i, page.transform).gameObject);
			page.gameObject.SetActive(false);
		});
	}

	/// <summary>A list row: a component whose scene references are blank placeholders, 600 by 120.</summary>
	static GameObject Row<T>(string name) where T : Component
	{
		// Made directly with Make, not through Built, and with no parent.
		GameObject row = Make(name);
		// The row stays switched off while it is sized and given its component, and is switched on
		// only at the end. The size cast requires Make to give the row a RectTransform, or it
		// throws InvalidCastException.
		row.SetActive(false);
		((RectTransform)row.transform).sizeDelta = new Vector2(600, 120);
		row.AddComponent<T>();
		row.SetActive(true);
		return row;
	}
}
