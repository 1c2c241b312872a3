using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race time from the start until the finish. A checkpoint keeps it and a restart goes back
/// to it.
/// </summary>
public class RaceTimer : Singletone<RaceTimer>
{
	public Text TimerText;

	private float CurrentTime;
	private float CheckpointTime;

	void Update ()
	{
		GamePlayController race = Singletone<GamePlayController>.Instance;
		if (race.IsRaceStarted && !race.IsRaceFinished)
			CurrentTime += Time.deltaTime;
		TimerText.text = GetCurrentTimeText ();
	}

	public void SaveCheckpointTime ()
	{
		CheckpointTime = CurrentTime;
	}

	/// <summary>
	/// Back to the time kept at the last checkpoint, plus a penalty in seconds.
	/// </summary>
	public void BackToLastCheckpointTime (int penaltySeconds)
	{
		CurrentTime = CheckpointTime + penaltySeconds;
	}

	public float GetCurrnetTimeInSeconds ()
	{
		return CurrentTime;
	}

	public long GetCurrentGlobalTimeInMilliSec ()
	{
		return (long)Mathf.Round (CurrentTime * 1000f);
	}

	public string GetCurrentTimeForAnailitics ()
	{
		return Mathf.FloorToInt (CurrentTime).ToString ();
	}

	public string GetCurrentTimeText ()
	{
		return FormatTime (CurrentTime);
	}

	/// <summary>
	/// A time as mm:ss:mmm.
	/// </summary>
	public static string FormatTime (float seconds)
	{
		long ms = (long)Mathf.Round (seconds * 1000f);
		return string.Format ("{0:00}:{1:00}:{2:000}", ms / 60000, ms / 1000 % 60, ms % 1000);
	}
}
