/*
 * Exposes the AudioSource on the same object, which RequireComponent ensures exists, and fetches
 * and caches it on first access. Of the four clips, only the hit clip is played here, as a
 * one-shot that is skipped when the clip is unassigned.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ArrowAudioSource : MonoBehaviour
{
	private AudioSource m_AudioSource;

	public AudioSource audioSource
	{
		get
		{
			if (m_AudioSource == null)
			{
				m_AudioSource = GetComponent<AudioSource>();
			}
            
			return m_AudioSource;
		}
	}

	public AudioClip arrowNockClip;
	public AudioClip arrowDrawClip;
	public AudioClip arrowLooseClip;
	public AudioClip arrowHitClip;

	public void PlayHitClip()
	{
		if (arrowHitClip != null)
		{
			audioSource.PlayOneShot(arrowHitClip);
		}
	}
}
