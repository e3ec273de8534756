/*
 * Turns gameplay data into dictionaries and sends them as Unity Analytics custom events; every
 * report is skipped in debug builds. The wave classes flatten their fields into key/value maps.
 * The static methods pair start and end reports: a start method stores a time in a static field,
 * and the matching end method sends the elapsed time. A start call should come before its end
 * call; otherwise elapsed time is measured from 0 or from an older start.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

/// <summary>
/// Counters left unset are reported as -1.
/// </summary>
public class WaveFailedData
{
    public float timeInWave;
    public int enemiesLeft = -1;
    public int shots = -1;
    public int dribbledShots = -1;
    public int hits = -1;
    public int headShots = -1;
    public int waveNumber = -1;
    public int totalKills = -1;
    public int airKills = -1;
    public string killingEnemyType = string.Empty;
    public string killedDir = string.Empty;

    /// <summary>
    /// Some keys differ from the field names: headShots is sent as headshots, airKills as airShots,
    /// killedDir as killedFrom and waveNumber as wave. Each call returns a new dictionary, so
    /// callers may add keys.
    /// </summary>
    public Dictionary<string, object> ToAnalyticsFormat()
    {
        var data = new Dictionary<string, object>();
        data.Add("timeInWave", timeInWave);
        data.Add("enemiesLeft", enemiesLeft);
        data.Add("shots", shots);
        data.Add("dribbledShots", dribbledShots);
        data.Add("hits", hits);
        data.Add("headshots", headShots);
        data.Add("airShots", airKills);
        data.Add("totalKills", totalKills);
        data.Add("killingEnemyType", killingEnemyType);
        data.Add("killedFrom", killedDir);
        data.Add("wave", waveNumber);
        return data;
    }
}

/// <summary>
/// Sends the failure keys except enemiesLeft, killingEnemyType and killedFrom.
/// </summary>
public class WaveSucceededData
{
    public float timeInWave;
    public int shots = -1;
    public int dribbledShots = -1;
    public int hits = -1;
    public int headShots = -1;
    public int waveNumber = -1;
    public int totalKills = -1;
    public int airKills = -1;

    public Dictionary<string, object> ToAnalyticsFormat()
    {
        var data = new Dictionary<string, object>();
        data.Add("timeInWave", timeInWave);
        data.Add("shots", shots);
        data.Add("dribbledShots", dribbledShots);
        data.Add("hits", hits);
        data.Add("airShots", airKills);
        data.Add("headshots", headShots);
        data.Add("wave", waveNumber);
        data.Add("totalKills", totalKills);
        return data;
    }
}

public class AnalyticsController
{
    /// <summary>
    /// Start times in Time.time seconds; they stay at 0 until the matching start report runs in a
    /// non-debug build.
    /// </summary>
    private static float m_MainMenuStartTime = 0;
    private static float m_CutsceneStartTime = 0;
    /// <summary>
    /// Read from Time.unscaledTime, which keeps advancing while Time.timeScale is 0.
    /// </summary>
    private static float m_pauseMenuTime = 0;

    public static void ReportMainMenuStart()
    {
        if (false == Debug.isDebugBuild)
        {
            m_MainMenuStartTime = Time.time;
            Analytics.CustomEvent("startedMainMenu", new Dictionary<string, object>());
        }
    }

    public static void ReportMainMenuSignShot(int shotsFired)
    {
        if (false == Debug.isDebugBuild)
        {
            // Example: a start at 12.5 s and this call at 40 s report 27.5.
            var timeInMenu = Time.time - m_MainMenuStartTime;
            Analytics.CustomEvent("finishedMainMenu",
                new Dictionary<string, object>()
            {
                { "timeInMenu", timeInMenu},
                {"shots", shotsFired}
            });
        }
    }

    public static void ReportWaveFailure(WaveFailedData data)
    {
        if (false == Debug.isDebugBuild)
        {
            Analytics.CustomEvent("waveFailed", data.ToAnalyticsFormat());
        }
    }

    public static void ReportWaveSuccess(WaveSucceededData data)
    {
        if (false == Debug.isDebugBuild)
        {
            Analytics.CustomEvent("waveFinished", data.ToAnalyticsFormat());
        }
    }

    public static void ReportCutSceneStart()
    {
        if (false == Debug.isDebugBuild)
        {
            m_CutsceneStartTime = Time.time;
            Analytics.CustomEvent("startedCutscene", new Dictionary<string, object>());
        }
    }

    public static void ReportCutSceneEnd(int shotsFired)
    {
        if (false == Debug.isDebugBuild)
        {
            var timeInScene = Time.time - m_CutsceneStartTime;
            Analytics.CustomEvent("finishedCutscene",
                new Dictionary<string, object>()
            {
                { "timeInScene", timeInScene},
                {"shots", shotsFired}
            });
        }
    }

    public static void OpenedPauseMenu()
    {
        if (false == Debug.isDebugBuild)
        {
            m_pauseMenuTime = Time.unscaledTime;
            Analytics.CustomEvent("openedPauseMenu", new Dictionary<string, object>());
        }
    }

    public static void QuitFromPauseMenu(WaveFailedData data)
    {
        if (false == Debug.isDebugBuild)
        {
            var analyticsFmt = data.ToAnalyticsFormat();
            // The indexer adds or overwrites the key, so an existing timeInMenu entry would not
            // throw.
            analyticsFmt["timeInMenu"] = Time.unscaledTime - m_pauseMenuTime;
            Analytics.CustomEvent("pauseMenuQuit", analyticsFmt);
        }
    }

    public static void ReturnedToGame()
    {
        if (false == Debug.isDebugBuild)
        {
            // Measured from the last OpenedPauseMenu call in unscaled seconds.
            Analytics.CustomEvent("pauseMenuReturn",
                new Dictionary<string, object>()
                {
                    {"timeInMenu", Time.unscaledTime - m_pauseMenuTime}
                });
        }
    }
}
