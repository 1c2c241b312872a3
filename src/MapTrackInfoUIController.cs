using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The selected track's info panel on the map: the track's name, the leaderboard rows with their
/// preloader, and the global and friends toggles (the global one checked at first).
/// </summary>
public class MapTrackInfoUIController : MonoBehaviour
{
	public Text TrackName;
	public GameObject PlayersInfo;
	public GameObject Preloader;
	public LeaderboardToggleButton globalButton;
	public LeaderboardToggleButton friendsButton;

	void Awake ()
	{
		globalButton.OnToggled += () => Toggle (globalButton, friendsButton);
		friendsButton.OnToggled += () => Toggle (friendsButton, globalButton);
	}

	void Start ()
	{
		globalButton.Check ();
	}

	/// <summary>
	/// True while the store covers the map.
	/// </summary>
	public bool StoreOnScreen
	{
		get { return StoreUIController.HasInstance && StoreUIController.Instance.IsOnScreen; }
	}

	public void ShowPanel (string trackId)
	{
		gameObject.SetActive (true);
		SetInfo (trackId);
	}

	/// <summary>
	/// The track's name; its rows stay hidden, and the preloader turns while connected, until they come.
	/// </summary>
	public void SetInfo (string trackId)
	{
		TrackName.text = NonMonoSingleton<TracksConfig>.Instance.GetTrackTemplate (trackId).Name;
		ShowPlayersInfo (false);
		SetPreloader (!Singletone<ST_GameServiceManager>.Instance.IsConnected);
	}

	public void HidePanel ()
	{
		gameObject.SetActive (false);
	}

	public void ShowPlayersInfo (bool show)
	{
		PlayersInfo.SetActive (show);
	}

	public void SetPreloader (bool loaded)
	{
		Preloader.SetActive (!loaded);
	}

	private void Toggle (CheckButton on, CheckButton off)
	{
		on.Check ();
		off.Uncheck ();
	}
}
