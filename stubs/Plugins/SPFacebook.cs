// Stand-in for the Facebook plugin's SPFacebook: initialising and signing in succeed locally, and
// an app request (an invitation to friends) is a line on standard output.
using System;
using UnityEngine;

public class SPFacebook : SA_Singleton<SPFacebook>
{
	public bool IsLoggedIn { get; private set; }

	public void Init() { }

	public void Login()
	{
		IsLoggedIn = true;
		Console.WriteLine("Facebook: signed in");
	}

	public void AppRequest(string message)
	{
		if (!IsLoggedIn)
		{
			Debug.LogWarning("SPFacebook.AppRequest: not signed in");
			return;
		}
		Console.WriteLine("Facebook app request: " + message);
	}
}
