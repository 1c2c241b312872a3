using UnityEngine;

/// <summary>
/// A track's point on the map's sector. It registers with the map; a click selects it.
/// </summary>
public class TrackPointUIController : MonoBehaviour
{
	public string TrackId;
	public GameObject SelectedMark;

	private MapUIController _map;

	void Awake ()
	{
		_map = FindObjectOfType<MapUIController> ();
		_map.RegisterTrackPoint (this);
		SelectedMark.SetActive (false);
	}

	public TrackTemplate Track
	{
		get { return NonMonoSingleton<TracksConfig>.Instance.GetTrackTemplate (TrackId); }
	}

	/// <summary>
	/// A closed track cannot be selected.
	/// </summary>
	public void OnTrackPointClick ()
	{
		if (Track.State == TrackState.Closed)
			return;
		_map.ShowTrackInfoPanel (this);
		SelectedMark.SetActive (true);
	}

	public void DeselectPoint ()
	{
		SelectedMark.SetActive (false);
	}
}
