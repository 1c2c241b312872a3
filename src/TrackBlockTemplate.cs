/// <summary>
/// A block of tracks. It opens by stars, for coins (Price) or by its real-money product.
/// FirstTrackIndex counts tracks from one.
/// </summary>
public class TrackBlockTemplate
{
	public string Id;
	public int FirstTrackIndex;
	public int StarsToOpen;
	public int Price;
	public string ProductId;

	public bool IsUnlocked { get { return Singletone<PlayerData>.Instance.IsBlockUnlocked (Id); } }
}
