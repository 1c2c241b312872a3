using UnityEngine;

/// <summary>
/// Shows the comics page of a Comics over the screen; a tap hides it once "tap to continue" shows.
/// </summary>
public class ComicsUIController : SingletonePrefab<ComicsUIController>
{
	public void ShowComics (Comics comics)
	{
		foreach (ComicsSingle page in GetComponentsInChildren<ComicsSingle> (true))
			page.gameObject.SetActive (page.ComicsName == comics);
	}

	public void HideComics ()
	{
		foreach (ComicsSingle page in GetComponentsInChildren<ComicsSingle> (true))
			page.gameObject.SetActive (page.gameObject.activeSelf && !page.TapToOnScreen);
	}
}
