// Each level's WaveSystem as the level scene's inspector holds it: waves, groups and spawn events,
// with more and harder enemies in later levels, and the award waves (wave indices, 0-based, as
// EnemyDefense.MainRoutine compares them with its wave index; -1 for none).
using System.Collections.Generic;
using Archery.Volume;
using Archery.WaveSystem;
using UnityEngine;
using static Kit;

public static class Waves
{
    /// <summary>
    /// The WaveSystem of level levelIndex (0 LevelOne .. 3 LevelFour) on a new object under parent;
    /// with parent null it is a prefab (for the World's wave board, which only counts the waves).
    /// Spawn events take the given volumes and paths in turn (none: left empty).
    /// </summary>
    public static WaveSystem WaveSystemFor(int levelIndex, Transform parent, SpawnVolume[] volumes = null, SWS.PathManager[] paths = null)
    {
        GameObject go = parent == null ? Prefab("Wave System " + (levelIndex + 1)) : Obj("Wave System", parent);
        WaveSystem system = Add<WaveSystem>(go);
        int spawned = 0;
        int waveCount = 3 + levelIndex;
        for (int w = 0; w < waveCount; w++)
        {
            Wave wave = new Wave { name = "Wave " + (w + 1) };
            int groups = 2 + (levelIndex + w) / 3;
            for (int g = 0; g < groups; g++)
            {
                Group group = new Group { name = "Group " + (g + 1), spawnTime = g == 0 ? 1f : 12f, spawnEarly = true };
                int enemies = 2 + (levelIndex + w) / 3;
                for (int e = 0; e < enemies; e++)
                {
                    // Armored grunts come from the second level on, one in three, more later on.
                    bool armored = levelIndex > 0 && (e + g + w) % (levelIndex > 2 ? 2 : 3) == 0;
                    SpawnVolume volume = volumes == null ? null : volumes[spawned % volumes.Length];
                    SWS.PathManager path = paths == null ? null : paths[spawned % paths.Length];
                    spawned++;
                    group.spawnEvents.Add(new SpawnEvent(armored ? Enemy.Type.ArmoredGrunt : Enemy.Type.Grunt, e == 0 ? 0f : 1.5f, volume, path));
                }
                wave.groups.Add(group);
            }
            wave.explosiveCount = levelIndex >= 1 && w >= 1 ? (uint)(3 + levelIndex) : 0;
            wave.lightningCount = levelIndex >= 2 && w >= 1 ? 3u : 0;
            wave.frostCount = levelIndex >= 2 && w >= 3 ? 3u : 0;
            wave.fungiCount = levelIndex >= 3 && w >= 2 ? 3u : 0;
            system.waves.Add(wave);
        }
        Set(system, "moveTutorialWave", levelIndex == 0 ? 2 : -1,
            "explosiveAwardWave", levelIndex == 1 ? 1 : -1,
            "lightningAwardWave", levelIndex == 2 ? 1 : -1,
            "frostAwardWave", levelIndex == 2 ? 3 : -1,
            "fungiAwardWave", levelIndex == 3 ? 2 : -1);
        return system;
    }
}
