using UnityEngine;

public class ParticleController : Singletone<ParticleController>
{
	/// <summary>
	/// The bike's dust and exhaust, carried by the spawned bike.
	/// </summary>
	public void CreateBikeParticles ()
	{
		GameObject particles = new GameObject ("BikeParticles");
		particles.transform.SetParent (Singletone<GamePlayController>.Instance.CurrentPlayer.bike.transform, false);
	}
}
