/*
 * Shows a badge counting the duels that await the player: every pending invitation plus each match
 * where it is the local player's turn. The count refreshes on each matchmaker update and whenever
 * the badge is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerDuelsCounter : MonoBehaviour
{
    public GameObject CounterCircle;
    public Text CounterLabel;

    private void Awake()
    {
        TBM.Matchmaker.MatchesListUpdated += HandleMatchesListUpdated;
    }


    private void OnDestroy()
    {
        TBM.Matchmaker.MatchesListUpdated -= HandleMatchesListUpdated;
    }

    private void OnEnable()
    {
        HandleMatchesListUpdated();
    }

    int GetActiveMatches()
    {
        int activeMatches = TBM.Matchmaker.Invitations.Count;
        foreach (UM_TBM_Match match in TBM.Matchmaker.Matches)
        {
            if (match.IsLocalPlayerTurn)
            {
                activeMatches++;
            }
        }
        return activeMatches;
    }

    void HandleMatchesListUpdated()
    {
        Debug.Log("MultiplayerDuelsCounter:HandleMatchesListUpdated " + TBM.Matchmaker.Invitations.Count + " / " + TBM.Matchmaker.Matches.Count);
        Debug.Log(MultiplayerTutorialController.IsTutorInProgress());
        CounterCircle.SetActive(true);
        CounterLabel.text = GetActiveMatches().ToString();
        // During the tutorial the badge always reads 1. When multiplayer is locked, or nothing is
        // waiting, the badge is hidden.
        if (MultiplayerTutorialController.IsTutorInProgress())
        {
            CounterLabel.text = 1.ToString();
        }
        else if (MultiplayerTutorialController.IsLocked() || GetActiveMatches() == 0)
        {
            CounterCircle.SetActive(false);
        }
    }
}
