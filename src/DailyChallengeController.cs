using UnityEngine;

/// <summary>
/// The daily challenge's calendar and its attempts, kept in PlayerPrefs: a challenge starts with
/// the attempts its template gives.
/// </summary>
public class DailyChallengeController : Singletone<DailyChallengeController>
{
	public GameObject Callendar;

	public void ShowCallendar ()
	{
		Callendar.SetActive (true);
	}

	public void HideCallendar ()
	{
		Callendar.SetActive (false);
	}

	public int GetEfforts ()
	{
		return PlayerPrefs.GetInt ("DailyChallengeEfforts", NonMonoSingleton<DailyChallengeConfig>.Instance.GetCurrentDailyChallengeTpl.Efforts);
	}

	public void DecrementEfforts ()
	{
		PlayerPrefs.SetInt ("DailyChallengeEfforts", GetEfforts () - 1);
	}

	public void RestoreEfforts ()
	{
		PlayerPrefs.SetInt ("DailyChallengeEfforts", NonMonoSingleton<DailyChallengeConfig>.Instance.GetCurrentDailyChallengeTpl.Efforts);
	}

	/// <summary>
	/// The attempts ran out: the challenge starts over from its first day.
	/// </summary>
	public void RemainProgress ()
	{
		Singletone<PlayerData>.Instance.DailyChallengeProgress = 0;
	}
}
