/*
 * Runs the loading screen. Awake picks a hint, then sets time scale and audio volume to zero.
 * Start launches a single async load of NextRequestedLevel, which other scenes set before they
 * load the Loading scene. The routine animates the bar, fades the grunts and background in turn,
 * and only then lets the new scene activate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour
{
    #region Constants

    private const float m_LoadingBarDamping = 0.1f;

    #endregion

    #region Datamembers

    /// <summary>
    /// Static, so it persists across scene loads. The first load shows hint 0, and later loads pick
    /// a random hint.
    /// </summary>
    private static bool m_HasLoadedOnce = false;

    #region Public

    #region Inspector

    [SerializeField]
    private Image m_LoadingBar = null;
    [SerializeField]
    private Text m_HintText = null;
    [SerializeField]
    private CanvasGroupFader m_BackgroundFader = null;
    [SerializeField]
    private SpriteFader m_LeftGruntFader = null;
    [SerializeField]
    private SpriteFader m_RightGruntFader = null;
    [SerializeField]
    private string[] m_Hints = null;

    #endregion

    #region Static

    private static int m_NextRequestedLevel = Level.World;

    #endregion

    #endregion

    #region Private

    private bool m_IsLoading = false;
    private float m_Velocity;

    #endregion

    #endregion

    #region Properties

    #region Public

    #region Static

    public static int NextRequestedLevel
    {
        get
        {
            return m_NextRequestedLevel;
        }
        set
        {
            m_NextRequestedLevel = value;
        }
    }

    #endregion

    #endregion

    #endregion

    #region Unity Functions

    private void Awake()
    {
        if (!m_HasLoadedOnce)
        {
            m_HintText.text = m_Hints[0];
            m_HasLoadedOnce = true;
        }
        else
        {
            // The int overload of Random.Range excludes the upper bound, so the index stays within
            // 0 to Length-1.
            m_HintText.text = m_Hints[Mathf.FloorToInt(Random.Range(0, m_Hints.Length))];
        }

        // With time scale at 0, every wait in this class uses unscaled time. The world menu sets
        // scale and volume back to 1.
        Time.timeScale = 0f;
        AudioListener.volume = 0f;
        Input.gyro.enabled = false;
    }

    private void Start()
    {
        if (!m_IsLoading)
        {
            m_IsLoading = true;
            StartCoroutine(LoadRoutine());
        }

        // The final argument tells CrossFadeAlpha to ignore time scale, so the fade runs despite
        // the zero time scale.
        m_LoadingBar.CrossFadeAlpha(1f, 12f, true);
        m_HintText.CrossFadeAlpha(1f, 8f, true);
    }

    #endregion

    #region Private

    private IEnumerator LoadRoutine()
    {
        // Update the Loading Bar Fill
        m_LoadingBar.fillAmount = 0f;

        AsyncOperation levelLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(m_NextRequestedLevel);
        // With activation held back, progress stops at 0.9, which is why the loop below ends
        // there.
        levelLoad.allowSceneActivation = false;
        while (levelLoad.progress < 0.9f)
        {
            m_LoadingBar.fillAmount = Mathf.SmoothDamp(m_LoadingBar.fillAmount, levelLoad.progress, ref m_Velocity, m_LoadingBarDamping);
            // pretend everything is loading, so that if not everything is cached we could look like we're loading.
            m_LoadingBar.fillAmount += (1f - m_LoadingBar.fillAmount) * 0.001f;
            yield return null;
        }

        // display that we have it cached, even though it may load in realtime.
        m_LoadingBar.fillAmount = 1;
        
        float delay = Time.unscaledTime + m_LoadingBarDamping;
        while (Time.unscaledTime < delay)
            yield return null;
        
        // fade out the grunts
        yield return m_LeftGruntFader.FadeOutPanelRoutine();
        // Each yield waits for the nested fade to finish, so the left grunt, right grunt and
        // background fade out one after another.
        yield return m_RightGruntFader.FadeOutPanelRoutine();
        yield return m_BackgroundFader.FadeOutPanelRoutine();
        
        // Little extra wait for graphical issues
        delay = Time.unscaledTime + 0.5f;
        while (Time.unscaledTime < delay)
            yield return null;
        
        // The scene switches only after every fade and the extra half second have passed.
        levelLoad.allowSceneActivation = true;
        Application.backgroundLoadingPriority = ThreadPriority.Normal;
    }

    #endregion
}
