/*
 * Plays a fixed splash sequence at scene start: three logo panels each fade in, hold and fade out,
 * with pauses between them. It then requests the World level for LevelLoader and loads the next
 * scene in build order. Every timing is a public field, so it can be tuned per scene. The waits
 * alone add up to 11 seconds with the defaults, before counting the fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    public CanvasGroupFader zalveTraFader;
    public CanvasGroupFader coTRFader;
    public CanvasGroupFader unityFader;

    public float initialWaitTime = 1f;
    public float unityWaitTime = 1f;
    public float zalveTraWaitTime = 3f;
    public float coTRWaitTime = 3f;
    public float inBetweenTime = 1f;
    public float finalWaitTime = 1f;

    public float unityFadeInTime = 1f;
    public float unityFadeOutTime = 1f;
    public float zalveTraFadeInTime = 1f;
    public float zalveTraFadeOutTime = 1f;
    public float coTRFadeInTime = 1f;
    public float coTRFadeOutTime = 1f;

    // Use this for initialization
    IEnumerator Start()
    {
        // Fade durations are pushed onto the faders before any fade starts, so this controller's
        // values replace whatever the faders were set to.
        unityFader.fadeInDuration   = unityFadeInTime;
        unityFader.fadeOutDuration  = unityFadeOutTime;

        zalveTraFader.fadeInDuration   = zalveTraFadeInTime;
        zalveTraFader.fadeOutDuration  = zalveTraFadeOutTime;

        coTRFader.fadeInDuration        = coTRFadeInTime;
        coTRFader.fadeOutDuration       = coTRFadeOutTime;

        yield return new WaitForSeconds(initialWaitTime);
        // Each fade is yielded, so every step finishes before the next begins and the panels never
        // overlap.
        yield return unityFader.FadeInPanelRoutine();
        yield return new WaitForSeconds(unityWaitTime);
        yield return unityFader.FadeOutPanelRoutine();
        yield return new WaitForSeconds(inBetweenTime);
        yield return zalveTraFader.FadeInPanelRoutine();
        yield return new WaitForSeconds(zalveTraWaitTime);
        yield return zalveTraFader.FadeOutPanelRoutine();
        yield return new WaitForSeconds(inBetweenTime);
        yield return coTRFader.FadeInPanelRoutine();
        yield return new WaitForSeconds(coTRWaitTime);
        yield return coTRFader.FadeOutPanelRoutine();
        yield return new WaitForSeconds(finalWaitTime);

        // Requests World for LevelLoader before switching scenes.
        LevelLoader.NextRequestedLevel = Level.World;

        // Relies on build order: the scene after this one in build settings is the one loaded.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
