/// <summary>
/// Loads a scene behind a black screen; the load itself is LevelLoader's.
/// </summary>
public class BlackLevelLoader : SA_Singleton<BlackLevelLoader>
{
	public void LoadLevel (Scene scene)
	{
		SA_Singleton<LevelLoader>.Instance.LoadLevel (scene);
	}
}
