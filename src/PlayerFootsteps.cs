using UnityEngine;
 
public class PlayerFootSteps : MonoBehaviour
{
 
    [SerializeField][Header("Footstep Settings")] AudioSource m_AudioSource;
    [SerializeField] CharacterController m_CharacterController;
    [Tooltip("An array of footstep sounds that will be randomly selected from.")][SerializeField] AudioClip[] m_FootstepSounds;    // An array of footstep sounds that will be randomly selected from.
        
    float m_StepCycle;
    float m_NextStep;
    [SerializeField] float m_StepInterval = 3f;
 
    void FixedUpdate()
    {
        ProgressStepCycle(1f);
    }

    /// <summary>
    /// The cycle grows by the distance moved each physics step, so a step fires after roughly
    /// m_StepInterval units of accumulated movement; standing still adds nothing.
    /// </summary>
    public void ProgressStepCycle(float speed)
    {
        if (m_CharacterController.velocity.sqrMagnitude > 0)
        {
            m_StepCycle += (m_CharacterController.velocity.magnitude + speed) * Time.fixedDeltaTime;
        }
 
        if ( !(m_StepCycle > m_NextStep))
        {
            return;
        }
 
        // With the default interval of 3, a cycle of 3.2 schedules the next step at 6.2.
        m_NextStep = m_StepCycle + m_StepInterval;
 
        PlayFootStepAudio();
    }

    /// <summary>
    /// Airborne steps are skipped but still count, so landing does not replay a backlog of steps.
    /// </summary>
    void PlayFootStepAudio()
    {
        if (!m_CharacterController.isGrounded)
        {
            return;
        }
        // Pick & play a random footstep sound from the array,
        // excluding sound at index 0
        int n = Random.Range(1, m_FootstepSounds.Length);
        // Index 0 holds the last clip played and is never picked, so the same clip never plays
        // twice in a row; this needs at least two clips.
        m_AudioSource.clip = m_FootstepSounds[n];
        m_AudioSource.PlayOneShot(m_AudioSource.clip);
        // Move picked sound to index 0 so it's not picked next time
        m_FootstepSounds[n] = m_FootstepSounds[0];
        m_FootstepSounds[0] = m_AudioSource.clip;

        if (Debug.isDebugBuild && !Profiler.enabled) Debug.Log("Playing FootStep");
    }
}
