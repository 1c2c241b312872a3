using System.Text.Json;
using UnityEngine;

/// <summary>
/// Asks the web server to validate a store purchase; its answer goes to the billing manager.
/// </summary>
public class WS_Purchase
{
	private GooglePurchaseTemplate Purchase;

	public WS_Purchase (GooglePurchaseTemplate purchase)
	{
		Purchase = purchase;
	}

	public void Send ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("sku", Purchase.SKU);
		form.AddField ("order", Purchase.orderId);
		form.AddField ("token", Purchase.token);
		Singletone<ST_WebServer>.Instance.Send ("purchase", form, OnAnswer);
	}

	private void OnAnswer (string answer)
	{
		JsonElement valid;
		bool isValid = JsonDocument.Parse (answer).RootElement.TryGetProperty ("valid", out valid) && valid.GetBoolean ();
		Singletone<ST_BillingManager>.Instance.OnServerValidationResponce (Purchase.SKU, isValid);
	}
}
