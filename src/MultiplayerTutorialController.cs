/*
 * Tracks multiplayer tutorial progress, which is stored in the player data, and raises
 * TutorialStateChanged on each step. The tutorial can only start once eleven tracks are no longer
 * closed; until it starts, multiplayer counts as locked. GoNextStep advances the stored state by
 * one enum value until it reaches Ended.
 */
using System;
using UnityEngine;

public static class MultiplayerTutorialController
{
    /// <summary>
    /// Starts with an empty handler, so it can be invoked without a null check even when nothing
    /// has subscribed.
    /// </summary>
    public static event Action TutorialStateChanged = () => { };

    public static bool IsLocked()
    {
        return GetCurrentState() == MultiplayerTutorialState.NotStarted;
    }

    public static void GoNextStep()
    {
        if (GetCurrentState() != MultiplayerTutorialState.Ended)
        {
            var playerData = Singletone<PlayerData>.Instance;
			// Steps to the next integer value of the enum, so the tutorial follows the enum's
			// numeric order; the guard above stops it from moving past Ended.
			playerData.TutorialMultiplayerState = (MultiplayerTutorialState)((int)playerData.TutorialMultiplayerState + 1);  
			Debug.Log("New tutorial state is " + Singletone<PlayerData>.Instance.TutorialMultiplayerState.ToString());
            TutorialStateChanged();
        }
    }

    public static void TryStartMultiplayerTutorial()
    {
        if (GetCurrentState() == MultiplayerTutorialState.NotStarted && TracksAmountTermIsDone())
        {
            GoNextStep();
        }
    }

    public static bool IsTutorInProgress()
    {
        return GetCurrentState() == MultiplayerTutorialState.InProgress;
    }

    private static MultiplayerTutorialState GetCurrentState()
    {
        return Singletone<PlayerData>.Instance.TutorialMultiplayerState;
    }

    private static bool TracksAmountTermIsDone()
    { 
        int activeTrackCount = 0; 
        foreach (TrackTemplate template in NonMonoSingleton<TracksConfig>.Instance.Tracks.Values)
        {
            if (template.State != TrackState.Closed)
            {
                ++activeTrackCount;
            }

            // The check runs inside the loop, so counting stops at the eleventh track that is not
            // closed; with fewer than eleven the method returns false.
            if (activeTrackCount == 11)
            {
                return true;
            }
        }

        return false;
    }
}
