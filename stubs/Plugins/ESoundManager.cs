// Stand-in for the sound manager plugin (ESoundManager and its pooled sounds): nothing is played;
// a played sound is a blank EPooledSound.
using UnityEngine;

public class EPooledSound { }

public static class ESoundManager
{
	public static float masterVolume = 1f;

	public static EPooledSound PlaySound(string path) { return new EPooledSound(); }

	public static EPooledSound PlaySound(AudioClip clip) { return new EPooledSound(); }
}
