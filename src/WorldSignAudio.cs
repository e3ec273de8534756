/*
 * Plays a show or hide clip through one shared AudioSource; if the source is not assigned, debug
 * builds only log a message. Because Play restarts the source, a hide sound cuts off a show sound
 * that is still playing.
 */
using UnityEngine;

public class WorldSignAudio : MonoBehaviour
{
	[SerializeField]
	private AudioSource m_ShowAndHideSource;
	[SerializeField]
	private AudioClip m_ShowClip;
	[SerializeField]
	private AudioClip m_HideClip;
	public void PlayShowSound()
	{
		if(m_ShowAndHideSource != null)
		{
			m_ShowAndHideSource.clip = m_ShowClip;
			m_ShowAndHideSource.Play();
		}
		else if (Debug.isDebugBuild && !Profiler.enabled)
		{
			Debug.Log("Show Source is not linked");
		}
	}	
	public void PlayHideSound()
	{
		if(m_ShowAndHideSource != null)
		{
			m_ShowAndHideSource.clip = m_HideClip;
			m_ShowAndHideSource.Play();
		}
		else if (Debug.isDebugBuild && !Profiler.enabled)
		{
			Debug.Log("Hide Source is not linked");
		}
	}	
}
