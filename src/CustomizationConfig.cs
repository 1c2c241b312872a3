using System.Collections.Generic;

/// <summary>
/// The rider's customization items by id, in the data's order.
/// </summary>
public class CustomizationConfig : NonMonoSingleton<CustomizationConfig>
{
	public Dictionary<string, CustomizationTemplate> Customizations = new Dictionary<string, CustomizationTemplate> ();

	public CustomizationConfig ()
	{
		foreach (CustomizationTemplate item in ConfigReader.Read<CustomizationTemplate> ("Customizations"))
			Customizations.Add (item.Id, item);
	}
}
