// The Map scene: the current block's sector over the forest and the animations' layers, the
// selected track's info panel with its six leaderboard rows, and a sector prefab for each block.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterMap()
	{
		EngineHost.RegisterScene("Map", Map);
		foreach (TrackBlockTemplate block in TrackBlocksConfig.Instance.BlocksList)
		{
			string id = block.Id;
			EngineHost.RegisterPrefab("Prefabs/MapSectors/MapSector_" + id, () => Sector(id));
		}
	}

	/// <summary>The canvas and camera are saved at 960x540 with one unit a pixel; the camera looks at the canvas from its centre.</summary>
	static void Map()
	{
		Built("Map", root =>
		{
			root.AddComponent<AudioSource>();
			MapUIController map = root.AddComponent<MapUIController>();
			map.mainCamera = MainCamera(root.transform);
			map.mainCamera.orthographicSize = 270;
			map.mainCamera.transform.position = new Vector3(640, 360, -10);
			map.mainCanvas = (RectTransform)Make("Canvas", root.transform).transform;
			map.mainCanvas.sizeDelta = new Vector2(960, 540);
			map.forestPanel = (RectTransform)Make("Forest", map.mainCanvas).transform;
			map.mapSectorPlaceholder = (RectTransform)Make("Sector", map.mainCanvas).transform;
			map.animsPanel = (RectTransform)Make("Animations", map.mainCanvas).transform;
			map.BackButton = Panel("BackButton", map.mainCanvas, "Back");
			TopPanel(map.mainCanvas);

			MapTrackInfoUIController info = map.trackInfoPanel = Part<MapTrackInfoUIController>("TrackInfo", map.mainCanvas);
			info.TrackName = Label("TrackName", info.transform, "");
			info.globalButton = Part<LeaderboardToggleButton>("GlobalButton", info.transform);
			Label("Label", info.globalButton.transform, "Global");
			info.friendsButton = Part<LeaderboardToggleButton>("FriendsButton", info.transform);
			Label("Label", info.friendsButton.transform, "Friends");
			info.Preloader = Panel("Preloader", info.transform, "Loading...", false);
			info.PlayersInfo = Panel("Players", info.transform, null, false);
			map._playerInfoUIControllers = new PlayerInfoUIController[6];
			for (int i = 0; i < 6; i++)
			{
				PlayerInfoUIController row = map._playerInfoUIControllers[i] = Part<PlayerInfoUIController>("Row" + (i + 1), info.PlayersInfo.transform);
				row.RankText = Label("Rank", row.transform, "");
				row.NameText = Label("Name", row.transform, "");
				row.TimeText = Label("Time", row.transform, "");
				row.Photo = Part<Image>("Photo", row.transform);
			}
			Panel("RaceButton", info.transform, "Race");
			info.gameObject.SetActive(false);
		});
	}

	/// <summary>A block's track points spread along a sector twice the screen's width or wider.</summary>
	static GameObject Sector(string block)
	{
		return Built("MapSector_" + block, root =>
		{
			root.AddComponent<MapSectorUIController>();
			TrackTemplate[] tracks = TracksConfig.Instance.Tracks.Values.Where(t => t.BlockId == block).ToArray();
			float width = Math.Max(2 * Screen.width, 300 * tracks.Length);
			((RectTransform)root.transform).sizeDelta = new Vector2(width, Screen.height);
			for (int i = 0; i < tracks.Length; i++)
			{
				TrackPointUIController point = Part<TrackPointUIController>(tracks[i].Id, root.transform);
				point.TrackId = tracks[i].Id;
				point.transform.localPosition = new Vector3(width * (2 * i + 1) / (2 * tracks.Length), 360, 0);
				point.SelectedMark = Panel("Selected", point.transform, "selected");
				Label("Number", point.transform, tracks[i].TrackNumber.ToString());
			}
		});
	}
}
