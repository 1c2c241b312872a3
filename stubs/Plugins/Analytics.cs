// Stand-in for the Google Analytics plugin: its settings asset (GoogleAnalyticsSettings) and a
// small client (GoogleAnalytics) that writes each hit as a line on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class GoogleAnalyticsSettings
{
	static readonly GoogleAnalyticsSettings instance = new GoogleAnalyticsSettings();

	public static GoogleAnalyticsSettings Instance { get { return instance; } }

	/// <summary>The released game: not in testing mode.</summary>
	public bool IsTestingModeEnabled { get { return false; } }
}

public static class GoogleAnalytics
{
	public static void LogEvent(string category, string action, string label)
	{
		Console.WriteLine("Analytics event: " + category + " / " + action + " / " + label);
	}

	public static void LogEvent(string name, Dictionary<string, object> parameters)
	{
		string values = parameters == null ? string.Empty
			: string.Join(", ", parameters.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
		Console.WriteLine("Analytics event: " + name + " {" + values + "}");
	}

	public static void LogTransaction(string productId, decimal price, string currencyCode)
	{
		Console.WriteLine("Analytics transaction: " + productId + " " + price.ToString(CultureInfo.InvariantCulture) + " " + currencyCode);
	}
}
