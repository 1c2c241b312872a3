/// <summary>
/// A race's restarts and the stars they leave: three with no more restarts than the track's
/// GoldRestarts, two with no more than its SilverRestarts, else one. A better result raises the
/// track's state, then the unlocks are updated.
/// </summary>
public class ST_RaceStats
{
	private int Restarts;

	/// <summary>
	/// The stars the restarts so far leave on the current track.
	/// </summary>
	public int EarnedStars
	{
		get
		{
			TrackTemplate track = NonMonoSingleton<TracksConfig>.Instance.CurrentTrack;
			if (Restarts <= track.GoldRestarts)
				return 3;
			if (Restarts <= track.SilverRestarts)
				return 2;
			return 1;
		}
	}

	public void RegisterRestart ()
	{
		Restarts++;
	}

	public void CalculateFinishRaceStats ()
	{
		TrackTemplate track = NonMonoSingleton<TracksConfig>.Instance.CurrentTrack;
		TrackState reached = TrackState.Played + EarnedStars;
		if (reached > track.State)
		{
			track.State = reached;
			Singletone<UnlockController>.Instance.UpdateState ();
		}
	}
}
