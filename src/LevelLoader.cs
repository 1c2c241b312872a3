using UnityEngine;

/// <summary>
/// Loads the scenes: by name, a track (made current) or the daily challenge's track.
/// </summary>
public class LevelLoader : SA_Singleton<LevelLoader>
{
	public void LoadLevel (Scene scene)
	{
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
