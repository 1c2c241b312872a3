/// <summary>
/// The currency kinds Coins and Real, valued 0 and 1 in order.
/// </summary>
public enum ST_CurrencyType
{
	Coins,
	Real
}
