/*
 * Pause menu singleton for VR play. A key, a headset controller button or the app button pauses
 * the game. Pausing sets timeScale to 0, records the player pose and camera culling mask, and
 * waits for the eyes overlay to close. It then moves the player to the reset position and limits
 * the camera to the pause menu layer before an Animator bool shows the menu. HidePauseMenu
 * restores what the show routine saved, so it relies on that routine having run, which the
 * animator bool check ensures. Pointer-release inputs click whichever button last reported itself
 * as selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Animator))]
public class SimplePauseMenu : MonoBehaviour
{
    /// <summary>
    /// Animator bool that both shows the menu and tells the code whether it is already open.
    /// </summary>
    public const string showPauseMenuParameterName = "ShowPauseMenu";
    [SerializeField] private KeyCode pauseMenuKey = KeyCode.Escape;
    [SerializeField] private AudioSource m_audio;
    [SerializeField] private AudioClip m_openClip;
    [SerializeField] private AudioClip m_closeClip;
    /// <summary>
    /// Only layer 14 is drawn while paused, so menu objects must sit on that layer.
    /// </summary>
    public const int PauseMenuCullingMask = 1 << 14;

    [SerializeField] private Animator m_PauseAnimator;
    int m_ShowPauseMenuParameterHash;

    /// <summary>
    /// Button under the pointer, set and cleared by the selection callbacks and clicked from
    /// Update.
    /// </summary>
    Button m_Button;

    static public SimplePauseMenu Instance { get; private set; }

    Vector3 playerPosition;
    Quaternion playerRotation;
    bool previousIsUserPresent;
    int cameraCullingMask;

#region MonoBehaviour Functions

    void Awake()
    {
        //Setup the singleton
        if (Instance == null)
        {
            // The first instance wins; any later copy destroys its whole GameObject and skips
            // hashing.
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        m_ShowPauseMenuParameterHash = Animator.StringToHash(showPauseMenuParameterName);
    }

    #endregion

    #region Button API

    public void OnSelected(Button button)
    {
        m_Button = button;
    }

    public void OnDeselected(Button button)
    {
        // Clears only if this button is the one stored, so a late deselect from an old button does
        // not drop a newer selection.
        if (m_Button == button)
            m_Button = null;
    }
    #endregion

    void Update()
    {
        // Open inputs are checked first, so on a frame with both an open press and a release, only
        // the menu opens.
        if (Input.GetKeyDown(pauseMenuKey) || OVRInput.GetDown(OVRInput.Button.Start, OVRInput.Controller.Active) || GvrController.AppButtonDown)
        {
            ShowPauseMenu();
        }
        else if (Input.GetMouseButtonUp(0) || OVRInput.GetUp(OVRInput.Button.SecondaryIndexTrigger, OVRInput.Controller.Active) || OVRInput.GetUp(OVRInput.Button.SecondaryShoulder, OVRInput.Controller.Active) || GvrController.ClickButtonUp)
        {
            if (m_Button != null)
            {
                m_Button.onClick.Invoke();
            }
        }
    }

    #region Pause Handling

    public void ReturnToMainMenu()
    {
        StatsData stats = StatsRecorder.waveStats;
        // The status dictionary must contain the "waveNumber" and "remaining" keys, or the lookups
        // below throw before any scene load.
        Dictionary<string, int> currentWaveStatus = EnemyDefense.Instance.currentWaveStatus;

        // Stats are cast down to int and float to fill the quit report, and no killing enemy type
        // is recorded.
        WaveFailedData waveFailedData = new WaveFailedData{
            shots =  (int) stats.totalArrowsShot,
            dribbledShots = (int) stats.arrowsDribbled,
            hits = (int) stats.totalHits,
            airKills = (int) stats.airKills,
            headShots = (int) stats.criticalHits,
            timeInWave = (float) stats.timeDefending,
            totalKills = (int) stats.totalKills,
            waveNumber = currentWaveStatus["waveNumber"],
            enemiesLeft = currentWaveStatus["remaining"],
            killingEnemyType = "none"
        };

        AnalyticsController.QuitFromPauseMenu(waveFailedData);

        // Requests World for LevelLoader, then loads the Loading scene.
        LevelLoader.NextRequestedLevel = Level.World;
        UnityEngine.SceneManagement.SceneManager.LoadScene(Level.Loading);
    }

    public void ShowPauseMenu()
    {
        // The timeScale check also catches a second press while the show routine is waiting on the
        // eyes overlay, because that routine zeroes timeScale before its first yield.
        if (m_PauseAnimator.GetBool(m_ShowPauseMenuParameterHash) || ( Mathf.Abs(Time.timeScale) < Mathf.Epsilon ) ){
            return;
        }

        StartCoroutine(ShowPauseMenuRoutine());
    }


    IEnumerator ShowPauseMenuRoutine()
    {
        Time.timeScale = 0f;
        playerPosition = Player.Instance.transform.position;
        playerRotation = Player.Instance.transform.rotation;
        // Saved before anything changes so HidePauseMenu can put the pose and mask back.
        cameraCullingMask = Camera.main.cullingMask;

        yield return EyesOverlay.Instance.CloseEyesRoutine();

        Player.Instance.ResetPosition();

        AnalyticsController.OpenedPauseMenu();

        Camera.main.backgroundColor = Color.black;
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Camera.main.cullingMask = PauseMenuCullingMask;

        m_audio.clip = m_openClip;
        m_audio.Play();

        // Set last, so the menu counts as open only after the player has been moved and the camera
        // reconfigured.
        m_PauseAnimator.SetBool(m_ShowPauseMenuParameterHash, true);
    }

    public void HidePauseMenu()
    {
        if (!m_PauseAnimator.GetBool(m_ShowPauseMenuParameterHash))
            return;

        // Restores the pose saved when the menu opened, undoing the ResetPosition in the show
        // routine.
        Player.Instance.transform.position = playerPosition;
        Player.Instance.transform.rotation = playerRotation;

        Camera.main.cullingMask = cameraCullingMask;
        // Clear flags go to Depth rather than to a saved value.
        Camera.main.clearFlags = CameraClearFlags.Depth;

        m_audio.clip = m_closeClip;
        m_audio.Play();

        AnalyticsController.ReturnedToGame();

        m_PauseAnimator.SetBool(m_ShowPauseMenuParameterHash, false);

        EyesOverlay.Instance.OpenEyesForPauseMenu();

        // Resuming time last keeps the game frozen until every restore step is done.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// onApplicationFocus is sent to the game when the player
    /// either pulls down the status bar or switches to another application.
    /// we use this to enable the menu when that happens
    /// </summary>

    void OnApplicationFocus(bool focusState)
    {
        if (Debug.isDebugBuild)
            Debug.Log("OnApplicationFocus " + focusState);
        // Losing focus opens the menu; regaining focus does not close it.
        if (!focusState)
        {
            ShowPauseMenu();
        }
    }

    #endregion


}
