using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the frame rate, once started.
/// </summary>
public class FPSCounter : Singletone<FPSCounter>
{
	public Text FpsText;

	private bool IsStarted;

	public void Init ()
	{
		IsStarted = true;
	}

	void Update ()
	{
		if (IsStarted && Time.unscaledDeltaTime > 0f)
			FpsText.text = Mathf.RoundToInt (1f / Time.unscaledDeltaTime) + " fps";
	}
}
