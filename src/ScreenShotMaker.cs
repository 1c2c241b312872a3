using System;
using UnityEngine;

/// <summary>
/// Takes a picture of the screen and hands it on: a race picture or a win-screen picture.
/// </summary>
public class ScreenShotMaker : Singletone<ScreenShotMaker>
{
	public event Action<Texture2D> OnScreenshotReady = delegate { };
	public event Action<Texture2D> OnWinScreenshotReady = delegate { };

	public void GetScreenshot (bool isWinScreen)
	{
		Texture2D picture = new Texture2D (Screen.width, Screen.height);
		if (isWinScreen)
			OnWinScreenshotReady (picture);
		else
			OnScreenshotReady (picture);
	}
}
