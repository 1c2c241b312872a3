using UnityEngine;

/// <summary>
/// The bike upgrades screen.
/// </summary>
public class UpgradesUIController : Singletone<UpgradesUIController>
{
	public GameObject UpgradesUI;

	public void Show ()
	{
		UpgradesUI.SetActive (true);
	}

	public void Hide ()
	{
		UpgradesUI.SetActive (false);
	}
}
