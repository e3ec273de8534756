/*
 * Fades a SpriteRenderer's alpha towards 1 or 0 in coroutines that callers can yield on, and
 * tracks shown, hidden and running flags. SetAlpha writes the colour and refreshes the flags.
 * FadeRoutine shortens the duration in proportion to the distance left to travel. SetAlphaInstant
 * cancels any fade in progress.
 */
using System.Collections;
using UnityEngine;

public class SpriteFader : MonoBehaviour
{
    [Tooltip("If true, will disable the gameObject when alpha is 0 and enable the gameObject when alpha is set to anything greater than 0.")]
    public bool setActive = false;
    
    #region Datamembers

    #region Private


    private bool m_IsShown = false;
    private bool m_IsHidden = false;
    private bool m_IsRunning = false;
    private SpriteRenderer m_renderer;
    private GameObject m_GameObject;
    #endregion

    #endregion

    #region Properties

    #region Configurable

    [Tooltip("How long it takes this GUI to fade in from 0 alpha to 1 alpha in seconds")]
    public float fadeInDuration = 1.0f;
    [Tooltip("How long it takes this GUI to fade out from 1 alpha to 0 alpha in seconds")]
    public float fadeOutDuration = 1.0f;
    [Tooltip("If true, will disable canvas interation when alpha is 0 and enable it when alpha is 1.")]
    public bool setInteraction = true;
    [Tooltip("If true, will disable canvas raycast blocking when alpha is 0 and enable it when alpha is 1.")]
    public bool setBlocking = true;
    [Tooltip("If true, will ignore all effects of time scale (If your menu doesn't fade in this is why).")]
    public bool ignoreTimeScale = true;

    #endregion

    #region References

    /// <summary>
    /// The component lookup is cached on first access.
    /// </summary>
    private SpriteRenderer myRenderer
    {
        get
        {
            if (m_renderer == null)
            {
                m_renderer = GetComponent<SpriteRenderer>();
            }
            return m_renderer;
        }
    }

    private GameObject myGameObject
    {
        get
        {
            if (m_GameObject == null)
            {
                m_GameObject = gameObject;
            }
            return m_GameObject;
        }
    }

    #endregion

    #region Returns

    public bool IsShown
    {
        get
        {
            return m_IsShown;
        }
    }

    public bool IsHidden
    {
        get
        {
            return m_IsHidden;
        }
    }

    public bool IsRunning
    {
        get
        {
            return m_IsRunning;
        }
    }

    public float Alpha
    {
        get
        {
            return myRenderer.color.a;
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Sets the flags from whatever alpha the sprite starts with.
    /// </summary>
    void Awake()
    {
        CheckFadeState();
    }


    #region User functions

    /// <summary>
    /// Fade in the panel
    /// </summary>
    public IEnumerator FadeInPanelRoutine()
    {
        yield return FadeRoutine(true, fadeInDuration);
    }



    /// <summary>
    /// Set the alpha directly
    /// </summary>
    public void SetAlpha(float alpha)
    {
        Color tempColor = myRenderer.color;
        tempColor.a = alpha;
        myRenderer.color = tempColor;
        CheckFadeState();
    }

    /// <summary>
    /// Directly sets alpha but stops fade routines
    /// </summary>
    public void SetAlphaInstant(float alpha)
    {
        // Stops every coroutine on this component, not only fades. The flag is cleared here
        // because a stopped FadeRoutine never reaches its final line.
        StopAllCoroutines();
        m_IsRunning = false;
        SetAlpha(alpha);
    }

    /// <summary>
    /// Fade out
    /// </summary>
    public IEnumerator FadeOutPanelRoutine()
    {
        // On an inactive object, the routine ends without fading, so a caller yielding on it
        // continues at once.
        if(isActiveAndEnabled)
            yield return FadeRoutine(false, fadeOutDuration);
    }

    #endregion

    #region Internal functions

    /// <summary>
    /// Fade to either 0 or 1
    /// </summary>
    private IEnumerator FadeRoutine(bool t_Opaque, float t_Duration)
    {
        m_IsRunning = true;

        SpriteRenderer t_Renderer = myRenderer;

        // A zero duration snaps to the target and returns without waiting a frame.
        if (t_Duration == 0)
        {
            SetAlpha((t_Opaque) ? 1 : 0);
            CheckFadeState();
            m_IsRunning = false;
            yield break;
        }

        // keep track of how long it has been fading
        float t_AccumulatedTime = 0;

        // The fade goes on from the alpha the sprite has now.
        float t_StartAlpha = t_Renderer.color.a;

        // calculate the modified fade time, so that when fading from partially faded in
        // state, it takes a shorter amount of time to fade.  otherwise it was too slow
        float t_TimeLeft;

        if (t_Opaque)
        {
            // InverseLerp(1, 0, a) is 1 - a. With a 1 s duration, fading in from 0.25 takes 0.75
            // s.
            t_TimeLeft = Mathf.InverseLerp(1, 0, t_Renderer.color.a) * t_Duration;
        }
        else
        {
            // Fading out takes alpha × duration: the full time from 1, and none from 0.
            t_TimeLeft = Mathf.InverseLerp(0, 1, t_Renderer.color.a) * t_Duration;
        }

        // If the sprite is already at its target, t_TimeLeft is 0, the loop is skipped and alpha
        // is left untouched.
        while (t_AccumulatedTime < t_TimeLeft)
        {
            // increment the time
            t_AccumulatedTime = Mathf.Clamp(t_AccumulatedTime + ((ignoreTimeScale) ? Time.unscaledDeltaTime : Time.deltaTime), 0, t_TimeLeft);

            if (t_Opaque)
            {
                // The speed is always 1/duration per second. From 0.25 with a 1 s duration, alpha
                // is 0.625 at 0.375 s.
                SetAlpha(Mathf.Lerp(t_StartAlpha, 1, t_AccumulatedTime / t_TimeLeft));
            }
            else
            {
                SetAlpha(Mathf.Lerp(t_StartAlpha, 0, t_AccumulatedTime / t_TimeLeft));
            }
            yield return null;
        }
        // This line is reached only if the fade was not stopped.
        m_IsRunning = false;
    }

    /// <summary>
    /// Check is a fade is done
    /// </summary>
    private void CheckFadeState()
    {
        SpriteRenderer t_Renderer = myRenderer;

        // check if completely shown
        if (Mathf.Approximately(t_Renderer.color.a, 1f))
        {
            m_IsShown = true;
            m_IsHidden = false;
        }
        else if (Mathf.Approximately(t_Renderer.color.a, 0f)) // completely hidden
        {
            m_IsShown = false;
            m_IsHidden = true;
        }
        else // in between
        {
            m_IsShown = false;
            m_IsHidden = false;
        }
    }

    #endregion

    /// <summary>
    /// Runs only in the editor. It keeps the inspector durations at the smallest positive float or
    /// above.
    /// </summary>
    private void OnValidate()
    {
        if (fadeInDuration <= 0)
            fadeInDuration = float.Epsilon;
        if (fadeOutDuration <= 0)
            fadeOutDuration = float.Epsilon;
    }
}
