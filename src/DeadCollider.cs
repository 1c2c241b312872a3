using UnityEngine;

/// <summary>
/// A collider of the bike that only takes part once the rider has crashed.
/// </summary>
public class DeadCollider : MonoBehaviour
{
	public bool IsActive;

	public void ActivateDeadCollider ()
	{
		IsActive = true;
	}
}
