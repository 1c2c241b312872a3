/// <summary>
/// The pop-ups the game shows; each name is its ID in the pop-ups data.
/// </summary>
public enum PopUp
{
	purchase_well,
	purchase_badly,
	mopedka_fb,
	multiplayer_closed,
	multiplayer_bad_connection,
	multiplayer_none_eff,
	multiplayer_give_up,
	everyplay_warning,
	no_efforts_left,
	next_block_unlocked,
	buy_helm_after_10_deaths,
	helm_empty,
	server_connection
}
