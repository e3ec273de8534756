/*
 * Runs a list of audio mixer snapshot transitions in order when the object starts. Each one starts
 * its transition, then holds for its own play duration before the next begins.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

public class SnapshotControl : MonoBehaviour {
    [System.Serializable]
	public class SnapshotTransition {
		public AudioMixerSnapshot snapshot;
        public float transitionTo;
        public float playDuration;

        public SnapshotTransition()
        {
            snapshot = null;
            transitionTo = 0;
            playDuration = 0;
        }

        public SnapshotTransition(AudioMixerSnapshot _snapshot, float _transitionTo, float _playDuration)
        {
            snapshot = _snapshot;
            transitionTo = _transitionTo;
            playDuration = _playDuration;
        }


        public IEnumerator PlayRoutine()
        {
            if (snapshot == null) yield break;

            snapshot.TransitionTo(transitionTo);
            // The hold is the only wait, so transitionTo overlaps it: a 2 second transition with a
            // 1 second play duration lets the next snapshot start halfway through.
            if (playDuration > 0) yield return new WaitForSeconds(playDuration);
        }
	}

    public SnapshotTransition[] m_SnapshotTransitions;

    IEnumerator Start()
    {
        if (m_SnapshotTransitions == null) yield break;

        for (int i=0; i < m_SnapshotTransitions.Length; i++)
        {
            var transition = m_SnapshotTransitions[i];
            if (transition == null) continue;
            yield return transition.PlayRoutine();
        }
    }
}
