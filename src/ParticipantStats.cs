/// <summary>
/// The local player's wins and losses against one opponent.
/// </summary>
public class ParticipantStats
{
	public int Wins;
	public int Looses;
}
