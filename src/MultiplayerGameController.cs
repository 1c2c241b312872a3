using UnityEngine;

/// <summary>
/// The multiplayer match: the stake, the search preloader, finding a match and the data of the
/// match being played.
/// </summary>
public class MultiplayerGameController : MonoBehaviour
{
	/// <summary>
	/// The stake chosen in the stake window.
	/// </summary>
	public static int Pot;

	public static ST_TBM_MatchData CurrentMatchData;

	private static GameObject Preloader;

	public static void ShowPreloader ()
	{
		if (Preloader == null)
			Preloader = ResourcesManager.LoadObjectPrefab ("MultiplayerPreloader");
		Preloader.SetActive (true);
	}

	public static void HidePreloader ()
	{
		if (Preloader != null)
			Preloader.SetActive (false);
	}

	/// <summary>
	/// Looks for a match against these players, or a random opponent when there are none.
	/// </summary>
	public static void FindMatch (string[] playerIds)
	{
		TBM.Matchmaker.FindMatch (playerIds);
	}

	public static ST_TBM_MatchData InitMatchData (UM_TBM_Match match)
	{
		CurrentMatchData = new ST_TBM_MatchData (match);
		return CurrentMatchData;
	}
}
