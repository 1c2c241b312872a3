using UnityEngine;

/// <summary>
/// The bonus helmet on the rider; its animation plays when it absorbs a crash.
/// </summary>
public class BonusHelmet : MonoBehaviour
{
	public void PlayHelmentAnim ()
	{
		Singletone<AnimationManager>.Instance.PlayAnimationForwardAnyway (gameObject);
	}
}
