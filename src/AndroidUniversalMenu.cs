/*
 * Turns the Escape key into three gestures, all timed in real seconds from the first press. A
 * double tap asks to confirm quitting. A short single press asks to confirm quitting only when no
 * pause menu instance exists. A hold past 0.75 s opens the platform global menu. Update advances a
 * state machine one step per frame. ResetAndDoAction clears the timers and the hold cursor before
 * running the chosen action. The NoAction state blocks any new gesture until the key is released.
 */
using UnityEngine;

public class AndroidUniversalMenu : MonoBehaviour
{
    /// <summary>
    /// Declared but not read below: the double-tap window is checked against shortPressDelay
    /// instead.
    /// </summary>
    public const float doubleTapDelay = 0.25f;
    /// <summary>
    /// Seconds from the first press that separate a tap from a short press; the hold cursor also
    /// starts filling after this.
    /// </summary>
    public const float shortPressDelay = 0.25f;
    /// <summary>
    /// Hold time, from the first press, that fires the long press.
    /// </summary>
    public const float longPressDelay = 0.75f;

    enum EscapeAction
    {
        None = 0,
        DoubleTap,
        ShortPress,
        LongPress,
    }

    enum EscapeState
    {
        None = 0,

        InitialDown,
        InitialUp,

        SecondDown,
        SecondUp,

        NoAction,
    }
    
    EscapeState m_CurrentState;
    /// <summary>
    /// Real time of the first press; -1 until then, and set to 0 by every ResetAndDoAction.
    /// </summary>
    float m_InitialDownTime = -1;
    float m_TimeSinceFirstDown;

    void ShowPauseMenuOrQuit()
    {
        if (SimplePauseMenu.Instance == null)
        {
            ShowConfirmQuitMenu();
        }
    }

    void ShowConfirmQuitMenu()
    {
        OVRManager.PlatformUIConfirmQuit();
    }

    void ShowGlobalMenu()
    {
        OVRManager.PlatformUIGlobalMenu();
    }

    void Update()
    {
        switch (m_CurrentState)
        {
            case EscapeState.None:
                // GetKey also starts a gesture when the key is already held on entering this
                // state, not only on its down frame.
                if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Escape))
                {
                    m_TimeSinceFirstDown = 0;
                    m_InitialDownTime = Time.realtimeSinceStartup;
                    m_CurrentState = EscapeState.InitialDown;
                }
                break;

            case EscapeState.InitialDown:
                // Either the up event or the key no longer being held ends the press, so a missed
                // up frame cannot leave the state stuck.
                if (Input.GetKeyUp(KeyCode.Escape) || !Input.GetKey(KeyCode.Escape))
                {
                    m_CurrentState = EscapeState.InitialUp;
                    ResetCursor();
                }
                else
                {
                    m_TimeSinceFirstDown = Time.realtimeSinceStartup - m_InitialDownTime;

                    if (m_TimeSinceFirstDown > shortPressDelay)
                    {
                        // Maps 0.25–0.75 s of holding onto a 0–1 fill; e.g. held 0.5 s gives (0.5
                        // - 0.25) / (0.75 - 0.25) = 0.5.
                        float fill = (m_TimeSinceFirstDown - shortPressDelay) / (longPressDelay - shortPressDelay);

                        UpdateCursor(fill);
                    }

                    if (m_TimeSinceFirstDown > longPressDelay)
                    {
                        // NoAction is set before the action runs, so a continued hold cannot fire
                        // again until release.
                        m_CurrentState = EscapeState.NoAction;
                        ResetAndDoAction(EscapeAction.LongPress);
                    }
                }
                break;

            case EscapeState.InitialUp:
                // With no second press, the short press fires only once 0.25 s have passed since
                // the first press; e.g. a tap released at 0.1 s fires at 0.25 s.
                m_TimeSinceFirstDown = Time.realtimeSinceStartup - m_InitialDownTime;
                if (m_TimeSinceFirstDown > shortPressDelay)
                {
                    m_CurrentState = EscapeState.NoAction;
                    ResetAndDoAction(EscapeAction.ShortPress);
                }
                else if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Escape))
                {
                    // The second press must begin within 0.25 s of the first press.
                    m_CurrentState = EscapeState.SecondDown;
                }
                break;

            case EscapeState.SecondDown:
                // No time limit applies while the second press is held; timing is checked only
                // after it is released.
                if (Input.GetKeyUp(KeyCode.Escape) || !Input.GetKey(KeyCode.Escape))
                {
                    m_CurrentState = EscapeState.SecondUp;
                }
                break;

            case EscapeState.SecondUp:
                m_TimeSinceFirstDown = Time.realtimeSinceStartup - m_InitialDownTime;
                // E.g. second release seen 0.2 s after the first press gives a double tap; at 0.3
                // s nothing fires.
                if (m_TimeSinceFirstDown <= shortPressDelay)
                {
                    m_CurrentState = EscapeState.NoAction;
                    ResetAndDoAction(EscapeAction.DoubleTap);
                }
                else
                {
                    m_CurrentState = EscapeState.NoAction;
                }
                break;

            default:
                // Reached only from NoAction; returns to None after release, so one hold yields
                // one action.
                if (!Input.GetKey(KeyCode.Escape))
                {
                    m_CurrentState = EscapeState.None;
                    ResetAndDoAction(EscapeAction.None);
                }
                break;
        }
    }

    void ResetCursor()
    {
        var overlay = EyesOverlay.Instance;

        // Without an overlay instance, the cursor is simply not shown.
        if (overlay != null)
        {
            overlay.HideGearVRCircle();
            overlay.SetGearVRCircleFill(0);
        }
    }

    void UpdateCursor(float timerFillAmount)
    {
        var overlay = EyesOverlay.Instance;

        if (overlay != null)
        {
            overlay.ShowGearVRCircle();
            // On the frame a hold passes 0.75 s the raw fill exceeds 1, so it is clamped before
            // the long press fires.
            overlay.SetGearVRCircleFill(Mathf.Clamp(timerFillAmount, 0f, 1f));
        }
    }

    void ResetAndDoAction(EscapeAction action)
    {
        m_InitialDownTime = 0;
        m_TimeSinceFirstDown = 0;

        ResetCursor();

        switch (action)
        {
            case EscapeAction.None:
                break;

            case EscapeAction.ShortPress:
                // When a pause menu instance exists, a short press does nothing here.
                ShowPauseMenuOrQuit();
                break;

            case EscapeAction.LongPress:
                ShowGlobalMenu();
                break;

            case EscapeAction.DoubleTap:
                ShowConfirmQuitMenu();
                break;

            default:
                break;
        }
    }
}
