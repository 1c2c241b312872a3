/// <summary>
/// Source tag passed to MoneyController.AddMoney; the ad controller passes Ad.
/// </summary>
public enum ST_MoneyRewardType
{
	Cheat,
	Lottery,
	Multiplayer,
	Purchase,
	Ad
}
