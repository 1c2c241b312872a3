using UnityEngine;

/// <summary>
/// The welcome panel over the sofa, with the camera that shows it.
/// </summary>
public class WelcomePanelUI : MonoBehaviour
{
	public GameObject Panel;
	public Camera WelcomeCamera;

	/// <summary>
	/// True until the garage leaves the first welcome.
	/// </summary>
	public bool IsFirstStart = true;

	public void ShowPanel ()
	{
		Panel.SetActive (true);
	}

	public void HidePanel ()
	{
		Panel.SetActive (false);
	}

	public void ShowCamera ()
	{
		WelcomeCamera.enabled = true;
	}

	public void HideCamera ()
	{
		WelcomeCamera.enabled = false;
	}
}
