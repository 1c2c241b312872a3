// Stand-in for the gameplay video recorder plugin behind ST_ReplayController: it keeps whether it
// records and whether a recording was made; playing or sharing a recording is a line on standard
// output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class VideoRecorder
{
	static bool recording;
	static bool hasRecording;
	static Dictionary<string, object> metadata = new Dictionary<string, object>();

	public static bool IsSupported { get { return true; } }

	internal static void ResetStandIn()
	{
		recording = hasRecording = false;
		metadata = new Dictionary<string, object>();
	}

	public static void StartRecording()
	{
		recording = true;
		metadata = new Dictionary<string, object>();
	}

	public static void PauseRecording() { }

	public static void ResumeRecording() { }

	public static void StopRecording()
	{
		if (!recording) return;
		recording = false;
		hasRecording = true;
	}

	/// <summary>Describes the recording being made or last made.</summary>
	public static void SetMetadata(Dictionary<string, object> data)
	{
		metadata = data != null ? new Dictionary<string, object>(data) : new Dictionary<string, object>();
	}

	public static void PlayLastRecording()
	{
		Console.WriteLine(hasRecording ? "Video: playing the last recording" + Describe() : "Video: no recording");
	}

	public static void Share()
	{
		Console.WriteLine(hasRecording ? "Video: sharing the last recording" + Describe() : "Video: no recording to share");
	}

	static string Describe()
	{
		if (metadata.Count == 0) return string.Empty;
		return " {" + string.Join(", ", metadata.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}";
	}
}
