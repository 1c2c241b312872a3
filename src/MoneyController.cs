using System;
using UnityEngine;

/// <summary>
/// The player's coins with the totals earned and spent, kept in PlayerPrefs. Every change raises
/// MoneyChanged with the new amount; a purchase spends only when the coins are there.
/// </summary>
public class MoneyController : Singletone<MoneyController>
{
	public static event Action<int> MoneyChanged = delegate { };

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	public int CurrentMoneyQuantity
	{
		get { return PlayerPrefs.GetInt ("CurrentMoneyQuantity", 0); }
		private set { PlayerPrefs.SetInt ("CurrentMoneyQuantity", value); }
	}

	public int TotalEarnedMoney
	{
		get { return PlayerPrefs.GetInt ("TotalEarnedMoney", 0); }
		private set { PlayerPrefs.SetInt ("TotalEarnedMoney", value); }
	}

	public int TotalSpentMoney
	{
		get { return PlayerPrefs.GetInt ("TotalSpentMoney", 0); }
		private set { PlayerPrefs.SetInt ("TotalSpentMoney", value); }
	}

	public void AddMoney (int quantity, ST_MoneyRewardType rewardType)
	{
		CurrentMoneyQuantity += quantity;
		TotalEarnedMoney += quantity;
		if (rewardType == ST_MoneyRewardType.Multiplayer)
			Singletone<PlayerData>.Instance.MultiplpayerCoinsEarned += quantity;
		MoneyChanged (CurrentMoneyQuantity);
	}

	/// <summary>
	/// Spends the coins if there are enough and says whether it did.
	/// </summary>
	public bool ConsumeCoins (int quantity)
	{
		if (CurrentMoneyQuantity < quantity)
			return false;
		CurrentMoneyQuantity -= quantity;
		TotalSpentMoney += quantity;
		MoneyChanged (CurrentMoneyQuantity);
		return true;
	}

	public bool PurchaseBike (BikeTemplate bike)
	{
		return ConsumeCoins (bike.Price);
	}

	public bool PurchaseBlock (TrackBlockTemplate block)
	{
		return ConsumeCoins (block.Price);
	}

	public bool PurchaseStoreProduct (ST_ProductTemplate product)
	{
		return ConsumeCoins (product.Price);
	}

	/// <summary>
	/// Without the coins, the store opens on its coins.
	/// </summary>
	public bool PurchaseDailyChalangeRefil (DailyChallengeTemplate challenge)
	{
		if (ConsumeCoins (challenge.CoinsToRestore))
			return true;
		SingletonePrefab<StoreUIController>.Instance.ShowStore (StoreSections.coins);
		return false;
	}
}
