// Stand-in for the native and sharing parts of the mobile plugins: Android's share intent and
// message box (AndroidSocialGate, AndroidMessage), Ultimate Mobile's sharing and camera
// (UM_ShareUtility, UM_Camera), and the platform services' small calls (GameCenterManager,
// GooglePlayManager). Where a phone would show or send something, a line goes to standard output.
using System;
using UnityEngine;

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
	{
		Console.WriteLine("Share intent (" + packageNamePattern + "): " + caption + " " + message + Image(texture));
	}

	internal static string Image(Texture2D texture)
	{
		return texture != null ? " [image " + texture.width + "x" + texture.height + "]" : string.Empty;
	}
}

public class AndroidMessage
{
	public static AndroidMessage Create(string title, string message)
	{
		Console.WriteLine("Message: " + title + ": " + message);
		return new AndroidMessage();
	}
}

public static class UM_ShareUtility
{
	public static void FacebookShare(string message, Texture2D texture)
	{
		Console.WriteLine("Share to Facebook: " + message + AndroidSocialGate.Image(texture));
	}

	public static void TwitterShare(string status, Texture2D texture)
	{
		Console.WriteLine("Share to Twitter: " + status + AndroidSocialGate.Image(texture));
	}

	public static void InstagramShare(Texture2D texture)
	{
		Console.WriteLine("Share to Instagram:" + AndroidSocialGate.Image(texture));
	}
}

public class UM_Camera : SA_Singleton<UM_Camera>
{
	public void SaveImageToGalalry(Texture2D image)
	{
		Console.WriteLine("Saved to gallery:" + AndroidSocialGate.Image(image));
	}
}

/// <summary>Game Center is iOS only; the game runs as Android, so nothing happens.</summary>
public static class GameCenterManager
{
	public static void LoadLeaderboardInfo(string leaderboardId) { }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	/// <summary>The local player has no Google account here.</summary>
	public string currentAccount { get { return string.Empty; } }
}
