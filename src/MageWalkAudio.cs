/*
 * Sets a walk sound's volume each frame to the movement speed from NavMeshAgentToMecanim divided
 * by the agent's speed, clamped to 0..1, and mutes it on disable.
 */
using UnityEngine;
 
public class MageWalkAudio : MonoBehaviour {
 
    [SerializeField] AudioSource m_AudioSource = null;                  // Reference to the audio to play
    [SerializeField] NavMeshAgentToMecanim m_NavMeshAgentToMecanim = null;
    [SerializeField] NavMeshAgent m_NavMeshAgent = null;
 
    AudioSource audioSource { get { return m_AudioSource; } }
    NavMeshAgentToMecanim navMeshAgentToMecanim { get { return m_NavMeshAgentToMecanim; } }
    NavMeshAgent navMeshAgent { get { return m_NavMeshAgent; } }
 
    void OnDisable() {
        audioSource.volume = 0f;
    }

    void Update() {
        // A zero speed is caught so it is never divided by; movement 1.5 over speed 3 gives volume
        // 0.5.
        if( Mathf.Abs( navMeshAgent.speed ) <= Mathf.Epsilon) {
            audioSource.volume = 0;
        }
        else {
            audioSource.volume = Mathf.Clamp01(navMeshAgentToMecanim.movementSpeed / navMeshAgent.speed);
        }
    }
}
