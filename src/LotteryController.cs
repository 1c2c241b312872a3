/*
 * Runs a prize wheel that the player drags and flings. While the pointer is held, FixedUpdate
 * turns the wheel to follow it. PointUp turns the drag speed into a timed DoSpin coroutine. When
 * the spin ends, the sector under the final angle picks a reward from LotteryConfig. A spin is
 * available once PlayerData.LastLotteryDate is at least a whole day old, or after
 * RestoreEffortsByAd grants an extra spin. SetLotteryStates stamps that date after each spin.
 * While the panel is hidden, FixedUpdate only switches the garage TV programme. PointDown must run
 * before PointUp, because it records the start rotation, angle and time that PointUp measures
 * against.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LotteryController : SingletonePrefab<LotteryController> {
    /// <summary>
    /// Sector boundaries in degrees, read in order by GetSector: a wheel angle strictly between
    /// entries i-1 and i falls in sector i.
    /// </summary>
    public List<float> AngleList = new List<float> ();
    public List<Text> SectorsValuesList = new List<Text> ();
    public Camera LotteryCamera;
    public GameObject Wheel;
    public GameObject LotteryPanel;
    public GameObject AdButton;
    public GameObject SpinWheelLabel;
    public GameObject DarkBackground;
    public GameObject RewardPanel;
    public Image RewardImage;
    public Sprite CoinsSprite;
    public Sprite BikeSprite;
    public Sprite HelmetSprite;
    public Text RewardName;
    public AnimationCurve animationCurve;
    Text SpinWheelLabelText;
    Transform WheelTransform;
    /// <summary>
    /// Set by PointDown and cleared by PointUp; while true, FixedUpdate makes the wheel follow the
    /// pointer.
    /// </summary>
    bool IsPointerDown;
    bool LotteryOnScreen;
    /// <summary>
    /// Pointer angle around the wheel centre at PointDown, in radians from Atan2.
    /// </summary>
    float StartAngle;
    Vector2 WheelPosition;
    Vector3 StartRotation;
    /// <summary>
    /// Sign of the last drag frame's motion (-1 or 1), used to sign the spin angle; reset to 0 when
    /// a spin ends.
    /// </summary>
    int RotationDirection;
    float PointerDownTime;
    /// <summary>
    /// True for the whole DoSpin coroutine; PointDown and PointUp return at once while it is set.
    /// </summary>
    bool spinning = false;
    /// <summary>
    /// Extra spin granted after an ad, kept only on this object; PlayerData.LotteryWasRestored
    /// records that the ad spin was used for the day.
    /// </summary>
    bool IsAvailableByRestore;

    /// <summary>
    /// LastLotteryDate plus 24 hours; the countdown shown by SetTimerText runs to this moment.
    /// </summary>
    DateTime TargetTime;
    void Awake () {
        WheelTransform = Wheel.transform;
        SpinWheelLabelText = SpinWheelLabel.GetComponent<Text> ();
    }

    void Start () {
        SetTargetTime ();
    }

    void FixedUpdate () {
        if (LotteryOnScreen) {
            if (IsPointerDown) {
                // Angle of the pointer around the wheel's screen position; the wheel keeps the
                // rotation it had at PointDown plus the angle swept since then. Example: the
                // pointer starts right of centre (0 rad) and moves above it (π/2), so z grows by
                // 90.
                Vector2 Delta = (Vector2)Input.mousePosition - WheelPosition;
                var currentAngle = Mathf.Atan2 (Delta.y, Delta.x);
                Vector3 NewRotation = StartRotation;
                NewRotation.z += (currentAngle - StartAngle) * Mathf.Rad2Deg;
                // Compares the current z with the new z to get the drag direction. Example:
                // current 10 and new 20 give -10, so the direction is 1. ClampAngle removes at
                // most one full turn from the difference.
                if (ClampAngle (WheelTransform.eulerAngles.z - NewRotation.z) > 0f) {
                    RotationDirection = -1;
                } else {
                    RotationDirection = 1;
                }
                WheelTransform.eulerAngles = NewRotation;
            } else {
                // Re-evaluated every physics tick while the wheel is idle, which also keeps the
                // countdown text current.
                CheckLotteryStates ();
            }
        } else {
            if (IsLotteryAvaliable ()) {
                Singletone<GarageTVController>.Instance.ShowProgramme (TVProgramme.lottery);
            } else {
                Singletone<GarageTVController>.Instance.ShowProgramme (TVProgramme.football);
            }
        }
    }

    void UpdateLocalizationLabels () {
        SpinWheelLabelText.text = LocalizationController.Instance.GetLocalizedString ("spin_wheel_effort");
    }

    void SetTargetTime () {
        DateTime lastDate = Singletone<PlayerData>.Instance.LastLotteryDate;
        TargetTime = lastDate.AddHours (24);

    }


    bool IsLotteryAvaliable () {
        return IsDayPassed () || IsAvailableByRestore;
    }

    /// <summary>
    /// TimeSpan.Days counts whole days, so this needs at least 24 full hours; 23h59m gives 0 and
    /// returns false. When it passes, both restore flags are cleared, so an ad-granted spin does
    /// not carry into a new day.
    /// </summary>
    bool IsDayPassed () {
        TimeSpan ts = (DateTime.Now - Singletone<PlayerData>.Instance.LastLotteryDate);
        if (ts.Days > 0) {
            Singletone<PlayerData>.Instance.LotteryWasRestored = false;
            IsAvailableByRestore = false;
            return true;
        } else
            return false;
    }

    /// <summary>
    /// Picks one of three states. In the first, a spin is available: the effort label shows and the
    /// overlays hide. In the second, today's ad spin is already used: a countdown shows with no ad
    /// button. In the third, the ad button shows if a video is ready, otherwise the countdown.
    /// </summary>
    public void CheckLotteryStates () {
        if (IsLotteryAvaliable ()) {
            SpinWheelLabelText.text = LocalizationController.Instance.GetLocalizedString ("spin_wheel_effort");
            DarkBackground.SetActive (false);
            RewardPanel.SetActive (false);
            AdButton.SetActive (false);
        } else if (!IsAvailableByRestore && Singletone<PlayerData>.Instance.LotteryWasRestored) {
            // Only hours, minutes and seconds are shown; see SetTimerText.
            TimeSpan ts = TargetTime - DateTime.Now;
            SetTimerText (ts);
            DarkBackground.SetActive (true);
            AdButton.SetActive (false);
        } else {
            SpinWheelLabelText.text = string.Empty;
            DarkBackground.SetActive (true);
            if (ST_AdMediationController.instance.IsVideoReady)
                AdButton.SetActive (true);
            else {
                TimeSpan ts = TargetTime - DateTime.Now;
                SetTimerText (ts);
                DarkBackground.SetActive (true);
                AdButton.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Called when a spin ends. It restarts the daily wait from now and consumes any ad-granted
    /// spin, so the next check shows the used-ad countdown branch.
    /// </summary>
    public void SetLotteryStates () {
        Singletone<PlayerData>.Instance.LastLotteryDate = DateTime.Now;
        SetTargetTime ();
        if (IsAvailableByRestore) {
            IsAvailableByRestore = !IsAvailableByRestore;
        }
    }

    public void ShowLottery () {
        LotteryOnScreen = true;
        LotteryPanel.SetActive (true);
    }

    public void HideLottery () {
        LotteryOnScreen = false;
        RewardPanel.SetActive (false);
        LotteryPanel.SetActive (false);
    }

    /// <summary>
    /// Sets both flags. IsLotteryAvaliable then returns true, and after that spin
    /// CheckLotteryStates takes the countdown branch with no ad button.
    /// </summary>
    public void RestoreEffortsByAd () {
        IsAvailableByRestore = true;
        Singletone<PlayerData>.Instance.LotteryWasRestored = true;
    }

    public void PointDown () {
        if (spinning) {
            return;
        }
        StartRotation = WheelTransform.eulerAngles;
        // The wheel centre is converted to screen pixels through LotteryCamera, so it can be
        // compared with Input.mousePosition.
        WheelPosition = LotteryCamera.WorldToScreenPoint (WheelTransform.position);
        Vector2 MouseDelta = (Vector2)Input.mousePosition - WheelPosition;
        StartAngle = Mathf.Atan2 (MouseDelta.y, MouseDelta.x);
        PointerDownTime = Time.time;

        IsPointerDown = true;
    }

    public void PointUp () {
        if (spinning) {
            return;
        }
        IsPointerDown = false;

        // How long the pointer was held, in seconds.
        float PointerUpDelta = Time.time - PointerDownTime;
        // Only z changes here, because x and y stay 0. The change is taken the short way round, so
        // a drag across 0 degrees counts what it swept, and drags past half a turn register less.
        float WheelDelta = Mathf.Abs (Mathf.DeltaAngle (StartRotation.z, WheelTransform.eulerAngles.z));
        // Fling speed in degrees per second, scaled by 1.5. Example: 120° dragged in 0.5 s gives
        // 1.5 * 240 = 360, which is above 300, so a 5 s spin of 360° starts. Slower drags leave
        // the wheel where it was let go, with no spin and no reward.
        float WheelAngle = 1.5f * (WheelDelta / PointerUpDelta);
        if (WheelAngle > 300f) {
            StartCoroutine (DoSpin (5f, WheelAngle * RotationDirection));
        }
    }

    /// <summary>
    /// Returns a 1-based sector; startIndex always equals i - 1. Example: with AngleList {0, 60,
    /// 120, …} and z = 75, it returns 2. An angle exactly on a boundary, or outside every range,
    /// falls back to 1.
    /// </summary>
    int GetSector () {
        float WheelAngle = WheelTransform.eulerAngles.z;
        int startIndex = 0;
        for (int i = 1; i < AngleList.Count; i++) {
            if (WheelAngle > AngleList[startIndex] && WheelAngle < AngleList[i])
                return i;
            else
                startIndex++;
        }
        return 1;
    }

    /// <summary>
    /// Converts to the 0-based index that LotteryConfig.GetLotteryTpl takes.
    /// </summary>
    int GetSectorIndex () {
        return GetSector () - 1;
    }

    IEnumerator DoSpin (float time, float angle) {
        spinning = true;
        float timer = 0f;
        float startAngle = WheelTransform.eulerAngles.z;
        while (timer < time) {
            // The curve maps progress (0 to 1) to a share of the total angle. The loop stops
            // before progress reaches 1, so the wheel rests at the curve's value on the last frame
            // times angle.
            float endAngle = animationCurve.Evaluate (timer / time) * angle;
            // The rotation is set absolutely from the recorded start, so frame steps do not pile
            // up errors.
            WheelTransform.eulerAngles = new Vector3 (0, 0, endAngle + startAngle);
            timer += Time.deltaTime;
            yield return 0;
        }
        spinning = false;
        RotationDirection = 0;
        // The reward is read from the final angle before SetLotteryStates stamps the date; this
        // must come after the loop.
        GiveReward ();
        SetLotteryStates ();
    }

    void CreateCoinsReward (LotteryTemplate tpl) {
        RewardImage.overrideSprite = CoinsSprite;
        RewardName.text = "+" + tpl.LotteryRewardQuantity + " " + LocalizationController.Instance.GetLocalizedString ("coins_many");
        MoneyController.Instance.AddMoney (tpl.LotteryRewardQuantity, ST_MoneyRewardType.Lottery);
    }

    void CreateHelmetsReward (LotteryTemplate tpl) {
        RewardImage.overrideSprite = HelmetSprite;
        RewardName.text = "+" + tpl.LotteryRewardQuantity + " " + LocalizationController.Instance.GetLocalizedString ("helmets");
        InventoryController.Instance.AddItemQuantity (ST_Item.Helmet, tpl.LotteryRewardQuantity);
    }
    /// <summary>
    /// Unlocks the first locked customization in dictionary enumeration order, skipping three named
    /// items. The quantity in tpl is not read. If nothing qualifies, it gives 500 coins instead.
    /// </summary>
    void CreateCustomizationReward (LotteryTemplate tpl) {
        string customizationItemId = string.Empty;
        foreach (KeyValuePair<string, CustomizationTemplate> customization in CustomizationConfig.Instance.Customizations) {
            if (!Singletone<UnlockController>.Instance.IsCustomizationItemUnlocked (customization.Key) && customization.Key != "DefaultHelmet" && customization.Key != "PumpkinHelmet" && customization.Key != "SantaClausHat") {
                customizationItemId = customization.Key;
                break;
            }
        }
        if (customizationItemId.Equals (string.Empty)) {
            CreateCoinsReward (new LotteryTemplate (LotteryRewardType.Coins, 500));
        } else {
            RewardImage.overrideSprite = ResourcesManager.LoadAtlasSprite ("Customization", customizationItemId);
            RewardName.text = LocalizationController.Instance.GetLocalizedString ("spin_customization");
            Singletone<UnlockController>.Instance.UnlockCustomizationtem (customizationItemId);
        }

    }

    /// <summary>
    /// Unlocks the first locked bike in BikesList order, skipping "burrito". If none is left, it
    /// gives 1000 coins instead.
    /// </summary>
    void CreateBikeReward (LotteryTemplate tpl) {
        string bikeId = string.Empty;
        foreach (BikeTemplate bike in BikesConfig.Instance.BikesList) {
            if (!bike.IsUnlocked && bike.Id != "burrito") {
                bikeId = bike.Id;
                break;
            }
        }
        if (bikeId.Equals (string.Empty))
            CreateCoinsReward (new LotteryTemplate (LotteryRewardType.Coins, 1000));
        else {

            RewardImage.overrideSprite = BikeSprite;
            BikeTemplate BikeTpl = BikesConfig.Instance.GetBikeTemplate (bikeId);
            RewardName.text = BikeTpl.Name;
            Singletone<UnlockController>.Instance.ProcessUnlockBike (BikeTpl);
        }

    }

    /// <summary>
    /// The analytics event and the WS_LotteryReward request both carry the configured reward type
    /// and quantity, even when a coins fallback was handed out. Types with no case grant nothing,
    /// but the request is still sent and the panel is still shown.
    /// </summary>
    void GiveReward () {
        LotteryTemplate LotteryTpl = LotteryConfig.Instance.GetLotteryTpl (GetSectorIndex ());
        var Params = new Dictionary<string, object> ();
        Params.Add ("Reward", LotteryTpl.LotteryReward.ToString ());
        ST_AnalyticManager.SendEvent (EventName.Lottery, Params);
        switch (LotteryTpl.LotteryReward) {
            case LotteryRewardType.Coins:
                CreateCoinsReward (LotteryTpl);
                break;
            case LotteryRewardType.Helmets:
                CreateHelmetsReward (LotteryTpl);
                break;
            case LotteryRewardType.Customization:
                CreateCustomizationReward (LotteryTpl);
                break;
            case LotteryRewardType.Bike:
                CreateBikeReward (LotteryTpl);
                break;
            default:
                break;
        }
        WS_LotteryReward req = new WS_LotteryReward (LotteryTpl.LotteryReward, LotteryTpl.LotteryRewardQuantity);
        req.Send ();
        RewardPanel.SetActive (true);
    }

    public void RewardClickHandler () {
        RewardPanel.SetActive (false);
    }

    public void WatchAdClick () {
        // Invoke calls the method by its name string, so renaming WatchAdWithDelay would silently
        // stop the ad from starting.
        Invoke ("WatchAdWithDelay", 0.5f);
    }

    void WatchAdWithDelay () {
        ST_AnalyticManager.SendEvent ("AdView", "Lottery", Singletone<PlayerData>.Instance.SessionCounter.ToString ());
        ST_AdMediationController.instance.StartVideoAd (new AdRewardTemplate (AdRewardType.lottery_efforts, 300), "Lottery");
    }

    /// <summary>
    /// Removes at most one full turn: 370 becomes 10, but 730 becomes 370.
    /// </summary>
    float ClampAngle (float angle) {
        if (angle < -360F) {
            angle += 360F;
        }
        if (angle > 360F) {
            angle -= 360F;
        }
        return angle;
    }

    void SetTimerText (TimeSpan time) {
        // Days are dropped from the countdown; a span of 1 day 2 hours shows as "02:00:00".
        string timerText = string.Format ("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        SpinWheelLabelText.text = LocalizationController.Instance.GetLocalizedString ("spin_nextll_be") + ": " + timerText;
    }
}
