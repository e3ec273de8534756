/*
 * Shows a frames-per-second estimate in debug builds only; any other build deactivates the object
 * in Start. Strings "0 FPS" through "99 FPS" are built once, so Update assigns cached text. The
 * readout is the inverse of the last frame's unscaled delta, refreshed at most every half second.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    const string display = " FPS";
    const float delay = 0.5f;

    [SerializeField] Text m_FPSText;
    int m_CurrentFps;

    float lastTimeShown;

    string[] displays = new string[100];

    void Start()
    {
        if(!UnityEngine.Debug.isDebugBuild)
        {
            gameObject.SetActive(false);
            return;
        }
        
        for (int i = 0; i < displays.Length; i++)
        {
            displays[i] = i.ToString() + display;
        }
    }

    void Update()
    {
        // Unscaled time keeps the refresh and reading correct when Time.timeScale is changed or
        // zero.
        if (UnityEngine.Time.unscaledTime > lastTimeShown + delay)
        {
            // Example: a delta of 0.016 seconds gives 62.5, which truncates to 62 and selects "62
            // FPS".
            m_CurrentFps = (int)(1f / UnityEngine.Time.unscaledDeltaTime);
            try
            {
                m_FPSText.text = displays[m_CurrentFps];
            }
            catch (System.IndexOutOfRangeException)
            {
                // Any rate of 100 or more falls outside the table and is shown as "99 FPS".
                m_FPSText.text = displays[displays.Length - 1];
            }
            lastTimeShown = UnityEngine.Time.unscaledTime;
        }
    }
}
