using UnityEngine;

/// <summary>
/// Loads the scenes: by name, a track (made current) or the daily challenge's track.
/// </summary>
public class LevelLoader : SA_Singleton<LevelLoader>
{
	/// <summary>
	/// A track's scene loaded by name makes that track the current one.
	/// </summary>
	public void LoadLevel (Scene scene)
	{
		TracksConfig tracks = NonMonoSingleton<TracksConfig>.Instance;
		if (tracks.Tracks.ContainsKey (scene.ToString ()))
			tracks.CurrentTrack = tracks.Tracks[scene.ToString ()];
		Application.LoadLevel (scene.ToString ());
	}

	public void LoadTrack (TrackTemplate track)
	{
		NonMonoSingleton<TracksConfig>.Instance.CurrentTrack = track;
		Application.LoadLevel (track.Id);
	}

	public void LoadDailyTrack ()
	{
		Application.LoadLevel (NonMonoSingleton<DailyChallengeConfig>.Instance.GetCurrentDailyChallengeTpl.Track);
	}
}
