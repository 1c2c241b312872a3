using UnityEngine;

/// <summary>
/// The outfit screen.
/// </summary>
public class CustomizationUIController : Singletone<CustomizationUIController>
{
	public GameObject CustomizationUI;

	public void ShowUI ()
	{
		CustomizationUI.SetActive (true);
	}

	public void HideUI ()
	{
		CustomizationUI.SetActive (false);
	}

	/// <summary>
	/// Drops an outfit tried on but not saved. The screen shows only the saved outfit, so nothing
	/// is left to drop.
	/// </summary>
	public void ResetToCurrent ()
	{
	}
}
