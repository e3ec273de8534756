using System.Collections;
using UnityEngine;

/// <summary>
/// The level's end cutscene. The cutscene object (its animation, the credits roll and the cutscene
/// actors) waits inactive in the scene; the routine turns it on with the cutscene music and runs
/// until its clip's last event or the credits report CutsceneDone.
/// A scene may have none, and then EnemyDefense goes straight on.
/// </summary>
public class LevelCutsceneController : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private GameObject m_Cutscene = null;

    #endregion

    private bool m_Done;
    private int m_ShotsFired;

    public static LevelCutsceneController Instance { get; private set; }

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }

        BowBase.BowShot -= OnBowShot;
    }

    #endregion

    #region Public

    /// <summary>
    /// Plays the cutscene to its end; the shots fired meanwhile go into the cutscene report.
    /// </summary>
    public IEnumerator CutsceneRoutine()
    {
        m_ShotsFired = 0;
        BowBase.BowShot += OnBowShot;
        AnalyticsController.ReportCutSceneStart();

        if (SwarmBackgroundMusic.Instance != null)
        {
            SwarmBackgroundMusic.Instance.PlayCutsceneMusic();
        }

        m_Cutscene.SetActive(true);

        while (!m_Done)
        {
            yield return null;
        }

        BowBase.BowShot -= OnBowShot;
        AnalyticsController.ReportCutSceneEnd(m_ShotsFired);
    }

    /// <summary>
    /// Starts the same cutscene without waiting for it (Demo mode).
    /// </summary>
    public void StartDemoCutscene()
    {
        StartCoroutine(CutsceneRoutine());
    }

    /// <summary>
    /// Called by the cutscene clip's last event, or by the credits roll when it has finished.
    /// </summary>
    public void CutsceneDone()
    {
        m_Done = true;
    }

    #endregion

    #region Private

    private void OnBowShot(BowBase bow, Arrow arrow)
    {
        m_ShotsFired++;
    }

    #endregion
}
