/*
 * Every path is built by string concatenation; for example, LoadAtlasSprite("UI", "Star") loads
 * "Atlases/UI/Star". The panel loaders instantiate the prefab, then fetch their component from the
 * new root.
 */
using UnityEngine;

/// <summary>
/// Instantiates the game's prefabs (all under Resources/Prefabs) and loads atlas sprites.
/// </summary>
public static class ResourcesManager
{
	private const string PrefabsFolder = "Prefabs/";

	public static GameObject LoadObjectPrefab (string name)
	{
		// A missing prefab makes Resources.Load return null, and Instantiate then throws; an asset
		// that is not a GameObject gives null through the 'as' cast.
		return Object.Instantiate (Resources.Load (PrefabsFolder + name)) as GameObject;
	}

	public static MultiplayerDuelPanel LoadMultiplayerDuelPanel ()
	{
		return LoadObjectPrefab ("MultiplayerDuelPanel").GetComponent<MultiplayerDuelPanel> ();
	}

	public static MultiplayerFriendPanel LoadMultiplayerFriendPanel ()
	{
		return LoadObjectPrefab ("MultiplayerFriendPanel").GetComponent<MultiplayerFriendPanel> ();
	}

	public static Sprite LoadAtlasSprite (string atlas, string spriteName)
	{
		return Resources.Load<Sprite> ("Atlases/" + atlas + "/" + spriteName);
	}
}
