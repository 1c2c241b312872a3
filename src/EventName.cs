/// <summary>
/// The analytics events sent with parameters.
/// </summary>
public enum EventName
{
	TrackStart,
	TrackEnd,
	TrackRestart,
	TrackCrash,
	DailyChalangeStart,
	DailyChalangeCrash,
	DailyChalangeRestore,
	MoneyState,
	Lottery,
	Purchase,
	MultiplayerOpen,
	MultiplayerStart,
	MultiplayerInvite
}
