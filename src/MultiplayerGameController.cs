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

	private MultiplayerPlayerPhoto Photo;

	/// <summary>
	/// A network race's finish shows its win screen, which FillUpWinScreen fills; each spawned
	/// bike carries the player's photo.
	/// </summary>
	void Awake ()
	{
		GetComponent<GamePlayController> ().OnLevelFinishedAction += Singletone<GameUIController>.Instance.FinishRace;
		GetComponent<GamePlayController> ().OnSpawnBike += ShowPlayerPhoto;
	}

	/// <summary>
	/// The match's local participant's photo over the player's rider, at its prefab's offset. The
	/// tutorial's fake duel has no match: its photo stays blank.
	/// </summary>
	void ShowPlayerPhoto ()
	{
		if (Photo == null)
		{
			Photo = ResourcesManager.LoadObjectPrefab ("MultiplayerPlayerPhoto").GetComponent<MultiplayerPlayerPhoto> ();
			if (CurrentMatchData != null)
				Photo.SetPlayer (CurrentMatchData.Match.LocalParticipant);
		}
		Photo.SetFollowedTransform (GetComponent<GamePlayController> ().CurrentPlayer.gameObject);
	}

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

	/// <summary>
	/// Records the local run with its stake into the match. While the other has not raced, the
	/// turn goes to them; else the faster run wins and the match ends. The tutorial's fake duel
	/// ends the tutorial instead.
	/// </summary>
	public void FillUpWinScreen (MultiplayerWinScreen winScreen)
	{
		float time = Singletone<RaceTimer>.Instance.GetCurrnetTimeInSeconds ();
		if (MultiplayerTutorialController.IsTutorInProgress ())
		{
			winScreen.SetValues ("you_won", time, -1f, Pot * 2);
			MultiplayerTutorialController.GoNextStep ();
			return;
		}
		UM_TBM_Match match = CurrentMatchData.Match;
		PlayerData data = Singletone<PlayerData>.Instance;
		GhostReplayData run = new GhostReplayData (data.CurrentBikeId, data.GetBikeLevel (data.CurrentBikeId),
			NonMonoSingleton<TracksConfig>.Instance.CurrentTrack.Id, time, new byte[0], string.Empty);
		CurrentMatchData.Replays.RemoveAll (r => r.ParticipantID == match.LocalParticipant.Id);
		CurrentMatchData.Replays.Add (new MultiplayerReplayData (match.LocalParticipant.Id, Pot, run));

		MultiplayerReplayData other = match.Competitor == null ? null : CurrentMatchData.GetReplay (match.Competitor.Id);
		if (other == null)
		{
			match.TakeTurn (CurrentMatchData.Package);
			winScreen.SetValues ("your_turn_done", time, -1f, Pot);
			return;
		}
		UM_TBM_Outcome outcome = time < other.FinishTime ? UM_TBM_Outcome.Won : (time > other.FinishTime ? UM_TBM_Outcome.Lost : UM_TBM_Outcome.Tied);
		match.Finish (outcome, CurrentMatchData.Package);
		string result = outcome == UM_TBM_Outcome.Won ? "you_won" : (outcome == UM_TBM_Outcome.Lost ? "you_lost" : "you_tied");
		winScreen.SetValues (result, time, other.FinishTime, Pot + other.Pot);
	}

	/// <summary>
	/// Goes back to the garage, leaving the match when the race is given up before its finish.
	/// </summary>
	public void Quit ()
	{
		bool givenUp = !GetComponent<GamePlayController> ().IsRaceFinished;
		if (givenUp && !MultiplayerTutorialController.IsTutorInProgress () && CurrentMatchData != null)
		{
			UM_TBM_Match match = CurrentMatchData.Match;
			if (match.IsLocalPlayerTurn)
				match.QuitInTurn (match.Competitor);
			else
				match.QuitOutOfTurn ();
		}
		SA_Singleton<LevelLoader>.Instance.LoadLevel (Scene.Garage);
	}
}
