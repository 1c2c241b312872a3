// Stand-in for what the game service (Google Play Games / Game Center behind the Ultimate Mobile
// plugin) would hold on its servers for the local player: friends, other players, leaderboard
// scores, turn-based matches, invitations and achievements. Not part of any plugin's API: the host
// loads it from the plain JSON file the run names (--service FILE), tests set it through the Add
// methods, and what the game changes is written back to that file.
//
// File format (every key optional):
// {
//   "players": { "p1": "Anna", "p2": "Bob" },
//   "friends": [ "p1" ],
//   "scores": { "lb_track1": { "p1": 83456, "local": 90210 } },
//   "invitations": [ { "id": "inv1", "from": "p2", "data": "<base64>" } ],
//   "matches": [ { "id": "m1", "status": "Active", "turn": "p_2", "data": "<base64>",
//                  "participants": [ { "player": "local", "outcome": "None" },
//                                    { "player": "p1", "outcome": "None" } ] } ],
//   "achievements": [ "Champion" ]
// }
// The local player is "local". Participant ids are "p_" and the 1-based place in "participants";
// "turn" names the participant whose turn it is. A participant with player "" is a free
// auto-match seat (a random opponent who has not joined yet).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ServiceState
{
	public const string LocalPlayerId = "local";
	public const string LocalPlayerName = "Player";

	static string file;
	static readonly Dictionary<string, UM_Player> players = new Dictionary<string, UM_Player>();
	static readonly List<string> friends = new List<string>();
	static readonly Dictionary<string, Dictionary<string, long>> scores = new Dictionary<string, Dictionary<string, long>>();
	static readonly List<UM_TBM_Invite> invitations = new List<UM_TBM_Invite>();
	static readonly List<UM_TBM_Match> matches = new List<UM_TBM_Match>();
	static readonly List<string> achievements = new List<string>();

	internal static UM_ConnectionState connection = UM_ConnectionState.DISCONNECTED;
	internal static readonly UM_Player localPlayer = new UM_Player(LocalPlayerId, LocalPlayerName);

	// ---- for the host and the tests ----

	/// <summary>Replaces the state with what the file holds (nothing when it does not exist yet); later changes are written back to it.</summary>
	public static void Load(string path)
	{
		ClearData();
		file = path;
		if (!File.Exists(path)) return;
		JsonNode root = JsonNode.Parse(File.ReadAllText(path));
		if (root == null) return;

		if (root["players"] is JsonObject ps)
			foreach (var kv in ps) players[kv.Key] = new UM_Player(kv.Key, (string)kv.Value ?? string.Empty);
		if (root["friends"] is JsonArray fs)
			foreach (JsonNode f in fs) { string id = (string)f; Known(id); if (!friends.Contains(id)) friends.Add(id); }
		if (root["scores"] is JsonObject ss)
			foreach (var board in ss)
				foreach (var entry in (JsonObject)board.Value)
				{
					Known(entry.Key);
					Board(board.Key)[entry.Key] = (long)entry.Value;
				}
		if (root["invitations"] is JsonArray ins)
			foreach (JsonNode i in ins)
				invitations.Add(new UM_TBM_Invite((string)i["id"], Participant(1, (string)i["from"], UM_TBM_Outcome.None), Bytes(i["data"])));
		if (root["matches"] is JsonArray ms)
			foreach (JsonNode m in ms)
			{
				var match = new UM_TBM_Match((string)m["id"]);
				match.Status = Enum.Parse<UM_TBM_MatchStatus>((string)m["status"] ?? "Active", true);
				match.turn = (string)m["turn"] ?? string.Empty;
				match.Data = Bytes(m["data"]);
				foreach (JsonNode p in (JsonArray)m["participants"] ?? new JsonArray())
					match.Participants.Add(Participant(match.Participants.Count + 1, (string)p["player"] ?? string.Empty,
						Enum.Parse<UM_TBM_Outcome>((string)p["outcome"] ?? "None", true)));
				matches.Add(match);
			}
		if (root["achievements"] is JsonArray acs)
			foreach (JsonNode a in acs) achievements.Add((string)a);
	}

	/// <summary>
	/// Empties everything, forgets the file and disconnects; also resets the other plugin stand-ins as
	/// a fresh start of the game would find them (their static events, the billing marks, the
	/// settings read from Resources, the recorder, the sound volume) and drops answers not yet delivered.
	/// </summary>
	public static void Reset()
	{
		ClearData();
		file = null;
		connection = UM_ConnectionState.DISCONNECTED;
		PluginCallbacks.Clear();
		UM_GameServiceManager.ResetEvents();
		TBM.Matchmaker.ResetStandIn();
		UM_InAppPurchaseManager.ResetStandIn();
		UltimateMobileSettings.ResetStandIn();
		RewardedVideoAds.ResetStandIn();
		VideoRecorder.ResetStandIn();
		ESoundManager.masterVolume = 1f;
	}

	public static void AddFriend(string id, string name)
	{
		Known(id).Name = name;
		if (!friends.Contains(id)) friends.Add(id);
		Save();
	}

	/// <summary>Sets a player's score on a leaderboard (lower is better: race times).</summary>
	public static void AddScore(string leaderboardId, string playerId, string name, long score)
	{
		if (playerId != LocalPlayerId) Known(playerId).Name = name;
		Board(leaderboardId)[playerId] = score;
		Save();
	}

	/// <summary>An invitation from another player to a match the inviter started.</summary>
	public static UM_TBM_Invite AddInvitation(string id, string inviterId, string inviterName, byte[] data = null)
	{
		Known(inviterId).Name = inviterName;
		var invite = new UM_TBM_Invite(id ?? NewId("invite_"), Participant(1, inviterId, UM_TBM_Outcome.None), data);
		invitations.Add(invite);
		Save();
		return invite;
	}

	/// <summary>A match of the local player against another; an outcome other than None ends it (the opponent gets the opposite).</summary>
	public static UM_TBM_Match AddMatch(string id, string opponentId, string opponentName, bool localPlayerTurn,
		UM_TBM_Outcome localOutcome = UM_TBM_Outcome.None, byte[] data = null)
	{
		if (!string.IsNullOrEmpty(opponentId)) Known(opponentId).Name = opponentName;
		UM_TBM_Match match = NewMatch(id, new[] { LocalPlayerId, opponentId ?? string.Empty }, localPlayerTurn ? 0 : 1, data);
		if (localOutcome != UM_TBM_Outcome.None)
		{
			match.Status = UM_TBM_MatchStatus.Ended;
			match.LocalParticipant.Outcome = localOutcome;
			match.Competitor.Outcome = UM_TBM_Match.Opposite(localOutcome);
		}
		Save();
		return match;
	}

	/// <summary>A player's score on a leaderboard, null when none.</summary>
	public static long? GetScore(string leaderboardId, string playerId)
	{
		return scores.TryGetValue(leaderboardId, out var board) && board.TryGetValue(playerId, out long s) ? s : (long?)null;
	}

	public static IReadOnlyList<UM_TBM_Match> Matches { get { return matches.ToArray(); } }
	public static IReadOnlyList<UM_TBM_Invite> Invitations { get { return invitations.ToArray(); } }
	public static IReadOnlyList<string> Achievements { get { return achievements.ToArray(); } }

	// ---- for the stand-ins ----

	internal static bool IsConnected { get { return connection == UM_ConnectionState.CONNECTED; } }

	internal static List<string> FriendIds { get { return friends; } }
	internal static List<UM_TBM_Match> MatchList { get { return matches; } }
	internal static List<UM_TBM_Invite> InvitationList { get { return invitations; } }

	internal static UM_Player FindPlayer(string id)
	{
		if (id == LocalPlayerId) return localPlayer;
		return id != null && players.TryGetValue(id, out UM_Player p) ? p : null;
	}

	/// <summary>Keeps the best (lowest) score; true when it changed.</summary>
	internal static bool SubmitScore(string leaderboardId, long score)
	{
		Dictionary<string, long> board = Board(leaderboardId);
		if (board.TryGetValue(LocalPlayerId, out long old) && old <= score) return false;
		board[LocalPlayerId] = score;
		Save();
		return true;
	}

	/// <summary>The scores of a leaderboard in rank order (lowest first); FRIENDS keeps the local player and friends.</summary>
	internal static List<UM_Score> Ranking(string leaderboardId, UM_CollectionType collection)
	{
		var list = new List<UM_Score>();
		if (!scores.TryGetValue(leaderboardId, out var board)) return list;
		int rank = 0;
		foreach (var kv in board.Where(kv => collection == UM_CollectionType.GLOBAL || kv.Key == LocalPlayerId || friends.Contains(kv.Key))
			.OrderBy(kv => kv.Value).ThenBy(kv => kv.Key, StringComparer.Ordinal))
			list.Add(new UM_Score(FindPlayer(kv.Key) ?? Known(kv.Key), kv.Value, ++rank));
		return list;
	}

	internal static void UnlockAchievement(string id)
	{
		if (!achievements.Contains(id)) achievements.Add(id);
		Save();
	}

	/// <summary>A new active match between players (first the one who started it); a "" player is a free auto-match seat.</summary>
	internal static UM_TBM_Match NewMatch(string id, string[] playerIds, int turnIndex, byte[] data)
	{
		var match = new UM_TBM_Match(id ?? NewId("match_"));
		foreach (string playerId in playerIds)
			match.Participants.Add(Participant(match.Participants.Count + 1, playerId ?? string.Empty, UM_TBM_Outcome.None));
		match.turn = match.Participants[turnIndex].ParticipantId;
		match.Data = data;
		matches.Add(match);
		return match;
	}

	/// <summary>Writes the state back to the file the run named, if any.</summary>
	internal static void Save()
	{
		if (file == null) return;
		var root = new JsonObject();
		var ps = new JsonObject();
		foreach (var kv in players) ps[kv.Key] = kv.Value.Name;
		root["players"] = ps;
		root["friends"] = new JsonArray(friends.Select(f => (JsonNode)f).ToArray());
		var ss = new JsonObject();
		foreach (var board in scores)
		{
			var b = new JsonObject();
			foreach (var kv in board.Value) b[kv.Key] = kv.Value;
			ss[board.Key] = b;
		}
		root["scores"] = ss;
		var ins = new JsonArray();
		foreach (UM_TBM_Invite i in invitations)
			ins.Add(new JsonObject { ["id"] = i.Id, ["from"] = i.Inviter.PlayerId, ["data"] = Base64(i.data) });
		root["invitations"] = ins;
		var ms = new JsonArray();
		foreach (UM_TBM_Match m in matches)
		{
			var parts = new JsonArray();
			foreach (UM_TBM_Participant p in m.Participants)
				parts.Add(new JsonObject { ["player"] = p.PlayerId, ["outcome"] = p.Outcome.ToString() });
			ms.Add(new JsonObject { ["id"] = m.Id, ["status"] = m.Status.ToString(), ["turn"] = m.turn, ["data"] = Base64(m.Data), ["participants"] = parts });
		}
		root["matches"] = ms;
		root["achievements"] = new JsonArray(achievements.Select(a => (JsonNode)a).ToArray());
		File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
	}

	static void ClearData()
	{
		players.Clear();
		friends.Clear();
		scores.Clear();
		invitations.Clear();
		matches.Clear();
		achievements.Clear();
	}

	static UM_Player Known(string id)
	{
		UM_Player p = FindPlayer(id);
		if (p == null) players[id] = p = new UM_Player(id, string.Empty);
		return p;
	}

	static Dictionary<string, long> Board(string leaderboardId)
	{
		if (!scores.TryGetValue(leaderboardId, out var board)) scores[leaderboardId] = board = new Dictionary<string, long>();
		return board;
	}

	static UM_TBM_Participant Participant(int place, string playerId, UM_TBM_Outcome outcome)
	{
		UM_Player player = string.IsNullOrEmpty(playerId) ? null : (FindPlayer(playerId) ?? Known(playerId));
		return new UM_TBM_Participant("p_" + place, playerId ?? string.Empty, player) { Outcome = outcome };
	}

	static string NewId(string prefix)
	{
		for (int n = 1; ; n++)
		{
			string id = prefix + n;
			if (matches.All(m => m.Id != id) && invitations.All(i => i.Id != id)) return id;
		}
	}

	static byte[] Bytes(JsonNode node)
	{
		string s = (string)node;
		return string.IsNullOrEmpty(s) ? null : Convert.FromBase64String(s);
	}

	static string Base64(byte[] data) { return data == null ? string.Empty : Convert.ToBase64String(data); }
}

/// <summary>
/// Not a plugin type: delivers the stand-ins' answers on the next frame, as a service's answers
/// arrive after the call returns (callers subscribe after calling, or react by calling again).
/// </summary>
internal static class PluginCallbacks
{
	static List<Action> queue = new List<Action>();
	static Runner runner;

	internal static void Post(Action action)
	{
		queue.Add(action);
		if (runner == null)
		{
			var go = new GameObject("PluginCallbacks");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
	}

	internal static void Clear() { queue.Clear(); }

	internal class Runner : MonoBehaviour
	{
		void Update()
		{
			List<Action> due = queue;
			queue = new List<Action>();
			foreach (Action a in due) a();
		}
	}
}
