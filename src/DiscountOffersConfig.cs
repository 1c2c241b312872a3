/*
 * Reads the discount offers once, when the singleton is constructed, and finds one by offer id or
 * by product id; either lookup returns the first match, or null.
 */
using System.Collections.Generic;

public class DiscountOffersConfig : NonMonoSingleton<DiscountOffersConfig>
{
	public List<DiscountOfferTemplate> Offers;

	public DiscountOffersConfig ()
	{
		Offers = ConfigReader.Read<DiscountOfferTemplate> ("DiscountOffers");
	}

	public DiscountOfferTemplate GetOfferByID (string id)
	{
		return Offers.Find (o => o.Id == id);
	}

	public DiscountOfferTemplate GetOfferByProductID (string productId)
	{
		return Offers.Find (o => o.ProductID == productId);
	}
}
