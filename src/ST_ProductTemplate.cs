/// <summary>
/// A store product: Quantity of ItemID, for Price coins or for real money (its Id is the SKU).
/// </summary>
public class ST_ProductTemplate
{
	public string Id;
	public ST_CurrencyType CurrencyType;
	public ST_Item ItemID;
	public int Quantity;
	public int Price;
}
