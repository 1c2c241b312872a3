/*
 * Exercises the multiplayer menu opened from the garage. The menu has tab sections, a pot window
 * where the stake is chosen and play is pressed, a duel list and a friends list. Invitations,
 * matches, friends and scores are seeded through the service fake before the menu opens. The tests
 * then check which section is active, what each row shows, the coin balance and which matches the
 * service holds afterwards. Play takes the stake and starts a network race for most match sources.
 * The fake source costs nothing and loads the track directly.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests : EngineTest
{
	static MoneyController Money { get { return Singletone<MoneyController>.Instance; } }

	/// <summary>A later Garage of the run, the service connected or not, and the multiplayer menu up.</summary>
	static MultiplayerUIController OpenMenu(bool connected = true)
	{
		LoadGarage();
		if (connected) Singletone<ST_GameServiceManager>.Instance.Connect();
		MultiplayerUIController menu = MultiplayerUIController.Instance;
		EngineHost.Frames(2);
		menu.ShowMultiplayer();
		EngineHost.Frame();
		return menu;
	}

	static GameObject SectionOf(MultiplayerUIController menu, MultiplayerSections section)
	{
		// Inactive children are included, so a section can be checked while it is hidden.
		return menu.GetComponentsInChildren<MultiplayerSectionUI>(true).First(s => s.Section == section).gameObject;
	}

	static MultiplayerCheckButton Tab(MultiplayerUIController menu, MultiplayerSections section)
	{
		return menu.GetComponentsInChildren<MultiplayerCheckButton>(true).First(s => s.Section == section);
	}


	[Fact]
	public void MenuTabsSwitchOneSectionAndTheTutorialForcesDuels()
	{
		// The friends section taken from an earlier opened menu must stay inactive when the later
		// menu switches to its own friends tab.
		GameObject leftBehind = SectionOf(OpenMenu(), MultiplayerSections.Friends);
		MultiplayerUIController menu = OpenMenu();
		Assert.True(menu.MultiplayerAnimator.GetBool("IsVisible"));
		Assert.False(GarageUIController.Instance.WelcomePanel.Panel.activeSelf);
		Assert.True(SectionOf(menu, MultiplayerSections.NewGame).activeSelf && Tab(menu, MultiplayerSections.NewGame).IsChecked);

		Tab(menu, MultiplayerSections.Friends).OnClickButton();
		Assert.True(SectionOf(menu, MultiplayerSections.Friends).activeSelf && Tab(menu, MultiplayerSections.Friends).IsChecked);
		Assert.False(SectionOf(menu, MultiplayerSections.NewGame).activeSelf || Tab(menu, MultiplayerSections.NewGame).IsChecked);
		Assert.False(leftBehind.activeSelf);

		// Back hides the menu along with its open section and brings back the garage welcome
		// panel.
		menu.ButtonBackHandler();
		Assert.False(menu.MultiplayerAnimator.GetBool("IsVisible") || SectionOf(menu, MultiplayerSections.Friends).activeSelf);
		Assert.True(GarageUIController.Instance.WelcomePanel.Panel.activeSelf);

		// While the tutorial is in progress the menu opens on duels with a pointer. Requests for
		// other sections and the garage button are ignored. The pot panel moves the pointer from
		// duels to pot.
		Data.TutorialMultiplayerState = MultiplayerTutorialState.InProgress;
		menu.ShowMultiplayer();
		Assert.True(SectionOf(menu, MultiplayerSections.Duels).activeSelf && MultiplayerTutorialUI.Instance.DuelPointer.activeSelf);
		menu.SetSection(MultiplayerSections.Friends);
		menu.ButtonGarageHandler();
		Assert.True(SectionOf(menu, MultiplayerSections.Duels).activeSelf && menu.MultiplayerAnimator.GetBool("IsVisible"));
		menu.ShowPotPanel("Bot", MultiplayerMatchSource.fake);
		Assert.True(SectionOf(menu, MultiplayerSections.PotPanel).activeSelf && MultiplayerTutorialUI.Instance.PotPointer.activeSelf);
		Assert.False(MultiplayerTutorialUI.Instance.DuelPointer.activeSelf);
	}

	[Fact]
	public void NewDuelAgainstAGuestFriendsOrAnInvite()
	{
		MultiplayerUIController menu = OpenMenu();
		MultiplayerNewGame newGame = menu.GetComponentInChildren<MultiplayerNewGame>();
		newGame.ButtonRandomHandler();
		MultiplayerPotWindow pot = menu.GetComponentInChildren<MultiplayerPotWindow>();
		// A random opponent is named "Guest" plus four digits.
		Assert.Matches("^Guest [0-9]{4}$", pot.EnemyName.text);
		Assert.Equal(MultiplayerMatchSource.random, MultiplayerPotWindow.LastSource);

		newGame.ButtonFriendsHandler();
		Assert.True(SectionOf(menu, MultiplayerSections.Friends).activeSelf);

		// The first invite click logs in to Facebook. The second sends the app request and logs an
		// analytics event.
		newGame.ButtonInviteHandler();
		Assert.True(ST_Facebook.Instance.IsLoggedIn);
		string output = Captured(newGame.ButtonInviteHandler);
		Assert.Contains("Facebook app request: Come ride with me!", output);
		Assert.Contains("Analytics event: MultiplayerInvite", output);
	}

	[Fact]
	public void StakesWrapAndPlayNeedsTheServiceAndTheCoins()
	{
		MultiplayerUIController menu = OpenMenu(false);
		menu.ShowPotPanel("Guest 0001", MultiplayerMatchSource.random);
		MultiplayerPotWindow pot = menu.GetComponentInChildren<MultiplayerPotWindow>();
		// The stake starts at 300 and wraps at both ends. Left goes 300 → 150 → Free, then wraps
		// to 900. Right from 900 wraps to Free, then moves to 150, which is the pot asserted
		// below.
		Assert.Equal("300", pot.CoinsValueText.text);
		pot.ButtonLeftClick();
		pot.ButtonLeftClick();
		Assert.Equal("Free", pot.CoinsValueText.text);
		pot.ButtonLeftClick();
		Assert.Equal("900", pot.CoinsValueText.text);
		pot.ButtonRightClick();
		pot.ButtonRightClick();
		Assert.Equal(150, MultiplayerGameController.Pot);

		// Without the service, play shows the no-connection pop-up.
		pot.ButtonPlayHandler();
		Assert.Equal("No connection", ShownPopUp().Content2Title.text);
		Singletone<PopUpController>.Instance.DismissPopUp();

		SA_Singleton<UM_GameServiceManager>.Instance.Connect();
		EngineHost.Frame();
		// With the service up but no coins added in this test, play starts no match and shows no
		// preloader.
		pot.ButtonPlayHandler();
		EngineHost.Frame();
		Assert.Empty(ServiceState.Matches);
		Assert.Null(GameObject.Find("MultiplayerPreloader"));
	}

	[Theory]
	[InlineData(MultiplayerMatchSource.random)]
	[InlineData(MultiplayerMatchSource.friend)]
	[InlineData(MultiplayerMatchSource.invite)]
	[InlineData(MultiplayerMatchSource.rematch)]
	[InlineData(MultiplayerMatchSource.activematch)]
	[InlineData(MultiplayerMatchSource.fake)]
	public void PlayStartsTheMatchOfItsSourceAndTheNetworkRace(MultiplayerMatchSource source)
	{
		// 1000 coins cover the default 300 stake, so every paid source ends at 700. The fake
		// source keeps the full 1000.
		Money.AddMoney(1000, ST_MoneyRewardType.Cheat);
		ServiceState.AddFriend("f1", "Fran");
		UM_TBM_Invite invite = ServiceState.AddInvitation("inv1", "p2", "Bob");
		UM_TBM_Match active = ServiceState.AddMatch("m1", "p3", "Cy", true);
		UM_TBM_Match ended = ServiceState.AddMatch("m2", "p4", "Dee", false, UM_TBM_Outcome.Won);
		MultiplayerUIController menu = OpenMenu();
		switch (source)
		{
			case MultiplayerMatchSource.friend: menu.ShowPotPanel(SA_Singleton<UM_GameServiceManager>.Instance.GetPlayer("f1"), source); break;
			case MultiplayerMatchSource.invite: menu.ShowPotPanel(invite, source); break;
			case MultiplayerMatchSource.rematch: menu.ShowPotPanel(ended, source); break;
			case MultiplayerMatchSource.activematch: menu.ShowPotPanel(active, source); break;
			default: menu.ShowPotPanel("Guest 0001", source); break;
		}
		MultiplayerPotWindow pot = menu.GetComponentInChildren<MultiplayerPotWindow>();
		pot.ButtonPlayHandler();
		// Paid sources show the preloader and load no scene straight away. The fake source loads
		// Track1 at once.
		if (source != MultiplayerMatchSource.fake)
		{
			Assert.True(GameObject.Find("MultiplayerPreloader") != null);
			Assert.Equal(700, Money.CurrentMoneyQuantity);
		}
		else Assert.Equal(1000, Money.CurrentMoneyQuantity);
		Assert.Equal(source == MultiplayerMatchSource.fake ? "Track1" : null, EngineHost.PendingScene);
		EngineHost.Frame();

		Assert.True(Data.MultiplayerGame);
		Assert.False(menu.MultiplayerAnimator.GetBool("IsVisible"));
		if (source == MultiplayerMatchSource.fake) return;
		Assert.Null(GameObject.Find("MultiplayerPreloader"));
		Assert.Equal(3, Data.CurrentMultiplayerEfforts);
		Assert.Equal("Track1", TracksConfig.Instance.CurrentTrack.Id);
		UM_TBM_Match match = MultiplayerGameController.CurrentMatchData.Match;
		Assert.True(match.IsLocalPlayerTurn);
		Assert.Equal(source == MultiplayerMatchSource.friend ? "Fran" : source == MultiplayerMatchSource.invite ? "Bob"
			: source == MultiplayerMatchSource.activematch ? "Cy" : source == MultiplayerMatchSource.rematch ? "Dee" : "", match.Competitor.DisplayName);
		// A rematch or an active match reuses an existing match, so the service still holds two.
		// Every other source adds a third.
		Assert.Equal(source == MultiplayerMatchSource.rematch || source == MultiplayerMatchSource.activematch ? 2 : 3, ServiceState.Matches.Count);
	}

	[Fact]
	public void AFailedSearchShowsTheBadConnectionPopUp()
	{
		Money.AddMoney(1000, ST_MoneyRewardType.Cheat);
		MultiplayerUIController menu = OpenMenu();
		// A player the service does not know makes the search fail. The failure shows the
		// no-connection pop-up, starts no multiplayer game and leaves no preloader.
		menu.ShowPotPanel(new UM_Player("nobody", "Nobody"), MultiplayerMatchSource.friend);
		menu.GetComponentInChildren<MultiplayerPotWindow>().ButtonPlayHandler();
		EngineHost.Frame();
		Assert.Equal("No connection", ShownPopUp().Content2Title.text);
		Assert.False(Data.MultiplayerGame);
		Assert.Null(GameObject.Find("MultiplayerPreloader"));
	}

	[Fact]
	public void DuelListShowsInvitesThenMatchesAndSettlesEndedOnes()
	{
		ServiceState.AddInvitation("inv1", "p1", "Anna");
		// The counter shows 2: the invitation, plus m1, where it is the local player's turn.
		// Matches that are waiting or have ended are not counted.
		ServiceState.AddMatch("m1", "p2", "Bob", true, UM_TBM_Outcome.None, Run("p_1", 150, 61.5f));
		ServiceState.AddMatch("m2", "p3", "Cyrano de Bergerac the Magnificent", false);
		ServiceState.AddMatch("m3", "p4", "Dee", false, UM_TBM_Outcome.Won, Run("p_1", 200, 61.5f));
		ServiceState.AddMatch("m4", "p5", "Eve", false, UM_TBM_Outcome.Lost, Run("p_1", 300, 61.5f));
		ServiceState.AddMatch("m5", "p6", "Fay", false, UM_TBM_Outcome.Tied, Run("p_1", 100, 61.5f));
		MultiplayerUIController menu = OpenMenu();
		Assert.Equal("2", GameObject.Find("MultiplayerButton").GetComponent<MultiplayerDuelsCounter>().CounterLabel.text);
		menu.SetSection(MultiplayerSections.Duels);
		EngineHost.Frame();

		MultiplayerDuelPanel[] rows = menu.GetComponentsInChildren<MultiplayerDuelPanel>();
		// Names longer than 25 characters are cut to 25 and get "...". Invitations are listed
		// before matches.
		Assert.Equal(new[] { "Anna", "Bob", "Cyrano de Bergerac the Ma...", "Dee", "Eve", "Fay" }, rows.Select(r => r.PlayerName.text));
		Assert.Equal(new[] { "Accept", "Play" }, rows.Take(2).Select(r => r.ButtonsText.text));
		Assert.Equal(new[] { "Pot:", "Bet:", "Bet:", "You won:", "You lost:", "Canceled:" }, rows.Select(r => r.PotLabel.text));
		// Ended matches show their result: won at a bet of 200 shows 400, lost shows the 300 bet,
		// and tied shows the 100 bet as canceled. Opening the list pays 400 + 100 and counts one
		// win and one loss.
		Assert.Equal(new[] { "-----", "150", "-----", "400", "300", "100" }, rows.Select(r => r.PotLValue.text));
		Assert.True(rows[2].WaitingPanel.activeSelf && !rows[2].ActionButton.activeSelf);
		Assert.Equal("Rematch", rows[3].ButtonsText.text);
		Assert.Equal(400 + 100, Money.CurrentMoneyQuantity);
		Assert.Equal(1, Data.MultiplpayerWins);
		Assert.Equal(1, Data.MultiplpayerLosses);
		Assert.True(menu.GetComponentInChildren<MultiplayerDuelList>().DuelsListSlider.gameObject.activeSelf);

		// Loading the matches a second time pays nothing more, so each ended match is settled only
		// once.
		TBM.Matchmaker.LoadMatchesInfo();
		EngineHost.Frame();
		Assert.Equal(500, Money.CurrentMoneyQuantity);
		rows = menu.GetComponentsInChildren<MultiplayerDuelPanel>();
		Assert.Equal("Wins:1", rows[3].WinsCounter.text);

		// Closing declines the invitation and removes m1 and m3. The balance rises by 150, the
		// size of m1's bet, from 500 to 650.
		rows[0].CloseClickHandler();
		rows[1].CloseClickHandler();
		rows[3].CloseClickHandler();
		EngineHost.Frame();
		Assert.Empty(ServiceState.Invitations);
		Assert.Equal(new[] { "m2", "m4", "m5" }, ServiceState.Matches.Select(m => m.Id));
		Assert.Equal(650, Money.CurrentMoneyQuantity);
		Assert.False(rows[0].CloseButton.gameObject.activeSelf);
		menu.SetSection(MultiplayerSections.NewGame);
		menu.SetSection(MultiplayerSections.Duels);
		EngineHost.Frame();
		Assert.Equal(3, menu.GetComponentsInChildren<MultiplayerDuelPanel>().Length);
		Assert.False(GameObject.Find("MultiplayerButton").GetComponent<MultiplayerDuelsCounter>().CounterCircle.activeSelf);
	}

	[Fact]
	public void TutorialShowsOneFakeDuelWhosePlayCostsNothing()
	{
		// In the tutorial the real match is hidden. One fake bot duel is listed and counted, and
		// playing it uses the fake source.
		Data.TutorialMultiplayerState = MultiplayerTutorialState.InProgress;
		ServiceState.AddMatch("m1", "p2", "Bob", true);
		MultiplayerUIController menu = OpenMenu();
		Assert.Equal("1", GameObject.Find("MultiplayerButton").GetComponent<MultiplayerDuelsCounter>().CounterLabel.text);
		MultiplayerDuelPanel fake = menu.GetComponentsInChildren<MultiplayerDuelPanel>().Single();
		Assert.Equal("Bot Rider", fake.PlayerName.text);
		fake.CloseClickHandler();
		fake.PlayClickHandler();
		Assert.Equal(MultiplayerMatchSource.fake, MultiplayerPotWindow.LastSource);
	}

	[Fact]
	public void FriendsListHasARowPerFriendAndScrollsFromFive()
	{
		MultiplayerUIController menu = OpenMenu();
		menu.ShowFriendsPanel();
		MultiplayerFriendsList list = menu.GetComponentInChildren<MultiplayerFriendsList>();
		Assert.True(list.FriendsButton.activeSelf);
		// With no friends the invite button shows and the list does not scroll. Five friends fill
		// five rows, hide the button and turn on scrolling with its slider.
		Assert.False(list.FriendsListScroll.enabled);

		for (int i = 1; i <= 5; i++) ServiceState.AddFriend("f" + i, i == 1 ? "Alexander the Great of Macedonia" : "Friend " + i);
		menu.SetSection(MultiplayerSections.NewGame);
		menu.ShowFriendsPanel();
		MultiplayerFriendPanel[] rows = menu.GetComponentsInChildren<MultiplayerFriendPanel>();
		Assert.Equal(5, rows.Length);
		Assert.Equal("Alexander the Great of Ma...", rows[0].PlayerName.text);
		Assert.False(list.FriendsButton.activeSelf);
		Assert.True(list.FriendsListScroll.enabled && list.FriendsListSlider.gameObject.activeSelf);

		rows[1].PlayClickHandler();
		Assert.Equal("Friend 2", menu.GetComponentInChildren<MultiplayerPotWindow>().EnemyName.text);
		Assert.Equal(MultiplayerMatchSource.friend, MultiplayerPotWindow.LastSource);
	}
}
