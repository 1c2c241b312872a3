// Stand-in for the ad network plugins behind ST_OguryController (interstitials) and
// ST_AdMediationController (rewarded videos): a video is always ready and completes as soon as it
// is shown; showing an ad is a line on standard output.
using System;

public static class InterstitialAds
{
	public static void Load() { Console.WriteLine("Interstitial ad: loading"); }

	public static void Show() { Console.WriteLine("Interstitial ad: shown"); }
}

public static class RewardedVideoAds
{
	/// <summary>Raised with the placement when a shown video was watched to the end.</summary>
	public static event Action<string> VideoCompleted;

	public static bool IsReady { get { return true; } }

	public static void Show(string placement)
	{
		Console.WriteLine("Rewarded video: shown (" + placement + ")");
		VideoCompleted?.Invoke(placement);
	}

	internal static void ResetStandIn() { VideoCompleted = null; }
}
