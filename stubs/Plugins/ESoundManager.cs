// Stand-in for the sound manager plugin (ESoundManager and its pooled sounds): nothing is played;
// a played sound is an EPooledSound naming what it plays.
using UnityEngine;

public class EPooledSound
{
	public readonly string sound;

	internal EPooledSound(string sound) { this.sound = sound; }
}

public static class ESoundManager
{
	public static float masterVolume = 1f;

	public static EPooledSound PlaySound(string path) { return new EPooledSound(path); }

	public static EPooledSound PlaySound(AudioClip clip) { return new EPooledSound(clip != null ? clip.name : string.Empty); }
}
