using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays clips of an object's legacy Animation forward or backward. AnimationIsRunning is true
/// while a clip it started still plays.
/// </summary>
public class AnimationManager : Singletone<AnimationManager>
{
	private List<AnimationState> Running = new List<AnimationState> ();
	private List<float> RunningEnds = new List<float> ();

	public bool AnimationIsRunning
	{
		get
		{
			for (int i = RunningEnds.Count - 1; i >= 0; i--)
			{
				if (Time.time >= RunningEnds[i])
				{
					Running.RemoveAt (i);
					RunningEnds.RemoveAt (i);
				}
			}
			return Running.Count > 0;
		}
	}

	/// <summary>
	/// Starts the clip unless another started clip still plays.
	/// </summary>
	public void PlayAnimationForward (GameObject obj, string clip)
	{
		if (AnimationIsRunning)
			return;
		Play (obj, clip, false);
	}

	public void PlayAnimationForwardAnyway (GameObject obj, string clip)
	{
		Play (obj, clip, false);
	}

	public void PlayAnimationForwardAnyway (GameObject obj)
	{
		Play (obj, obj.name, false);
	}

	public void PlayAnimationBackwardAnyway (GameObject obj, string clip)
	{
		Play (obj, clip, true);
	}

	public void PlayAnimationBackwardAnyway (GameObject obj)
	{
		Play (obj, obj.name, true);
	}

	private void Play (GameObject obj, string clip, bool backward)
	{
		Animation anim = obj.GetComponent<Animation> ();
		if (anim == null)
			return;
		AnimationState state = anim[clip];
		state.speed = backward ? -1f : 1f;
		state.normalizedTime = backward ? 1f : 0f;
		anim.Play (clip);
		Running.Add (state);
		RunningEnds.Add (Time.time + state.length);
	}
}
