/*
 * Holds one scene-wide instance of this component and passes fade requests to the CanvasGroupFader
 * that must sit on the same object. Callers yield on FadeIn or FadeOut to wait for the fade.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CanvasGroupFader))]
public class DeadCanvas : MonoBehaviour 
{

    private static DeadCanvas m_Instance = null;
    public static DeadCanvas Instance
    {
        // Looks the instance up lazily, so it works even before this Awake has run.
        get { return (m_Instance == null) ? GetInstance() : m_Instance; }
    }

    private static DeadCanvas GetInstance()
    {
        return m_Instance = FindObjectOfType<DeadCanvas>();
    }

    private CanvasGroupFader m_Fader;

    public CanvasGroupFader Fader
    {
        get { return m_Fader; }
    }

    void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        else if (m_Instance != this)
        {
            // Destroys only this duplicate component, not its GameObject.
            Destroy(this);
            return;
        }

        m_Fader = GetComponent<CanvasGroupFader>();
        m_Fader.Reset();
    }

    public IEnumerator FadeIn()
    {
        yield return m_Fader.FadeInPanelRoutine();
    }

    public IEnumerator FadeOut()
    {
        yield return m_Fader.FadeOutPanelRoutine();
    }
}
