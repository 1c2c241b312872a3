using System;

/// <summary>
/// The track info panel's toggle of the global or the friends leaderboard; a click raises OnToggled.
/// </summary>
public class LeaderboardToggleButton : CheckButton
{
	public event Action OnToggled = delegate { };

	protected override void DoOnCheck ()
	{
		OnToggled ();
	}
}
