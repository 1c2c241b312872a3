using UnityEngine;

public class Rider : MonoBehaviour
{
	/// <summary>
	/// A worn bonus helmet absorbs the next crash.
	/// </summary>
	public static bool IsHelmetProtected;

	public bool IsFallen;

	/// <summary>
	/// The rider lets go of the bike.
	/// </summary>
	public void FallDown ()
	{
		IsFallen = true;
	}
}
