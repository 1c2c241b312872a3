using UnityEngine;

public class UpgradeController : Singletone<UpgradeController>
{
	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// Sets the bike's upgrade level.
	/// </summary>
	public void ProcessBikeUpgrade (BikeTemplate bike, int level)
	{
		Singletone<PlayerData>.Instance.SetBikeLevel (bike.Id, level);
	}
}
