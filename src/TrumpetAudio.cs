/*
 * Prepares one LimitedAudio on Awake and plays it through PlayIfAvailable on Play.
 */
using UnityEngine;

public class TrumpetAudio : MonoBehaviour {
    [SerializeField] LimitedAudio m_play = null;

    LimitedAudio play { get { return m_play; } }

    void Awake() {
        play.Init();
    }

    public void Play() {
        play.PlayIfAvailable();
    }
}
