using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Sends the game's requests to its web server, whose address comes from Resources/WebServer.
/// The game is in offline mode until the server answers, and again whenever it can't be reached.
/// </summary>
public class ST_WebServer : Singletone<ST_WebServer>
{
	public static bool IsOfflineMode = true;

	private static string _Address;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	public static string Address
	{
		get
		{
			if (_Address == null)
			{
				foreach (string line in Resources.Load<TextAsset> ("WebServer").text.Split ('\n'))
				{
					if (line.StartsWith ("address="))
						_Address = line.Substring ("address=".Length).Trim ();
				}
			}
			return _Address;
		}
	}

	public static void ShowServerConnectionPopup ()
	{
		Singletone<PopUpController>.Instance.ShowPopUp (PopUp.server_connection);
	}

	/// <summary>
	/// Posts the form with the user's id to the action's address; the answer's text goes to onAnswer.
	/// </summary>
	public void Send (string action, WWWForm form, Action<string> onAnswer)
	{
		form.AddField ("user", ST_GameServiceManager.UserId);
		StartCoroutine (Request (action, form, onAnswer));
	}

	private IEnumerator Request (string action, WWWForm form, Action<string> onAnswer)
	{
		WWW www = new WWW (Address + action, form);
		yield return www;
		if (www.error != null)
		{
			IsOfflineMode = true;
			Debug.Log ("ST_WebServer: " + action + " failed: " + www.error);
		}
		else
		{
			IsOfflineMode = false;
			if (onAnswer != null)
				onAnswer (www.text);
		}
	}
}
