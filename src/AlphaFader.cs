/*
 * Steps an Image's alpha each frame in a coroutine, fading up from From's color or down from To's
 * color.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AlphaFader : MonoBehaviour
{
	Image img;

	public float FadeTime;
	public Color From;
	public Color To;
	Color Current;

	float TimeAdd = 0.01F;

	void Awake ()
	{
		img = GetComponent<Image> ();
		img.color = From;
	}

	public void FadeIn ()
	{
		Current = From;
		// Timer advances 0.01 per frame, so FadeTime 1 gives 100 frames; with To.a at 1, each
		// frame adds 0.01 alpha.
		float Add = (To.a) / (FadeTime / TimeAdd);
		StartCoroutine (Fadeing (Add));
	}

	public void FadeOut ()
	{
		Current = To;
		float Add = (To.a) / (FadeTime / TimeAdd);
		StartCoroutine (Fadeing (-Add));
	}

	IEnumerator Fadeing (float Add)
	{
		float Timer = 0F;
		while (Timer < FadeTime) {
			Current.a += Add;
			img.color = Current;
			Timer += TimeAdd;
			yield return null;
		}
	}

}
