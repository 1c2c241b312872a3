/// <summary>
/// A refunded product: its purchase is parsed again as restored.
/// </summary>
public class ST_RefundedItem
{
	public string ProdcuctId;

	public ST_RefundedItem (string productId)
	{
		ProdcuctId = productId;
	}
}
