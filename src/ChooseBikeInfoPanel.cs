using UnityEngine;

/// <summary>
/// The info panel of the bike choice; opened from multiplayer it shows the way back there.
/// </summary>
public class ChooseBikeInfoPanel : MonoBehaviour
{
	public GameObject Panel;
	public GameObject BackToMultiplayerLabel;

	public void ShowPanel (bool fromMultiplayer)
	{
		Panel.SetActive (true);
		BackToMultiplayerLabel.SetActive (fromMultiplayer);
	}

	public void HidePanel ()
	{
		Panel.SetActive (false);
	}
}
