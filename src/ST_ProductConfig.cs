/*
 * Loads the Products config in its constructor. GetProductTemplate searches the list linearly for
 * an exact Id match and gives null when there is none; HasProduct tests that result.
 */
using System.Collections.Generic;

public class ST_ProductConfig : NonMonoSingleton<ST_ProductConfig>
{
	public List<ST_ProductTemplate> Products;

	public ST_ProductConfig ()
	{
		Products = ConfigReader.Read<ST_ProductTemplate> ("Products");
	}

	public bool HasProduct (string id)
	{
		return GetProductTemplate (id) != null;
	}

	public ST_ProductTemplate GetProductTemplate (string id)
	{
		return Products.Find (p => p.Id == id);
	}
}
