using UnityEngine;

/// <summary>
/// The race's progress bar, which marks where the rider crashed.
/// </summary>
public class TrackBarUI : Singletone<TrackBarUI>
{
	public GameObject DeathPoint;

	public void SetDeathPoint ()
	{
		DeathPoint.SetActive (true);
	}
}
