using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's physics: its gravity and the starting state of its bodies.
/// </summary>
public class LevelPhysicsController : Singletone<LevelPhysicsController>
{
	public float Gravity;

	public List<Rigidbody> Bodies = new List<Rigidbody> ();

	public void RegisterPhysicsStates ()
	{
		Bodies = new List<Rigidbody> (FindObjectsOfType<Rigidbody> ());
	}

	public void SetGravity (float gravity)
	{
		Gravity = gravity;
	}
}
