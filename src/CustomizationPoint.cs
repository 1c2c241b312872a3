using UnityEngine;

/// <summary>
/// Where a customization part sits on the rider.
/// </summary>
public class CustomizationPoint : MonoBehaviour
{
	public PartsType pointType;
}
