/*
 * Reads the bike list once, when the singleton is constructed, and finds a template in it by bike
 * id or by product id.
 */
using System.Collections.Generic;

public class BikesConfig : NonMonoSingleton<BikesConfig>
{
	public List<BikeTemplate> BikesList;

	public BikesConfig ()
	{
		BikesList = ConfigReader.Read<BikeTemplate> ("Bikes");
	}

	public BikeTemplate GetBikeTemplate (string id)
	{
		// Both finders return the first match, or null when nothing matches.
		return BikesList.Find (b => b.Id == id);
	}

	/// <summary>
	/// The bike a product unlocks, or null.
	/// </summary>
	public BikeTemplate GetBikeTemplateByProductId (string productId)
	{
		return BikesList.Find (b => b.ProductId == productId);
	}
}
