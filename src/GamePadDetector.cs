/*
 * A single instance polls the joystick list on a coroutine and fades a message panel in when no
 * pad seems connected and out when one is. Awake keeps the first instance and destroys later
 * copies, falls back to child components for unlinked fields, and points the canvas at the main
 * camera. The camera is set again after each level load.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Detects a Connected Game Pad and shows/hides the Message to indicate whether the controller is connected or not
/// </summary>
public class GamePadDetector : MonoBehaviour
{
    public static GamePadDetector Instance { get; private set; }
    public Canvas screenSpaceCanvas;
    public CanvasGroupFader messageFader;

    public float pollFrequency = 1.0f;

    private void Awake()
    {
        if ( Instance == null )
        {
            Instance = this;
        }
        else
        {
            Destroy( gameObject );
            return;
        }

        if ( screenSpaceCanvas == null )
        {
            Debug.LogWarning( "GamePadDectector's ScreenSpaceCanvas is not linked" );
            screenSpaceCanvas = GetComponentInChildren<Canvas>();
        }

        if ( messageFader == null )
        {
            Debug.LogWarning( "GamePadDectector's MessageFader is not linked" );
            messageFader = GetComponentInChildren<CanvasGroupFader>();
        }

        SetCanvasToMainCamera();
    }

    private void SetCanvasToMainCamera()
    {
        if ( screenSpaceCanvas != null )
            screenSpaceCanvas.worldCamera = Camera.main;
    }

    private void Start()
    {
        StartCoroutine( CheckForGamePadRoutine() );
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    private IEnumerator CheckForGamePadRoutine()
    {
        string[] joystickNames;
        // Polling lasts only while messageFader exists; each pass waits for any fade to finish and
        // then sleeps pollFrequency seconds.
        while ( messageFader != null )
        {
            joystickNames = Input.GetJoystickNames();
            if ( joystickNames.Length == 0 )
            {
                if ( messageFader.IsHidden )
                    yield return messageFader.FadeInPanelRoutine();
            }
            else
            {
                // joystick is unplugged (name shows as empty string)
                if ( joystickNames.Length == 1 && string.IsNullOrEmpty( joystickNames[0] ) )
                {
                    if ( messageFader.IsHidden )
                        yield return messageFader.FadeInPanelRoutine();
                }
                else
                {
                    // A named joystick counts as connected, so the panel is faded out only when it
                    // is currently shown.
                    if ( messageFader.IsShown )
                        yield return messageFader.FadeOutPanelRoutine();
                }
            }

            yield return new WaitForSeconds( pollFrequency );
        }
    }

    private void OnLevelWasLoaded( int level )
    {
        // Camera.main may be a different camera in the newly loaded scene, so the canvas is bound
        // to it again.
        SetCanvasToMainCamera();
    }
}
