/*
 * SetMaterial overwrites the public TubeMaterial field with the given material.
 */
using UnityEngine;

public class TrackTube : MonoBehaviour
{
	public Material TubeMaterial;

	public void SetMaterial (Material material)
	{
		TubeMaterial = material;
	}
}
