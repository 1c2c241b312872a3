/// <summary>
/// The launch count: PlayerData counts a launch once per run.
/// </summary>
public static class SessionManager
{
	public static int CurrentSesionNumber
	{
		get { return Singletone<PlayerData>.Instance.SessionCounter; }
	}
}
