using UnityEngine;

/// <summary>
/// The garage's top panel: the money, the store button and the coins' clickable zone.
/// </summary>
public class TopPanelController : MonoBehaviour
{
	public GameObject StoreButton;
	public GameObject CoinsClickableZone;

	public void ShowStoreButton ()
	{
		StoreButton.SetActive (true);
	}

	public void HideStoreButton ()
	{
		StoreButton.SetActive (false);
	}

	public void CoinsClickableZoneState (bool state)
	{
		CoinsClickableZone.SetActive (state);
	}

	/// <summary>
	/// The store button and the coins open the store.
	/// </summary>
	public void ButtonStoreClick ()
	{
		SingletonePrefab<StoreUIController>.Instance.ShowStore (StoreSections.coins);
	}
}
