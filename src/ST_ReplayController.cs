using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the races with the video recorder, tags the recording and shares it.
/// </summary>
public class ST_ReplayController : Singletone<ST_ReplayController>
{
	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	public void StartRecording ()
	{
		if (VideoRecorder.IsSupported)
			VideoRecorder.StartRecording ();
	}

	public void StopRecording ()
	{
		VideoRecorder.StopRecording ();
	}

	public void PauseRecording ()
	{
		VideoRecorder.PauseRecording ();
	}

	public void ResumeRecording ()
	{
		VideoRecorder.ResumeRecording ();
	}

	public void SetMetadata (Dictionary<string, object> metadata)
	{
		VideoRecorder.SetMetadata (metadata);
	}

	public void ShareNewVideo ()
	{
		VideoRecorder.Share ();
	}

	/// <summary>
	/// The recorder's own screen, with the last recording.
	/// </summary>
	public void OpenEveryplayUI ()
	{
		VideoRecorder.PlayLastRecording ();
	}
}
