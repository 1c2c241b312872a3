using UnityEngine;

/// <summary>
/// The player's items (helmets and the like), counted by ST_Item and kept in PlayerPrefs.
/// </summary>
public class InventoryController : Singletone<InventoryController>
{
	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	public int GetItemQuantity (ST_Item item)
	{
		return PlayerPrefs.GetInt ("Item_" + item, 0);
	}

	public void AddItemQuantity (ST_Item item, int quantity)
	{
		PlayerPrefs.SetInt ("Item_" + item, GetItemQuantity (item) + quantity);
	}

	public void RemoveItemQuantity (ST_Item item, int quantity)
	{
		PlayerPrefs.SetInt ("Item_" + item, Mathf.Max (0, GetItemQuantity (item) - quantity));
	}
}
