/// <summary>
/// A race's restarts and the stars they leave: three with no more restarts than the track's
/// GoldRestarts, two with no more than its SilverRestarts, else one. A better result raises the
/// track's state, then the unlocks are updated.
/// </summary>
public class ST_RaceStats
{
	private int Restarts;
	private int _EarnedStars;

	public int EarnedStars
	{
		get { return _EarnedStars; }
	}

	public void RegisterRestart ()
	{
		Restarts++;
	}

	public void CalculateFinishRaceStats ()
	{
		TrackTemplate track = NonMonoSingleton<TracksConfig>.Instance.CurrentTrack;
		if (Restarts <= track.GoldRestarts)
			_EarnedStars = 3;
		else if (Restarts <= track.SilverRestarts)
			_EarnedStars = 2;
		else
			_EarnedStars = 1;

		TrackState reached = TrackState.Played + _EarnedStars;
		if (reached > track.State)
		{
			track.State = reached;
			Singletone<UnlockController>.Instance.UpdateState ();
		}
	}
}
