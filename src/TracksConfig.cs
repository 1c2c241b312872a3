/*
 * Loads the Tracks config in its constructor into an ordered list and a dictionary keyed by Id; a
 * lookup by an unknown id throws. NextTrack needs CurrentTrack to have been set by other code, and
 * LastPlayedTrack reads its id from PlayerData.
 */
using System.Collections.Generic;

/// <summary>
/// The tracks in play order, by id ("Track1"...). CurrentTrack is the one being raced.
/// </summary>
public class TracksConfig : NonMonoSingleton<TracksConfig>
{
	private List<TrackTemplate> TracksList;

	public Dictionary<string, TrackTemplate> Tracks = new Dictionary<string, TrackTemplate> ();

	public TrackTemplate CurrentTrack;

	public TracksConfig ()
	{
		TracksList = ConfigReader.Read<TrackTemplate> ("Tracks");
		foreach (TrackTemplate track in TracksList)
			Tracks.Add (track.Id, track);
	}

	public int IndexOf (TrackTemplate track)
	{
		return TracksList.IndexOf (track);
	}

	public TrackTemplate NextTrack
	{
		// This assumes Index equals the list position: Index 2 gives TracksList[3].
		get { return CurrentTrack.IsLastLevel ? null : TracksList[CurrentTrack.Index + 1]; }
	}

	public TrackTemplate LastPlayedTrack
	{
		get { return Tracks[Singletone<PlayerData>.Instance.LastPlayedTrackId]; }
	}

	public TrackTemplate GetTrackTemplate (string id)
	{
		return Tracks[id];
	}

	public TrackTemplate GetTrackTemplate (int index)
	{
		return TracksList[index];
	}
}
