// Stand-in for the Ultimate Mobile plugin's turn-based multiplayer (the TBM.Matchmaker front and
// its UM_TBM_* matches, participants, invitations and results), which runs over Google Play Games
// turn-based matches. Matches and invitations live in ServiceState; what the game does to them
// changes that state; the answers arrive on the next frame as the service's would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UM_TBM_MatchStatus { Active, Ended }

public enum UM_TBM_Outcome { None, Won, Lost, Tied, Left }

public class UM_TBM_MatchResult : UM_Result
{
	public UM_TBM_Match Match { get; private set; }

	public UM_TBM_MatchResult(bool succeeded, UM_TBM_Match match) : base(succeeded) { Match = match; }
}

public class UM_TBM_Participant
{
	readonly UM_Player player;

	public string ParticipantId { get; private set; }
	public string Id { get { return ParticipantId; } }

	/// <summary>"" for a free auto-match seat (no opponent has joined yet).</summary>
	public string PlayerId { get; private set; }
	public string DisplayName { get { return player != null ? player.Name : string.Empty; } }
	public UM_TBM_Outcome Outcome { get; internal set; }

	public event Action<Texture2D> SmallPhotoLoaded;

	internal UM_TBM_Participant(string participantId, string playerId, UM_Player player)
	{
		ParticipantId = participantId;
		PlayerId = playerId;
		this.player = player;
	}

	public void LoadSmallPhoto() { SmallPhotoLoaded?.Invoke(player != null ? player.SmallPhoto : null); }
}

public class UM_TBM_Invite
{
	internal readonly byte[] data;

	public string Id { get; private set; }
	public UM_TBM_Participant Inviter { get; private set; }

	internal UM_TBM_Invite(string id, UM_TBM_Participant inviter, byte[] data)
	{
		Id = id;
		Inviter = inviter;
		this.data = data;
	}
}

public class UM_TBM_Match
{
	/// <summary>The participant id whose turn it is.</summary>
	internal string turn = string.Empty;

	public string Id { get; private set; }
	public UM_TBM_MatchStatus Status { get; internal set; }
	public List<UM_TBM_Participant> Participants { get; private set; }
	public byte[] Data { get; internal set; }

	internal UM_TBM_Match(string id)
	{
		Id = id;
		Status = UM_TBM_MatchStatus.Active;
		Participants = new List<UM_TBM_Participant>();
	}

	public UM_TBM_Participant LocalParticipant { get { return Participants.FirstOrDefault(p => p.PlayerId == ServiceState.LocalPlayerId); } }

	/// <summary>The first participant who is not the local player.</summary>
	public UM_TBM_Participant Competitor { get { return Participants.FirstOrDefault(p => p.PlayerId != ServiceState.LocalPlayerId); } }

	public bool IsLocalPlayerTurn
	{
		get { UM_TBM_Participant me = LocalParticipant; return Status == UM_TBM_MatchStatus.Active && me != null && turn == me.ParticipantId; }
	}

	/// <summary>Stores the match data and hands the turn to the other participant.</summary>
	public bool TakeTurn(byte[] data)
	{
		if (!CanPlay("TakeTurn")) return false;
		Data = data;
		turn = Competitor.ParticipantId;
		ServiceState.Save();
		return true;
	}

	/// <summary>Ends the match: the local player won, lost or tied; the competitor gets the opposite.</summary>
	public bool Finish(UM_TBM_Outcome localOutcome, byte[] data = null)
	{
		if (!CanPlay("Finish")) return false;
		if (data != null) Data = data;
		LocalParticipant.Outcome = localOutcome;
		Competitor.Outcome = Opposite(localOutcome);
		Status = UM_TBM_MatchStatus.Ended;
		ServiceState.Save();
		return true;
	}

	/// <summary>A new match against the same competitor, the local player's turn first; answered through Matchmaker.MatchFoundEvent.</summary>
	public void Rematch()
	{
		UM_TBM_Match made = null;
		if (ServiceState.IsConnected && Status == UM_TBM_MatchStatus.Ended && Competitor != null)
		{
			made = ServiceState.NewMatch(null, new[] { ServiceState.LocalPlayerId, Competitor.PlayerId }, 0, null);
			ServiceState.Save();
			TBM.Matchmaker.Loaded(made);
		}
		TBM.Matchmaker.AnswerFound(made);
	}

	/// <summary>Drops the match from the player's list.</summary>
	public bool Remove()
	{
		if (!ServiceState.IsConnected) { Debug.LogWarning("UM_TBM_Match.Remove: not connected"); return false; }
		ServiceState.MatchList.Remove(this);
		TBM.Matchmaker.Matches.Remove(this);
		ServiceState.Save();
		return true;
	}

	/// <summary>The local player leaves during the turn, handing it to the next participant.</summary>
	public bool QuitInTurn(UM_TBM_Participant next)
	{
		if (!CanPlay("QuitInTurn")) return false;
		LocalParticipant.Outcome = UM_TBM_Outcome.Left;
		turn = next != null ? next.ParticipantId : Competitor.ParticipantId;
		ServiceState.Save();
		return true;
	}

	/// <summary>The local player leaves while it is another's turn.</summary>
	public bool QuitOutOfTurn()
	{
		if (!ServiceState.IsConnected || Status != UM_TBM_MatchStatus.Active || IsLocalPlayerTurn || LocalParticipant == null)
		{
			Debug.LogWarning("UM_TBM_Match.QuitOutOfTurn: not possible in match " + Id);
			return false;
		}
		LocalParticipant.Outcome = UM_TBM_Outcome.Left;
		ServiceState.Save();
		return true;
	}

