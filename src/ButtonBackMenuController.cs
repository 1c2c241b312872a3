/*
 * Shows or hides the BackButton object; BackButton must be assigned before either call.
 */
using UnityEngine;

public class ButtonBackMenuController : MonoBehaviour
{
	public GameObject BackButton;

	public void ShowBackButton ()
	{
		BackButton.SetActive (true);
	}

	public void HideBackButton ()
	{
		BackButton.SetActive (false);
	}
}
