/// <summary>
/// Sections of the multiplayer menu; PotPanel gets no tab.
/// </summary>
public enum MultiplayerSections
{
	NewGame,
	Duels,
	Friends,
	PotPanel
}
