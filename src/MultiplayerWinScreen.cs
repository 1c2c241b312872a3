using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A network race's end: the outcome, both times and the pot.
/// </summary>
public class MultiplayerWinScreen : MonoBehaviour
{
	public Text ResultText;
	public Text PlayerTimeText;
	public Text EnemyTimeText;
	public Text PotText;

	public void SetValues (string resultToken, float playerTime, float enemyTime, int pot)
	{
		ResultText.text = SA_Singleton<LocalizationController>.Instance.GetLocalizedString (resultToken);
		PlayerTimeText.text = RaceTimer.FormatTime (playerTime);
		EnemyTimeText.text = enemyTime < 0 ? "-----" : RaceTimer.FormatTime (enemyTime);
		PotText.text = pot.ToString ();
	}
}
