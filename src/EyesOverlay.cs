/*
 * Drives a singleton screen overlay through one Animator with five layers: fade on layer 0, eye
 * blink on 1, cursor on 2, a fill circle on 3 and a volume bar on 4. Awake caches hashes of every
 * parameter, state and tag name, then points each child Canvas at the main camera, and this is
 * repeated after each scene load. Each overlay has up to three call styles: plain methods only set
 * the parameter and let the controller's transitions play, Instant methods also jump straight to
 * the target state, and Routine coroutines set the parameter and then yield until the layer
 * settles in the tagged state. Two pause-menu flags block eye opening and cursor hiding while the
 * pause menu holds them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EyesOverlay : MonoBehaviour
{
    /// <summary>
    /// These names must match the overlay's animator controller exactly; a tag hash that never
    /// matches would keep the matching Routine coroutine waiting forever.
    /// </summary>
    public const string eyesOpenParameterName = "EyesOpen";
    public const string eyesOpenedStateName = "EyesOpened";
    public const string eyesClosedStateName = "EyesClosed";
    public const string eyesOpenedStateTagName = "EyesOpened";
    public const string eyesClosedStateTagName = "EyesClosed";
    /// <summary>
    /// Layer indices are passed to Play, IsInTransition and GetCurrentAnimatorStateInfo, so each
    /// overlay's state is only looked up on its own layer.
    /// </summary>
    public const int blinkDefaultLayer = 1;

    public const string fadeIndexParameterName = "FadeIndex";
    public const string fadeRedToBlackStateName = "FadeRedToBlack";
    public const string fadeRedToBlackStateTagName = "FadeRedToBlack";
    public const string fadeBlackStateName = "FadeBlack";
    public const string fadeBlackStateTagName = "FadeBlack";
    public const string fadeTransparentStateName = "FadeTransparent";
    public const string fadeTransparentStateTagName = "FadeTransparent";
    public const int fadeDefaultLayer = 0;

    /// <summary>
    /// Values written to the FadeIndex integer parameter to choose the fade target; the Instant
    /// fade methods pair each value with the state of matching name on layer 0.
    /// </summary>
    public const int fadeTransparentIndex = 0;
    public const int fadeRedToBlackIndex = 1;
    public const int fadeBlackIndex = 2;

    public const string showCursorParameterName = "ShowCursor";
    public const string hiddenCursorStateName = "CursorHidden";
    public const string hiddenCursorStateTagName = "CursorHidden";
    public const string shownCursorStateName = "CursorShown";
    public const string shownCursorStateTagName = "CursorShown";
    public const int cursorDefaultLayer = 2;

    public const string showGearVRCircleParameterName = "ShowGearVRCircle";
    public const string hiddenGearVRCircleStateName = "GearVRCircleHidden";
    public const string hiddenGearVRCircleStateTagName = "GearVRCircleHidden";
    public const string shownGearVRCircleStateName = "GearVRCircleShown";
    public const string shownGearVRCircleStateTagName = "GearVRCircleShown";
    public const int gearVRCircleDefaultLayer = 3;

    public const string showGearVRVolumeBarParameterName = "ShowGearVRVolumeBar";
    public const string hiddenGearVRVolumeBarStateTagName = "GearVRVolumeBarHidden";
    public const string hiddenGearVRVolumeBarStateName = "GearVRVolumeBarHidden";
    public const string shownGearVRVolumeBarStateName = "GearVRVolumeBarShown";
    public const string shownGearVRVolumeBarStateTagName = "GearVRVolumeBarShown";
    public const int gearVRVolumeBarDefaultLayer = 4;

    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject instead.
    /// </summary>
    public static EyesOverlay Instance { get; private set; }

    /// <summary>
    /// Read-only views of the pause flags; only the ForPauseMenu methods change them.
    /// </summary>
    public bool showingCursorForPauseMenu
    {
        get
        {
            return m_ShowingCursorForPauseMenu;
        }
    }

    public bool closedEyesForPauseMenu
    {
        get
        {
            return m_ClosedEyesForPauseMenu;
        }
    }

    /// <summary>
    /// The single animator holding every overlay layer; each animation method skips its work when
    /// it is null.
    /// </summary>
    private Animator m_OverlayAnimator;

    /// <summary>
    /// Collected in Awake with inactive children included, so canvases that are enabled later
    /// already carry the right camera.
    /// </summary>
    private Canvas[] m_ChildCanvases;
    
    /// <summary>
    /// While true, HideCursor and HideCursorInstant return without effect.
    /// </summary>
    private bool m_ShowingCursorForPauseMenu;

    /// <summary>
    /// Optional image references; the circle-fill and volume-bar setters do nothing while these are
    /// unassigned.
    /// </summary>
    public Image gearVRCircleImageView;
    public Image gearVRVolumeBarImageView;
    public List<Sprite> gearVRVolumeBarSprites;

    /// <summary>
    /// While true, all three eye-opening methods return at once; only OpenEyesForPauseMenu clears
    /// it.
    /// </summary>
    private bool m_ClosedEyesForPauseMenu;

    // Hashes
    // Opened/Closed eyes overlay
    private int m_EyesOpenParameterHash;
    private int m_EyesOpenedStateHash;
    private int m_EyesClosedStateHash;
    private int m_EyesOpenedStateTagHash;
    private int m_EyesClosedStateTagHash;

    // Fade overlay
    private int m_FadeIndexParameterHash;
    private int m_FadeRedToBlackStateHash;
    private int m_FadeRedToBlackStateTagHash;
    private int m_FadeBlackStateHash;
    private int m_FadeBlackStateTagHash;
    private int m_FadeTransparentStateHash;
    private int m_FadeTransparentStateTagHash;

    // Cursor overlay
    private int m_ShowCursorParameterHash;
    private int m_HiddenCursorStateHash;
    private int m_HiddenCursorStateTagHash;
    private int m_ShownCursorStateHash;
    private int m_ShowCursorStateTagHash;

    // GearVR circle overlay
    private int m_ShowGearVRCircleParameterHash;
    private int m_HiddenGearVRCircleStateHash;
    private int m_HiddenGearVRCircleStateTagHash;
    private int m_ShownGearVRCircleStateHash;
    private int m_ShowGearVRCircleStateTagHash;

    // GearVR volume bar overlay
    private int m_ShowGearVRVolumeBarParameterHash;
    private int m_HiddenGearVRVolumeBarStateHash;
    private int m_HiddenGearVRVolumeBarStateTagHash;
    private int m_ShownGearVRVolumeBarStateHash;
    private int m_ShowGearVRVolumeBarStateTagHash;


    void Awake()
    {
        // Enforce singleton, destroy self if one already exists
        if (Instance == null)
        {
            // Unity's null check also treats a destroyed instance as null, so a new overlay can
            // take over after the old one is destroyed.
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            // Returning here keeps the duplicate from hashing names or touching canvas cameras
            // before it is destroyed.
            return;
        }

        // Get hashes of all parameters
        m_EyesOpenParameterHash = Animator.StringToHash(eyesOpenParameterName);
        m_EyesOpenedStateHash = Animator.StringToHash(eyesOpenedStateName);
        m_EyesClosedStateHash = Animator.StringToHash(eyesClosedStateName);
        m_EyesOpenedStateTagHash = Animator.StringToHash(eyesOpenedStateTagName);
        m_EyesClosedStateTagHash = Animator.StringToHash(eyesClosedStateTagName);

        m_FadeIndexParameterHash = Animator.StringToHash(fadeIndexParameterName);
        m_FadeRedToBlackStateHash = Animator.StringToHash(fadeRedToBlackStateName);
        m_FadeRedToBlackStateTagHash = Animator.StringToHash(fadeRedToBlackStateTagName);
        m_FadeBlackStateHash = Animator.StringToHash(fadeBlackStateName);
        m_FadeBlackStateTagHash = Animator.StringToHash(fadeBlackStateTagName);
        m_FadeTransparentStateHash = Animator.StringToHash(fadeTransparentStateName);
        m_FadeTransparentStateTagHash = Animator.StringToHash(fadeTransparentStateTagName);

        m_ShowCursorParameterHash = Animator.StringToHash(showCursorParameterName);
        m_HiddenCursorStateHash = Animator.StringToHash(hiddenCursorStateName);
        m_HiddenCursorStateTagHash = Animator.StringToHash(hiddenCursorStateTagName);
        m_ShownCursorStateHash = Animator.StringToHash(shownCursorStateName);
        m_ShowCursorStateTagHash = Animator.StringToHash(shownCursorStateTagName);
        
        m_ShowGearVRCircleParameterHash = Animator.StringToHash(showGearVRCircleParameterName);
        m_HiddenGearVRCircleStateHash = Animator.StringToHash(hiddenGearVRCircleStateName);
        m_HiddenGearVRCircleStateTagHash = Animator.StringToHash(hiddenGearVRCircleStateTagName);
        m_ShownGearVRCircleStateHash = Animator.StringToHash(shownGearVRCircleStateName);
        m_ShowGearVRCircleStateTagHash = Animator.StringToHash(shownGearVRCircleStateTagName);

        m_ShowGearVRVolumeBarParameterHash = Animator.StringToHash(showGearVRVolumeBarParameterName);
        m_HiddenGearVRVolumeBarStateHash = Animator.StringToHash(hiddenGearVRVolumeBarStateName);
        m_HiddenGearVRVolumeBarStateTagHash = Animator.StringToHash(hiddenGearVRVolumeBarStateTagName);
        m_ShownGearVRVolumeBarStateHash = Animator.StringToHash(shownGearVRVolumeBarStateName);
        m_ShowGearVRVolumeBarStateTagHash = Animator.StringToHash(shownGearVRVolumeBarStateTagName);


        // If no Animator is attached this is null, and every overlay call then silently does
        // nothing.
        m_OverlayAnimator = GetComponent<Animator>();
        m_ChildCanvases = GetComponentsInChildren<Canvas>(true);

        // This is the first camera assignment; OnLevelWasLoaded repeats it.
        SetScreenSpaceCanvasToMainCamera();
    }

    void OnLevelWasLoaded(int level)
    {
        // Unity calls this after a scene load, when the main camera may be a different object, so
        // the canvases are pointed at it again.
        SetScreenSpaceCanvasToMainCamera();
    }

    public void SetScreenSpaceCanvasToMainCamera()
    {
        if (m_ChildCanvases != null)
        {
            int childCanvasesCount = m_ChildCanvases.Length;
            // Camera.main is looked up once, outside the loop; if no camera is tagged MainCamera
            // it is null and every canvas gets a null camera.
            Camera mainCamera = Camera.main;

            for (int i = 0; i < childCanvasesCount; ++i)
            {
                m_ChildCanvases[i].worldCamera = mainCamera;
            }
        }
    }

    public void SetScreenSpaceCanvasToCamera(Camera camera)
    {
        if (m_ChildCanvases != null)
        {
            int childCanvasesCount = m_ChildCanvases.Length;

            for (int i = 0; i < childCanvasesCount; ++i)
            {
                // The next scene load replaces this choice with the main camera again.
                m_ChildCanvases[i].worldCamera = camera;
            }
        }
    }

    public void CloseEyesForPauseMenu()
    {
        // The flag is set before closing, so any OpenEyes call made while paused is ignored until
        // OpenEyesForPauseMenu.
        m_ClosedEyesForPauseMenu = true;
        CloseEyes();
    }

    public void OpenEyesForPauseMenu()
    {
        // The flag must be cleared first, or OpenEyes would see it and return without opening.
        m_ClosedEyesForPauseMenu = false;
        OpenEyes();
    }

    public void CloseEyesInstant()
    {
        if (m_OverlayAnimator != null)
        {
            // Setting the bool first keeps the controller's EyesOpen condition in line with the
            // state that Play then jumps to; normalized time 0 starts that state at its beginning
            // with no transition.
            m_OverlayAnimator.SetBool(m_EyesOpenParameterHash, false);
            m_OverlayAnimator.Play(m_EyesClosedStateHash, blinkDefaultLayer, 0f);
        }
    }

    public void OpenEyesInstant()
    {
        // The pause flag outranks instant opening, while CloseEyesInstant ignores it.
        if (m_ClosedEyesForPauseMenu)
        {
            return;
        }

        // Collect garbage on a blink. Good time as any
        GC.Collect();

        // The collection above runs even when there is no animator, because the null check comes
        // after it.
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_EyesOpenParameterHash, true);
            m_OverlayAnimator.Play(m_EyesOpenedStateHash, blinkDefaultLayer, 0f);
        }
    }

    public void CloseEyes()
    {
        if (m_OverlayAnimator != null)
        {
            // Only the parameter changes; the controller animates the close and the call returns
            // without waiting.
            m_OverlayAnimator.SetBool(m_EyesOpenParameterHash, false);
        }
    }

    public void OpenEyes()
    {
        if (m_ClosedEyesForPauseMenu)
        {
            return;
        }

        // Collect garbage on a blink. Good time as any
        GC.Collect();

        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_EyesOpenParameterHash, true);
        }
    }

    public IEnumerator OpenEyesRoutine()
    {
        if (m_ClosedEyesForPauseMenu)
        {
            yield break;
        }

        // Collect garbage on a blink. Good time as any
        GC.Collect();

        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_EyesOpenParameterHash, true);

            // The loop yields one frame at a time and ends only when layer 1 is out of transition
            // and its current state carries the EyesOpened tag. With no animator the coroutine
            // ends at once.
            while (m_OverlayAnimator.IsInTransition(blinkDefaultLayer) ||
                    m_OverlayAnimator.GetCurrentAnimatorStateInfo(blinkDefaultLayer).tagHash != m_EyesOpenedStateTagHash)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Unlike the opening routine, this one has no pause check, so it closes the eyes at any time.
    /// </summary>
    public IEnumerator CloseEyesRoutine()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_EyesOpenParameterHash, false);

            // The wait mirrors OpenEyesRoutine but targets the EyesClosed tag.
            while (m_OverlayAnimator.IsInTransition(blinkDefaultLayer) || 
                    m_OverlayAnimator.GetCurrentAnimatorStateInfo(blinkDefaultLayer).tagHash != m_EyesClosedStateTagHash)
            {
                yield return null;
            }
        }
    }

    public void FadeToTransparentInstant()
    {
        if (m_OverlayAnimator != null)
        {
            // Example: FadeIndex becomes 0 and layer 0 jumps to FadeTransparent at time 0, so the
            // overlay clears in a single frame.
            m_OverlayAnimator.SetInteger(m_FadeIndexParameterHash, fadeTransparentIndex);
            m_OverlayAnimator.Play(m_FadeTransparentStateHash, fadeDefaultLayer, 0f);
        }
    }

    public void FadeToBlackInstant()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetInteger(m_FadeIndexParameterHash, fadeBlackIndex);
            m_OverlayAnimator.Play(m_FadeBlackStateHash, fadeDefaultLayer, 0f);
        }
    }

    public void FadeToRedThenBlackInstant()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetInteger(m_FadeIndexParameterHash, fadeRedToBlackIndex);
            m_OverlayAnimator.Play(m_FadeRedToBlackStateHash, fadeDefaultLayer, 0f);
        }
    }

    public void FadeToTransparent()
    {
        if (m_OverlayAnimator != null)
        {
            // Only FadeIndex changes; the controller's transitions perform the fade.
            m_OverlayAnimator.SetInteger(m_FadeIndexParameterHash, fadeTransparentIndex);
        }
    }

    public void FadeToRedThenBlack()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetInteger(m_FadeIndexParameterHash, fadeRedToBlackIndex);
        }
    }

    public void FadeToBlack()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetInteger(m_FadeIndexParameterHash, fadeBlackIndex);
        }
    }

    public IEnumerator FadeToRedThenBlackRoutine()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetInteger(m_FadeIndexParameterHash, fadeRedToBlackIndex);

            // First phase: wait until layer 0 has finished transitioning into a state tagged
            // FadeRedToBlack.
            while (m_OverlayAnimator.IsInTransition(fadeDefaultLayer) ||
                m_OverlayAnimator.GetCurrentAnimatorStateInfo(fadeDefaultLayer).tagHash != m_FadeRedToBlackStateTagHash)
            {
                yield return null;
            }

            // Second phase: wait until the current state no longer carries that tag, so the
            // routine ends after the red-to-black animation has moved on.
            while (m_OverlayAnimator.GetCurrentAnimatorStateInfo(fadeDefaultLayer).tagHash == m_FadeRedToBlackStateTagHash)
            {
                yield return null;
            }

            // One more frame passes before the coroutine finishes.
            yield return null;
        }
    }

    public IEnumerator FadeToTransparentRoutine()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetInteger(m_FadeIndexParameterHash, fadeTransparentIndex);

            // This uses the same settle-on-tag wait as the eye routines, on layer 0 with the
            // FadeTransparent tag.
            while (m_OverlayAnimator.IsInTransition(fadeDefaultLayer) ||
                m_OverlayAnimator.GetCurrentAnimatorStateInfo(fadeDefaultLayer).tagHash != m_FadeTransparentStateTagHash)
            {
                yield return null;
            }
        }
    }

    public IEnumerator FadeToBlackRoutine()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetInteger(m_FadeIndexParameterHash, fadeBlackIndex);

            while (m_OverlayAnimator.IsInTransition(fadeDefaultLayer) ||
                m_OverlayAnimator.GetCurrentAnimatorStateInfo(fadeDefaultLayer).tagHash != m_FadeBlackStateTagHash)
            {
                yield return null;
            }
        }
    }

    public void ShowCursorForPauseMenu()
    {
        // The flag is set first, so HideCursor calls made during the pause are ignored.
        m_ShowingCursorForPauseMenu = true;
        ShowCursor();
    }

    public void HideCursorForPauseMenu()
    {
        // The flag is cleared first, or HideCursor would return early and leave the cursor shown.
        m_ShowingCursorForPauseMenu = false;
        HideCursor();
    }

    public void ShowCursorInstant()
    {
        if (m_OverlayAnimator != null)
        {
            // Showing never checks the pause flag; only hiding is blocked.
            m_OverlayAnimator.SetBool(m_ShowCursorParameterHash, true);
            m_OverlayAnimator.Play(m_ShownCursorStateHash, cursorDefaultLayer, 0f);
        }
    }

    public void HideCursorInstant()
    {
        if (m_ShowingCursorForPauseMenu)
        {
            return;
        }

        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowCursorParameterHash, false);
            m_OverlayAnimator.Play(m_HiddenCursorStateHash, cursorDefaultLayer, 0f);
        }
    }

    public void ShowCursor()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowCursorParameterHash, true);
        }
    }

    public void HideCursor()
    {
        if (m_ShowingCursorForPauseMenu)
        {
            return;
        }

        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowCursorParameterHash, false);
        }
    }

    public void SetGearVRCircleFill(float fillAmount)
    {
        if (gearVRCircleImageView != null)
        {
            // Unity clamps Image.fillAmount to 0 through 1, and the value only shows when the
            // image type is Filled.
            gearVRCircleImageView.fillAmount = fillAmount;
        }
    }

    public void ShowGearVRCircleInstant()
    {
        // The circle overlay has no pause guard in any of its methods.
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowGearVRCircleParameterHash, true);
            m_OverlayAnimator.Play(m_ShownGearVRCircleStateHash, gearVRCircleDefaultLayer, 0f);
        }
    }

    public void HideGearVRCircleInstant()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowGearVRCircleParameterHash, false);
            m_OverlayAnimator.Play(m_HiddenGearVRCircleStateHash, gearVRCircleDefaultLayer, 0f);
        }
    }

    public void ShowGearVRCircle()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowGearVRCircleParameterHash, true);
        }
    }

    public void HideGearVRCircle()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowGearVRCircleParameterHash, false);
        }
    }

    public void SetGearVRVolumeBarSetting(int setting)
    {
        // Returning on a null or empty list also avoids clamping against a maximum of -1.
        if (gearVRVolumeBarSprites == null || gearVRVolumeBarSprites.Count == 0)
        {
            return;
        }

        // Example: with 5 sprites, a setting of 7 becomes index 4 and a setting of -3 becomes
        // index 0.
        setting = Mathf.Clamp(setting, 0, gearVRVolumeBarSprites.Count - 1);

        if (gearVRVolumeBarImageView != null)
        {
            // Only the sprite changes here; the bar's visibility is set separately through the
            // Show and Hide methods.
            gearVRVolumeBarImageView.sprite = gearVRVolumeBarSprites[setting];
        }
    }

    public void ShowGearVRVolumeBarInstant()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowGearVRVolumeBarParameterHash, true);
            m_OverlayAnimator.Play(m_ShownGearVRVolumeBarStateHash, gearVRVolumeBarDefaultLayer, 0f);
        }
    }

    public void HideGearVRVolumeBarInstant()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowGearVRVolumeBarParameterHash, false);
            m_OverlayAnimator.Play(m_HiddenGearVRVolumeBarStateHash, gearVRVolumeBarDefaultLayer, 0f);
        }
    }

    public void ShowGearVRVolumeBar()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowGearVRVolumeBarParameterHash, true);
        }
    }

    public void HideGearVRVolumeBar()
    {
        if (m_OverlayAnimator != null)
        {
            m_OverlayAnimator.SetBool(m_ShowGearVRVolumeBarParameterHash, false);
        }
    }
}
