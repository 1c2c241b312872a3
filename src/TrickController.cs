using UnityEngine;

/// <summary>
/// The race's trick score, kept at each checkpoint and restored by a restart.
/// </summary>
public class TrickController : SA_Singleton<TrickController>
{
	public bool CheckForTricks;
	public int Score;

	private int CheckpointScore;
	private BikeControl Bike;

	public void InitBike (BikeControl bike)
	{
		Bike = bike;
		CheckForTricks = true;
	}

	public void SaveCheckpointScore ()
	{
		CheckpointScore = Score;
	}

	public void BackToLastCheckpointScore ()
	{
		Score = CheckpointScore;
	}

	public void SendTricksInfo ()
	{
		ST_AnalyticManager.SendEvent ("Tricks", Bike != null ? Bike.BikeId : string.Empty, Score.ToString ());
	}
}
