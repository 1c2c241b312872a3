/// <summary>
/// One day of the daily challenge: its track, the bike and level raced, the attempts and the
/// coins that restore them.
/// </summary>
public class DailyChallengeTemplate
{
	public string Track;
	public string Bike;
	public int BikeLevel;
	public int Efforts;
	public int CoinsToRestore;
}
