/*
 * Fills a results sign with kill, shot, headshot and accuracy figures, from either the current
 * wave's stats or the lifetime totals, and shows exactly one of the wave-complete and you-died
 * panels.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;

public class SignStats : MonoBehaviour {

    [SerializeField]
    Transform waveComplete;
    [SerializeField]
    Transform youDied;

    [SerializeField]
    Text Accuracy;
    [SerializeField]
    Text ArrowsFired;
    [SerializeField]
    Text EnemiesKilled;
    [SerializeField]
    Text Headshots;
    [SerializeField]
    Text Wave;

    /// <summary>
    /// Fixed culture so N0 counts always group with commas, e.g. 12345 becomes "12,345"; the
    /// accuracy string is formatted with the current culture instead.
    /// </summary>
    private CultureInfo usInfo = new CultureInfo("en-us");

    public void SetScoreStats(string wave, bool dead = false)
    {
        StatsData stats = StatsRecorder.waveStats;
        // Hit ratio, guarded against zero shots: 7 hits over 20 arrows gives 0.35, which P1 shows
        // as 35.0 percent.
        float accuracy = stats.totalArrowsShot > 0 ? (float)stats.totalHits / (float)stats.totalArrowsShot : 0.0f;
        string accuracyFormattedString = string.Format("{0:P1}", accuracy);

        // The heading reads Complete even when dead is true; only the two panels differ.
        Wave.text = "Wave " + wave + " Complete";
        waveComplete.gameObject.SetActive(!dead);
        youDied.gameObject.SetActive(dead);
        EnemiesKilled.text = stats.totalKills.ToString("N0", usInfo);
        Accuracy.text = accuracyFormattedString;
        ArrowsFired.text = stats.totalArrowsShot.ToString("N0", usInfo);
        Headshots.text = stats.criticalHits.ToString("N0", usInfo);
    }

    public void SetFinalScoreStats(string wave, bool dead = false)
    {
        // Same layout as SetScoreStats, but fed from lifetime totals rather than
        // StatsRecorder.waveStats.
        StatsData stats = StatsRecorder.GetLifetimeStats();

        string accuracyFormattedString = string.Format("{0:P1}", (stats.totalArrowsShot > 0 ? (float)stats.totalHits / (float)stats.totalArrowsShot : 0.0f));

        Wave.text = "Wave " + wave + " Complete";
        waveComplete.gameObject.SetActive(!dead);
        youDied.gameObject.SetActive(dead);
        Accuracy.text = accuracyFormattedString;
        ArrowsFired.text = stats.totalArrowsShot.ToString("N0", usInfo);
        EnemiesKilled.text = stats.totalKills.ToString("N0", usInfo);
        Headshots.text = stats.criticalHits.ToString("N0", usInfo);
    }


}
