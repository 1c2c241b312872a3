/*
 * StartVideoAd stores the reward and shows a video for the placement. When RewardedVideoAds
 * reports completion, OnVideoCompleted pays the stored reward by its type and raises AdClosed. The
 * handler is attached in Awake and detached in OnDestroy, so only a live instance receives
 * completions.
 */
using System;
using UnityEngine;

/// <summary>
/// Rewarded videos: a completed video gives its reward where the reward's type says, then
/// AdClosed is raised.
/// </summary>
public class ST_AdMediationController : SA_Singleton<ST_AdMediationController>
{
	public static event Action AdClosed = delegate { };

	private AdRewardTemplate PendingReward;

	void Awake ()
	{
		RewardedVideoAds.VideoCompleted += OnVideoCompleted;
	}

	void OnDestroy ()
	{
		RewardedVideoAds.VideoCompleted -= OnVideoCompleted;
	}

	public void Initialize ()
	{
		Debug.Log ("Ad mediation started");
	}

	public bool IsVideoReady
	{
		get { return RewardedVideoAds.IsReady; }
	}

	public void StartVideoAd (AdRewardTemplate reward, string placement)
	{
		PendingReward = reward;
		RewardedVideoAds.Show (placement);
	}

	private void OnVideoCompleted (string placement)
	{
		// Taking the reward and clearing it before paying makes each StartVideoAd pay out at most
		// once.
		AdRewardTemplate reward = PendingReward;
		PendingReward = null;
		if (reward != null)
		{
			switch (reward.RewardType)
			{
			case AdRewardType.coins:
				Singletone<MoneyController>.Instance.AddMoney (reward.Quantity, ST_MoneyRewardType.Ad);
				break;
			case AdRewardType.lottery_efforts:
				SingletonePrefab<LotteryController>.Instance.RestoreEffortsByAd ();
				break;
			case AdRewardType.challenge_efforts:
				Singletone<DailyChallengeController>.Instance.RestoreEfforts ();
				break;
			case AdRewardType.multiplayer_efforts:
				Singletone<PlayerData>.Instance.CurrentMultiplayerEfforts += reward.Quantity;
				break;
			}
		}
		// AdClosed is raised after every completion, even with no pending reward or an unlisted
		// reward type.
		AdClosed ();
	}
}
