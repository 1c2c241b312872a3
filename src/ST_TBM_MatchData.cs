using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A turn-based match with the run of each participant who has raced it, read from and written
/// to the match's data: a count, then each run's package with its length.
/// </summary>
public class ST_TBM_MatchData
{
	public UM_TBM_Match Match;
	public List<MultiplayerReplayData> Replays = new List<MultiplayerReplayData> ();

	public ST_TBM_MatchData (UM_TBM_Match match)
	{
		Match = match;
		if (match.Data == null || match.Data.Length == 0)
			return;
		BinaryReader reader = new BinaryReader (new MemoryStream (match.Data));
		int count = reader.ReadInt32 ();
		for (int i = 0; i < count; i++)
			Replays.Add (new MultiplayerReplayData (reader.ReadBytes (reader.ReadInt32 ())));
	}

	/// <summary>
	/// The track of the first run; a match nobody has raced yet takes the player's last track.
	/// </summary>
	public TrackTemplate Track
	{
		get
		{
			if (Replays.Count > 0)
				return NonMonoSingleton<TracksConfig>.Instance.GetTrackTemplate (Replays[0].Track);
			return NonMonoSingleton<TracksConfig>.Instance.LastPlayedTrack;
		}
	}

	/// <summary>
	/// The runs packed for the match's data.
	/// </summary>
	public byte[] Package
	{
		get
		{
			MemoryStream stream = new MemoryStream ();
			BinaryWriter writer = new BinaryWriter (stream);
			writer.Write (Replays.Count);
			foreach (MultiplayerReplayData replay in Replays)
			{
				writer.Write (replay.Package.Length);
				writer.Write (replay.Package);
			}
			return stream.ToArray ();
		}
	}

	public MultiplayerReplayData GetReplay (string participantId)
	{
		return Replays.Find (r => r.ParticipantID == participantId);
	}

	/// <summary>
	/// The local player's stake, -1 while the player has not raced the match.
	/// </summary>
	public int LocalPlayerPot
	{
		get
		{
			MultiplayerReplayData replay = Match.LocalParticipant == null ? null : GetReplay (Match.LocalParticipant.Id);
			return replay == null ? -1 : replay.Pot;
		}
	}
}
