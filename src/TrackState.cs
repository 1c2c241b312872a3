/// <summary>
/// A track's progress, from closed to the best result.
/// </summary>
public enum TrackState
{
	Closed,
	Played,
	Bronze,
	Silver,
	Gold
}
