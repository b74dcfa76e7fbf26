using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Volume fades for music and ambience. Each fade runs as a coroutine on a helper added to the
/// source's object, so it also runs while the source itself is disabled.
/// </summary>
public static class AudioSourceExtensions
{
	/// <summary>
	/// Lowers the volume to 0 over the duration, stops, restores the volume and then calls back.
	/// </summary>
	public static void FadeOut(this AudioSource source, float duration, Action callback)
	{
		AudioFader fader = Fader(source);
		fader.StartCoroutine(Fade(source, source.volume, 0, duration, () => {
			source.Stop();
			source.volume = fader.fullVolume;
			if (callback != null)
			{
				callback();
			}
		}));
	}

	/// <summary>
	/// Plays from volume 0 up to full volume over the duration, then calls back.
	/// </summary>
	public static void FadeIn(this AudioSource source, float duration, Action callback)
	{
		AudioFader fader = Fader(source);
		source.volume = 0;
		source.Play();
		fader.StartCoroutine(Fade(source, 0, fader.fullVolume, duration, callback));
	}

	private static AudioFader Fader(AudioSource source)
	{
		AudioFader fader = source.GetComponent<AudioFader>();
		if (fader == null)
		{
			// The volume the source has before its first fade counts as its full volume.
			fader = source.gameObject.AddComponent<AudioFader>();
			fader.fullVolume = source.volume;
		}
		return fader;
	}

	private static IEnumerator Fade(AudioSource source, float from, float to, float duration, Action done)
	{
		for (float t = 0; t < duration; t += Time.deltaTime)
		{
			source.volume = Mathf.Lerp(from, to, t / duration);
			yield return null;
		}
		source.volume = to;
		if (done != null)
		{
			done();
		}
	}

	private class AudioFader : MonoBehaviour
	{
		public float fullVolume;
	}
}
