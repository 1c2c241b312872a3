/// <summary>
/// What a rewarded video gives when it completes.
/// </summary>
public class AdRewardTemplate
{
	public AdRewardType RewardType;
	public int Quantity;

	public AdRewardTemplate (AdRewardType rewardType, int quantity)
	{
		RewardType = rewardType;
		Quantity = quantity;
	}
}
