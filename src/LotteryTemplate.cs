/// <summary>
/// What a sector of the prize wheel gives.
/// </summary>
public class LotteryTemplate
{
	public LotteryRewardType LotteryReward;
	public int LotteryRewardQuantity;

	public LotteryTemplate ()
	{
	}

	public LotteryTemplate (LotteryRewardType reward, int quantity)
	{
		LotteryReward = reward;
		LotteryRewardQuantity = quantity;
	}
}
