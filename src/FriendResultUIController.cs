using UnityEngine;

/// <summary>
/// A friend's result on the map; the map shows one friend's name at a time.
/// </summary>
public class FriendResultUIController : MonoBehaviour
{
	public GameObject NamePanel;

	public void ShowName ()
	{
		NamePanel.SetActive (true);
	}

	public void HideName ()
	{
		NamePanel.SetActive (false);
	}
}
