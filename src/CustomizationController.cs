using UnityEngine;

/// <summary>
/// Dresses the rider for the race.
/// </summary>
public class CustomizationController : Singletone<CustomizationController>
{
	/// <summary>
	/// Readies the outfits for the race. The rider comes from the bike's prefab already dressed,
	/// so there is nothing left to load.
	/// </summary>
	public void Init ()
	{
	}

	/// <summary>
	/// Puts the bonus helmet on the rider.
	/// </summary>
	public void SetBounsHelment (GameObject rider)
	{
		rider.GetComponentInChildren<BonusHelmet> (true).gameObject.SetActive (true);
	}
}
