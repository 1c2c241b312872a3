/// <summary>
/// The store's sections: coins, helmets, and the specials with their discounts.
/// </summary>
public enum StoreSections
{
	coins,
	helmets,
	specials
}
