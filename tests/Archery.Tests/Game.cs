using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host's own scene building, with progress kept in a
/// temporary PlayerPrefs file and the log collected.</summary>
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
}
