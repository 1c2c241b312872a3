using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race's notifications: a localized text between a prefix and a suffix, in its colour.
/// </summary>
public class TricksNotificationController : SingletonePrefab<TricksNotificationController>
{
	public GameObject Panel;
	public Text NotificationText;

	public void ShowInfoNotification (string token, TricksNotificationColor color, string prefix, string suffix)
	{
		NotificationText.text = prefix + SA_Singleton<LocalizationController>.Instance.GetLocalizedString (token) + suffix;
		NotificationText.color = color == TricksNotificationColor.Green ? Color.green : Color.white;
	}

	public void SetActiveUI (bool state)
	{
		Panel.SetActive (state);
	}
}
