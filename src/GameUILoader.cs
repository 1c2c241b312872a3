/*
 * Loads the GameUI prefab on Awake and parks it far from the scene.
 */
using UnityEngine;

public class GameUILoader : MonoBehaviour
{
	private void Awake ()
	{
		GameObject ui = ResourcesManager.LoadObjectPrefab ("GameUI");
		ui.transform.position = new Vector3 (10000, 10000, 10000);
	}
}
