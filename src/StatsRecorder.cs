using System;
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// This class holds stats about the course, current wave, and even lifetime stats.
/// </summary>
public static class StatsRecorder
{
	public const string logPrefix = "StatsRecorder: ";

	const string playerPrefsKey = "AEBLifetimeStats";

	/// <summary>
	/// Last computed lifetime totals. While set, GetLifetimeStats returns this object instead of
	/// reading prefs.
	/// </summary>
	static StatsData m_VolatileStatsBackup = null;
	static StatsData m_WaveStats = new StatsData();

	/// <summary>
	/// Gets the accumulated input stats since the last Level Play.
	/// </summary>
	/// <value>The stats.</value>
	public static StatsData waveStats
	{
		get { return m_WaveStats; }
	}

	public static bool isRecording { get; private set; }

	/// <summary>
	/// Resets the stats created by all the wave actions.
	/// </summary>
	public static void ResetWaveStats()
	{
		m_WaveStats.Reset();
	}

	/// <summary>
	/// Do this when starting a new wave/round
	/// </summary>
	public static void BeginRecordingAndReset()
	{
		isRecording = true;
		ResetWaveStats();
	}

	/// <summary>
	/// Starts recording without resetting the wave stats.
	/// </summary>
	public static void BeginRecording()
	{
		// Keeps adding onto whatever the wave stats already hold.
		isRecording = true;
	}

	/// <summary>
	/// Do this when the wave/round ends
	/// </summary>
	public static void EndRecordingAndSave()
	{
		isRecording = false;
		SaveWaveStatsToLifetimeStats();
	}

	/// <summary>
	/// Ends recording and does not save the wave stats.
	/// </summary>
	public static void EndRecording()
	{
		// The wave stats stay in memory until the next reset but are not added to the lifetime
		// totals.
		isRecording = false;
	}

	/// <summary>
	/// Adds the current wave onto the stored totals and writes them as JSON under playerPrefsKey.
	/// Wave stats are not cleared here, so saving twice without a reset adds the same wave twice.
	/// </summary>
	static void SaveWaveStatsToLifetimeStats()
	{
		StatsData lifetimeStats = GetLifetimeStats();
		StatsData newLifetimeStats = lifetimeStats + m_WaveStats;

		string jsonData = JsonUtility.ToJson(newLifetimeStats);

		if (Debug.isDebugBuild && !Profiler.enabled)
		{
			Debug.Log(logPrefix + "Added together, " + newLifetimeStats);
		}

		if (Debug.isDebugBuild && !Profiler.enabled)
		{
			Debug.Log(logPrefix + "Json, " + jsonData);
		}

		try
		{
			ObscuredPrefs.SetString(playerPrefsKey, jsonData);
			m_VolatileStatsBackup = null;
		}
		catch (PlayerPrefsException e)
		{
			Debug.LogException(e);
		}
		finally
		{
			// Runs whether or not the write threw, so later reads of lifetime stats return this
			// copy.
			m_VolatileStatsBackup = newLifetimeStats;
		}
	}

	/// <summary>
	/// Gets the lifetime stats that have been recorded every Level Play.
	/// </summary>
	/// <returns>The lifetime stats.</returns>
	public static StatsData GetLifetimeStats()
	{
		if (m_VolatileStatsBackup != null)
		{
			return m_VolatileStatsBackup;
		}

		try
		{
			// A missing key yields "{}", which parses to a StatsData with default field values.
			string jsonData = ObscuredPrefs.GetString(playerPrefsKey, "{}");

			return JsonUtility.FromJson<StatsData>(jsonData);
		}
		catch (PlayerPrefsException e)
		{
			Debug.LogException(e);
		}

		// Reached only when reading prefs threw.
		Debug.LogWarning(logPrefix + "Returning blank stats");

		return new StatsData();
	}

	public static void IncrementTime(double deltaTime)
	{
		// Don't count time spent in hub and stuff
		if (isRecording == false)
		{
			return;
		}

		m_WaveStats.IncrementTime(deltaTime);
	}

	public static void IncrementStat(StatsNumber statsNumber)
	{
		// Don't count time spent in hub and stuff
		if (isRecording == false)
		{
			return;
		}

		// Each call counts one. Calls made while not recording are dropped.
		m_WaveStats.IncrementNumber(statsNumber, 1u);
	}

	public static void IncrementDeath(Enemy.Type enemyType)
	{
		switch (enemyType)
		{
			case Enemy.Type.ArmoredGrunt:
			{
				IncrementStat(StatsNumber.ArmoredGruntKills);
				break;
			}
			case Enemy.Type.Charger:
			{
				IncrementStat(StatsNumber.ChargerKills);
				break;
			}
			case Enemy.Type.Cyclops:
			{
				IncrementStat(StatsNumber.CyclopsKills);
				break;
			}
			case Enemy.Type.DynamiteGrunt:
			{
				IncrementStat(StatsNumber.DynamiteGruntKills);
				break;
			}
			case Enemy.Type.GhostMage:
			{
				IncrementStat(StatsNumber.GhostMageKills);
				break;
			}
			case Enemy.Type.Grunt:
			{
				IncrementStat(StatsNumber.GruntKills);
				break;
			}
			case Enemy.Type.Mage:
			{
				IncrementStat(StatsNumber.MageKills);
				break;
			}
			case Enemy.Type.MageFireball:
			{
				IncrementStat(StatsNumber.MageFireballKills);
				break;
			}
			// None and any unmapped type only log a warning, and no kill is counted.
			case Enemy.Type.None:
			default:
			{
				Debug.LogWarning(logPrefix + "Unknown enemy type: " + enemyType + ", could not increment death count");
				break;
			}
		}
	}
}
