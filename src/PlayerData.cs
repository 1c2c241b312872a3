/*
 * Keeps the player's progress, settings and multiplayer record in PlayerPrefs under fixed keys, so
 * each property reads or writes its key directly. Nothing is cached except the count of races in
 * this run. Booleans, dates and id lists go through small helpers that encode them as ints and
 * strings, and the getters supply first-launch defaults, such as the first bike, block and track
 * being open. The object survives scene loads, and only the first instance to wake in a process
 * counts the session.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress and settings, kept in PlayerPrefs so a restart keeps them.
/// CurrentSessionRaces counts the races of this run only.
/// </summary>
public class PlayerData : Singletone<PlayerData>
{
	/// <summary>
	/// Starts with an empty handler, so raising it needs no null check, even with no subscribers.
	/// </summary>
	public event Action GarageStateChanged = delegate { };

	/// <summary>
	/// Set once per run, when the first PlayerData wakes and counts the launch.
	/// </summary>
	private static bool IsSessionCounted = false;

	/// <summary>
	/// Held in memory only, so it starts at 0 on every launch while the stored counters carry over.
	/// </summary>
	private int _CurrentSessionRaces = 0;

	void Awake ()
	{
		// The static flag is shared by all instances, so a second PlayerData waking later in the
		// same run leaves SessionCounter alone. SessionCounter++ reads the stored value and writes
		// it back plus one.
		DontDestroyOnLoad (gameObject);
		if (!IsSessionCounted)
		{
			IsSessionCounted = true;
			SessionCounter++;
		}
	}

	#region Helpers
	/// <summary>
	/// Booleans are stored as 1 or 0, and any other stored number reads back as false.
	/// </summary>
	private static bool GetBool (string key, bool def = false)
	{
		return PlayerPrefs.GetInt (key, def ? 1 : 0) == 1;
	}

	private static void SetBool (string key, bool value)
	{
		PlayerPrefs.SetInt (key, value ? 1 : 0);
	}

	private static DateTime GetDate (string key)
	{
		// Dates are stored as their tick count in text. A missing key reads as DateTime.MinValue,
		// and text that isn't a number throws FormatException.
		string s = PlayerPrefs.GetString (key, string.Empty);
		return s == string.Empty ? DateTime.MinValue : new DateTime (long.Parse (s));
	}

	private static void SetDate (string key, DateTime value)
	{
		PlayerPrefs.SetString (key, value.Ticks.ToString ());
	}

	private static List<string> GetList (string key)
	{
		string s = PlayerPrefs.GetString (key, string.Empty);
		// A list is one comma-joined string with empty pieces dropped, so an empty or missing key
		// gives an empty list and an id containing a comma would come back split in two.
		return new List<string> (s.Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
	}

	private static void AddToList (string key, string value)
	{
		// Adds the value only if it is not already there, then rewrites the whole string; e.g.
		// "a,b" plus b stays "a,b", and plus c becomes "a,b,c".
		List<string> list = GetList (key);
		if (!list.Contains (value))
			list.Add (value);
		PlayerPrefs.SetString (key, string.Join (",", list.ToArray ()));
	}
	#endregion

	#region Garage
	public GarageStates GarageState
	{
		// A missing key reads as SofaScreen; the enum is stored as its number.
		get { return (GarageStates)PlayerPrefs.GetInt ("GarageState", (int)GarageStates.SofaScreen); }
		set
		{
			// The value is saved before the event fires, so handlers that read GarageState see the
			// new value.
			PlayerPrefs.SetInt ("GarageState", (int)value);
			GarageStateChanged ();
		}
	}

	public bool UserReturnedFromMap { get { return GetBool ("UserReturnedFromMap"); } set { SetBool ("UserReturnedFromMap", value); } }
	public bool UserReturnedToMultiplayer { get { return GetBool ("UserReturnedToMultiplayer"); } set { SetBool ("UserReturnedToMultiplayer", value); } }
	public bool UserReturnedToChooseBike { get { return GetBool ("UserReturnedToChooseBike"); } set { SetBool ("UserReturnedToChooseBike", value); } }
	public bool UserReturnedToCustomization { get { return GetBool ("UserReturnedToCustomization"); } set { SetBool ("UserReturnedToCustomization", value); } }
	public bool UserReturnedToUpgrades { get { return GetBool ("UserReturnedToUpgrades"); } set { SetBool ("UserReturnedToUpgrades", value); } }
	public bool UserReturnedToSofa { get { return GetBool ("UserReturnedToSofa"); } set { SetBool ("UserReturnedToSofa", value); } }

	public bool WasFirstOutfitClick { get { return GetBool ("WasFirstOutfitClick"); } set { SetBool ("WasFirstOutfitClick", value); } }
	public bool WasFirstPurchase { get { return GetBool ("WasFirstPurchase"); } set { SetBool ("WasFirstPurchase", value); } }
	public bool WasUnsuccessfulPurchase { get { return GetBool ("WasUnsuccessfulPurchase"); } set { SetBool ("WasUnsuccessfulPurchase", value); } }
	public bool NeedUpgradeInfoFinished { get { return GetBool ("NeedUpgradeInfoFinished"); } set { SetBool ("NeedUpgradeInfoFinished", value); } }
	public bool NeedUpgradePopUpShowed { get { return GetBool ("NeedUpgradePopUpShowed"); } set { SetBool ("NeedUpgradePopUpShowed", value); } }
	public bool TutorialEnded { get { return GetBool ("TutorialEnded"); } set { SetBool ("TutorialEnded", value); } }

	public MultiplayerTutorialState TutorialMultiplayerState
	{
		// Defaults to the enum's value 0.
		get { return (MultiplayerTutorialState)PlayerPrefs.GetInt ("TutorialMultiplayerState", 0); }
		set { PlayerPrefs.SetInt ("TutorialMultiplayerState", (int)value); }
	}
	#endregion

	#region Settings
	/// <summary>
	/// Volumes default to 1, shadows and interstitials default to on, and the other flags default
	/// to off.
	/// </summary>
	public float SoundVolume { get { return PlayerPrefs.GetFloat ("SoundVolume", 1f); } set { PlayerPrefs.SetFloat ("SoundVolume", value); } }
	public float MusicVolume { get { return PlayerPrefs.GetFloat ("MusicVolume", 1f); } set { PlayerPrefs.SetFloat ("MusicVolume", value); } }
	public bool GameShadowsState { get { return GetBool ("GameShadowsState", true); } set { SetBool ("GameShadowsState", value); } }
	public bool RePlayState { get { return GetBool ("RePlayState"); } set { SetBool ("RePlayState", value); } }
	public bool IsIntersticialsEnabled { get { return GetBool ("IsIntersticialsEnabled", true); } set { SetBool ("IsIntersticialsEnabled", value); } }

	public ControlType ControlType
	{
		// Default 0 is buttons.
		get { return (ControlType)PlayerPrefs.GetInt ("ControlType", 0); }
		set { PlayerPrefs.SetInt ("ControlType", (int)value); }
	}
	#endregion

	#region Counters
	public int SessionCounter { get { return PlayerPrefs.GetInt ("SessionCounter", 0); } set { PlayerPrefs.SetInt ("SessionCounter", value); } }
	public int PurchaseCount { get { return PlayerPrefs.GetInt ("PurchaseCount", 0); } set { PlayerPrefs.SetInt ("PurchaseCount", value); } }
	public int StarsCount { get { return PlayerPrefs.GetInt ("StarsCount", 0); } set { PlayerPrefs.SetInt ("StarsCount", value); } }

	public int CurrentSessionRaces { get { return _CurrentSessionRaces; } set { _CurrentSessionRaces = value; } }
	#endregion

	#region Bikes, tracks, customization
	public string CurrentBikeId
	{
		// With no saved bike, the first bike in BikesList is current. An empty list throws
		// ArgumentOutOfRangeException here, as it does in IsBikeUnlocked and
		// GetFavouriteMultiplayerBikeName.
		get { return PlayerPrefs.GetString ("CurrentBikeId", NonMonoSingleton<BikesConfig>.Instance.BikesList[0].Id); }
		set { PlayerPrefs.SetString ("CurrentBikeId", value); }
	}

	/// <summary>
	/// The first bike of the list is the player's from the start.
	/// </summary>
	public bool IsBikeUnlocked (string bikeId)
	{
		// The first bike counts as unlocked whatever is stored. UnlockBike only ever writes true,
		// and nothing here locks a bike again.
		return bikeId == NonMonoSingleton<BikesConfig>.Instance.BikesList[0].Id || GetBool ("BikeUnlocked_" + bikeId);
	}

	public void UnlockBike (string bikeId)
	{
		SetBool ("BikeUnlocked_" + bikeId, true);
	}

	public int GetBikeLevel (string bikeId)
	{
		// A bike never upgraded reads as level 1.
		return PlayerPrefs.GetInt ("BikeLevel_" + bikeId, 1);
	}

	public void SetBikeLevel (string bikeId, int level)
	{
		PlayerPrefs.SetInt ("BikeLevel_" + bikeId, level);
	}

	public string CurrentTrackBlock
	{
		// Blocks follow the same rule: the first block in BlocksList is the default current block
		// and is always unlocked.
		get { return PlayerPrefs.GetString ("CurrentTrackBlock", NonMonoSingleton<TrackBlocksConfig>.Instance.BlocksList[0].Id); }
		set { PlayerPrefs.SetString ("CurrentTrackBlock", value); }
	}

	/// <summary>
	/// The first block is open from the start.
	/// </summary>
	public bool IsBlockUnlocked (string blockId)
	{
		return blockId == NonMonoSingleton<TrackBlocksConfig>.Instance.BlocksList[0].Id || GetBool ("BlockUnlocked_" + blockId);
	}

	public void UnlockBlock (string blockId)
	{
		SetBool ("BlockUnlocked_" + blockId, true);
	}

	public string LastPlayedTrackId
	{
		get { return PlayerPrefs.GetString ("LastPlayedTrackId", NonMonoSingleton<TracksConfig>.Instance.GetTrackTemplate (0).Id); }
		set { PlayerPrefs.SetString ("LastPlayedTrackId", value); }
	}

	/// <summary>
	/// The first track is open from the start; the others are closed until reached.
	/// </summary>
	public TrackState GetTrackState (string trackId)
	{
		// With nothing stored, the track at index 0 reads Played and every other track reads
		// Closed; once a state is stored, it wins for both.
		TrackState def = trackId == NonMonoSingleton<TracksConfig>.Instance.GetTrackTemplate (0).Id ? TrackState.Played : TrackState.Closed;
		return (TrackState)PlayerPrefs.GetInt ("TrackState_" + trackId, (int)def);
	}

	public void SetTrackState (string trackId, TrackState state)
	{
		PlayerPrefs.SetInt ("TrackState_" + trackId, (int)state);
	}

	public int GetCustomizationStatus (string itemId)
	{
		// 0 for an item never unlocked, 1 after UnlockCustomization.
		return PlayerPrefs.GetInt ("Customization_" + itemId, 0);
	}

	public void UnlockCustomization (string itemId)
	{
		PlayerPrefs.SetInt ("Customization_" + itemId, 1);
	}
	#endregion

	#region Keys
	public bool HasKey (string key)
	{
		// Only whether the key exists counts, not its stored value; the Key_ prefix keeps these
		// apart from the other entries.
		return PlayerPrefs.HasKey ("Key_" + key);
	}

	public void SetKey (string key)
	{
		PlayerPrefs.SetInt ("Key_" + key, 1);
	}
	#endregion

	#region Lottery, offers, daily challenge
	/// <summary>
	/// A missing date reads as DateTime.MinValue.
	/// </summary>
	public DateTime LastLotteryDate { get { return GetDate ("LastLotteryDate"); } set { SetDate ("LastLotteryDate", value); } }
	public bool LotteryWasRestored { get { return GetBool ("LotteryWasRestored"); } set { SetBool ("LotteryWasRestored", value); } }

	/// <summary>
	/// The offer on show and when it was shown.
	/// </summary>
	public string CurrentOfferID { get { return PlayerPrefs.GetString ("CurrentOfferID", string.Empty); } set { PlayerPrefs.SetString ("CurrentOfferID", value); } }
	public DateTime OfferStartDate { get { return GetDate ("OfferStartDate"); } set { SetDate ("OfferStartDate", value); } }

	/// <summary>
	/// The discount in percent of the offer on show, 0 when none is.
	/// </summary>
	public int GetOfferDiscountByID ()
	{
		// An empty or unknown CurrentOfferID finds no offer, and the discount is 0.
		DiscountOfferTemplate offer = NonMonoSingleton<DiscountOffersConfig>.Instance.GetOfferByID (CurrentOfferID);
		return offer == null ? 0 : offer.Discount;
	}

	/// <summary>
	/// Offers whose time is over; they are not shown again.
	/// </summary>
	public bool IsOfferEnded (string offerId)
	{
		// Looks the id up in the comma list under EndedOffers; an id added twice is stored once.
		return GetList ("EndedOffers").Contains (offerId);
	}

	public void AddOfferToEndedList (string offerId)
	{
		AddToList ("EndedOffers", offerId);
	}

	public int DailyChallengeProgress { get { return PlayerPrefs.GetInt ("DailyChallengeProgress", 0); } set { PlayerPrefs.SetInt ("DailyChallengeProgress", value); } }
	public int DailyChallengeCurrentProgressCounter { get { return PlayerPrefs.GetInt ("DailyChallengeCurrentProgressCounter", 0); } set { PlayerPrefs.SetInt ("DailyChallengeCurrentProgressCounter", value); } }
	#endregion

	#region Multiplayer
	public bool MultiplayerGame { get { return GetBool ("MultiplayerGame"); } set { SetBool ("MultiplayerGame", value); } }
	public int CurrentMultiplayerEfforts { get { return PlayerPrefs.GetInt ("CurrentMultiplayerEfforts", 0); } set { PlayerPrefs.SetInt ("CurrentMultiplayerEfforts", value); } }
	/// <summary>
	/// Stored under key strings spelled exactly like the properties; changing a key string would
	/// start that counter at 0 again.
	/// </summary>
	public int MultiplpayerWins { get { return PlayerPrefs.GetInt ("MultiplpayerWins", 0); } set { PlayerPrefs.SetInt ("MultiplpayerWins", value); } }
	public int MultiplpayerLosses { get { return PlayerPrefs.GetInt ("MultiplpayerLosses", 0); } set { PlayerPrefs.SetInt ("MultiplpayerLosses", value); } }
	public int MultiplpayerCoinsEarned { get { return PlayerPrefs.GetInt ("MultiplpayerCoinsEarned", 0); } set { PlayerPrefs.SetInt ("MultiplpayerCoinsEarned", value); } }
	public int MultiplpayerBestWinStreak { get { return PlayerPrefs.GetInt ("MultiplpayerBestWinStreak", 0); } set { PlayerPrefs.SetInt ("MultiplpayerBestWinStreak", value); } }

	public bool IsMatchIgnored (string matchId)
	{
		return GetList ("IgnoredMatches").Contains (matchId);
	}

	public void AddMatchToIgnoreList (string matchId)
	{
		AddToList ("IgnoredMatches", matchId);
	}

	/// <summary>
	/// Wins and losses against the participant's player; none for an unknown one.
	/// </summary>
	public ParticipantStats GetMultiplayerStatsForParticipant (UM_TBM_Participant participant)
	{
		ParticipantStats stats = new ParticipantStats ();
		// A null participant or an empty PlayerId returns zero wins and losses without reading
		// anything.
		if (participant != null && participant.PlayerId != string.Empty)
		{
			stats.Wins = PlayerPrefs.GetInt ("MultiplayerWinsVs_" + participant.PlayerId, 0);
			stats.Looses = PlayerPrefs.GetInt ("MultiplayerLossesVs_" + participant.PlayerId, 0);
		}
		return stats;
	}

	/// <summary>
	/// A win also lengthens the current streak and the best one with it.
	/// </summary>
	public void IncrementWinForParticipant (UM_TBM_Participant participant)
	{
		// Reads the current count through GetMultiplayerStatsForParticipant and stores it plus
		// one. A streak of 3 with a best of 3 becomes 4 with a best of 4, while with a best of 6
		// only the streak moves. A null participant throws NullReferenceException at
		// participant.PlayerId.
		PlayerPrefs.SetInt ("MultiplayerWinsVs_" + participant.PlayerId, GetMultiplayerStatsForParticipant (participant).Wins + 1);
		int streak = PlayerPrefs.GetInt ("MultiplayerWinStreak", 0) + 1;
		PlayerPrefs.SetInt ("MultiplayerWinStreak", streak);
		if (streak > MultiplpayerBestWinStreak)
			MultiplpayerBestWinStreak = streak;
	}

	/// <summary>
	/// A loss ends the current streak.
	/// </summary>
	public void IncrementLooseForParticipant (UM_TBM_Participant participant)
	{
		PlayerPrefs.SetInt ("MultiplayerLossesVs_" + participant.PlayerId, GetMultiplayerStatsForParticipant (participant).Looses + 1);
		// Resets the current streak to 0; the best streak is kept.
		PlayerPrefs.SetInt ("MultiplayerWinStreak", 0);
	}

	/// <summary>
	/// Counts a multiplayer race on the current bike.
	/// </summary>
	public void IncreaseCurrentMultiplayerBikeCounter ()
	{
		// The race counts against whatever CurrentBikeId is at the moment of the call.
		string key = "MultiplayerBikeRaces_" + CurrentBikeId;
		PlayerPrefs.SetInt (key, PlayerPrefs.GetInt (key, 0) + 1);
	}

	/// <summary>
	/// The name of the bike raced most in multiplayer, the first bike's on a tie or with none raced.
	/// </summary>
	public string GetFavouriteMultiplayerBikeName ()
	{
		// Only a strictly higher count replaces the favourite, so on a tie the earlier bike in the
		// list stays. Counts 0, 5, 5 pick the second bike, and all zeros pick the first.
		BikeTemplate favourite = NonMonoSingleton<BikesConfig>.Instance.BikesList[0];
		int most = 0;
		foreach (BikeTemplate bike in NonMonoSingleton<BikesConfig>.Instance.BikesList)
		{
			int races = PlayerPrefs.GetInt ("MultiplayerBikeRaces_" + bike.Id, 0);
			if (races > most)
			{
				most = races;
				favourite = bike;
			}
		}
		return favourite.Name;
	}
	#endregion
}
