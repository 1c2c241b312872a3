/// <summary>
/// Comic stories that can be shown; Outfit is the only one.
/// </summary>
public enum Comics
{
	Outfit
}
