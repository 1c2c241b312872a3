/// <summary>
/// A track from the tracks data; its State is the player's progress, kept by PlayerData.
/// </summary>
public class TrackTemplate
{
	public string Id;
	public int TrackNumber;
	public string Name;
	public string BlockId;
	public string LeaderboardId;
	public int AdsFreeCoins;
	public int GoldRestarts;
	public int SilverRestarts;

	public int Index { get { return NonMonoSingleton<TracksConfig>.Instance.IndexOf (this); } }

	public TrackBlockTemplate Block { get { return NonMonoSingleton<TrackBlocksConfig>.Instance.Blocks[BlockId]; } }

	public bool IsLastLevel { get { return Index == NonMonoSingleton<TracksConfig>.Instance.Tracks.Count - 1; } }

	public TrackState State
	{
		get { return Singletone<PlayerData>.Instance.GetTrackState (Id); }
		set { Singletone<PlayerData>.Instance.SetTrackState (Id, value); }
	}
}
