using UnityEngine;

/// <summary>
/// Tells the web server about a share or a social link: the network's number and where the
/// player was (1 the race, 2 the garage).
/// </summary>
public class WS_SocialAction
{
	private int Network;
	private int Place;

	public WS_SocialAction (int network, int place)
	{
		Network = network;
		Place = place;
	}

	public void Send ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("network", Network);
		form.AddField ("place", Place);
		Singletone<ST_WebServer>.Instance.Send ("social_action", form, null);
	}
}