	bool CanPlay(string what)
	{
		if (ServiceState.IsConnected && IsLocalPlayerTurn && Competitor != null) return true;
		Debug.LogWarning("UM_TBM_Match." + what + ": not the local player's turn in an active match " + Id + (ServiceState.IsConnected ? string.Empty : " (not connected)"));
		return false;
	}

	internal static UM_TBM_Outcome Opposite(UM_TBM_Outcome o)
	{
		switch (o)
		{
			case UM_TBM_Outcome.Won: return UM_TBM_Outcome.Lost;
			case UM_TBM_Outcome.Lost: return UM_TBM_Outcome.Won;
			case UM_TBM_Outcome.Tied: return UM_TBM_Outcome.Tied;
			default: return UM_TBM_Outcome.None;
		}
	}
}

namespace TBM
{
	public static class Matchmaker
	{
		public static event Action<UM_TBM_MatchResult> MatchFoundEvent;
		public static event Action<UM_TBM_MatchResult> MatchLoadedEvent;
		public static event Action<UM_TBM_MatchResult> InvitationAccepted;
		public static event Action MatchesListUpdated;

		/// <summary>The matches as last loaded by LoadMatchesInfo (empty while not connected).</summary>
		public static List<UM_TBM_Match> Matches { get; private set; } = new List<UM_TBM_Match>();

		/// <summary>The invitations as last loaded by LoadMatchesInfo (empty while not connected).</summary>
		public static List<UM_TBM_Invite> Invitations { get; private set; } = new List<UM_TBM_Invite>();

		/// <summary>Loads the player's matches and invitations, then raises MatchesListUpdated; nothing while not connected.</summary>
		public static void LoadMatchesInfo()
		{
			PluginCallbacks.Post(() =>
			{
				if (!ServiceState.IsConnected) return;
				Matches = new List<UM_TBM_Match>(ServiceState.MatchList);
				Invitations = new List<UM_TBM_Invite>(ServiceState.InvitationList);
				MatchesListUpdated?.Invoke();
			});
		}

		/// <summary>
		/// Starts a match, the local player's turn first: with the one player named, or, for null, with
		/// a random opponent (a free auto-match seat). Answered through MatchFoundEvent; fails when not
		/// connected or the named player is unknown.
		/// </summary>
		public static void FindMatch(string[] playerIds, byte[] data = null)
		{
			UM_TBM_Match made = null;
			if (ServiceState.IsConnected)
			{
				string opponent = playerIds == null || playerIds.Length == 0 ? string.Empty : playerIds[0];
				bool known = opponent.Length == 0 || (opponent != ServiceState.LocalPlayerId && ServiceState.FindPlayer(opponent) != null);
				if (known && (playerIds == null || playerIds.Length <= 1))
				{
					made = ServiceState.NewMatch(null, new[] { ServiceState.LocalPlayerId, opponent }, 0, data);
					ServiceState.Save();
					Loaded(made);
				}
			}
			AnswerFound(made);
		}

		/// <summary>Turns the invitation into an active match, the local player's turn; answered through InvitationAccepted.</summary>
		public static void AcceptInvite(UM_TBM_Invite invite)
		{
			UM_TBM_Match made = null;
			if (ServiceState.IsConnected && invite != null && ServiceState.InvitationList.Remove(invite))
			{
				Invitations.Remove(invite);
				made = ServiceState.NewMatch(invite.Id, new[] { invite.Inviter.PlayerId, ServiceState.LocalPlayerId }, 1, invite.data);
				ServiceState.Save();
				Loaded(made);
			}
			Answer(() => InvitationAccepted, made);
		}

		public static void DeclineInvite(UM_TBM_Invite invite)
		{
			if (!ServiceState.IsConnected) { Debug.LogWarning("Matchmaker.DeclineInvite: not connected"); return; }
			ServiceState.InvitationList.Remove(invite);
			Invitations.Remove(invite);
			ServiceState.Save();
		}

		/// <summary>Answered through MatchLoadedEvent; fails for an unknown match or when not connected.</summary>
		public static void LoadMatch(string matchId)
		{
			UM_TBM_Match found = ServiceState.IsConnected ? ServiceState.MatchList.FirstOrDefault(m => m.Id == matchId) : null;
			Answer(() => MatchLoadedEvent, found);
		}

		/// <summary>Raises MatchFoundEvent on the next frame: succeeded with the match, failed for null.</summary>
		internal static void AnswerFound(UM_TBM_Match match) { Answer(() => MatchFoundEvent, match); }

		static void Answer(Func<Action<UM_TBM_MatchResult>> handlers, UM_TBM_Match match)
		{
			var result = new UM_TBM_MatchResult(match != null, match);
			PluginCallbacks.Post(() => handlers()?.Invoke(result));
		}

		internal static void Loaded(UM_TBM_Match match)
		{
			if (!Matches.Contains(match)) Matches.Add(match);
		}

		/// <summary>On disconnecting: nothing is loaded any more.</summary>
		internal static void Forget()
		{
			Matches = new List<UM_TBM_Match>();
			Invitations = new List<UM_TBM_Invite>();
		}

		internal static void ResetStandIn()
		{
			MatchFoundEvent = null;
			MatchLoadedEvent = null;
			InvitationAccepted = null;
			MatchesListUpdated = null;
			Forget();
		}
	}
}
