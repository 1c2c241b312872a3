using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single race's win screen: the time and the stars, then the prompt to rate the game.
/// </summary>
public class NewWinScreen : MonoBehaviour
{
	public Text TimeText;
	public Text StarsText;
	public GameObject RatePanel;

	public void SetAllValues ()
	{
		TimeText.text = Singletone<RaceTimer>.Instance.GetCurrentTimeText ();
		StarsText.text = new string ('*', Singletone<GamePlayController>.Instance.Stats.EarnedStars);
	}

	public void RateIt ()
	{
		RatePanel.SetActive (true);
	}
}
