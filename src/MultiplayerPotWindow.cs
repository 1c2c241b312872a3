/*
 * Drives the window shown before a multiplayer match, displaying the opponent and letting the
 * player pick the stake. Each SetWindow overload records where the match came from and fills in
 * the name and avatar, loading the photo asynchronously. The arrow buttons cycle through fixed
 * stake values and publish the choice to static fields. The play button checks the connection,
 * takes the stake from the player's coins and starts the match in the way the recorded source
 * requires. Disabling the window clears the source and every opponent reference.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MultiplayerPotWindow : MonoBehaviour
{
    public Image EnemyAvatar;
    public Sprite DefaultAvatar;
    public Text EnemyName;
    private string EnemyID;
    /// <summary>
    /// Starts at index 2, so the first opening shows 300; the index is kept between openings of the
    /// same instance.
    /// </summary>
    private int PotIndex = 2;
    /// <summary>
    /// Stake values in coins; 0 is shown as the localized "free" text instead of a number.
    /// </summary>
    private int[] PotValues = new int[] {0, 150, 300, 500, 900}; 
    /// <summary>
    /// PotValue and LastSource are static, so they can be read without a reference to the window.
    /// </summary>
    public static int PotValue;

    private UM_Player TargetPlayer;
    private UM_TBM_Match MatchTpl;
    private UM_TBM_Invite InviteTpl;
    private UM_TBM_Participant CurrentCompetitor;
    public static MultiplayerMatchSource LastSource;

    public Text CoinsValueText;

    void OnEnable()
    {
        SetPotValue(PotIndex);
    }

    void OnDisable()
    {
        // Resets the source and unsubscribes any photo handler still waiting, so later photo loads
        // do not call back into this window.
        LastSource = MultiplayerMatchSource.none;
        if (TargetPlayer != null) TargetPlayer.SmallPhotoLoaded -= SetPlayerAvatar;
        if (CurrentCompetitor != null) CurrentCompetitor.SmallPhotoLoaded -= SetCompetitorAvatar;
        TargetPlayer = null;
        MatchTpl = null;
        InviteTpl = null;
        CurrentCompetitor = null;
    }

    public void SetWindow(string enemyName, MultiplayerMatchSource fromWhere)
    {
        LastSource = fromWhere;
        EnemyName.text = enemyName;
        // This overload has no player object, so it shows the default avatar and loads no photo.
        EnemyAvatar.overrideSprite = DefaultAvatar;
    }

    public void SetWindow(UM_Player enemyPlayer, MultiplayerMatchSource fromWhere)
    {
        LastSource = fromWhere;
        SetCompetitorInfo(enemyPlayer);
    }

    public void SetWindow(UM_TBM_Match match, MultiplayerMatchSource fromWhere)
    {
        LastSource = fromWhere;
        MatchTpl = match;
        SetCompetitorInfo(MatchTpl.Competitor);
    }

    public void SetWindow(UM_TBM_Invite invite, MultiplayerMatchSource fromWhere)
    {
        LastSource = fromWhere;
        InviteTpl = invite;
        SetCompetitorInfo(InviteTpl.Inviter);
    }

    private void SetCompetitorInfo(UM_Player currPlayer)
    {
        TargetPlayer = currPlayer;
        EnemyName.text = TargetPlayer.Name;
        TargetPlayer.SmallPhotoLoaded += SetPlayerAvatar;
        TargetPlayer.LoadSmallPhoto();
    }

    private void SetCompetitorInfo(UM_TBM_Participant currParticipant)
    {
        CurrentCompetitor = currParticipant;
        EnemyName.text = CurrentCompetitor.DisplayName;
        CurrentCompetitor.SmallPhotoLoaded += SetCompetitorAvatar;
        CurrentCompetitor.LoadSmallPhoto();
    }

    private void SetPlayerAvatar(Texture2D photo)
    {
        Debug.Log("SetPlayerAvatar loaded" + photo);
        // Each avatar handler unsubscribes itself on its first call, so one request sets the
        // avatar at most once; a null photo keeps the previous sprite.
        TargetPlayer.SmallPhotoLoaded -= SetPlayerAvatar;
        if (photo != null)
        {
            EnemyAvatar.overrideSprite = Sprite.Create(photo, new Rect(0, 0, photo.width, photo.height), new Vector2(0.5f, 0.5f));
        }
    }

    private void SetCompetitorAvatar(Texture2D photo)
    {
        Debug.Log("SetCompetitorInfo loaded" + photo);
        CurrentCompetitor.SmallPhotoLoaded -= SetCompetitorAvatar;
        if (photo != null)
        {
            EnemyAvatar.overrideSprite = Sprite.Create(photo, new Rect(0, 0, photo.width, photo.height), new Vector2(0.5f, 0.5f));
        }
    }

    private void SetPotValue(int newPotIndex)
    {
        PotValue = PotValues[newPotIndex];
		// The chosen stake is also stored on MultiplayerGameController.Pot.
		MultiplayerGameController.Pot = PotValue;
        if (PotValue == 0)
        {
            CoinsValueText.text = SA_Singleton<LocalizationController>.Instance.GetLocalizedString("free");
        }
        else
        {
            CoinsValueText.text = PotValue.ToString();
        }
    }

    public void ButtonLeftClick()
    {
        if (PotIndex == 0)
        {
            // The selection wraps around: left from index 0 goes to the last value, 900, and right
            // from the last value goes back to 0.
            PotIndex = PotValues.Length-1;
        }
        else
        {
            --PotIndex;
        }
        SetPotValue(PotIndex);
    }

    public void ButtonRightClick()
    {
        if (PotIndex == PotValues.Length-1)
        {
            PotIndex = 0;
        }
        else
        {
            ++PotIndex;
        }
        SetPotValue(PotIndex);
    }

    public void ButtonPlayHandler()
    {
        // Without a connection a popup is shown and no coins are taken.
        if (!SA_Singleton<UM_GameServiceManager>.Instance.IsConnected)
        {
            Singletone<PopUpController>.Instance.ShowPopUp(PopUp.multiplayer_bad_connection);
            return;
        }
        // The match only starts when ConsumeCoins returns true; otherwise nothing else happens
        // here.
        if (Singletone<MoneyController>.Instance.ConsumeCoins(PotValue))
        {
            MultiplayerGameController.ShowPreloader();
			switch (LastSource)
            {
				case MultiplayerMatchSource.random:
					Debug.Log("Statring Random Match");
					// A random match passes null for the player IDs, while a friend match passes
					// only the selected player's ID.
					MultiplayerGameController.FindMatch(null);
					break;

				case MultiplayerMatchSource.friend:
					Debug.Log("Statring Match with Firend");
					MultiplayerGameController.FindMatch(new string[] { TargetPlayer.PlayerId });
					break;

				case MultiplayerMatchSource.invite:
					Debug.Log("Accepting invite");
					TBM.Matchmaker.AcceptInvite(InviteTpl);
					break;

				case MultiplayerMatchSource.rematch:
					Debug.Log("Rematching the match");
					// Rematch is called on the old match before that match is removed.
					MatchTpl.Rematch();
					MatchTpl.Remove();
					break;

				case MultiplayerMatchSource.activematch:
					Debug.Log("Starting active match");
					TBM.Matchmaker.LoadMatch(MatchTpl.Id);
				    break;

                case MultiplayerMatchSource.fake:
                    Debug.Log("Load Fake duel");
                    // The fake duel gives the stake straight back through AddMoney, so it costs no
                    // coins, then marks the game as multiplayer and loads Track1.
                    Singletone<MoneyController>.Instance.AddMoney(PotValue, ST_MoneyRewardType.Cheat);
                    Singletone<PlayerData>.Instance.MultiplayerGame = true;
                    SingletonePrefab<MultiplayerUIController>.Instance.HideMultiplayer();
                    SA_Singleton<LevelLoader>.Instance.LoadLevel(Scene.Track1);
                    break;

				default:
					// Any other source, including none, only writes a log message here.
					Debug.Log("Undefined information for match start");
					break;
			}
        }
    }
}
