using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bike choice screen and its info panel. BikeLabels hold a row for each bike of BikesConfig,
/// in its order: the name, and the price or "owned".
/// </summary>
public class ChooseBikeController : Singletone<ChooseBikeController>
{
	public GameObject ChooseBikeUI;
	public ChooseBikeInfoPanel InfoPanel;
	public List<Text> BikeLabels = new List<Text> ();

	void Start ()
	{
		UnlockController.ActionNewBikeUnlocked += HandleBikeUnlocked;
		UpdateBikeLabels ();
	}

	void OnDestroy ()
	{
		UnlockController.ActionNewBikeUnlocked -= HandleBikeUnlocked;
	}

	public void ShowChooseBikeUI ()
	{
		ChooseBikeUI.SetActive (true);
		UpdateBikeLabels ();
	}

	public void HideChooseBikeUI ()
	{
		ChooseBikeUI.SetActive (false);
	}

	/// <summary>
	/// A bike's button: an owned bike is ridden; a locked one is bought, by its real-money product
	/// if it has one, else for coins.
	/// </summary>
	public void BikeButtonClick (string bikeId)
	{
		BikeTemplate bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate (bikeId);
		if (bike.IsUnlocked)
			Singletone<PlayerData>.Instance.CurrentBikeId = bike.Id;
		else if (!string.IsNullOrEmpty (bike.ProductId))
			Singletone<ST_BillingManager>.Instance.Purchase (bike.ProductId);
		else
			Singletone<UnlockController>.Instance.PurchaseBike (bike);
	}

	private void HandleBikeUnlocked (BikeTemplate bike)
	{
		UpdateBikeLabels ();
	}

	private void UpdateBikeLabels ()
	{
		List<BikeTemplate> bikes = NonMonoSingleton<BikesConfig>.Instance.BikesList;
		for (int i = 0; i < BikeLabels.Count && i < bikes.Count; i++)
		{
			BikeTemplate bike = bikes[i];
			string price = bike.IsUnlocked ? SA_Singleton<LocalizationController>.Instance.GetLocalizedString ("owned")
				: !string.IsNullOrEmpty (bike.ProductId) ? Singletone<ST_BillingManager>.Instance.GetProductPrice (bike.ProductId)
				: bike.Price + " " + SA_Singleton<LocalizationController>.Instance.GetLocalizedString ("coins_many");
			BikeLabels[i].text = bike.Name + ": " + price;
		}
	}
}
