using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race's big label ("go").
/// </summary>
public class InfoLabel : MonoBehaviour
{
	public Text LabelText;

	public void ShowLabelWhite (string token)
	{
		LabelText.text = SA_Singleton<LocalizationController>.Instance.GetLocalizedString (token);
		LabelText.color = Color.white;
	}
}
