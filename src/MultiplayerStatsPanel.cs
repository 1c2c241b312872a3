/*
 * Fills the multiplayer statistics labels from the player data each time the panel is enabled:
 * wins, losses, coins earned, best win streak and favourite bike name. The values are not
 * refreshed while the panel stays enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerStatsPanel : MonoBehaviour
{
    public Text Wins;
    public Text Losses;
    public Text CoinsEarned;
    public Text WinStreak;
    public Text FavouriteBike;

    void OnEnable()
    {
        Wins.text = Singletone<PlayerData>.Instance.MultiplpayerWins.ToString();
        Losses.text = Singletone<PlayerData>.Instance.MultiplpayerLosses.ToString();
        CoinsEarned.text = Singletone<PlayerData>.Instance.MultiplpayerCoinsEarned.ToString();
        WinStreak.text = Singletone<PlayerData>.Instance.MultiplpayerBestWinStreak.ToString();
        FavouriteBike.text = Singletone<PlayerData>.Instance.GetFavouriteMultiplayerBikeName();
    }
}
