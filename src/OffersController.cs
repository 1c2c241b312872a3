using System;

/// <summary>
/// After a single race, offers the first discount whose item the player still lacks and whose time
/// is not over. The offer on show is kept in PlayerData; a new one starts its time when first
/// shown, and one whose time is over has ended for good.
/// </summary>
public static class OffersController
{
	private static bool _WasOffer = false;

	/// <summary>
	/// Whether the last check showed an offer.
	/// </summary>
	public static bool WasOffer
	{
		get { return _WasOffer; }
	}

	public static void CheckForOffer ()
	{
		_WasOffer = false;
		foreach (DiscountOfferTemplate offer in NonMonoSingleton<DiscountOffersConfig>.Instance.Offers)
		{
			if (Singletone<UnlockController>.Instance.IsItemForOfferUnlock (offer.ItemID))
				continue;
			PlayerData data = Singletone<PlayerData>.Instance;
			if (data.CurrentOfferID == offer.Id && DateTime.Now >= offer.TargetTime)
				data.AddOfferToEndedList (offer.Id);
			if (data.IsOfferEnded (offer.Id))
				continue;
			if (data.CurrentOfferID != offer.Id)
			{
				data.CurrentOfferID = offer.Id;
				data.OfferStartDate = DateTime.Now;
			}
			ResourcesManager.LoadObjectPrefab ("DiscountOfferPanel").GetComponent<DiscountOfferPanel> ().CreatePanel (offer);
			_WasOffer = true;
			return;
		}
	}
}
