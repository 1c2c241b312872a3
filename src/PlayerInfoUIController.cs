using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A leaderboard row on the map: the player's rank, name, time and photo.
/// </summary>
public class PlayerInfoUIController : MonoBehaviour
{
	public Text RankText;
	public Text NameText;
	public Text TimeText;
	public Image Photo;

	private UM_Player _player;

	public void SetVisible (bool visible)
	{
		gameObject.SetActive (visible);
	}

	public void SetValues (string playerName, string time, string rank, UM_Player player)
	{
		NameText.text = playerName;
		TimeText.text = time;
		RankText.text = rank;
		// The row keeps its default picture until the player's photo arrives.
		Photo.overrideSprite = null;
		if (_player != null)
			_player.SmallPhotoLoaded -= SetPhoto;
		_player = player;
		_player.SmallPhotoLoaded += SetPhoto;
		_player.LoadSmallPhoto ();
	}

	private void SetPhoto (Texture2D photo)
	{
		_player.SmallPhotoLoaded -= SetPhoto;
		if (photo != null)
			Photo.overrideSprite = Sprite.Create (photo, new Rect (0, 0, photo.width, photo.height), new Vector2 (0.5f, 0.5f));
	}
}
