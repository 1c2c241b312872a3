public class ST_Facebook : NonMonoSingleton<ST_Facebook>
{
	public void Init ()
	{
		SA_Singleton<SPFacebook>.Instance.Init ();
	}

	public void LogIn ()
	{
		SA_Singleton<SPFacebook>.Instance.Login ();
	}

	public bool IsLoggedIn
	{
		get { return SA_Singleton<SPFacebook>.Instance.IsLoggedIn; }
	}
}
