/// <summary>
/// A bike. It is bought for coins (Price) or by its real-money product.
/// </summary>
public class BikeTemplate
{
	public string Id;
	public string Name;
	public int Price;
	public string ProductId;

	public bool IsUnlocked { get { return Singletone<PlayerData>.Instance.IsBikeUnlocked (Id); } }
}
