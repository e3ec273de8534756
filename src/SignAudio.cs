/*
 * Prepares two LimitedAudio entries on Awake, then plays one on PlayShow and the other on
 * PlayHide, each through PlayIfAvailable.
 */
using UnityEngine;

public class SignAudio : MonoBehaviour {
	[SerializeField] LimitedAudio m_show = null;
	[SerializeField] LimitedAudio m_hide = null;

	LimitedAudio show { get { return m_show; } }
	LimitedAudio hide { get { return m_hide; } }

	void Awake() {
		show.Init();
		hide.Init();
	}

	public void PlayShow() {
		show.PlayIfAvailable();
	}

	public void PlayHide() {
		hide.PlayIfAvailable();
	}
}
