/*
 * Drives the map scene through a test host and checks what it shows. Each test loads the scene
 * with every track marked played and optionally connects the game service. It then acts through
 * pointer calls, the simulated mouse position and stepped frames, and reads back panel offsets,
 * the selection marks and leaderboard rows. The helpers at the top look the controllers up again
 * on every call, so they always point at the scene loaded last. Leaderboard scores and friends
 * come from the shared service fake.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : EngineTest
{
	/// <summary>
	/// Looked up on every access, so a property read after a reload gives the new scene's
	/// controller, not one left over from an earlier load.
	/// </summary>
	static MapUIController Map { get { return Object.FindObjectOfType<MapUIController>(); } }
	static MapTrackInfoUIController Info { get { return Map.trackInfoPanel; } }
	static MapSectorUIController Sector { get { return Map.GetComponentInChildren<MapSectorUIController>(); } }
	static float X(RectTransform panel) { return panel.anchoredPosition.x; }

	/// <summary>
	/// Marks every track Played before the load so that no point is closed. Four frames then pass,
	/// which gives the map time to place its layers and select a track before the test reads it.
	/// </summary>
	static MapUIController LoadMap(bool connected = false)
	{
		foreach (TrackTemplate t in TracksConfig.Instance.Tracks.Values) t.State = TrackState.Played;
		EngineHost.LoadScene("Map");
		if (connected) Singletone<ST_GameServiceManager>.Instance.Connect();
		EngineHost.Frames(4);
		return Map;
	}

	static TrackPointUIController Point(string id)
	{
		// Throws if no point carries this id, so a wrong id fails the test at once.
		return Map.GetComponentsInChildren<TrackPointUIController>().First(p => p.TrackId == id);
	}

	/// <summary>
	/// Slot is 1-based: slot 1 reads the first row controller. A hidden row reads as "-", so a test
	/// can check that a board has fewer rows than slots.
	/// </summary>
	static string Row(int slot)
	{
		// Times are shown as minutes, seconds and milliseconds, so a score of 83456 reads
		// "01:23:456".
		PlayerInfoUIController row = Map._playerInfoUIControllers[slot - 1];
		return row.gameObject.activeInHierarchy ? row.RankText.text + " " + row.NameText.text + " " + row.TimeText.text : "-";
	}

	/// <summary>A press at x, a move by dx over a few frames, and a release.</summary>
	static void Drag(float x, float dx)
	{
		Input.mousePosition = new Vector3(x, 300, 0);
		Sector.PointerDown();
		EngineHost.Frame();
		// The move comes in four equal steps of dx/4, one per frame, so the sector sees a moving
		// pointer before the release. Drag(600, -200), for example, passes through x = 550, 500,
		// 450 and 400.
		for (int i = 1; i <= 4; i++)
		{
			Input.mousePosition = new Vector3(x + dx * i / 4, 300, 0);
			EngineHost.Frame();
		}
		Sector.PointerUp();
		EngineHost.Frame();
	}

	[Fact]
	public void TheMapLoadsTheBlockSizesTheViewAndCentresOnTheLastTrack()
	{
		Data.LastPlayedTrackId = "Track5";
		MapUIController map = LoadMap();
		Assert.True(map.GetComponent<AudioSource>().isPlaying && map.GetComponent<AudioSource>().loop);
		Assert.Equal(360f, map.mainCamera.orthographicSize);
		Assert.Equal(new Vector2(1280, 720), map.mainCanvas.sizeDelta);
		Assert.Equal("MapSector_forest", Sector.name);
		Assert.Equal(10, map.GetComponentsInChildren<TrackPointUIController>().Length);
		// The forest layer sits at twice the sector offset (-1420 = 2 × -710), and the anims layer
		// at the same offset as the sector.
		Assert.Equal(-710f, X((RectTransform)Sector.transform));
		Assert.Equal(-710f, X(map.animsPanel));
		Assert.Equal(-1420f, X(map.forestPanel));
		Assert.True(Point("Track5").SelectedMark.activeSelf && Info.gameObject.activeSelf);
		Assert.Equal("Track 5", Info.TrackName.text);

		// In the desert block the anims layer starts at 0 and no info panel opens.
		Data.CurrentTrackBlock = "desert";
		map = LoadMap();
		Assert.Equal("MapSector_desert", Sector.name);
		Assert.Equal(0f, X(map.animsPanel));
		Assert.False(Info.gameObject.activeSelf);

		Data.LastPlayedTrackId = "Track12";
		map = LoadMap();
		Assert.Equal(-1280f, X(map.animsPanel));
		Assert.True(Point("Track12").SelectedMark.activeSelf);
	}

	[Fact]
	public void DragsScrollTheLayersWithinTheEdgesAndGlideToAStop()
	{
		MapUIController map = LoadMap();
		var sector = (RectTransform)Sector.transform;
		// The release leaves the layers moving at the same ratio, anims equal to the sector and
		// forest at double. Any selection is cleared by the drag.
		Drag(600, -200);
		float released = X(sector);
		Assert.True(released < 0 && X(map.animsPanel) == released);
		Assert.Equal(2 * released, X(map.forestPanel), 2);
		Assert.False(Point("Track1").SelectedMark.activeSelf || Info.gameObject.activeSelf);
		// One frame after release the sector has moved further left, so the drag carries momentum.
		// Three seconds later it has stopped and stays still.
		EngineHost.Frame();
		Assert.True(X(sector) < released);
		EngineHost.RunFor(3f);
		float stopped = X(sector);
		EngineHost.Frames(5);
		Assert.Equal(stopped, X(sector));

		// Oversized drags are clamped to the edges: 0 on the right and -1720 on the left, where
		// the forest layer reaches -3440.
		Drag(100, 5000);
		EngineHost.RunFor(3f);
		Assert.Equal(0f, X(sector));
		Drag(1200, -20000);
		EngineHost.RunFor(3f);
		Assert.Equal(-1720f, X(sector));
		Assert.Equal(-3440f, X(map.forestPanel));

		// A press and release without any movement in between does not clear the selection the way
		// a drag does.
		Point("Track9").OnTrackPointClick();
		map.OnRootPanelPointerDownFake();
		EngineHost.Frame();
		map.OnRootPanelPointerUpFake();
		EngineHost.Frame();
		Assert.True(Point("Track9").SelectedMark.activeSelf && Info.gameObject.activeSelf);

		// While the store is open the back button is hidden and drags have no effect on the map.
		SingletonePrefab<StoreUIController>.Instance.ShowStore(StoreSections.coins);
		Assert.False(map.BackButton.activeSelf);
		Drag(600, 500);
		Assert.Equal(-1720f, X(sector));
		StoreUIController.Instance.CloseStore();
		Assert.True(map.BackButton.activeSelf);
	}

	[Fact]
	public void SelectingATrackOpensThePanelAndShowsOrAsksForItsBoard()
	{
		MapUIController map = LoadMap();
		Point("Track2").OnTrackPointClick();
		Assert.False(Point("Track1").SelectedMark.activeSelf);
		Assert.Equal("Track 2", Info.TrackName.text);
		// Without the service, selecting a track shows neither the board nor the preloader.
		Assert.False(Info.PlayersInfo.activeSelf || Info.Preloader.activeSelf);

		ServiceState.AddScore("lb_track3", "p1", "Anna", 83456);
		Singletone<ST_GameServiceManager>.Instance.Connect();
		EngineHost.Frames(3);
		Point("Track3").OnTrackPointClick();
		// Once connected, the preloader covers the board request for one frame. Then the rows fill
		// in, and an empty row reads "-".
		Assert.True(Info.Preloader.activeSelf);
		EngineHost.Frame();
		Assert.False(Info.Preloader.activeSelf);
		Assert.Equal("1 Anna 01:23:456", Row(1));
		Assert.Equal("-", Row(2));

		// With the global board showing and three frames passed, this board stays hidden. The
		// friends board then lists the score once its player is added as a friend.
		ServiceState.AddScore("lb_track2", "p2", "Bob", 70000);
		Point("Track2").OnTrackPointClick();
		EngineHost.Frames(3);
		Assert.False(Info.PlayersInfo.activeSelf);

		Info.friendsButton.OnClickButton();
		EngineHost.Frames(3);
		ServiceState.AddFriend("p2", "Bob");
		EngineHost.Frames(2);
		Assert.Equal("1 Bob 01:10:000", Row(1));
	}

	[Fact]
	public void RowsShowTheTopSixAndThePlayersOwnRank()
	{
		// Scores are 80000 + i × 1111 ms, so Rider1 is 01:21:111 and Rider5 is 01:25:555. The
		// empty name for p3 is shown as "Noname".
		for (int i = 1; i <= 7; i++) ServiceState.AddScore("lb_track1", "p" + i, i == 3 ? "" : "Rider" + i, 80000 + i * 1111);
		// The local player's 99000 ranks eighth. It is shown in slot 6 as "8 Player" in place of
		// the sixth entry.
		ServiceState.AddScore("lb_track1", ServiceState.LocalPlayerId, "", 99000);
		LoadMap(true);
		Assert.Equal("1 Rider1 01:21:111", Row(1));
		Assert.Equal("3 Noname 01:23:333", Row(3));
		Assert.Equal("5 Rider5 01:25:555", Row(5));
		Assert.Equal("8 Player 01:39:000", Row(6));

		ServiceState.AddScore("lb_track1", ServiceState.LocalPlayerId, "", 70000);
		UM_Leaderboard lb = SA_Singleton<UM_GameServiceManager>.Instance.GetLeaderboard("lb_track1");
		// Clearing the loaded flag makes the next selection fill slot 6 with Rider6 until a frame
		// has passed. After that frame the new 70000 score puts the player first.
		typeof(UM_Leaderboard).GetProperty("CurrentPlayerScoreLoaded").SetValue(lb, false);
		Point("Track1").OnTrackPointClick();
		Assert.Equal("6 Rider6 01:26:666", Row(6));
		EngineHost.Frame();
		Assert.Equal("1 Player 01:10:000", Row(1));
	}

	[Fact]
	public void TogglesReloadOnlyOnAChange()
	{
		ServiceState.AddFriend("p1", "Anna");
		ServiceState.AddScore("lb_track1", "p1", "Anna", 70000);
		ServiceState.AddScore("lb_track1", "p2", "Bob", 60000);
		LoadMap(true);
		Assert.Equal("1 Bob 01:00:000", Row(1));
		Assert.True(Info.globalButton.IsChecked && !Info.friendsButton.IsChecked);

		// Changing the view hides the board and reloads it on the next frame. Clicking the view
		// that is already checked leaves the board showing. Switching back to global refills the
		// rows at once.
		Info.friendsButton.OnClickButton();
		Assert.False(Info.PlayersInfo.activeSelf);
		Assert.True(Info.friendsButton.IsChecked && !Info.globalButton.IsChecked);
		EngineHost.Frame();
		Assert.Equal("1 Anna 01:10:000", Row(1));
		Info.friendsButton.OnClickButton();
		Assert.True(Info.PlayersInfo.activeSelf);

		Info.globalButton.OnClickButton();
		Assert.Equal("1 Bob 01:00:000", Row(1));
		Assert.Equal(UM_CollectionType.GLOBAL, Map.LeadersType);
	}

	[Fact]
	public void OneFriendsNameShowsAtATime()
	{
		MapUIController map = LoadMap();
		FriendResultUIController a = Add<FriendResultUIController>(), b = Add<FriendResultUIController>();
		a.HideName();
		b.HideName();
		// Only one friend's name panel is open at a time. Passing the open one again closes it,
		// and pressing on the sector also closes it.
		map.SetActiveFriendPanel(a);
		map.SetActiveFriendPanel(b);
		Assert.True(!a.NamePanel.activeSelf && b.NamePanel.activeSelf);
		map.SetActiveFriendPanel(b);
		Assert.False(b.NamePanel.activeSelf);
		map.SetActiveFriendPanel(a);
		Sector.PointerDown();
		EngineHost.Frame();
		Assert.False(a.NamePanel.activeSelf);
	}

	[Fact]
	public void AClosedTrackCannotBeSelectedOrRaced()
	{
		MapUIController map = LoadMap();
		TracksConfig.Instance.GetTrackTemplate("Track5").State = TrackState.Closed;
		// A closed track cannot be selected: Track1 stays selected, and the race button loads
		// Track1.
		Point("Track5").OnTrackPointClick();
		map.RaceButtonClick();
		Assert.False(Point("Track5").SelectedMark.activeSelf);
		Assert.Equal("Track 1", Info.TrackName.text);
		Assert.Equal("Track1", EngineHost.PendingScene);
	}

	[Fact]
	public void RaceLoadsTheSelectedTrackAndBackReturnsToTheBlocks()
	{
		MapUIController map = LoadMap();
		Point("Track7").OnTrackPointClick();
		// The first race click fixes the pending scene. Later selections, race clicks and back
		// clicks do not replace it.
		map.RaceButtonClick();
		Point("Track5").OnTrackPointClick();
		map.RaceButtonClick();
		map.BackButtonClick();
		Assert.Equal("Track7", EngineHost.PendingScene);
		Assert.Equal("Track7", TracksConfig.Instance.CurrentTrack.Id);
		// On a fresh map, back loads the track blocks scene one frame later.
		LoadMap().BackButtonClick();
		EngineHost.Frame();
		Assert.Equal("TrackBlocks", EngineHost.SceneName);
	}
}
