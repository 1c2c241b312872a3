using UnityEngine;

/// <summary>
/// The bike choice screen and its info panel.
/// </summary>
public class ChooseBikeController : Singletone<ChooseBikeController>
{
	public GameObject ChooseBikeUI;
	public ChooseBikeInfoPanel InfoPanel;

	public void ShowChooseBikeUI ()
	{
		ChooseBikeUI.SetActive (true);
	}

	public void HideChooseBikeUI ()
	{
		ChooseBikeUI.SetActive (false);
	}
}
