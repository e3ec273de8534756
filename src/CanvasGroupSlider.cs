using UnityEngine;
using System.Collections;

/// <summary>
/// Moves this panel's RectTransform anchors between the Start rect and the End rect. Being at End
/// counts as shown and being at Start counts as hidden.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupSlider : MonoBehaviour 
{
    public enum SlideDirection
    {
        Up,
        Down,
        Left,
        Right
    }
    
    [Tooltip("How long it takes this GUI to fade in from 0 alpha to 1 alpha in seconds")]
    public float slideInDuration = 1.0f; // The time it takes to finish the slide in, in seconds.
    [Tooltip("How long it takes this GUI to fade out from 1 alpha to 0 alpha in seconds")]
    public float slideOutDuration = 1.0f; // The time it takes to finish the slide out, in seconds.

    public Vector2 StartMin = Vector2.zero;
    public Vector2 StartMax = Vector2.zero;
    public Vector2 EndMin = Vector2.zero;
    public Vector2 EndMax = Vector2.zero;
    
    // State properties.
    // Note: not guaranteed to be accurate without cache or unless finished.
    private bool m_IsShown;
    private bool m_IsHidden;
    
    // Cache properties.
    private CanvasGroup m_CanvasGroup;
    private GameObject m_GameObject;
    private RectTransform m_groupTransform;
    
    // Expose properties.
    public bool IsShown
    {
        get { return m_IsShown; }
    }
    public bool IsHidden
    {
        get { return m_IsHidden; }
    }
    /// <summary>
    /// Valid only after a slide or jump method has cached the CanvasGroup; before that
    /// m_CanvasGroup is null.
    /// </summary>
    public float Alpha
    {
        get { return m_CanvasGroup.alpha; }
    }
    
    /// <summary>
    /// Slides in the panel completely.
    /// </summary>
    /// <returns>The in slide routine.</returns>
    public IEnumerator SlideInPanelRoutine()
    {
        EnsureCache();
        CheckSlideState();
        // Passing true moves the anchors from Start toward End, so a finished slide-in leaves
        // IsShown true.
        yield return SlideRoutine(true, slideInDuration);
    }
    
    /// <summary>
    /// Stops any running slide and refreshes the slide state.
    /// </summary>
    /// <param name="percentage">The requested slide percentage between the start and end.</param>
    public void SetSlidePercentage(float percentage)
    {
        EnsureCache();
        // This stops only coroutines started on this behaviour. A slide run through another
        // behaviour's StartCoroutine keeps going.
        this.StopAllCoroutines();
        CheckSlideState();
    }

    /// <summary>
    /// Slides out the panel completely.
    /// </summary>
    /// <returns>The out slide routine.</returns>
    public IEnumerator SlideOutPanelRoutine()
    {
        EnsureCache();
        CheckSlideState();
        Debug.Log("Slide out time is " + slideOutDuration + " is hidden is " + IsHidden);
        yield return SlideRoutine(false, slideOutDuration);
    }

    /// <summary>
    /// Slides out the panel partially .
    /// </summary>
    /// <param name="stopPercentage">The percentage at which to stop sliding out.</param>
    /// <returns>The partial out slide routine.</returns>
    public IEnumerator SlideOutPanelRoutine(float stopPercentage)
    {
        EnsureCache();
        CheckSlideState();
        // Clamped so the interpolation below cannot overshoot past the Start or End anchors.
        stopPercentage = Mathf.Clamp(stopPercentage, 0f, 1f);
        yield return SlideRoutine(false, slideOutDuration, stopPercentage);
    }

    /// <summary>
    /// Resets the slider.
    /// </summary>
    public void Reset()
    {
        // Unity also calls a method named Reset in the editor when the component is added or
        // reset.
        SetSlidePercentage(0f);
    }

    /// <summary>
    /// Ensures the cache components are stored.
    /// </summary>
    private void EnsureCache()
    {
        // Store the gameObject.
        if (m_GameObject == null)
        {
            m_GameObject = gameObject;
        }
        // Store the canvas group.
        if (m_CanvasGroup == null)
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();
        }
        // Store the rect transform.
        if (m_groupTransform == null)
        {
            m_groupTransform = m_CanvasGroup.GetComponent<RectTransform>();
        }
    }
    
    /// <summary>
    /// Slides the panel depending on the direction.
    /// </summary>
    /// <param name="isHidden">If set to <c>true</c> the screen is slide to the full hidden position.</param>
    /// <param name="duration">How long the slide should take in seconds.</param>
    /// <param name="stopPercentage">Once this percentage is reached, the slide is stopped.</param>
    private IEnumerator SlideRoutine(bool isHidden, float duration, float stopPercentage)
    {
        Vector2 startMin = Vector2.zero;
        Vector2 startMax = Vector2.zero;
        Vector2 endMin = Vector2.zero;
        Vector2 endMax = Vector2.zero;
        if (isHidden)
        {
            startMin = StartMin;
            startMax = StartMax;
            // For example, StartMin (0,1), EndMin (0,0) and a stop of 0.25 give an end of
            // (0,0.75).
            endMin = (EndMin - StartMin) * stopPercentage + StartMin;
            endMax = (EndMax - StartMax) * stopPercentage + StartMax;
        }
        else
        {
            // DoSlide lerps from the current anchors toward its start arguments when isHidden is
            // false. This point is therefore where a partial slide-out stops.
            startMin = (StartMin - EndMin) * stopPercentage + EndMin;
            startMax = (StartMax - EndMax) * stopPercentage + EndMax;
            endMin = EndMin;
            endMax = EndMax;
        }
        
        yield return DoSlide(isHidden, duration, startMin, startMax, endMin, endMax);
        // The state is refreshed after the slide so IsShown and IsHidden reflect where the anchors
        // landed.
        CheckSlideState();
    }
    
    /// <summary>
    /// Jumps to the end state.
    /// </summary>
    public void GoToEnd()
    {
        // GoToEnd and GoToStart leave IsShown and IsHidden unchanged until the next
        // CheckSlideState.
        EnsureCache();
        m_groupTransform.anchorMax = EndMax;
        m_groupTransform.anchorMin = EndMin;
    }
    
    /// <summary>
    /// Jumps to the start state.
    /// </summary>
    public void GoToStart()
    {
        EnsureCache();
        m_groupTransform.anchorMax = StartMax;
        m_groupTransform.anchorMin = StartMin;
    }
        
    /// <summary>
    /// Slides the panel depending on the direction.
    /// </summary>
    /// <param name="isHidden">If set to <c>true</c> the screen is slide to the full hidden position.</param>
    /// <param name="duration">How long the slide should take in seconds.</param>
    private IEnumerator SlideRoutine(bool isHidden, float duration)
    {
        yield return DoSlide(isHidden, duration, StartMin, StartMax, EndMin, EndMax);
        CheckSlideState();
    }

    /// <summary>
    /// Slides the panel depending on the direction.
    /// </summary>
    private IEnumerator DoSlide(bool isHidden, float duration, Vector2 startMin, Vector2 startMax, Vector2 endMin, Vector2 endMax)
    {
        // Stop early if the duration is zero, with the anchors at once where the slide ends.
        if (duration == 0f)
        {
            m_CanvasGroup.alpha = (isHidden ? 1f : 0f);
            m_groupTransform.anchorMin = isHidden ? endMin : startMin;
            m_groupTransform.anchorMax = isHidden ? endMax : startMax;
            CheckSlideState();
            yield break;
        }
        
        float t_AccumulatedTime = 0f; // Keeps track of the amount of accumulated time.
        float t_TimeLeft;             // The amount of time left in the slide-out.
        // The slide goes on from where the anchors are now.
        Vector2 t_FromMin = m_groupTransform.anchorMin;
        Vector2 t_FromMax = m_groupTransform.anchorMax;

        // Determine the remaining time using the min.
        if (isHidden)
        {
            // The remaining time is scaled by how far along y the anchors already are. With
            // StartMin.y 1, EndMin.y 0, a current y of 0.5 and a duration of 1, this gives 0.5
            // seconds.
            t_TimeLeft = (1f - Mathf.InverseLerp(StartMin.y, EndMin.y, m_groupTransform.anchorMin.y)) * duration;
        }
        else
        {
            t_TimeLeft = (1f - Mathf.InverseLerp(EndMin.y, StartMin.y, m_groupTransform.anchorMin.y)) * duration;
        }

        // If that fails, attempt the same with the max.
        if (t_TimeLeft == 0f)
        {
            // A zero here means min y is already at its target, so max y is used instead. If this
            // is also zero, the loop never runs and the anchors stay put.
            if (isHidden)
            {
                t_TimeLeft = (1f - Mathf.InverseLerp(StartMax.y, EndMax.y, m_groupTransform.anchorMax.y)) * duration;
            }
            else
            {
                t_TimeLeft = (1f - Mathf.InverseLerp(EndMax.y, StartMax.y, m_groupTransform.anchorMax.y)) * duration;
            }
        }

        // While there is time left to slide the panel.
        while (t_AccumulatedTime < t_TimeLeft)
        {
            // Calculate the accumulated time.
            t_AccumulatedTime = Mathf.Clamp(t_AccumulatedTime + Time.deltaTime, 0f, t_TimeLeft);
            
            Vector2 t_min;
            Vector2 t_max;
            
            // Calculate the anchors between the start and end anchors.
            if (isHidden)
            {
                t_min.x = Mathf.Lerp(t_FromMin.x, endMin.x, (t_AccumulatedTime / t_TimeLeft));
                t_min.y = Mathf.Lerp(t_FromMin.y, endMin.y, (t_AccumulatedTime / t_TimeLeft));
                t_max.x = Mathf.Lerp(t_FromMax.x, endMax.x, (t_AccumulatedTime / t_TimeLeft));
                t_max.y = Mathf.Lerp(t_FromMax.y, endMax.y, (t_AccumulatedTime / t_TimeLeft));
            }
            else
            {
                t_min.x = Mathf.Lerp(t_FromMin.x, startMin.x, (t_AccumulatedTime / t_TimeLeft));
                t_min.y = Mathf.Lerp(t_FromMin.y, startMin.y, (t_AccumulatedTime / t_TimeLeft));
                t_max.x = Mathf.Lerp(t_FromMax.x, startMax.x, (t_AccumulatedTime / t_TimeLeft));
                t_max.y = Mathf.Lerp(t_FromMax.y, startMax.y, (t_AccumulatedTime / t_TimeLeft));
            }
              
            m_groupTransform.anchorMax = t_max;
            m_groupTransform.anchorMin = t_min;

            // Loop until the end.
            yield return null;
        }
    }

    /// <summary>
    /// Needs the cache filled. A state is reported only when both anchor corners match within float
    /// tolerance, and any position in between is neither shown nor hidden.
    /// </summary>
    private void CheckSlideState(bool isVerbose = false)
    {
        // Check both min and max bounds for end and start. Two bounds per position makes it more reliable.
        bool isEndMax = Mathf.Approximately(Vector2.Distance(m_groupTransform.anchorMax, EndMax), 0.0f);
        bool isStartMax = Mathf.Approximately(Vector2.Distance(m_groupTransform.anchorMax, StartMax), 0.0f);
        bool isEndMin = Mathf.Approximately(Vector2.Distance(m_groupTransform.anchorMin, EndMin), 0.0f);
        bool isStartMin = Mathf.Approximately(Vector2.Distance(m_groupTransform.anchorMin, StartMin), 0.0f);

        if (isVerbose) 
        {
            Debug.Log("EndMax " + isEndMax + " StartMax " + isStartMax);
            Debug.Log("EndMin " + isEndMin + " StartMin " + isStartMin);
        }

        if (isEndMax && isEndMin)
        {
            m_IsShown = true;
            m_IsHidden = false;
        }
        else if (isStartMax && isStartMin)
        {
            m_IsShown = false;
            m_IsHidden = true;
        }
        else
        {
            m_IsShown = false;
            m_IsHidden = false;
        }
    }
}
