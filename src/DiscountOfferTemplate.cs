using System;

/// <summary>
/// A discount offer on the product ProductID, for the item ItemID, lasting DurationHours from
/// when it was shown.
/// </summary>
public class DiscountOfferTemplate
{
	public string Id;
	public string ProductID;
	public string ItemID;
	public int Discount;
	public int DurationHours;

	public DateTime TargetTime
	{
		get { return Singletone<PlayerData>.Instance.OfferStartDate.AddHours (DurationHours); }
	}
}
