// Stand-in for Unity's standard-assets image effect BlurEffect (a cone-tap blur on the camera's
// image): it keeps its settings; nothing is rendered.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
	public Shader blurShader;
}
