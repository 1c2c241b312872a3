/*
 * Wraps UM_GameServiceManager for connecting, achievements and leaderboards, and republishes its
 * callbacks as this class's events. Awake subscribes once and DontDestroyOnLoad keeps the
 * subscriptions across scenes. SubmitResult records the track index and submits only while
 * connected; after a successful submit, top scores may be reloaded, and both submit and
 * list-loaded results reach OnLeaderboardsUpdated. OnConnectionAtempttDone fires on both connect
 * and disconnect.
 */
using System;
using System.Linq;
using UnityEngine;

public class ST_GameServiceManager : Singletone<ST_GameServiceManager> {

    public event System.Action<UM_LeaderboardResult> OnLeaderboardsUpdated = (UM_LeaderboardResult a) => { };
    public static event System.Action OnConnectionAtempttDone = () => { };

    /// <summary>
    /// Number of top entries requested, and also the rank at or above which a submit triggers a
    /// reload.
    /// </summary>
    public static int LB_PLAYERS_COUNT = 11;

    public const string Champion_Achievment = "Champion";
    public const string Mechanic_Achievment = "Mechanic";
    public const string Discoverer_Achievment = "Discoverer";
    public const string StuntRider_Achievment = "StuntRider";
    public const string RichStickman_Achievment = "RichStickman";
    public const string Biker_Achievment = "Biker";
    public const string Challenger_Achievment = "Challenger";
    public const string HelRider_Achievment = "HelRider";

    private int level;

    void Awake () {
        DontDestroyOnLoad(gameObject);
        UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
        UM_GameServiceManager.ActionScoreSubmitted += OnScoreSubmited;
        UM_GameServiceManager.ActionScoresListLoaded += OnScoresListLoaded;
    }

    public void Connect () {
        Debug.Log("UM_GameServiceManager.instance.ConnectionSate: " + SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate.ToString());
        // Skips the call while already connected or connecting, so repeated calls start at most
        // one attempt.
        if (SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED && SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTING) {
            SA_Singleton<UM_GameServiceManager>.instance.Connect();
        }
    }

    public void Disconnect () {
        SA_Singleton<UM_GameServiceManager>.instance.Disconnect();
    }

    public void UnlockAchievement (string achievmentId) {
        SA_Singleton<UM_GameServiceManager>.instance.UnlockAchievement(achievmentId);
    }

    public int LastSubmitedTrackIndex {
        get {
            return level;
        }
        set {
            level = value;
        }
    }

    public void SubmitResult (TrackTemplate track, long score) {
        Debug.Log(track);
        // Recorded even when disconnected, so UpdateLeaderboards always compares against the
        // latest track.
        LastSubmitedTrackIndex = track.Index;
        if (SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            Debug.Log("Connection is lost...");
        } else {
            SA_Singleton<UM_GameServiceManager>.instance.SubmitScore(track.LeaderboardId, score);
        }
    }

    public void UpdateLeaderboards (string id, int count, UM_CollectionType type = UM_CollectionType.GLOBAL) {
        if (SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            Debug.Log("Connection is lost...");
            return;
        }

        // Loading is skipped when the settings hold fewer leaderboards than the last submitted
        // track index.
        if (UltimateMobileSettings.Instance.Leaderboards.Count < LastSubmitedTrackIndex) {
            Debug.Log("UpdateLeaderboards Leaderboard ID is missing in Settings");
            return;
        }

        Debug.Log("[ST_GameServiceManager] UM_GameServiceManager.Instance.LoadTopScores");
        SA_Singleton<UM_GameServiceManager>.Instance.LoadTopScores(id, count, UM_TimeSpan.ALL_TIME, type);
    }

    public bool IsConnected {
        get {
            return SA_Singleton<UM_GameServiceManager>.instance.ConnectionSate == UM_ConnectionState.CONNECTED;
        }
    }

    public static string UserId {
        get {
            // Empty when no player is signed in.
            if (SA_Singleton<UM_GameServiceManager>.Instance.Player == null) {
                return string.Empty;
            }
            return SA_Singleton<UM_GameServiceManager>.Instance.Player.PlayerId;
        }
    }

    public static string UserMail {
        get {
            // Only Android reports an account; every other platform gets an empty string.
            switch (Application.platform) {
            case RuntimePlatform.Android:
                return SA_Singleton<GooglePlayManager>.instance.currentAccount;
            }
            return string.Empty;
        }
    }

    private void OnPlayerConnected () {
        Debug.Log("GS Player Connected...");
        // Match info is loaded only on connect; both handlers still raise the same event.
        TBM.Matchmaker.LoadMatchesInfo();
        OnConnectionAtempttDone();
    }

    private void OnPlayerDisconnected () {
        Debug.Log("GS Player Disconnected...");
        OnConnectionAtempttDone();
    }

    private void OnScoreSubmited (UM_LeaderboardResult res) {
        Debug.Log("[OnScoreSubmited] " + res.IsSucceeded + " " + res.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL).LongScore);

        if (res.IsSucceeded) {
            // With LB_PLAYERS_COUNT 11, a player ranked 11 or lower in the global or friends list
            // causes a reload of that list's top 11, which returns through OnScoresListLoaded.
            if (res.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL).Rank >= LB_PLAYERS_COUNT) {
                SA_Singleton<UM_GameServiceManager>.Instance.LoadTopScores(res.Leaderboard.Id, LB_PLAYERS_COUNT, UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
            }

            if (res.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.FRIENDS).Rank >= LB_PLAYERS_COUNT) {
                SA_Singleton<UM_GameServiceManager>.Instance.LoadTopScores(res.Leaderboard.Id, LB_PLAYERS_COUNT, UM_TimeSpan.ALL_TIME, UM_CollectionType.FRIENDS);
            }
        }
        // Listeners get the submit result whether or not it succeeded.
        OnLeaderboardsUpdated(res);
    }



    private void OnScoresListLoaded (UM_LeaderboardResult result) {
        OnLeaderboardsUpdated(result);
    }
}
