using System;
using UnityEngine;

/// <summary>
/// Builds a bike from its prefab for a bike id and level (-1 for the player's level of that bike)
/// and hands the new Player on through ActionBikeLoaded.
/// </summary>
public static class BikeFactory
{
	public static event Action<Player> ActionBikeLoaded = delegate { };

	public static void CreateBike (string bikeId, BikeCreationMode mode, int level)
	{
		Player player = ResourcesManager.LoadObjectPrefab ("Bike").GetComponent<Player> ();
		player.bike.BikeId = bikeId;
		player.bike.Level = level < 0 ? Singletone<PlayerData>.Instance.GetBikeLevel (bikeId) : level;
		player.name = bikeId;
		ActionBikeLoaded (player);
	}
}
