/// <summary>
/// Declared in the order the tutorial goes through them.
/// </summary>
public enum MultiplayerTutorialState
{
	NotStarted,
	InProgress,
	Ended
}
