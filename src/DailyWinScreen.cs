using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily challenge's win screen: the day is done, the next one starts with full attempts.
/// </summary>
public class DailyWinScreen : MonoBehaviour
{
	public Text DayText;

	public void BeginAction ()
	{
		PlayerData data = Singletone<PlayerData>.Instance;
		data.DailyChallengeProgress++;
		data.DailyChallengeCurrentProgressCounter = 0;
		Singletone<DailyChallengeController>.Instance.RestoreEfforts ();
		DayText.text = SA_Singleton<LocalizationController>.Instance.GetLocalizedString ("daily_done") + " " + data.DailyChallengeProgress;
	}
}
