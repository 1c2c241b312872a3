/*
 * Each ShowStore call rebuilds the product list: old rows are destroyed, then each product whose
 * item maps to the requested section gets a plain text row. Coin prices are built from Price and a
 * localized word. Other currencies use the billing manager's price string for the product id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store window: a section's products with their prices. Buying hands the product to the
/// billing manager; showing and closing raise ActionStoreShow and ActionStoreHide.
/// </summary>
public class StoreUIController : SingletonePrefab<StoreUIController>
{
	public static event Action ActionStoreShow = delegate { };
	public static event Action ActionStoreHide = delegate { };

	public GameObject Window;
	public RectTransform ProductsList;

	private bool _IsOnScreen = false;

	public bool IsOnScreen
	{
		get { return _IsOnScreen; }
	}

	public void ShowStore (StoreSections section)
	{
		// Old rows are removed first, so switching sections replaces the list instead of adding to
		// it.
		foreach (Transform row in ProductsList)
			Destroy (row.gameObject);
		foreach (ST_ProductTemplate product in NonMonoSingleton<ST_ProductConfig>.Instance.Products)
		{
			// SectionOf gives null for unlisted items, and null never equals a section, so those
			// products are skipped.
			if (SectionOf (product) != section)
				continue;
			GameObject row = new GameObject (product.Id);
			row.transform.SetParent (ProductsList, false);
			string price = product.CurrencyType == ST_CurrencyType.Coins
				? product.Price + " " + SA_Singleton<LocalizationController>.Instance.GetLocalizedString ("coins_many")
				: Singletone<ST_BillingManager>.Instance.GetProductPrice (product.Id);
			// For example, 100 of Coin at 50 coins reads "100 x Coin: 50" followed by the
			// localized coins word.
			row.AddComponent<Text> ().text = product.Quantity + " x " + product.ItemID + ": " + price;
		}
		Window.SetActive (true);
		_IsOnScreen = true;
		ActionStoreShow ();
	}

	public void BuyProduct (string productId)
	{
		Singletone<ST_BillingManager>.Instance.Purchase (NonMonoSingleton<ST_ProductConfig>.Instance.GetProductTemplate (productId));
	}

	public void CloseStore ()
	{
		Window.SetActive (false);
		_IsOnScreen = false;
		ActionStoreHide ();
	}

	/// <summary>
	/// Discounts are sold through their offers, in no section.
	/// </summary>
	private static StoreSections? SectionOf (ST_ProductTemplate product)
	{
		switch (product.ItemID)
		{
		case ST_Item.Coin:
			return StoreSections.coins;
		case ST_Item.Helmet:
			return StoreSections.helmets;
		case ST_Item.Speacials:
			return StoreSections.specials;
		}
		// Any item other than Coin, Helmet or Speacials falls through to here.
		return null;
	}
}
