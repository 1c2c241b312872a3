/// <summary>
/// Reward kinds for an ad: coins, or lottery, challenge or multiplayer efforts.
/// </summary>
public enum AdRewardType
{
	coins,
	lottery_efforts,
	challenge_efforts,
	multiplayer_efforts
}
