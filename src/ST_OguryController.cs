/// <summary>
/// The interstitial ads shown between races.
/// </summary>
public class ST_OguryController : SA_Singleton<ST_OguryController>
{
	public void LoadOguryAd ()
	{
		InterstitialAds.Load ();
		InterstitialAds.Show ();
	}
}
