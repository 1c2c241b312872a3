using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The helmets in stock, on the helmet button.
/// </summary>
public class HelmentCountDsiplay : MonoBehaviour
{
	public Text CountText;

	public void UpdateCount ()
	{
		CountText.text = Singletone<InventoryController>.Instance.GetItemQuantity (ST_Item.Helmet).ToString ();
	}
}
