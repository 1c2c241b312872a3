/// <summary>
/// Where a duel came from, so the stake window starts the matching kind of match.
/// </summary>
public enum MultiplayerMatchSource
{
	none,
	random,
	friend,
	invite,
	rematch,
	activematch,
	fake
}
