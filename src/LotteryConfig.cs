using System.Collections.Generic;

/// <summary>
/// The prize wheel's sectors, in the wheel's order.
/// </summary>
public class LotteryConfig : NonMonoSingleton<LotteryConfig>
{
	private List<LotteryTemplate> Sectors;

	public LotteryConfig ()
	{
		Sectors = ConfigReader.Read<LotteryTemplate> ("Lottery");
	}

	public LotteryTemplate GetLotteryTpl (int sectorIndex)
	{
		return Sectors[sectorIndex];
	}
}
