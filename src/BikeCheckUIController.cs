using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bike check before a single race: the bike and its level. Closing it raises
/// OnBikeCheckingFinished.
/// </summary>
public class BikeCheckUIController : Singletone<BikeCheckUIController>
{
	public event Action OnBikeCheckingFinished = delegate { };

	public GameObject Panel;
	public Text BikeText;

	public void Show ()
	{
		string bikeId = Singletone<PlayerData>.Instance.CurrentBikeId;
		BikeText.text = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate (bikeId).Name + " " + Singletone<PlayerData>.Instance.GetBikeLevel (bikeId);
		Panel.SetActive (true);
	}

	public void Hide ()
	{
		Panel.SetActive (false);
	}

	/// <summary>
	/// The panel answers the player only while the race is not paused.
	/// </summary>
	public void EnableUI (bool state)
	{
		enabled = state;
	}

	public void Close ()
	{
		if (!enabled)
			return;
		Hide ();
		OnBikeCheckingFinished ();
	}
}
