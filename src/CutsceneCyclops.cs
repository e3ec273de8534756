/*
 * Base cutscene cyclops whose jump methods play cyclops sound cues at its cached position and step
 * the animator through rising, falling and landing. Each method clears the flag the one before it
 * set, so the flags line up only when called as Jump, AtTop, Landed.
 */
using UnityEngine;

public class CutsceneCyclops : MonoBehaviour
{
	[SerializeField] protected Animator unitAnimator;

    /// <summary>
    /// Cached in Awake, so subclasses that override Awake must call base.Awake before any jump
    /// method runs.
    /// </summary>
    protected Transform m_Tranform;

    protected virtual void Awake()
    {
        m_Tranform = transform;
    }

    public void Jump()
    {
        AudioEffectsPlayer.Instance.cyclopsSoundCues.jumpBegin.Play(m_Tranform.position);
        unitAnimator.SetBool("Ascending", true);
    }

    public void AtTop()
    {
        AudioEffectsPlayer.Instance.cyclopsSoundCues.jumpApex.Play(m_Tranform.position);
        unitAnimator.SetBool("Ascending", false);
        unitAnimator.SetBool("Falling", true);
    }

    public void Landed()
    {
        AudioEffectsPlayer.Instance.cyclopsSoundCues.landing.Play(m_Tranform.position);
        unitAnimator.SetBool("Falling", false);
    }

    public void JustTaunt()
    {
        unitAnimator.SetBool("IsTaunting", true);
    }
}
