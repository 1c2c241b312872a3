using UnityEngine;

public class ST_WebServerManager : NonMonoSingleton<ST_WebServerManager>
{
	/// <summary>
	/// Reaches the web server; its answer ends the offline mode.
	/// </summary>
	public void Init ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("session", SessionManager.CurrentSesionNumber);
		Singletone<ST_WebServer>.Instance.Send ("init", form, null);
	}
}
