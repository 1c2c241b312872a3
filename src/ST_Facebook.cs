public class ST_Facebook : NonMonoSingleton<ST_Facebook>
{
	public void Init ()
	{
		SA_Singleton<SPFacebook>.Instance.Init ();
	}

	public void LogIn ()
	{
		SA_Singleton<SPFacebook>.Instance.Login ();
		// The Burrito is the Facebook bike: signing in unlocks it, as a bought bike is unlocked.
		if (IsLoggedIn)
			Singletone<UnlockController>.Instance.ProcessUnlockBike (NonMonoSingleton<BikesConfig>.Instance.GetBikeTemplate ("burrito"));
	}

	public bool IsLoggedIn
	{
		get { return SA_Singleton<SPFacebook>.Instance.IsLoggedIn; }
	}
}
