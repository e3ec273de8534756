/*
 * Drives an Animator through a boolean EyesOpen parameter, so the eyes start shut in Awake and
 * begin opening in Start. The Instant methods also jump straight to a named state, while OpenEyes
 * and CloseEyes only set the parameter and leave the transition to the controller.
 */
using UnityEngine;

public class MainMenuEyelids : MonoBehaviour 
{
    public const string logPrefix = "<color=blue>MainMenuEyelids:</color> ";

    public Animator blinkAnimator;

    private int m_EyesOpenHash;
    private int m_EyesOpenStateHash;
    private int m_EyesClosedStateHash;
    /// <summary>
    /// Not assigned here, so it keeps its default of 0 and every PlayInFixedTime call targets layer
    /// 0.
    /// </summary>
    private int m_MainLayer;

    void Awake()
    {
        m_EyesOpenHash = Animator.StringToHash("EyesOpen");
        // The parameter and the state share the name EyesOpen, so these two hashes are equal.
        m_EyesOpenStateHash = Animator.StringToHash("EyesOpen");
        m_EyesClosedStateHash = Animator.StringToHash("EyesClosed");

        if (blinkAnimator == null)
        {
            Debug.LogError(logPrefix + "Blink Animator is not linked.");
            blinkAnimator = GetComponent<Animator>();
        }

        InstantCloseEyes();
    }

    void Start()
    {
        OpenEyes();
    }

    public void InstantCloseEyes()
    {
        if (blinkAnimator != null)
        {
            blinkAnimator.SetBool(m_EyesOpenHash, false);
            blinkAnimator.PlayInFixedTime(m_EyesClosedStateHash, m_MainLayer, 0f);

        }
    }

    public void InstantOpenEyes()
    {
        if (blinkAnimator != null)
        {
            blinkAnimator.SetBool(m_EyesOpenHash, true);
            blinkAnimator.PlayInFixedTime(m_EyesOpenStateHash, m_MainLayer, 0f);

        }
    }
    
    public void OpenEyes()
    {
        if (blinkAnimator != null)
        {
            blinkAnimator.SetBool(m_EyesOpenHash, true);
        }
    }

    public void CloseEyes()
    {
        if (blinkAnimator != null)
        {
            blinkAnimator.SetBool(m_EyesOpenHash, false);
        }
    }
}
