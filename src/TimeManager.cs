using UnityEngine;

public static class TimeManager
{
	private const float PhysicsStep = 0.02f;

	/// <summary>
	/// Sets the game speed. With scalePhysics the physics step follows the speed, so slow motion
	/// stays smooth; pauses and resumes leave the step as it is.
	/// </summary>
	public static void SetTimeScale (float scale, bool scalePhysics)
	{
		Time.timeScale = scale;
		if (scalePhysics && scale > 0f)
			Time.fixedDeltaTime = PhysicsStep * scale;
	}
}
