using UnityEngine;

/// <summary>
/// A track's own settings: whether the bike starts in a tube, and the tube's mass and material.
/// It hands itself to the race when it wakes.
/// </summary>
public class ST_TrackSettings : MonoBehaviour
{
	public bool UseTube;
	public float TubeMass = 1f;
	public Material TumeMaterial;

	void Awake ()
	{
		Singletone<GamePlayController>.Instance.SetSettings (this);
	}
}
