using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host's own scene building, with progress kept in a
/// temporary PlayerPrefs file and the log collected; and the helpers the tests share.</summary>
public static class Game
{
    public static readonly List<string> Log = new List<string>();

    public static void Start(int scene, bool development = false, bool keepSaves = false)
    {
        if (!keepSaves)
        {
            string file = Path.Combine(Path.GetTempPath(), "archery-tests-" + Guid.NewGuid().ToString("N") + ".json");
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
        }
        // A new run starts at full volume until the settings are read again.
        AudioPrefs.masterVolume = AudioPrefs.fxVolume = AudioPrefs.musicVolume = 1f;
        Log.Clear();
        Engine.LogWriter = Log.Add;
        Engine.Development = development;
        Scenes.Start(scene);
    }

    public static void Run(float seconds) { Engine.Run(seconds); }

    public static void Do(params string[] commands) { foreach (string c in commands) Commands.Execute(c); }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public static int Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; } }

    public static bool Playing(string clip) { return AudioSource.nowPlaying.Contains(clip); }

    public static Grunt[] Alive() { return UnityEngine.Object.FindObjectsOfType<Grunt>().Where(g => !g.isDead).ToArray(); }

    /// <summary>Starts a level scene (development build) from a save at `wave` of that level.</summary>
    public static void StartLevel(int scene, int wave = 0, Action<Save> edit = null)
    {
        Start(Level.Splash);
        Save save = SaveController.GetCurrentSave();
        save.levelIndex = save.maxLevelIndex = scene;
        save.wave = wave;
        if (edit != null) edit(save);
        SaveController.UpdateCurrentSave(save);
        Start(scene, true, true);
    }

    /// <summary>Looks at the named object's bearing from the head, draws, lets go and waits.</summary>
    public static void Shoot(string name, float after = 0.7f)
    {
        Vector3 d = GameObject.Find(name).transform.position - Camera.main.transform.position;
        // Half a degree high: the bow sits under the eyes and the arrow drops a little.
        float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, pitch = Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg + 0.5f;
        Do(FormattableString.Invariant($"look {yaw} {pitch}"), "mouse down", "wait 0.6", "mouse up", FormattableString.Invariant($"wait {after}"));
    }

    /// <summary>Looks at a point (leading a mover, allowing for the arrow's drop), looses a full draw and waits.</summary>
    public static void ShootAt(Vector3 point, Vector3 velocity, float after = 0.5f)
    {
        Vector3 d = point - Camera.main.transform.position;
        float t = d.magnitude / 100f;
        d += velocity * t + Vector3.up * (0.1f + 4.9f * t * t);
        float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, pitch = Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg;
        Do(FormattableString.Invariant($"look {yaw} {pitch}"), "mouse down", "wait 0.6", "mouse up", FormattableString.Invariant($"wait {after}"));
    }
}
