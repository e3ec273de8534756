/*
 * Stores master, effects and music volume in PlayerPrefs and publishes the effective levels
 * through static fields. Awake loads the stored values, using 1 when a key is absent, and pushes
 * them through the setters, which also move any assigned slider. fxVolume and musicVolume are each
 * scaled by master, so master 0.5 and effects 0.8 give fxVolume 0.4.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioPrefs : MonoBehaviour 
{
    private const float saveAfter = 0.2f;

    private const string masterKey = "CotRMasterVolume";
    private const string fxKey = "CotRFXVolume";
    private const string musicKey = "CotRMusicVolume";

    [SerializeField]
    private Slider m_MasterSlider;
    [SerializeField]
    private Slider m_FXSlider;
    [SerializeField]
    private Slider m_MusicSlider;

    private float m_MasterValue = 1f;
    private float m_FXValue = 1f;
    private float m_MusicValue = 1f;

    public static float masterVolume = 1f;
    public static float fxVolume = 1f;
    public static float musicVolume = 1f;

    private void Awake()
    {
        m_MasterValue = PlayerPrefs.GetFloat(masterKey, 1);
        m_FXValue = PlayerPrefs.GetFloat(fxKey, 1);
        m_MusicValue = PlayerPrefs.GetFloat(musicKey, 1);

        SetMaster(m_MasterValue);
        SetFX(m_FXValue);
        SetMusic(m_MusicValue);
    }

    public void SetMaster(float volume)
    {
        m_MasterValue = volume;
        masterVolume = m_MasterValue;
        fxVolume = m_MasterValue* m_FXValue;
        musicVolume = m_MasterValue * m_MusicValue;
        PlayerPrefs.SetFloat(masterKey, m_MasterValue);

        // The Approximately check skips writing a slider that already shows the value, so a slider
        // whose change event calls this setter does not set itself again.
        if (m_MasterSlider != null && !Mathf.Approximately(m_MasterSlider.value, volume))
            m_MasterSlider.value = volume;

        // IsInvoking() with no name is true while any Invoke is pending on this component, so a
        // burst of changes within 0.2 s queues a single PlayerPrefs.Save.
        if(!IsInvoking())
            Invoke("SaveAudioPrefs", saveAfter);
    }

    public void SetFX(float volume)
    {
        m_FXValue = volume;
        fxVolume = m_MasterValue * m_FXValue;
        PlayerPrefs.SetFloat(fxKey, m_FXValue);

        if (m_FXSlider != null && !Mathf.Approximately(m_FXSlider.value, volume))
            m_FXSlider.value = volume;

        if (!IsInvoking())
            Invoke("SaveAudioPrefs", saveAfter);
    }

    public void SetMusic(float volume)
    {
        m_MusicValue = volume;
        musicVolume = m_MasterValue * m_MusicValue;
        PlayerPrefs.SetFloat(musicKey, m_MusicValue);

        if (m_MusicSlider != null && !Mathf.Approximately(m_MusicSlider.value, volume))
            m_MusicSlider.value = volume;

        if (!IsInvoking())
            Invoke("SaveAudioPrefs", saveAfter);
    }

    private void SaveAudioPrefs()
    {
        PlayerPrefs.Save();
    }
}
