// Stand-in for the Ultimate Mobile plugin's game service (UM_GameServiceManager and its players,
// scores, leaderboards and results), which fronts Google Play Games / Game Center. It answers from
// ServiceState: a local player connects, scores rank lowest first (they are race times), and the
// answers arrive on the next frame as the service's would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UM_ConnectionState { CONNECTING, CONNECTED, DISCONNECTED }

public enum UM_CollectionType { GLOBAL, FRIENDS }

/// <summary>The service keeps all-time bests only.</summary>
public enum UM_TimeSpan { ALL_TIME }

public class UM_Result
{
	public bool IsSucceeded { get; private set; }

	public UM_Result(bool succeeded) { IsSucceeded = succeeded; }
}

public class UM_LeaderboardResult : UM_Result
{
	public UM_Leaderboard Leaderboard { get; private set; }

	public UM_LeaderboardResult(bool succeeded, UM_Leaderboard leaderboard) : base(succeeded) { Leaderboard = leaderboard; }
}

public class UM_Player
{
	public string PlayerId { get; private set; }
	public string Name { get; internal set; }

	/// <summary>A blank placeholder picture named after the player (none for a free seat).</summary>
	public Texture2D SmallPhoto { get; private set; }

	public event Action<Texture2D> SmallPhotoLoaded;

	public UM_Player(string playerId, string name)
	{
		PlayerId = playerId;
		Name = name;
		if (!string.IsNullOrEmpty(playerId)) SmallPhoto = new Texture2D(96, 96) { name = playerId };
	}

	public void LoadSmallPhoto() { SmallPhotoLoaded?.Invoke(SmallPhoto); }

	public override string ToString() { return Name + " (" + PlayerId + ")"; }
}

public class UM_Score
{
	public UM_Player Player { get; private set; }
	public long LongScore { get; private set; }
	public int Rank { get; private set; }

	public UM_Score(UM_Player player, long score, int rank)
	{
		Player = player;
		LongScore = score;
		Rank = rank;
	}

	public override string ToString() { return Rank + ". " + Player + " " + LongScore; }
}

/// <summary>A leaderboard named in UltimateMobileSettings; holds the scores last loaded from the service.</summary>
public class UM_Leaderboard
{
	public string id;

	readonly Dictionary<(UM_TimeSpan, UM_CollectionType), List<UM_Score>> top = new Dictionary<(UM_TimeSpan, UM_CollectionType), List<UM_Score>>();
	readonly Dictionary<(UM_TimeSpan, UM_CollectionType), int> topCount = new Dictionary<(UM_TimeSpan, UM_CollectionType), int>();
	readonly Dictionary<(UM_TimeSpan, UM_CollectionType), UM_Score> own = new Dictionary<(UM_TimeSpan, UM_CollectionType), UM_Score>();

	public UM_Leaderboard(string id) { this.id = id; }

	public string Id { get { return id; } }
	public string IOSId { get { return id; } }

	/// <summary>True once the player's own scores came from the service (a load, a submit or the leaderboards info).</summary>
	public bool CurrentPlayerScoreLoaded { get; private set; }

	/// <summary>The loaded score at that rank; null when not loaded or nobody holds it.</summary>
	public UM_Score GetScore(int rank, UM_TimeSpan span, UM_CollectionType collection)
	{
		UM_Score s = top.TryGetValue((span, collection), out var list) ? list.FirstOrDefault(x => x.Rank == rank) : null;
		if (s == null && own.TryGetValue((span, collection), out UM_Score mine) && mine != null && mine.Rank == rank) s = mine;
		return s;
	}

	public List<UM_Score> GetScoresList(UM_TimeSpan span, UM_CollectionType collection)
	{
		return top.TryGetValue((span, collection), out var list) ? new List<UM_Score>(list) : new List<UM_Score>();
	}

	/// <summary>The player's own loaded score with its rank; null when not loaded or the player has none.</summary>
	public UM_Score GetCurrentPlayerScore(UM_TimeSpan span, UM_CollectionType collection)
	{
		return own.TryGetValue((span, collection), out UM_Score s) ? s : null;
	}

	internal void LoadTop(int count, UM_TimeSpan span, UM_CollectionType collection)
	{
		List<UM_Score> ranking = ServiceState.Ranking(id, collection);
		top[(span, collection)] = ranking.Take(Math.Max(count, 0)).ToList();
		topCount[(span, collection)] = count;
		own[(span, collection)] = ranking.FirstOrDefault(s => s.Player.PlayerId == ServiceState.LocalPlayerId);
		CurrentPlayerScoreLoaded = true;
	}

