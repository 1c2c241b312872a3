/*
 * One row in the duel list, set up as a tutorial fake, from an invitation, or from a turn-based
 * match. It shows the opponent's name, avatar, friend badge and win/loss tally. It chooses button
 * text and pot label from match status and turn, and sends the action button to the pot panel with
 * a source matching how it was set up. Setting up from an ended match settles it once: payout and
 * stats are applied and its id goes on PlayerData's ignore list. Close declines invites, removes
 * ended matches, or refunds the stake and quits active ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerDuelPanel: MonoBehaviour
{
	public Text PlayerName;
	public Text WinsCounter;
	public Text DefeatsCounter;
	public Text ButtonsText;
	public Button CloseButton;
	public Image PlayerAvatar;
	public Image BackgroundImage;
	public Sprite NormalSprite;
	public Sprite WaitingSprite;
	public GameObject ActionButton;
	public GameObject WaitingPanel;
	public GameObject IsFriend;
	public GameObject MiddleLine;
	public Text PotLabel;
	public Text PotLValue;
	UM_TBM_Match MatchTpl;
	UM_TBM_Invite InviteTpl;
	UM_TBM_Participant Competitor;
	ST_TBM_MatchData _MatchData;
	/// <summary>
	/// Longer names are cut to 25 characters and followed by "...".
	/// </summary>
	private int PlayerNameMaxLength = 25;
	private bool IsFake;
	

	/// <summary>
	/// Detaches the photo handler in case the photo never arrived before the row was destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (Competitor != null)
		{
			Competitor.SmallPhotoLoaded -= HandleSmallPhotoLoaded;
		}
	}

	/// <summary>
	/// A null participant gets the "matching" label with no photo or friend badge.
	/// </summary>
	private void SetCompetitor(UM_TBM_Participant participant)
	{
		Competitor = participant;
		SetWinsLosses(Competitor);
		if (Competitor != null)
		{
			PlayerName.text = Competitor.DisplayName.Length <= PlayerNameMaxLength ? Competitor.DisplayName : Competitor.DisplayName.Substring(0, PlayerNameMaxLength) + "...";

			// An empty display name also falls back to the "matching" label.
			if (PlayerName.text.Length == 0)
			{
				PlayerName.text = LocalizationController.Instance.GetLocalizedString("matching");
			}

			// The handler is attached before the load starts, so the callback is not missed.
			Competitor.SmallPhotoLoaded += HandleSmallPhotoLoaded;
			Competitor.LoadSmallPhoto();
			if (SA_Singleton<UM_GameServiceManager>.Instance.IsParticipantFriend(Competitor))
			{
				IsFriend.SetActive(true);
			}
			else
			{
				IsFriend.SetActive(false);
			}
		}
		else
		{
			PlayerName.text = LocalizationController.Instance.GetLocalizedString("matching");
		}
	}

	private void HandleSmallPhotoLoaded(Texture2D photo)
	{
		// The handler detaches itself, so each load updates the avatar at most once; a null photo
		// leaves the current avatar in place.
		Competitor.SmallPhotoLoaded -= HandleSmallPhotoLoaded;
		if (photo != null)
		{
			PlayerAvatar.sprite = Sprite.Create(photo, new Rect(0, 0, photo.width, photo.height), new Vector2(0.5f, 0.5f));
		}
	}

	private void SetWinsLosses(UM_TBM_Participant currParticipant)
	{
		WinsCounter.text = LocalizationController.Instance.GetLocalizedString("wins") + ":" + Singletone<PlayerData>.Instance.GetMultiplayerStatsForParticipant(currParticipant).Wins;
		DefeatsCounter.text = LocalizationController.Instance.GetLocalizedString("losses") + ":" + Singletone<PlayerData>.Instance.GetMultiplayerStatsForParticipant(currParticipant).Looses;
	}

	void SetNormalPanelState()
	{		
		BackgroundImage.overrideSprite = NormalSprite;
		ActionButton.SetActive(true);
		WaitingPanel.SetActive(false);
		MiddleLine.SetActive(true);
	}

	/// <summary>
	/// Used when it is the opponent's turn: the action button is hidden and the waiting panel
	/// shows.
	/// </summary>
	void SetWaitingPanelState()
	{
		BackgroundImage.overrideSprite = WaitingSprite;
		ActionButton.SetActive(false);
		WaitingPanel.SetActive(true);
		MiddleLine.SetActive(false);
	}

	public void InitWithFake()
	{
		SetNormalPanelState();
		IsFriend.SetActive(false);
		IsFake = true;
		PlayerName.text = LocalizationController.Instance.GetLocalizedString("fake_player");
		ButtonsText.text = LocalizationController.Instance.GetLocalizedString("accept");
		PotLabel.text = LocalizationController.Instance.GetLocalizedString("pot") + ":";
		// The tutorial row shows a fixed pot value as text; no match or invite is behind it.
		PotLValue.text = "300";
	}

	public void InitWithInvite(UM_TBM_Invite inviteInfo)
	{
		InviteTpl = inviteInfo;
		SetNormalPanelState();
		SetCompetitor(inviteInfo.Inviter);
		ButtonsText.text = LocalizationController.Instance.GetLocalizedString("accept");
		PotLabel.text = LocalizationController.Instance.GetLocalizedString("pot") + ":";
		PotLValue.text = "-----";
	}

	public void InitWithMatch(UM_TBM_Match matchInfo)
	{		
		MatchTpl = matchInfo;
		_MatchData = new ST_TBM_MatchData(MatchTpl);
		SetNormalPanelState();
		// Settlement runs before the labels are set, so stats are already counted by the time
		// SetCompetitor shows the tally.
		CheckMatchForReward(_MatchData);
		SetCompetitor(matchInfo.Competitor);
		if (MatchTpl.Status == UM_TBM_MatchStatus.Ended)
		{
			ButtonsText.text = LocalizationController.Instance.GetLocalizedString("rematch");
			if (MatchTpl.LocalParticipant.Outcome == UM_TBM_Outcome.Won)
			{
				PotLabel.text = LocalizationController.Instance.GetLocalizedString("you_won") + ":";
			}
			else if (MatchTpl.LocalParticipant.Outcome == UM_TBM_Outcome.Lost)
			{
				PotLabel.text = LocalizationController.Instance.GetLocalizedString("you_lost") + ":";
			}
			else
			{
				PotLabel.text = LocalizationController.Instance.GetLocalizedString("canceled") + ":";
			}
		}
		else
		{
			PotLabel.text = LocalizationController.Instance.GetLocalizedString("bet") + ":";
			if (MatchTpl.IsLocalPlayerTurn)
			{
				ButtonsText.text = LocalizationController.Instance.GetLocalizedString("play");
			}
			else
			{
				SetWaitingPanelState();
			}
		}
		
		// A pot of -1 means no pot is recorded, so dashes show. A win shows double the stake, for
		// example 150 shows as 300, matching the pot*2 payout in CheckMatchForReward.
		if (_MatchData.LocalPlayerPot != -1)
        {
            if (_MatchData.Match.LocalParticipant.Outcome == UM_TBM_Outcome.Won)
	        {
		        PotLValue.text = (_MatchData.LocalPlayerPot*2).ToString();
	        }
	        else
	        {
		        PotLValue.text = _MatchData.LocalPlayerPot.ToString();
	        }
        }
        else
        {
			PotLValue.text = "-----";
        }				
	}

	public void PlayClickHandler()
	{
		PlayClickSound();
		// Each Init method sets only one of these sources, so a row set up once opens the pot
		// panel through a single branch.
		if (IsFake)
		{
			string fakeName = LocalizationController.Instance.GetLocalizedString("fake_player");
			MultiplayerUIController.Instance.ShowPotPanel(fakeName, MultiplayerMatchSource.fake);
		}
		if (InviteTpl != null)
		{
			MultiplayerUIController.Instance.ShowPotPanel(InviteTpl, MultiplayerMatchSource.invite);
		}
		if (MatchTpl != null)
		{
			if (MatchTpl.Status == UM_TBM_MatchStatus.Ended)
			{
				MultiplayerUIController.Instance.ShowPotPanel(MatchTpl, MultiplayerMatchSource.rematch);
			}
			else
			{				
				MultiplayerUIController.Instance.ShowPotPanel(MatchTpl, MultiplayerMatchSource.activematch);				
			}
		}
	}

	public void CloseClickHandler()
	{
		// The close button hides first, so a second press cannot run this again.
		CloseButton.gameObject.SetActive(false);
		PlayClickSound();
		if (IsFake)
		{
			return;
		}
		if (InviteTpl != null)
		{
			TBM.Matchmaker.DeclineInvite(InviteTpl);
		}
		if (MatchTpl != null)
		{
			if (MatchTpl.Status == UM_TBM_MatchStatus.Ended)
			{
				MatchTpl.Remove();
			}
			else
			{
				// A missing pot (-1) is clamped to 0, so nothing is refunded.
				int pot = Mathf.Clamp(_MatchData.LocalPlayerPot, 0, int.MaxValue);
				Singletone<MoneyController>.Instance.AddMoney(pot, ST_MoneyRewardType.Multiplayer);
				if (MatchTpl.IsLocalPlayerTurn)
				{
					MatchTpl.QuitInTurn(MatchTpl.Competitor);
				}
				else
				{
					MatchTpl.QuitOutOfTurn();
				}
				MatchTpl.Remove();
			}
		}
	}

	void PlayClickSound()
	{
		ESoundManager.PlaySound("Sound/UI/Button_push");
	}

	private void CheckMatchForReward(ST_TBM_MatchData matchData)
	{
		// Already-settled match ids return here, so each ended match pays out and counts stats
		// only once.
		if (Singletone<PlayerData>.Instance.IsMatchIgnored(matchData.Match.Id))
		{
			return;
		}
		UM_TBM_Match MatchInfo = matchData.Match;
		// The stake is clamped at 0 so that -1 pays nothing.
		int pot = Mathf.Clamp(_MatchData.LocalPlayerPot, 0, int.MaxValue);
		if (MatchInfo.Status == UM_TBM_MatchStatus.Ended)
		{				
			if (MatchInfo.LocalParticipant.Outcome == UM_TBM_Outcome.Won)
			{
				Singletone<PlayerData>.Instance.IncrementWinForParticipant(MatchInfo.Competitor);
				Singletone<PlayerData>.Instance.MultiplpayerWins++;
				// A win pays twice the stake. A loss pays nothing. Any other outcome, such as a
				// cancelled match, refunds the stake.
				Singletone<MoneyController>.Instance.AddMoney(pot*2, ST_MoneyRewardType.Multiplayer);
			}
			else if (MatchInfo.LocalParticipant.Outcome == UM_TBM_Outcome.Lost)
			{
				Singletone<PlayerData>.Instance.IncrementLooseForParticipant(MatchInfo.Competitor);
				Singletone<PlayerData>.Instance.MultiplpayerLosses++;
			}
			else
			{
				Singletone<MoneyController>.Instance.AddMoney(pot, ST_MoneyRewardType.Multiplayer);
			}
			// Only ended matches are added to the ignore list; active ones are checked again on
			// every rebuild.
			Singletone<PlayerData>.Instance.AddMatchToIgnoreList(MatchInfo.Id);
		}
	}
}
