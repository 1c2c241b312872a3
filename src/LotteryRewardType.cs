/// <summary>
/// Kinds of prize: coins, helmets, a customization item or a bike.
/// </summary>
public enum LotteryRewardType
{
	Coins,
	Helmets,
	Customization,
	Bike
}
