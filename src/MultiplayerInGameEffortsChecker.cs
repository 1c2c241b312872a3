/*
 * Copies the player's current multiplayer efforts count into a text label on every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerInGameEffortsChecker : MonoBehaviour
{
    public Text EffortsCounter;

    void FixedUpdate()
    {
        EffortsCounter.text = Singletone<PlayerData>.Instance.CurrentMultiplayerEfforts.ToString();
    }
}
