/*
 * Routes every purchase, whether paid with real money or in-game coins, into one reward path.
 * Real-money buys go to UM_InAppPurchaseManager, and its completion callback either sends Android
 * purchases to a WS_Purchase request for server checking or goes straight to OnPurchaseValidated.
 * OnServerValidationResponce turns a positive answer for an Android id back into a result and
 * continues the same way. OnPurchaseValidated sends analytics, grants the reward through
 * ParcePurchases and stores an award key per SKU in PlayerData. CheckUnrewardedItems compares
 * those keys with store ownership to find non-consumables that were bought but never rewarded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ST_BillingManager : Singletone<ST_BillingManager> {
    /// <summary>
    /// Set only when the store reports a successful connection and never reset afterwards.
    /// </summary>
    private static bool _IsBillingInitialized = false;
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check; raised once per call
    /// to OnPurchaseValidated.
    /// </summary>
    public static event System.Action SuccesPurchaseEvent = ()=>{};

    /// <summary>
    /// Response code from the Android purchase flow that means the player cancelled; such failures
    /// get no error popup.
    /// </summary>
    private const int BILLING_USER_CANCELLED = -1005;

    /// <summary>
    /// Plain special ids are matched in ParceSpeacials and their _discount_ variants in
    /// ParceDiscounts; both grant the same bundle for a given bike.
    /// </summary>
    private const string MADDADDY_SPECIAL = "maddaddy_special";
    private const string MADDADDY_SPECIAL_30 = "maddaddy_special_discount_30";
    private const string MADDADDY_SPECIAL_50 = "maddaddy_special_discount_50";
    private const string MADDADDY_SPECIAL_70 = "maddaddy_special_discount_70";

    private const string FASTMAX_SPECIAL = "fastmax_special";
    private const string FASTMAX_SPECIAL_30 = "fastmax_special_discount_30";
    private const string FASTMAX_SPECIAL_50 = "fastmax_special_discount_50";
    private const string FASTMAX_SPECIAL_70 = "fastmax_special_discount_70";

    private const string RAGEROVER_SPECIAL = "ragerover_special";
    private const string RAGEROVER_SPECIAL_30 = "ragerover_special_discount_30";
    private const string RAGEROVER_SPECIAL_50 = "ragerover_special_discount_50";
    private const string RAGEROVER_SPECIAL_70 = "ragerover_special_discount_70";

    /// <summary>
    /// Discount ids for bikes whose reward is only the bike unlock, with no coins, upgrade or
    /// customization items.
    /// </summary>
    private const string TORPEDO_30 = "torpedo_inapp_discount_30";
    private const string TORPEDO_50 = "torpedo_inapp_discount_50";
    private const string TORPEDO_70 = "torpedo_inapp_discount_70";

    private const string FLESHBLADE_30 = "flashblade_inapp_discount_30";
    private const string FLESHBLADE_50 = "flashblade_inapp_discount_50";
    private const string FLESHBLADE_70 = "flashblade_inapp_discount_70";

    private const string NUKER_30 = "nuker_inapp_discount_30";
    private const string NUKER_50 = "nuker_inapp_discount_50";
    private const string NUKER_70 = "nuker_inapp_discount_70";

    #region Get Things Started

    /// <summary>
    /// DontDestroyOnLoad keeps this object, and so its store subscriptions, alive across scene
    /// loads; subscribing happens once here, right after the store Init call.
    /// </summary>
    void Awake () {
        DontDestroyOnLoad(gameObject);
        SA_Singleton<UM_InAppPurchaseManager>.instance.Init();
        UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
        UnityEngine.Debug.Log("Initializing billing...");
    }

    public void Init() {
    }

    public void RestorePurchases () {
        SA_Singleton<UM_InAppPurchaseManager>.Instance.RestorePurchases();
    }

    #endregion

    /// <summary>
    /// Overwrites ActualPrice on the store product with the given string; an unknown id only logs a
    /// warning.
    /// </summary>
    public void RegisterTmpPriceForProduct (string id, string defaultPrice) {
        UM_InAppProduct product = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById(id);
        if (product != null) {
            product.ActualPrice = defaultPrice;
        } else {
            Debug.LogWarning("ST_BillingManager, product not found:  " + id);
        }
    }

    /// <summary>
    /// Real-currency templates go to the store unless the web server is in offline mode, where only
    /// the connection popup is shown. Coin templates are charged by MoneyController and, when it
    /// returns true, rewarded at once with no store call, analytics event or award key. Any other
    /// currency type does nothing.
    /// </summary>
    public void Purchase (ST_ProductTemplate tpl) {
        if (tpl.CurrencyType == ST_CurrencyType.Real) {
            if (ST_WebServer.IsOfflineMode) {
                ST_WebServer.ShowServerConnectionPopup();
            } else {
                Purchase(tpl.Id);
            }

        } else if (tpl.CurrencyType == ST_CurrencyType.Coins) {
            var pl = Singletone<MoneyController>.Instance;
            if (pl.PurchaseStoreProduct(tpl)) {
                ParcePurchases(tpl.Id);
            }
        }
    }

    public void Purchase (string SKU) {
        // In the editor the store is bypassed and a successful result is fed straight into
        // OnPurchaseFlowFinishedAction; since the platform there is not Android, it reaches
        // OnPurchaseValidated without server checking. An unknown SKU leaves product null.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
            //just make local purchase in the editor
            UM_PurchaseResult result = new UM_PurchaseResult();
            result.isSuccess = true;
            result.product = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById(SKU);
            OnPurchaseFlowFinishedAction(result);
        } else {
            SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(SKU);
        }
    }

    public bool IsPurchased (string SKU) {
        // In the editor ownership is answered from the PlayerData award key instead of the store.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
            return IsProductWasAwarded(SKU);
        }
        return SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(SKU);
    }

    public string GetProductPrice (string SKU) {
        // Testing mode shows every price as "Free"; a missing product or a null localized price
        // gives "---".
        if (GoogleAnalyticsSettings.Instance.IsTestingModeEnabled) {
            return "Free";
        }
        UM_InAppProduct p = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById(SKU);
        if (p != null) {
            if (p.LocalizedPrice == null) {
                return "---";
            } else {
                return p.LocalizedPrice;
            }
        }
        return "---";
    }

    /// <summary>
    /// A non-consumable counts as unrewarded when the store reports it owned but PlayerData has no
    /// award key for it. On Android the inventory's purchase details are sent for server checking;
    /// elsewhere the reward is granted directly as a restore, which unlocks a bike without making
    /// it current.
    /// </summary>
    public void CheckUnrewardedItems () {
        foreach (UM_InAppProduct prod in UltimateMobileSettings.Instance.InAppProducts) {
            if (prod.IsConsumable) continue;
            if (!IsProductWasAwarded(prod.id) && SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased(prod.id)) {
                if (Application.platform == RuntimePlatform.Android) {
                    ValidateAndroidPurchase(SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.GetPurchaseDetails(prod.AndroidId));
                } else {
                    ParcePurchases(prod.id, true);
                }
            }
        }
    }


    public static bool IsBillingInitialized {
        get {
            return _IsBillingInitialized;
        }
    }

    /// <summary>
    /// SKU here is an Android product id, mapped back through GetProductByAndroidId; a negative
    /// answer is only logged and grants nothing.
    /// </summary>
    public void OnServerValidationResponce (string SKU, bool IsValid) {
        Debug.Log("ST_BILLING: " + SKU + "validation state: " + IsValid);
        if (IsValid) {
            var res = new UM_PurchaseResult();
            res.isSuccess = true;
            res.product = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductByAndroidId(SKU);
            OnPurchaseValidated(res);
        }
    }

    #region UM_Delegates

    /// <summary>
    /// Removes itself first, so only the first connection result is handled; a failed first attempt
    /// leaves IsBillingInitialized false.
    /// </summary>
    private void OnBillingConnectFinishedAction (UM_BillingConnectionResult result) {
        UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
        if (result.isSuccess) {
            _IsBillingInitialized = true;
        }
    }

    /// <summary>
    /// Success on Android waits for server checking; on other platforms the result is trusted
    /// directly. Failure always sets WasUnsuccessfulPurchase, then on Android shows the error popup
    /// unless the player cancelled, and on iOS only logs the receipt.
    /// </summary>
    private void OnPurchaseFlowFinishedAction (UM_PurchaseResult result) {
        if (result.isSuccess) {
            if (Application.platform == RuntimePlatform.Android) {
                ValidateAndroidPurchase(result.Google_PurchaseInfo);
            } else {
                OnPurchaseValidated(result);
            }
        } else {
            Singletone<PlayerData>.Instance.WasUnsuccessfulPurchase = true;
            switch (Application.platform) {
            case RuntimePlatform.Android:
                if (result.ResponceCode != BILLING_USER_CANCELLED) {
                    Singletone<PopUpController>.Instance.ShowPopUp(PopUp.purchase_badly);
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                Debug.Log(result.IOS_PurchaseInfo.Receipt);
                break;
            }
            Debug.Log("Product " + result.product.id + " purchase Failed");
        }
    }

    private void OnPurchaseValidated (UM_PurchaseResult result) {
        //Analytics
        if (Singletone<PlayerData>.Instance.WasFirstPurchase) {
            ST_AnalyticManager.SendEvent("Transaction " + result.product.id, "Next", Singletone<PlayerData>.Instance.SessionCounter.ToString());
        } else {
            ST_AnalyticManager.SendEvent("Transaction " + result.product.id, "First", Singletone<PlayerData>.Instance.SessionCounter.ToString());
            Singletone<PlayerData>.Instance.WasFirstPurchase = true;
        }

        // The reward is granted before the award key is stored, so CheckUnrewardedItems treats the
        // SKU as rewarded from here on.
        ParcePurchases(result.product.id);
        SetProdcutAwardState(result.product.id);

        // Stays -1 in the event unless the product belongs to a discount offer in
        // DiscountOffersConfig.
        int discount = -1;
        if (NonMonoSingleton<DiscountOffersConfig>.Instance.GetOfferByProductID(result.product.id) != null) {
            discount = Singletone<PlayerData>.Instance.GetOfferDiscountByID();
        }

        // Only a successful result reports revenue, using ActualPriceValue and CurrencyCode, and
        // turns interstitials off.
        if (result.isSuccess) {
            var eventParams = new Dictionary<string, object>() {
                {"ItemID", result.product.id},
                {"Type", "Real"},
                {"LastPlayedTrack",NonMonoSingleton<TracksConfig>.Instance.LastPlayedTrack.Index},
                {"CurrentCoins",Singletone<MoneyController>.Instance.TotalEarnedMoney},
                {"Bike", Singletone<PlayerData>.Instance.CurrentBikeId},
                {"BikeUpgrade",Singletone<PlayerData>.Instance.GetBikeLevel(Singletone<PlayerData>.Instance.CurrentBikeId)},
                {"SpecialOffer",discount.ToString()}
            };

            ST_AnalyticManager.SendEvent(EventName.Purchase, eventParams);
           
            ST_AnalyticManager.Transaction(result.product.id, Convert.ToDecimal(result.product.ActualPriceValue), result.product.CurrencyCode);
            Singletone<PlayerData>.Instance.IsIntersticialsEnabled = false;
        }

        // Counts every validated purchase; the new total is sent as the "Combo" event value.
        Singletone<PlayerData>.Instance.PurchaseCount++;

        ST_AnalyticManager.SendEvent("Transaction " + result.product.id, "Combo", Singletone<PlayerData>.Instance.PurchaseCount.ToString());

        Debug.Log("Product " + result.product.id + " purchase Success");
        SuccesPurchaseEvent();

        Singletone<PopUpController>.Instance.ShowPopUp(PopUp.purchase_well);
    }
    #endregion

    #region Refund

    /// <summary>
    /// Runs the refunded product id through the restore path of ParcePurchases.
    /// </summary>
    public void RefundItem (ST_RefundedItem refund) {
        ParcePurchases(refund.ProdcuctId, true);
    }
    #endregion


    /// <summary>
    /// One id is checked against three configs in turn and every match is applied: a store product
    /// template, a track block and a bike. For example, a bike product id absent from
    /// ST_ProductConfig and from the block config only unlocks that bike. A non-restore bike
    /// purchase also makes it the current bike and logs a "Bike" event tagged "Real"; a restore
    /// only unlocks.
    /// </summary>
    void ParcePurchases (string PurchasedProductId, bool IsRestored = false) {
        if (NonMonoSingleton<ST_ProductConfig>.Instance.HasProduct(PurchasedProductId)) {
            var prodcut = NonMonoSingleton<ST_ProductConfig>.Instance.GetProductTemplate(PurchasedProductId);
            ProcessStoreProduct(prodcut);
        }

        var block = NonMonoSingleton<TrackBlocksConfig>.Instance.GetBlockByProductId(PurchasedProductId);

        if (block != null) {
            Singletone<UnlockController>.Instance.ProcessUnlockBlock(block);
        }




        var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplateByProductId(PurchasedProductId);

        if (bike != null) {

            if (IsRestored == false) {
                Singletone<PlayerData>.Instance.CurrentBikeId = bike.Id;
                ST_AnalyticManager.SendEvent("Bike " + bike.Id.ToString(), Singletone<PlayerData>.Instance.SessionCounter.ToString(), "Real");

            }
            Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
        }

    }

    /// <summary>
    /// Coins are credited through MoneyController, special and discount bundles are chosen by id,
    /// and any other item type is added to the inventory with tpl.Quantity.
    /// </summary>
    void ProcessStoreProduct (ST_ProductTemplate tpl) {
        if (tpl.ItemID == ST_Item.Coin) {
            ST_AnalyticManager.SendEvent("Purchase", tpl.ItemID.ToString(), tpl.Quantity.ToString());
            Singletone<MoneyController>.Instance.AddMoney(tpl.Quantity, ST_MoneyRewardType.Purchase);
        } else if (tpl.ItemID == ST_Item.Speacials) {
            ParceSpeacials(tpl);
        } else if (tpl.ItemID == ST_Item.Discounts) {
            ParceDiscounts(tpl);
        } else {
            Singletone<InventoryController>.Instance.AddItemQuantity(tpl.ItemID, tpl.Quantity);
        }
        Debug.Log(tpl.Quantity + " " + tpl.ItemID + " Items addd.");
    }

    /// <summary>
    /// The 30, 50 and 70 tiers of one bike grant identical rewards. ragerover, fastmax and maddaddy
    /// get coins, a bike unlock, ProcessBikeUpgrade with 5 and three customization items; the other
    /// three bikes get only the unlock. An id not listed grants nothing.
    /// </summary>
    void ParceDiscounts (ST_ProductTemplate tpl) {
        switch (tpl.Id) {
        case RAGEROVER_SPECIAL_30:
        case RAGEROVER_SPECIAL_50:
        case RAGEROVER_SPECIAL_70: {

                Singletone<MoneyController>.Instance.AddMoney(150000, ST_MoneyRewardType.Purchase);
                var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate("ragerover");
                Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
                Singletone<UpgradeController>.Instance.ProcessBikeUpgrade(bike, 5);
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("SkullHelmet");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("SkullBody");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("SkullLegs");
                break;
            }
        case FASTMAX_SPECIAL_30:
        case FASTMAX_SPECIAL_50:
        case FASTMAX_SPECIAL_70: {

                Singletone<MoneyController>.Instance.AddMoney(22000, ST_MoneyRewardType.Purchase);
                var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate("fastmax");
                Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
                Singletone<UpgradeController>.Instance.ProcessBikeUpgrade(bike, 5);
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("GreenStan");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("GreenLegs");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("GreenBody");
                break;
            }
        case MADDADDY_SPECIAL_30:
        case MADDADDY_SPECIAL_50:
        case MADDADDY_SPECIAL_70: {

                Singletone<MoneyController>.Instance.AddMoney(10000, ST_MoneyRewardType.Purchase);
                var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate("maddaddy");
                Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
                Singletone<UpgradeController>.Instance.ProcessBikeUpgrade(bike, 5);
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("Graphite");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("PitBikeBody");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("PitBikeLegs");
                break;
            }
        case TORPEDO_30:
        case TORPEDO_50:
        case TORPEDO_70: {

                var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate("torpedo");
                Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
                break;
            }
        case FLESHBLADE_30:
        case FLESHBLADE_50:
        case FLESHBLADE_70: {

                var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate("flashblade");
                Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
                break;
            }
        case NUKER_30:
        case NUKER_50:
        case NUKER_70: {

                var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate("nuker");
                Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
                break;
            }
        }
    }

    /// <summary>
    /// Grants the same bundles as the matching discount cases in ParceDiscounts; an unlisted id
    /// grants nothing.
    /// </summary>
    void ParceSpeacials (ST_ProductTemplate tpl) {
        switch (tpl.Id) {
        case RAGEROVER_SPECIAL: {

                Singletone<MoneyController>.Instance.AddMoney(150000, ST_MoneyRewardType.Purchase);
                var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate("ragerover");
                Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
                Singletone<UpgradeController>.Instance.ProcessBikeUpgrade(bike, 5);
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("SkullHelmet");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("SkullBody");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("SkullLegs");
                break;
            }
        case FASTMAX_SPECIAL: {

                Singletone<MoneyController>.Instance.AddMoney(22000, ST_MoneyRewardType.Purchase);
                var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate("fastmax");
                Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
                Singletone<UpgradeController>.Instance.ProcessBikeUpgrade(bike, 5);
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("GreenStan");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("GreenLegs");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("GreenBody");
                break;
            }
        case MADDADDY_SPECIAL: {

                Singletone<MoneyController>.Instance.AddMoney(10000, ST_MoneyRewardType.Purchase);
                var bike = NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate("maddaddy");
                Singletone<UnlockController>.Instance.ProcessUnlockBike(bike);
                Singletone<UpgradeController>.Instance.ProcessBikeUpgrade(bike, 5);
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("Graphite");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("PitBikeBody");
                Singletone<UnlockController>.Instance.UnlockCustomizationtem("PitBikeLegs");
                break;
            }
        }
    }

    /// <summary>
    /// Only sends the request; nothing is granted here.
    /// </summary>
    void ValidateAndroidPurchase (GooglePurchaseTemplate Google_PurchaseInfo) {
        WS_Purchase request = new WS_Purchase(Google_PurchaseInfo);
        request.Send();
    }

    /// <summary>
    /// Award state is only whether PlayerData holds a key named by the SKU.
    /// </summary>
    private bool IsProductWasAwarded (string sku) {
        return Singletone<PlayerData>.Instance.HasKey(sku);
    }

    private void SetProdcutAwardState (string sku) {
        Singletone<PlayerData>.Instance.SetKey(sku);
    }
}
