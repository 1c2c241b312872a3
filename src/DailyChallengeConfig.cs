using System.Collections.Generic;

public class DailyChallengeConfig : NonMonoSingleton<DailyChallengeConfig>
{
	private List<DailyChallengeTemplate> Challenges;

	public DailyChallengeConfig ()
	{
		Challenges = ConfigReader.Read<DailyChallengeTemplate> ("DailyChallenges");
	}

	/// <summary>
	/// The challenge of the player's progress, starting over after the last.
	/// </summary>
	public DailyChallengeTemplate GetCurrentDailyChallengeTpl
	{
		get { return Challenges[Singletone<PlayerData>.Instance.DailyChallengeProgress % Challenges.Count]; }
	}
}
