using UnityEngine;

/// <summary>
/// Tells the web server what the prize wheel gave.
/// </summary>
public class WS_LotteryReward
{
	private LotteryRewardType Reward;
	private int Quantity;

	public WS_LotteryReward (LotteryRewardType reward, int quantity)
	{
		Reward = reward;
		Quantity = quantity;
	}

	public void Send ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("reward", Reward.ToString ());
		form.AddField ("quantity", Quantity);
		Singletone<ST_WebServer>.Instance.Send ("lottery_reward", form, null);
	}
}
