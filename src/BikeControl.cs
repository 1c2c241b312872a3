using UnityEngine;

/// <summary>
/// The bike of a Player: which bike it is and its upgrade level. Driving it is the physics'.
/// </summary>
public class BikeControl : MonoBehaviour
{
	public string BikeId;
	public int Level;
}
