/*
 * Briefly shows a CanvasGroup after the bow is fired too many times in a row without charge. Each
 * BowBase.BowShotWithoutCharge event raises a counter, and Update lowers that counter by one every
 * toleranceDecrementTime seconds. Once the counter is above zeroChargeTolerance, the next
 * uncharged shot starts a coroutine that fades the group in, holds it, and fades it out. Shots
 * made while the coroutine runs lengthen the hold. OnEnable and OnDisable pair the event
 * subscription and reset all state with the group hidden.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroupFader))]
public class FadeGroupOnZeroCharge : MonoBehaviour
{
    public int zeroChargeTolerance = 3;
    public float toleranceDecrementTime = 2;
    public float fadeInTime = 0.2f;
    public float fadeOutTime = 0.1f;
    public float stayOpaqueTime = 1;
    public float extendTimeIncrement = 0.5f;

    private float m_ToleranceElapsedTime;
    private CanvasGroup m_CanvasGroup;
    private bool m_RoutineInProgress;
    private float m_ShowTime;

    private int m_NumberOfZeroCharges = 0;

    private void Awake()
    {
        m_CanvasGroup = GetComponent<CanvasGroup>();
    }

    private void Update()
    {
        if (!m_RoutineInProgress && m_NumberOfZeroCharges > 0)
        {
            // Progress is counted as a fraction of toleranceDecrementTime: with 2 s at 60 fps each
            // frame adds about 0.0083, so one count decays roughly every 2 seconds. Decay pauses
            // while the fade routine runs.
            m_ToleranceElapsedTime += Time.deltaTime / toleranceDecrementTime;

            // Approximately also accepts a value a hair under 1, so float drift cannot delay the
            // decrement by an extra frame.
            if (m_ToleranceElapsedTime > 1 || Mathf.Approximately(m_ToleranceElapsedTime, 1))
            {
                m_NumberOfZeroCharges--;
                m_ToleranceElapsedTime = 0;
            }
        }
    }

    private void OnEnable()
    {
        m_ShowTime = 0;
        m_NumberOfZeroCharges = 0;
        m_ToleranceElapsedTime = 0;
        if (m_CanvasGroup != null)
        {
            m_CanvasGroup.alpha = 0;
        }
        // The event is static, so this subscription must be undone in OnDisable or the handler
        // would keep firing for a disabled component.
        BowBase.BowShotWithoutCharge += OnBowShotWithoutCharge;
    }

    private void OnDisable()
    {
        BowBase.BowShotWithoutCharge -= OnBowShotWithoutCharge;
        // Stopping the coroutine mid-fade leaves m_RoutineInProgress set, which is why it is
        // cleared explicitly below.
        StopAllCoroutines();
        m_ShowTime = 0;
        m_NumberOfZeroCharges = 0;
        m_ToleranceElapsedTime = 0;
        if (m_CanvasGroup != null)
        {
            m_CanvasGroup.alpha = 0;
        }
        m_RoutineInProgress = false;
    }

    private void OnBowShotWithoutCharge()
    {
        if (m_RoutineInProgress)
        {
            // The hold loop rereads m_ShowTime every frame, so an extension applies during fade-in
            // or hold. Once fade-out has begun it has no effect.
            m_ShowTime = m_ShowTime + extendTimeIncrement;
            m_ToleranceElapsedTime = 0;
            m_NumberOfZeroCharges = 0;
        }
        else if (m_NumberOfZeroCharges <= zeroChargeTolerance)
        {
            m_NumberOfZeroCharges++;
            m_ToleranceElapsedTime = 0;
        }
        else if (m_NumberOfZeroCharges > zeroChargeTolerance)
        {
            // Each new showing starts from the base hold time, discarding earlier extensions.
            m_ShowTime = stayOpaqueTime;
            StartCoroutine(FadeInGroup());
        }
    }

    private IEnumerator FadeInGroup()
    {
        m_RoutineInProgress = true;

        float elapsedTime = 0;
        // A zero or negative fadeInTime skips straight to full alpha and avoids dividing by zero.
        if (fadeInTime > 0)
        {
            while (elapsedTime < 1 && !Mathf.Approximately(elapsedTime, 1))
            {
                elapsedTime += Time.deltaTime / fadeInTime;
                m_CanvasGroup.alpha = Mathf.Clamp01(elapsedTime);
                yield return null;
            }
        }
        m_CanvasGroup.alpha = 1;

        elapsedTime = 0;
        while (elapsedTime < m_ShowTime && !Mathf.Approximately(elapsedTime, m_ShowTime))
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0;
        if (fadeOutTime > 0)
        {
            while (elapsedTime < 1 && !Mathf.Approximately(elapsedTime, 1))
            {
                elapsedTime += Time.deltaTime / fadeOutTime;
                m_CanvasGroup.alpha = 1 - Mathf.Clamp01(elapsedTime);
                yield return null;
            }
        }
        m_CanvasGroup.alpha = 0;
        // Clearing the count means a whole new run of uncharged shots is needed before the group
        // shows again.
        m_NumberOfZeroCharges = 0;
        m_ToleranceElapsedTime = 0;
        m_RoutineInProgress = false;
    }
}