	/// <summary>The player's own scores in every collection; the lists loaded before are loaded again.</summary>
	internal void LoadOwn()
	{
		foreach (UM_CollectionType c in Enum.GetValues(typeof(UM_CollectionType)))
		{
			var key = (UM_TimeSpan.ALL_TIME, c);
			if (topCount.TryGetValue(key, out int count)) LoadTop(count, key.Item1, c);
			else own[key] = ServiceState.Ranking(id, c).FirstOrDefault(s => s.Player.PlayerId == ServiceState.LocalPlayerId);
		}
		CurrentPlayerScoreLoaded = true;
	}
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
	public static event Action OnPlayerConnected;
	public static event Action OnPlayerDisconnected;
	public static event Action<UM_LeaderboardResult> ActionScoreSubmitted;
	public static event Action<UM_LeaderboardResult> ActionScoresListLoaded;
	public static event Action<UM_Result> ActionLeaderboardsInfoLoaded;

	internal static void ResetEvents()
	{
		OnPlayerConnected = null;
		OnPlayerDisconnected = null;
		ActionScoreSubmitted = null;
		ActionScoresListLoaded = null;
		ActionLeaderboardsInfoLoaded = null;
	}

	public UM_ConnectionState ConnectionSate { get { return ServiceState.connection; } }

	public bool IsConnected { get { return ServiceState.IsConnected; } }

	/// <summary>The local player while connected, else null.</summary>
	public UM_Player Player { get { return IsConnected ? ServiceState.localPlayer : null; } }

	/// <summary>Player ids of the friends (empty while not connected).</summary>
	public List<string> FriendsList { get { return IsConnected ? new List<string>(ServiceState.FriendIds) : new List<string>(); } }

	/// <summary>Connecting now; connected, with the local player, on the next frame.</summary>
	public void Connect()
	{
		if (ServiceState.connection != UM_ConnectionState.DISCONNECTED) return;
		ServiceState.connection = UM_ConnectionState.CONNECTING;
		PluginCallbacks.Post(() =>
		{
			if (ServiceState.connection != UM_ConnectionState.CONNECTING) return;
			ServiceState.connection = UM_ConnectionState.CONNECTED;
			OnPlayerConnected?.Invoke();
		});
	}

	public void Disconnect()
	{
		if (ServiceState.connection == UM_ConnectionState.DISCONNECTED) return;
		ServiceState.connection = UM_ConnectionState.DISCONNECTED;
		TBM.Matchmaker.Forget();
		PluginCallbacks.Post(() => OnPlayerDisconnected?.Invoke());
	}

	/// <summary>The leaderboard named in UltimateMobileSettings; null for another id.</summary>
	public UM_Leaderboard GetLeaderboard(string id)
	{
		return UltimateMobileSettings.Instance.Leaderboards.FirstOrDefault(lb => lb.id == id);
	}

	/// <summary>A friend or another player the service knows; null when unknown or not connected.</summary>
	public UM_Player GetPlayer(string id)
	{
		return IsConnected ? ServiceState.FindPlayer(id) : null;
	}

	public bool IsParticipantFriend(UM_TBM_Participant participant)
	{
		return participant != null && ServiceState.FriendIds.Contains(participant.PlayerId);
	}

	/// <summary>Keeps the player's best (lowest) score. Not connected or an unknown leaderboard: nothing is sent.</summary>
	public void SubmitScore(string leaderboardId, long score)
	{
		UM_Leaderboard lb = GetLeaderboard(leaderboardId);
		if (!IsConnected || lb == null)
		{
			Debug.LogWarning("UM_GameServiceManager.SubmitScore: " + (lb == null ? "unknown leaderboard " + leaderboardId : "not connected"));
			return;
		}
		ServiceState.SubmitScore(leaderboardId, score);
		lb.LoadOwn();
		PluginCallbacks.Post(() => ActionScoreSubmitted?.Invoke(new UM_LeaderboardResult(true, lb)));
	}

	public void LoadTopScores(string leaderboardId, int count, UM_TimeSpan span, UM_CollectionType collection)
	{
		UM_Leaderboard lb = GetLeaderboard(leaderboardId);
		PluginCallbacks.Post(() =>
		{
			bool ok = IsConnected && lb != null;
			if (ok) lb.LoadTop(count, span, collection);
			ActionScoresListLoaded?.Invoke(new UM_LeaderboardResult(ok, lb));
		});
	}

	/// <summary>Loads the player's own scores on every leaderboard.</summary>
	public void LoadLeaderboardsInfo()
	{
		PluginCallbacks.Post(() =>
		{
			bool ok = IsConnected;
			if (ok)
				foreach (UM_Leaderboard lb in UltimateMobileSettings.Instance.Leaderboards) lb.LoadOwn();
			ActionLeaderboardsInfoLoaded?.Invoke(new UM_Result(ok));
		});
	}

	public void UnlockAchievement(string id)
	{
		if (!IsConnected)
		{
			Debug.LogWarning("UM_GameServiceManager.UnlockAchievement: not connected");
			return;
		}
		ServiceState.UnlockAchievement(id);
		Console.WriteLine("Achievement unlocked: " + id);
	}
}
