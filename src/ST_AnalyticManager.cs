using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the game's analytics: events by category, action and label, named events with
/// parameters, and transactions.
/// </summary>
public class ST_AnalyticManager : SA_Singleton<ST_AnalyticManager>
{
	public void Init ()
	{
		Debug.Log ("Analytics started");
	}

	public static void SendEvent (string category, string action)
	{
		SendEvent (category, action, string.Empty);
	}

	public static void SendEvent (string category, string action, string label)
	{
		GoogleAnalytics.LogEvent (category, action, label);
	}

	public static void SendEvent (EventName name, Dictionary<string, object> parameters)
	{
		GoogleAnalytics.LogEvent (name.ToString (), parameters);
	}

	public static void Transaction (string productId, decimal price, string currencyCode)
	{
		GoogleAnalytics.LogTransaction (productId, price, currencyCode);
	}
}
