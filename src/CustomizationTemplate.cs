/// <summary>
/// A customization item's record, which holds only its Id.
/// </summary>
public class CustomizationTemplate
{
	public string Id;
}
