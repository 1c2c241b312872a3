// Stand-in for the Ultimate Mobile plugin's project settings asset (UltimateMobileSettings): the
// leaderboards, one per track, and the in-app products. Read from the project's data file
// Resources/UltimateMobileSettings (JSON):
// {"leaderboards":["lb_track1",...],"products":[{"id":"...","androidId":"...","consumable":true},...]}
// Without that file both lists are empty.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

public class UltimateMobileSettings
{
	static UltimateMobileSettings instance;

	public List<UM_Leaderboard> Leaderboards = new List<UM_Leaderboard>();
	public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

	public static UltimateMobileSettings Instance
	{
		get
		{
			if (instance == null) instance = Read();
			return instance;
		}
	}

	/// <summary>Read again on next use (loaded scores and prices set at run time are dropped).</summary>
	internal static void ResetStandIn() { instance = null; }

	static UltimateMobileSettings Read()
	{
		var settings = new UltimateMobileSettings();
		TextAsset asset = Resources.Load<TextAsset>("UltimateMobileSettings");
		if (asset == null) return settings;
		JsonNode root = JsonNode.Parse(asset.text);
		if (root == null) return settings;
		if (root["leaderboards"] is JsonArray lbs)
			foreach (JsonNode lb in lbs) settings.Leaderboards.Add(new UM_Leaderboard((string)lb));
		if (root["products"] is JsonArray ps)
			foreach (JsonNode p in ps)
			{
				string id = (string)p["id"];
				settings.InAppProducts.Add(new UM_InAppProduct
				{
					id = id,
					AndroidId = (string)p["androidId"] ?? id,
					IsConsumable = p["consumable"] != null && (bool)p["consumable"]
				});
			}
		return settings;
	}
}
