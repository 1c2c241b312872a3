/*
 * Keeps bike, track block and customization unlocks in PlayerData and announces changes through
 * static events. Coin purchases charge MoneyController first and then call ProcessUnlockBike or
 * ProcessUnlockBlock, which return early when already unlocked and are also called from billing.
 * UpdateState recomputes stars from track medals, then unlocks every block whose StarsToOpen is
 * met.
 */
using System;
using UnityEngine;

public class UnlockController : Singletone<UnlockController> {

    public static event System.Action<TrackBlockTemplate> ActionBlockUnlocked = (TrackBlockTemplate a) => { };
    public static event System.Action<BikeTemplate> ActionNewBikeUnlocked = (BikeTemplate a) => { };
    public static event System.Action ActionUnlockStateUpdated = () => { };

    void Awake () {
        DontDestroyOnLoad(gameObject);
    }

    public void UpdateState () {
        UpdateTerms();
        foreach (var block in NonMonoSingleton<TrackBlocksConfig>.Instance.Blocks) {
            var blockTpl = block.Value;
            if (blockTpl.IsUnlocked == false) {
                if (Singletone<PlayerData>.Instance.StarsCount >= blockTpl.StarsToOpen) {
                    ProcessUnlockBlock(blockTpl);
                }
            }
        }
        ActionUnlockStateUpdated();
    }

    /// <summary>
    /// "item_coin5" is never treated as unlocked. Special ids drop "_special", so "fastmax_special"
    /// checks "fastmax"; any other id only drops "_inapp", so "nuker_inapp_discount_30" checks
    /// "nuker_discount_30".
    /// </summary>
    public bool IsItemForOfferUnlock (string itemID) {
        string bikeID = string.Empty;

        switch (itemID) {
        case "item_coin5":
            return false;
        case "maddaddy_special":
        case "fastmax_special":
        case "ragerover_special":
            bikeID = itemID.Replace("_special", string.Empty);
            break;
        default:
            bikeID = itemID.Replace("_inapp", string.Empty);
            break;
        }

        return IsBikeUnlocked(bikeID);
    }

    public bool IsBikeUnlocked (BikeTemplate bike) {
        return IsBikeUnlocked(bike.Id);
    }

    public bool IsBikeUnlocked (string bikeId) {
        return Singletone<PlayerData>.Instance.IsBikeUnlocked(bikeId);
    }

    public void PurchaseBike (BikeTemplate bike) {
        // Nothing happens unless MoneyController accepts the charge; the bike then becomes current
        // before it is unlocked.
        if (Singletone<MoneyController>.Instance.PurchaseBike(bike)) {
            ST_AnalyticManager.SendEvent("Purchase", "bike", bike.Id);
            Singletone<PopUpController>.Instance.ShowPopUp(PopUp.purchase_well);
            ST_AnalyticManager.SendEvent("Bike " + bike.Id.ToString(), Singletone<PlayerData>.Instance.SessionCounter.ToString(), "Coins");
            Singletone<PlayerData>.Instance.CurrentBikeId = bike.Id;
            ProcessUnlockBike(bike);
        }
    }

    public void ProcessUnlockBike (BikeTemplate tpl) {
        // The early return makes the event and achievement check fire once per bike.
        if (IsBikeUnlocked(tpl))
            return;

        Debug.Log("New Bike Unlocked: " + tpl.Id);
        Singletone<PlayerData>.Instance.UnlockBike(tpl.Id);
        ActionNewBikeUnlocked(tpl);
        bool allBikesUnlocked = true;
        // Biker is granted only when every bike in BikesList reports IsUnlocked after this one was
        // stored.
        foreach (var bike in NonMonoSingleton<BikesConfig>.Instance.BikesList) {
            if (bike.IsUnlocked == false) {
                allBikesUnlocked = false;
            }
        }
        if (allBikesUnlocked)
            Singletone<ST_GameServiceManager>.Instance.UnlockAchievement(ST_GameServiceManager.Biker_Achievment);

    }

    public void UnlockBlock (TrackBlockTemplate block) {
        if (Singletone<MoneyController>.Instance.PurchaseBlock(block)) {
            ST_AnalyticManager.SendEvent("Purchase", "track_block", block.Id);
            ProcessUnlockBlock(block);
        }
    }

    public void ProcessUnlockBlock (TrackBlockTemplate block) {
        if (IsBlockUnlocked(block))
            return;

        Singletone<PlayerData>.Instance.UnlockBlock(block.Id);
        ActionBlockUnlocked(block);

        // Unlocking the "desert" block grants Discoverer.
        if (block.Id.Equals("desert")) {
            Singletone<ST_GameServiceManager>.Instance.UnlockAchievement(ST_GameServiceManager.Discoverer_Achievment);
        }
    }

    public bool IsBlockUnlocked (TrackBlockTemplate block) {
        return IsBlockUnlocked(block.Id);
    }

    public bool IsBlockUnlocked (string blockId) {
        return Singletone<PlayerData>.Instance.IsBlockUnlocked(blockId);
    }

    public int UnlockedBlocksQuantity {
        get {
            int counter = 0;
            foreach (var item in NonMonoSingleton<TrackBlocksConfig>.Instance.BlocksList) {
                if (item.IsUnlocked) {
                    counter++;
                }
            }
            return counter;
        }
    }
    public void UnlockCustomizationtem(string ItemId) {
        Singletone<PlayerData>.Instance.UnlockCustomization(ItemId);
    }

    public bool IsCustomizationItemUnlocked (string content_name) {
        // These three helmets are always available; any other item needs a stored status of 1.
        if (content_name.Equals("DefaultHelmet") || content_name.Equals("PumpkinHelmet") || content_name.Equals("SantaClausHat")) {
            return true;
        }
        return Singletone<PlayerData>.Instance.GetCustomizationStatus(content_name) == 1;
    }

    /// <summary>
    /// Bronze counts 1 star, Silver 2, Gold 3; two gold tracks and one bronze give 7.
    /// </summary>
    private void UpdateTerms () {
        int stars = 0;
        foreach (var tpl in NonMonoSingleton<TracksConfig>.Instance.Tracks) {
            var track = tpl.Value;
            if (track.State == TrackState.Bronze)
                stars += 1;
            else if (track.State == TrackState.Silver)
                stars += 2;
            else if (track.State == TrackState.Gold)
                stars += 3;

            Singletone<PlayerData>.Instance.StarsCount = stars;
        }
    }
}
