using UnityEngine;

/// <summary>
/// A spawned bike with its rider.
/// </summary>
public class Player : MonoBehaviour
{
	public BikeControl bike;
	public Rider rider;
}
