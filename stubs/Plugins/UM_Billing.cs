// Stand-in for the Ultimate Mobile plugin's in-app billing (UM_InAppPurchaseManager, products and
// results) and the Android billing beneath it (AndroidInAppPurchaseManager, its inventory and
// GooglePurchaseTemplate). It answers unpaid: the billing connection succeeds, every purchase
// flow ends unsuccessful, and nothing is ever purchased unless a test's own call marks it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class UM_InAppProduct
{
	public string id;
	public string AndroidId;
	public bool IsConsumable;

	/// <summary>The price the game registers to show (the store sends none here).</summary>
	public string ActualPrice;
	public string CurrencyCode = string.Empty;

	/// <summary>The price to show: ActualPrice (null when none was set).</summary>
	public string LocalizedPrice { get { return ActualPrice; } }

	/// <summary>The number in ActualPrice, 0 when there is none.</summary>
	public float ActualPriceValue
	{
		get
		{
			Match m = Regex.Match(ActualPrice ?? string.Empty, @"\d+([.,]\d+)?");
			return m.Success ? float.Parse(m.Value.Replace(',', '.'), CultureInfo.InvariantCulture) : 0f;
		}
	}
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
}

public class IOSPurchaseInfo
{
	public string Receipt = string.Empty;
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string orderId;
	public string token;
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public UM_InAppProduct product;
	public int ResponceCode;
	public GooglePurchaseTemplate Google_PurchaseInfo;
	public IOSPurchaseInfo IOS_PurchaseInfo;
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
	/// <summary>Google billing's general error: not a user cancel.</summary>
	const int RESPONSE_ERROR = 6;
	/// <summary>The billing library's code for a flow the user cancelled.</summary>
	const int RESPONSE_USER_CANCELLED = -1005;

	static bool cancelNextForTest;

	static readonly HashSet<string> markedForTest = new HashSet<string>();

	public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
	public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

	/// <summary>Tests only: makes IsProductPurchased true for that product id. Nothing else calls it.</summary>
	public static void MarkPurchasedForTest(string sku) { markedForTest.Add(sku); }

	/// <summary>Tests only: the next purchase flow ends as if the user cancelled it. Nothing else calls it.</summary>
	public static void UserCancelsNextPurchaseForTest() { cancelNextForTest = true; }

	internal static void ResetStandIn()
	{
		cancelNextForTest = false;
		markedForTest.Clear();
		OnBillingConnectFinishedAction = null;
		OnPurchaseFlowFinishedAction = null;
	}

	internal static bool IsMarked(string sku) { return markedForTest.Contains(sku); }

	public void Init() { Connect(); }

	/// <summary>The billing connection succeeds, answered on the next frame.</summary>
	public void Connect()
	{
		PluginCallbacks.Post(() => OnBillingConnectFinishedAction?.Invoke(new UM_BillingConnectionResult { isSuccess = true }));
	}

	/// <summary>The flow ends unsuccessful on the next frame: nothing is bought.</summary>
	public void Purchase(string SKU)
	{
		UM_InAppProduct product = GetProductById(SKU);
		if (product == null) Debug.LogWarning("UM_InAppPurchaseManager.Purchase: unknown product " + SKU);
		var result = new UM_PurchaseResult { isSuccess = false, product = product ?? new UM_InAppProduct { id = SKU, AndroidId = SKU }, ResponceCode = cancelNextForTest ? RESPONSE_USER_CANCELLED : RESPONSE_ERROR };
		cancelNextForTest = false;
		Debug.Log("UM_InAppPurchaseManager.Purchase " + SKU + ": not paid");
		PluginCallbacks.Post(() => OnPurchaseFlowFinishedAction?.Invoke(result));
	}

	/// <summary>Nothing was ever bought, so nothing comes back.</summary>
	public void RestorePurchases()
	{
		Debug.Log("UM_InAppPurchaseManager.RestorePurchases: no purchases");
	}

	public UM_InAppProduct GetProductById(string id)
	{
		return UltimateMobileSettings.Instance.InAppProducts.FirstOrDefault(p => p.id == id);
	}

	public UM_InAppProduct GetProductByAndroidId(string androidId)
	{
		return UltimateMobileSettings.Instance.InAppProducts.FirstOrDefault(p => p.AndroidId == androidId);
	}

	public bool IsProductPurchased(string SKU) { return IsMarked(SKU); }
}

public class AndroidInventory
{
	readonly Dictionary<string, GooglePurchaseTemplate> details = new Dictionary<string, GooglePurchaseTemplate>();

	/// <summary>The purchase of a product (by its Android id); null when it was not bought.</summary>
	public GooglePurchaseTemplate GetPurchaseDetails(string androidId)
	{
		UM_InAppProduct p = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductByAndroidId(androidId);
		if (!UM_InAppPurchaseManager.IsMarked(p != null ? p.id : androidId)) return null;
		if (!details.TryGetValue(androidId, out GooglePurchaseTemplate t))
		{
			string token = Guid.NewGuid().ToString("N");
			details[androidId] = t = new GooglePurchaseTemplate { SKU = androidId, orderId = token, token = token };
		}
		return t;
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public AndroidInventory Inventory { get; private set; } = new AndroidInventory();
}
