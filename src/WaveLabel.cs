/*
 * Singleton wave title that fades text in and out through a CanvasGroupFader on the same object.
 * FadeInLabel skips a label equal to the current one. Otherwise it fades the current label out,
 * swaps the text and fades back in. FadeOutLabel clears the stored label after its fade, which is
 * what lets the next FadeInLabel start without a fade-out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text)), RequireComponent(typeof(CanvasGroupFader))]
public class WaveLabel : MonoBehaviour {

    static public WaveLabel Instance { get; private set; }

    CanvasGroupFader m_Fader;
    public CanvasGroupFader Fader { get { return m_Fader; } }

    Text m_Text;
    public Text Text { get { return m_Text; } }

    string m_Label = string.Empty;


    void Awake()
    {
        //Setup the singleton
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Only the first instance is kept; a duplicate destroys itself before touching any
            // component.
            Destroy(gameObject);
            return;
        }

        m_Fader = GetComponent<CanvasGroupFader>();
        m_Text = GetComponent<Text>();
        m_Text.text = m_Label;
        m_Fader.Reset();
    }

    public IEnumerator FadeInLabel(string label)
    {
        // An empty request with nothing shown is a no-op; with a label shown, it fades that label
        // out and then fades in empty text.
        if (string.IsNullOrEmpty(label))
        {
            if (string.IsNullOrEmpty(m_Label))
            {
                yield break;
            }
        }
        else if (label.Equals(m_Label))
        {
            yield break;
        }

        if (!string.IsNullOrEmpty(m_Label))
        {
            yield return FadeOutLabel();
        }

        m_Label = label;
        m_Text.text = m_Label;

        yield return m_Fader.FadeInPanelRoutine();
    }

    public IEnumerator FadeOutLabel()
    {
        yield return m_Fader.FadeOutPanelRoutine();
        // Cleared only after the fade so the old text stays visible while it fades.
        m_Label = string.Empty;
        m_Text.text = m_Label;

    }
}
