/*
 * A friend row that shows a player's name, cut to 25 characters plus "...", and their small photo,
 * and opens the pot panel for a friend match when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerFriendPanel: MonoBehaviour
{
	public Text PlayerName;
	public Image PlayerAvatar;
	UM_Player PlayerTpl;
	private int PlayerNameMaxLength = 25;

	public void InitPlayer(UM_Player mPlayer)
	{
		// In the editor this returns before storing the player, so PlayerTpl stays null there.
		if (Application.isEditor)
		{
			return;
		}
		PlayerTpl = mPlayer;		

		PlayerName.text = PlayerTpl.Name.Length <= PlayerNameMaxLength ? PlayerTpl.Name : PlayerTpl.Name.Substring(0, PlayerNameMaxLength) + "...";
		
		Texture2D playerAvatar = PlayerTpl.SmallPhoto;
		if (playerAvatar != null)
		{
			PlayerAvatar.sprite = Sprite.Create(playerAvatar, new Rect(0, 0, playerAvatar.width, playerAvatar.height), new Vector2(0.5f, 0.5f));
		}
	}
	
	public void PlayClickHandler()
	{
		PlayClickSound();
		MultiplayerUIController.Instance.ShowPotPanel(PlayerTpl, MultiplayerMatchSource.friend);
	}

	void PlayClickSound()
	{
		ESoundManager.PlaySound("Sound/UI/Button_push");
	}

	public string GetPlayerID
	{
		get
		{
			return PlayerTpl.PlayerId;
		}
	}
}
