/*
 * Runs a level's wave-defense loop. Start launches MainRoutine unless the mode is Haxxis.
 * MainRoutine resumes at the saved wave and, for each wave, shows a tutorial, new-arrow or
 * ready-go sign. It then spawns the wave's groups from enemy pools and waits until the shared
 * remaining count, lowered by Enemy.OnKilled, reaches zero. After each wave it saves progress and
 * waits for the continue sign to be shot; after the last wave it picks the next level and loads
 * the loading scene. A player death stops every coroutine and runs a death-sign sequence that ends
 * in RestartLevel, which resets state and starts MainRoutine again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Archery.Volume;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Archery.WaveSystem;
using Random = System.Random;

/// <summary>
/// Holds a static Instance set by the first Awake; any later copy destroys its own game object.
/// Static events from movement, weapon, enemy and player code set fields that the coroutines below
/// poll each frame.
/// </summary>
public class EnemyDefense : MonoBehaviour
{
    private const string logPrefix = "Enemy Defense: ";
    private const string dash = "-";

    [SerializeField] private TrumpetAudio m_TrumpetAudio;
    [SerializeField] private Animator m_ReadyGoAnimator;
    [SerializeField] private Animator m_StatsAnimator;
    [SerializeField] private Animator m_ContinueAnimator;
    [SerializeField] private Animator m_QuitAnimator;
    [SerializeField] private Animator m_NewArrowAnimator;
    [SerializeField] private Animator m_MoveTutorialAnimator;
    [SerializeField] private Text m_RemainingText;
    [SerializeField] private Text m_WaveText;
    [SerializeField] private Text m_ScoreText;
    [SerializeField] private SignStats m_StatsSign;
    [SerializeField] private GameMode m_GameMode;
    [SerializeField] private NewArrowSign m_newArrowController;
    [SerializeField] private InventoryUpdate m_inventory;
    [SerializeField] private Transform[] m_TopOfWallPoints;

    /// <summary>
    /// Keyed by group index within a wave. SpawnEnemy adds one for each enemy it actually spawns
    /// and OnEnemyKilled takes one away. SpawnGroups reads the previous group's entry to decide how
    /// long to hold the next group. SetValuesToDefault does not clear it.
    /// </summary>
    private Dictionary<int, int> m_GroupRemainingCounts = new Dictionary<int, int>();
    /// <summary>
    /// Set by SpawnWave to the number of usable spawn events before any enemy appears. It drops by
    /// one on each kill (clamped at 0) and on each failed instantiation. SpawnWave waits until it
    /// reaches 0.
    /// </summary>
    private int m_TotalRemainingCount;
    private int m_WaveNumber;
    /// <summary>
    /// Waves played in earlier levels, taken from save.previousLevels and added to m_WaveNumber for
    /// display. For example, wave 3 after a 10-wave level shows as 13.
    /// </summary>
    private int m_WaveOffset;
    private bool m_ContinueSignShot;
    /// <summary>
    /// Indexed by (int)Arrow.Type, so every awarded arrow type's numeric value must be below the
    /// array length of 5. MainRoutine polls the entry for the awarded type before it goes on.
    /// </summary>
    private bool[] m_DidLoadArrows = new bool[5];
    /// <summary>
    /// Set when an award sign starts waiting on an arrow type. LoadedArrow clears it only when that
    /// same type is loaded.
    /// </summary>
    private Arrow.Type m_waitingOnArrowLoad = Arrow.Type.None;
    private bool m_MovedLeft;
    private bool m_MovedRight;
    private bool m_MovedTutorialCompleted;

    /// <summary>
    /// Per-type counters used only to build unique debug names in SpawnEnemy, indexed by
    /// (int)Enemy.Type.
    /// </summary>
    private int[] enemy_count = new int[9];          //debug only

    public enum GameMode
    {
        Normal,
        Demo,
        Haxxis
    }

    public const string remaining = "remaining";
    public const string waveNumber = "waveNumber";

    private Dictionary<string, int> m_CurrentWaveStatus;
    /// <summary>
    /// Returns the same dictionary instance each time, refreshed on every read. The wave entry
    /// includes m_WaveOffset. It is null until Awake has run.
    /// </summary>
    public Dictionary<string, int> currentWaveStatus
    {
        get
        {
            if (m_CurrentWaveStatus == null) return null;

            m_CurrentWaveStatus[remaining] = m_TotalRemainingCount;
            m_CurrentWaveStatus[waveNumber] = m_WaveNumber + m_WaveOffset;
            return m_CurrentWaveStatus;
        }
    }

    public static EnemyDefense Instance { get; private set; }
    public Dictionary<OffMeshLink, VoidMeshLink> voidMeshLinks { get; private set; }
    public WallPoint[] wallPoints { get; private set; }

    /// <summary>
    /// Resets per-run state before RestartLevel starts MainRoutine again. m_WaveOffset is re-read
    /// by MainRoutine. The movement-tutorial flags stay set, so on a restart the tutorial sign
    /// still shows but its input waits pass at once.
    /// </summary>
    private void SetValuesToDefault()
    {
        m_TotalRemainingCount = 0;
        m_WaveNumber = 0;
        m_waitingOnArrowLoad = Arrow.Type.None;
        m_ContinueSignShot = false;

        for (int i = 0; i < m_DidLoadArrows.Length; i++)
        {
            m_DidLoadArrows[i] = false;
        }

        if (Debug.isDebugBuild)
        {
            for (int i = 0; i < enemy_count.Length; i++)
            {
                enemy_count[i] = 0;
            }
        }
    }

    /// <summary>
    /// A duplicate returns before subscribing to anything, so only the kept instance handles
    /// movement events. Those handlers are added here and removed in OnDestroy, so they stay active
    /// while the component is disabled.
    /// </summary>
    private void Awake()
    {
	    if (Instance == null)
	    {
		    Instance = this;
	    }
	    else
	    {
		    Destroy(gameObject);
		    return;
	    }

		SimpleMovement.OnMovedLeft += OnMovedLeft;
		SimpleMovement.OnMovedRight += OnMovedRight;

        if (m_CurrentWaveStatus == null)
        {
            m_CurrentWaveStatus = new Dictionary<string, int>()
            {
                {remaining, 0},
                {waveNumber, 0}
            };
        }

        if (voidMeshLinks == null)
        {
            voidMeshLinks = new Dictionary<OffMeshLink, VoidMeshLink>();
            // Each VoidMeshLink is keyed by the OffMeshLink on its own game object. Add throws if
            // two VoidMeshLinks share one OffMeshLink, and throws on a null key if one has no
            // OffMeshLink.
            VoidMeshLink[] vml = FindObjectsOfType<VoidMeshLink>();
            for (int i = 0; i < vml.Length; i++)
            {
                var offmeshLink = vml[i].GetComponent<OffMeshLink>();
                voidMeshLinks.Add(offmeshLink, vml[i]);
            }
        }

        if (wallPoints == null)
        {
            wallPoints = new WallPoint[m_TopOfWallPoints.Length];
            for (int i = 0; i < m_TopOfWallPoints.Length; i++)
            {
                wallPoints[i] = new WallPoint(m_TopOfWallPoints[i]);
            }
        }

        // In debug builds, when the save's level differs from the open scene, the save is
        // rewritten to start this scene at wave 0 with no previous levels. The wave offset and
        // resume point then start from scratch.
        if (Debug.isDebugBuild)
        {
            Enemy.m_Debug_Death = false;

			var save = SaveController.GetCurrentSave ();
			var sceneIndex = SceneManager.GetActiveScene().buildIndex;
			if (save.levelIndex != sceneIndex)
			{
				if (!Profiler.enabled)
                {
                    Debug.LogWarning("Current save data does not match current scene.  Starting at 1st Wave for Scene: " + SceneManager.GetActiveScene().name);
                }

				save.levelIndex = sceneIndex;
				save.wave = 0;
				save.previousLevels = 0;
				SaveController.UpdateCurrentSave(save);
			}
		}
    }

    /// <summary>
    /// Kill and arrow-load events are heard only while enabled. A kill missed while disabled leaves
    /// the remaining count too high, and the wave wait would not end.
    /// </summary>
    private void OnEnable()
    {
        Player.OnKilled += OnPlayerKilled;
        WeaponController.LoadedArrow += LoadedArrow;
        Enemy.OnKilled += OnEnemyKilled;
    }

    private void OnDisable()
    {
        Player.OnKilled -= OnPlayerKilled;
        WeaponController.LoadedArrow -= LoadedArrow;
        Enemy.OnKilled -= OnEnemyKilled;
    }

    private void OnDestroy()
    {
        SimpleMovement.OnMovedLeft -= OnMovedLeft;
        SimpleMovement.OnMovedRight -= OnMovedRight;
    }

    /// <summary>
    /// In Haxxis mode nothing else runs: the eyes are not closed and no waves start.
    /// </summary>
    private void Start()
    {
        if (m_GameMode == GameMode.Haxxis)
        {
            if (Debug.isDebugBuild && !Profiler.enabled)
            {
                Debug.Log(logPrefix + "In Haxxis Game Mode");
            }

            return;
        }

        EyesOverlay.Instance.CloseEyesInstant();
        StartCoroutine(MainRoutine());
    }

    /// <summary>
    /// Restores score, health and arrows from the current save before play. It then waits frame by
    /// frame until the pool manager reports that it is initialized, since spawning pulls from
    /// pools.
    /// </summary>
    private IEnumerator MainRoutine()
    {
        StatsRecorder.ResetWaveStats();
		Player.Instance.unitHealth.Reset();
        ScoreController.Score = SaveController.GetCurrentSave().score;
        UpdateBannerText();
        WeaponController.Instance.DeserializeArrows();

        while (!FastPoolManager.Initialized)
        {
            yield return null;
        }

		// Sets global time scale and listener volume back to 1 before the eyes open.
		Time.timeScale = 1;
		AudioListener.volume = 1;

		WeaponController.Instance.SelectArrow(Arrow.Type.Standard);
		WeaponController.ArrowInfo.StandardOnly = true;

		yield return EyesOverlay.Instance.OpenEyesRoutine();

        Save currentSave = SaveController.GetCurrentSave();
        m_WaveOffset = currentSave.previousLevels;
		List<Wave> wavesList = WaveSystem.Instance.waves;
        // waveIndex is zero-based and m_WaveNumber is one-based. UpdateSave stores m_WaveNumber,
        // so after finishing index 2 the save holds 3, and a resume starts at index 3, the next
        // unplayed wave.
        int waveIndex = currentSave.wave;
        while (waveIndex < wavesList.Count)
        {
            m_WaveNumber = waveIndex + 1;
            yield return new WaitForSeconds(2.75f);

            // StartMoveTutorialSign returns before the hide animation runs in its own coroutine.
            // This loop waits for the flag that HideMoveTutorialSign sets at its end.
            if (waveIndex == WaveSystem.Instance.moveTutorialWave && m_MoveTutorialAnimator != null)
            {
                yield return StartMoveTutorialSign();

                while (!m_MovedTutorialCompleted)
                {
                    yield return null;
                }
            }

            // The award checks form one chain: a wave index matching several award fields uses
            // only the first in this order. Award waves skip the ready-go sign and the four-type
            // inventory update; StartNewArrowSign sets only the awarded type's count. The loop
            // waits for m_DidLoadArrows, which HideNewArrowSign sets, or which is set at once if
            // that type is already unlocked.
            if (waveIndex == WaveSystem.Instance.explosiveAwardWave)
            {
                yield return StartNewArrowSign(Arrow.Type.Explosive, wavesList[waveIndex].explosiveCount);

                while (!m_DidLoadArrows[(int)Arrow.Type.Explosive])
                {
                    yield return null;
                }
            }
            else if (waveIndex == WaveSystem.Instance.lightningAwardWave)
            {
                yield return StartNewArrowSign(Arrow.Type.Lightning, wavesList[waveIndex].lightningCount);

                while (!m_DidLoadArrows[(int)Arrow.Type.Lightning])
                {
                    yield return null;
                }
            }
            else if (waveIndex == WaveSystem.Instance.fungiAwardWave)
            {
                yield return StartNewArrowSign(Arrow.Type.Fungi, wavesList[waveIndex].fungiCount);

                while (!m_DidLoadArrows[(int)Arrow.Type.Fungi])
                {
                    yield return null;
                }
            }
            else if (waveIndex == WaveSystem.Instance.frostAwardWave)
            {
                yield return StartNewArrowSign(Arrow.Type.Frost, wavesList[waveIndex].frostCount);

                while (!m_DidLoadArrows[(int)Arrow.Type.Frost])
                {
                    yield return null;
                }
            }
            else
            {
                // The counts and types arrays are parallel, so their orders must match: explosive,
                // lightning, fungi, frost.
                uint[] counts = new uint[] { wavesList[waveIndex].explosiveCount, wavesList[waveIndex].lightningCount, wavesList[waveIndex].fungiCount, wavesList[waveIndex].frostCount };
                Arrow.Type[] types = new Arrow.Type[] { Arrow.Type.Explosive, Arrow.Type.Lightning, Arrow.Type.Fungi, Arrow.Type.Frost };
                m_inventory.SetContent(types, counts);

                if (Debug.isDebugBuild)
                {
                    Enemy.m_Debug_Death = false;
                }
                yield return ShowReadyGoSignRoutine(wavesList[waveIndex]);
            }

            // SpawnWave returns only after every counted enemy is gone. The save is then updated,
            // so a later restart resumes after this wave.
            yield return new WaitForSeconds(1.5f);
            yield return SpawnWave(wavesList[waveIndex]);
            UpdateSave();

            if (Debug.isDebugBuild)
            {
                for (int i = 0; i < enemy_count.Length; i++)
                {
                    enemy_count[i] = 0;
                }
            }

		    // Between waves only the standard arrow is allowed again, until the next ready-go or
		    // award sign lifts the limit.
		    WeaponController.Instance.SelectArrow(Arrow.Type.Standard);
		    WeaponController.ArrowInfo.StandardOnly = true;

            yield return ShowWaveCompleteSigns(false);

			waveIndex++;
		}

        // Runs only once every wave of the level is done. Demo sends the player to World, plays
        // the demo cutscene, shows final stats and clears the save. Normal chooses the next level,
        // plays the level cutscene and then advances the save. Every mode ends by loading the
        // Level.Loading scene.
        switch (m_GameMode)
        {
            case GameMode.Demo:
				LevelLoader.NextRequestedLevel = Level.World;
				LevelCutsceneController.Instance.StartDemoCutscene ();
                yield return ShowWaveCompleteSigns(true);
                SaveController.ResetCurrentSave();
                break;
            case GameMode.Haxxis:
                Debug.LogError(logPrefix + "Haxxis GameMode but in Main Routine");
				LevelLoader.NextRequestedLevel = Level.World;
                break;
            case GameMode.Normal:
				// The last level returns to the hub; any other level goes on to the next one (levels
				// are consecutive), the same index AdvanceSaveLevel stores.
				if (currentSave.levelIndex == Level.LevelFour)
				{
					LevelLoader.NextRequestedLevel = Level.World;
				}
				else
				{
					LevelLoader.NextRequestedLevel = currentSave.levelIndex + 1;
				}

				yield return LevelCutsceneRoutine ();
			    AdvanceSaveLevel(currentSave.levelIndex + 1);
                break;
        }

        SceneManager.LoadScene(Level.Loading);
    }

    /// <summary>
    /// Completes at once when there is no cutscene controller, so the level end still goes on.
    /// </summary>
    private IEnumerator LevelCutsceneRoutine()
	{
		if (LevelCutsceneController.Instance == null)
        {
            yield break;
        }

		yield return LevelCutsceneController.Instance.CutsceneRoutine ();
	}

    /// <summary>
    /// Each quiver entry is updated in turn, and each update finishes before the next starts. The
    /// special types get the wave's allowance. Any other type, such as Standard, gets a limit of 0
    /// passed in.
    /// </summary>
    private IEnumerator UpdateArrowCounts(Wave wave)
    {
        int index = 0;
        for (int i = 0; i < WeaponController.Instance.quiver.Count; i++)
        {
            WeaponController.ArrowInfo info = WeaponController.Instance.quiver[i];
            uint topLimit = 0;
            switch (info.type)
            {
                case Arrow.Type.Explosive:
                    topLimit = wave.explosiveCount;
                    break;
                case Arrow.Type.Lightning:
                    topLimit = wave.lightningCount;
                    break;
                case Arrow.Type.Fungi:
                    topLimit = wave.fungiCount;
                    break;
                case Arrow.Type.Frost:
                    topLimit = wave.frostCount;
                    break;
            }

            yield return WeaponController.Instance.UpdateArrowCount(info.type, topLimit, null, m_inventory);
            ++index;
        }
    }

    /// <summary>
    /// Counts every usable spawn event before spawning, so the banner shows the wave's full size
    /// from the start. Null groups, null event lists, null events and events of type None are
    /// skipped. For example, groups of [3 events], null and [2 events, one null] give 4.
    /// </summary>
    private IEnumerator SpawnWave(Wave wave)
    {
		StatsRecorder.BeginRecording();
		float startTime = Time.time;

		SwarmBackgroundMusic.Instance.PlayWaveMusic();
        m_TotalRemainingCount = 0;
        List<Group> groups = wave.groups;
        for (int g = 0; g < groups.Count; g++)
        {
            Group group = groups[g];
            if (group == null)
            {
                continue;
            }

            List<SpawnEvent> spawnEvents = group.spawnEvents;
            if (spawnEvents == null)
            {
                continue;
            }

            for (int se = 0; se < spawnEvents.Count; se++)
            {
                if (spawnEvents[se] == null || spawnEvents[se].enemyType == Enemy.Type.None)
                {
                    continue;
                }

                m_TotalRemainingCount++;
            }
        }

        UpdateBannerText();

		yield return SpawnGroups (groups);

		//Wait until all enemies are dead
        while (m_TotalRemainingCount > 0)
        {
            yield return new WaitForSeconds(1);
        }
        
		SwarmBackgroundMusic.Instance.StopWaveMusic();

		// The recorded time covers the whole wave, including group and spawn delays.
		StatsRecorder.IncrementTime(Time.time - startTime);
		StatsRecorder.EndRecordingAndSave();

		SwarmBackgroundMusic.Instance.PlayVictoryClip();
	}

    /// <summary>
    /// The do-while runs its body once even for an empty list. There currentGroup stays null, the
    /// index moves to 1, and the loop exits. Each continue jumps to the loop condition.
    /// </summary>
    private IEnumerator SpawnGroups(List<Group> groups)
    {
        int groupIndex = 0;
        Group currentGroup = null;
        List<SpawnEvent> currentSpawnEvents;
        do
        {
            // The debug death switch zeroes the remaining count and stops spawning, which ends the
            // wave wait in SpawnWave.
            if (Debug.isDebugBuild && Enemy.m_Debug_Death)
            {
                m_TotalRemainingCount = 0;
                yield break;
            }

            float elapsedTime = 0f;
            if (groupIndex < groups.Count)
            {
                currentGroup = groups[groupIndex];
            }

            if (currentGroup == null)
            {
                ++groupIndex;
                continue;
            }

            currentSpawnEvents = currentGroup.spawnEvents;
            if (currentSpawnEvents == null || currentSpawnEvents.Count == 0)
            {
                ++groupIndex;
                continue;
            }

            m_TrumpetAudio.Play();
			// For the first group, spawnTime is a fixed delay from the wave start. Each event's
			// relativeTime counts from the previous spawn. For example, spawnTime 2 with
			// relativeTimes 0, 1, 1 spawns at about 2s, 3s and 4s.
			if (groupIndex == 0)
			{
				yield return new WaitForSeconds(currentGroup.spawnTime);
				for (int sI = 0; sI < currentSpawnEvents.Count; sI++)
				{
					SpawnEvent spawnEvent = currentSpawnEvents[sI];
					// A null event is skipped, as the remaining count skips it.
					if (spawnEvent == null)
						continue;
					yield return new WaitForSeconds(spawnEvent.relativeTime);
					SpawnEnemy(groupIndex, spawnEvent.enemyType, spawnEvent.volume, spawnEvent.path);
				}

				++groupIndex;
				continue;
			}

			//If it's not the first group, wait while the previous group still has enemies, up to its spawn time
			float spawnTime = currentGroup.spawnTime;
			// Later groups wait while the previous group still has enemies, for at most about
			// spawnTime seconds. elapsedTime is a fraction of spawnTime. With spawnTime 5, each
			// pass waits about 1s and adds about 0.2, so five passes reach 1 and break. The wait
			// ends early once the previous group's entry is 0 or missing. There is no wait when
			// spawnTime is 0 or less.
			if (spawnTime > 0)
			{
				float waitTime = 0;
				int lastRemainingCount;
				while (m_GroupRemainingCounts.TryGetValue(groupIndex - 1, out lastRemainingCount) && lastRemainingCount > 0)
				{
					elapsedTime += Time.deltaTime / spawnTime;
					if (elapsedTime >= 1)
					{
						break;
					}
					waitTime = Mathf.Min(1, spawnTime - elapsedTime);
					yield return new WaitForSeconds(waitTime);
					elapsedTime += waitTime / spawnTime;
				}
			}

			// After the hold, events spawn with the same cumulative relativeTime delays as the
			// first group.
			for (int sI = 0; sI < currentSpawnEvents.Count; sI++)
			{
				SpawnEvent spawnEvent = currentSpawnEvents[sI];
				if (spawnEvent == null)
					continue;
				yield return new WaitForSeconds(spawnEvent.relativeTime);
				SpawnEnemy(groupIndex, spawnEvent.enemyType, spawnEvent.volume, spawnEvent.path);
			}

			++groupIndex;
		}
		while (groupIndex < groups.Count);
    }

	/// <summary>
	/// Shows the sign, then restores serialized arrows, lifts the standard-only limit and applies
	/// this wave's counts before hiding the sign. Without a ready-go animator none of these steps
	/// run.
	/// </summary>
	private IEnumerator ShowReadyGoSignRoutine(Wave currentWave)
    {
        if (m_ReadyGoAnimator != null)
        {
            m_ReadyGoAnimator.gameObject.SetActive(true);
            AudioEffectsPlayer.Instance.signAudio.PlayShow();
            m_ReadyGoAnimator.SetBool("Show", true);
            yield return new WaitForSeconds(signShowAnimLength);

            WeaponController.Instance.DeserializeArrows();
            WeaponController.ArrowInfo.StandardOnly = false;

            yield return new WaitForSeconds(1f);

            yield return UpdateArrowCounts(currentWave);

            //Pause so players can see the arrow count before the sign hides
            yield return new WaitForSeconds(0.5f);

            AudioEffectsPlayer.Instance.signAudio.PlayHide();
            m_ReadyGoAnimator.SetBool("Show", false);
            yield return new WaitForSeconds(signHideAnimLength);

            m_ReadyGoAnimator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Used as waits so that the next step starts after a sign's show or hide animation.
    /// </summary>
    public const float signShowAnimLength = 1.833f;
    public const float signHideAnimLength = 2.333f;

	/// <summary>
	/// Shows the stats sign and then the continue sign, and waits until ContinueSignShot is called.
	/// It then resets wave stats and health and reloads the score from the save that UpdateSave
	/// just wrote. With no continue animator, it neither waits for the player nor does that reset.
	/// </summary>
	private IEnumerator ShowWaveCompleteSigns(bool isFinal)
    {
        #region Initialize Score and Stats Sign

        if (m_StatsSign != null)
        {
            if (isFinal)
            {
                // The sign shows the wave number plus the earlier levels' offset, while the
                // analytics report below uses the level-relative m_WaveNumber.
                m_StatsSign.SetFinalScoreStats((m_WaveNumber + m_WaveOffset).ToString(), false);
            }
            else
            {
                m_StatsSign.SetScoreStats((m_WaveNumber + m_WaveOffset).ToString(), false);
            }

			StatsData waveStats = StatsRecorder.waveStats;
			AnalyticsController.ReportWaveSuccess(new WaveSucceededData()
			{
				shots = (int)waveStats.totalArrowsShot,
				dribbledShots = (int)waveStats.arrowsDribbled,
				hits = (int)waveStats.totalHits,
				airKills = (int)waveStats.airKills,
				headShots = (int)waveStats.criticalHits,
				timeInWave = (float)waveStats.timeDefending,
				totalKills = (int)waveStats.totalKills,
				waveNumber = m_WaveNumber
			});
		}
        else
        {
            Debug.LogWarning(logPrefix + "StatsSign is not linked");
        }

        #endregion

        if (m_StatsAnimator != null)
        {
            //Show the Stats
            m_StatsAnimator.gameObject.SetActive(true);
            AudioEffectsPlayer.Instance.signAudio.PlayShow();

            m_StatsAnimator.SetBool("Show", true);

            yield return new WaitForSeconds(signShowAnimLength);
        }

        if (m_ContinueAnimator != null)
        {
            // Forces a full garbage collection while play is paused on the continue sign.
            System.GC.Collect();

            m_ContinueSignShot = false;
            m_ContinueAnimator.gameObject.SetActive(true);
            AudioEffectsPlayer.Instance.signAudio.PlayShow();
            m_ContinueAnimator.SetBool("Show", true);
            yield return new WaitForSeconds(signShowAnimLength);

            while (!m_ContinueSignShot)
            {
                yield return null;
            }

            StatsRecorder.ResetWaveStats();
			Player.Instance.unitHealth.Reset();
            ScoreController.Score = SaveController.GetCurrentSave().score;

            AudioEffectsPlayer.Instance.signAudio.PlayHide();
            m_ContinueAnimator.SetBool("Show", false);
            yield return new WaitForSeconds(signHideAnimLength);

            m_ContinueAnimator.gameObject.SetActive(false);
        }

        if (m_StatsAnimator != null)
        {
            //Hide the Stats
            AudioEffectsPlayer.Instance.signAudio.PlayHide();
            m_StatsAnimator.SetBool("Show", false);
            yield return new WaitForSeconds(signHideAnimLength);

            m_StatsAnimator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Started by OnPlayerKilled on every player death. enemyInfo must hold string values under
    /// "type" and "dir" when the stats sign is linked; otherwise the casts or lookups throw. Clears
    /// mines and enemies, resets the player, shows the stats, quit and continue signs, then
    /// restarts the level. QuitToMainMenu stops all coroutines, so calling it during the wait ends
    /// this before RestartLevel.
    /// </summary>
    private IEnumerator ShowDemoDeathSigns(Dictionary<string, object> enemyInfo)
    {
        #region Initialize Score and Stats Sign

        if (m_StatsSign != null)
        {
            m_StatsSign.SetScoreStats((m_WaveNumber + m_WaveOffset).ToString(), true);

			StatsData waveStats = StatsRecorder.waveStats;
			AnalyticsController.ReportWaveFailure(new WaveFailedData {
				shots = (int)waveStats.totalArrowsShot,
				dribbledShots = (int)waveStats.arrowsDribbled,
				hits = (int)waveStats.totalHits,
				airKills = (int)waveStats.airKills,
				headShots = (int)waveStats.criticalHits,
				timeInWave = (float)waveStats.timeDefending,
				totalKills = (int)waveStats.totalKills,
				waveNumber = m_WaveNumber,
				enemiesLeft = m_TotalRemainingCount,
				killingEnemyType = (string)enemyInfo ["type"],
				killedDir = (string)enemyInfo["dir"]
			});
		}
        else
        {
            Debug.LogWarning(logPrefix + "StatsSign is not linked");
        }

        #endregion

        yield return EyesOverlay.Instance.FadeToRedThenBlackRoutine();
		EyesOverlay.Instance.CloseEyesInstant();

        yield return new WaitForSeconds(1.5f);

        WeaponController.Instance.SelectArrow(Arrow.Type.Standard);
        WeaponController.ArrowInfo.StandardOnly = true;
        RemoveFungiMines();
        RemoveEnemies();
        Player.Instance.Reset();

        EyesOverlay.Instance.FadeToTransparentInstant();
        EyesOverlay.Instance.OpenEyes();

        if (m_StatsAnimator != null)
        {
            //Show the Stats
            m_StatsAnimator.gameObject.SetActive(true);
            AudioEffectsPlayer.Instance.signAudio.PlayShow();
            m_StatsAnimator.SetBool("Show", true);
            yield return new WaitForSeconds(signShowAnimLength);
        }

        if (m_QuitAnimator != null)
        {
            //Show Main Menu Option
            m_QuitAnimator.gameObject.SetActive(true);
            AudioEffectsPlayer.Instance.signAudio.PlayShow();
            m_QuitAnimator.SetBool("Show", true);
            yield return new WaitForSeconds(signShowAnimLength);
        }

        if (m_ContinueAnimator != null)
        {
            m_ContinueSignShot = false;

            m_ContinueAnimator.gameObject.SetActive(true);
            AudioEffectsPlayer.Instance.signAudio.PlayShow();
            m_ContinueAnimator.SetBool("Show", true);
            yield return new WaitForSeconds(signShowAnimLength);

            while (!m_ContinueSignShot)
            {
                yield return null;
            }

            AudioEffectsPlayer.Instance.signAudio.PlayHide();
            m_ContinueAnimator.SetBool("Show", false);
            if (m_QuitAnimator != null)
            {
                //Hide the Main Menu Option once player has chosen
                m_QuitAnimator.SetBool("Show", false);
            }
            yield return new WaitForSeconds(signHideAnimLength);

            m_ContinueAnimator.gameObject.SetActive(false);
        }

        if (m_StatsAnimator != null)
        {
            //Hide the Stats
            AudioEffectsPlayer.Instance.signAudio.PlayHide();
            m_StatsAnimator.SetBool("Show", false);
            yield return new WaitForSeconds(signHideAnimLength);

            m_StatsAnimator.gameObject.SetActive(false);
        }

        RestartLevel();
    }

    /// <summary>
    /// Destroys every pooled enemy without touching the remaining counts; RestartLevel resets the
    /// total afterwards.
    /// </summary>
    private void RemoveEnemies()
    {
        var pools = EnemyPools.Instance.Pools.Values;
        foreach (var pool in pools)
        {
            pool.FastDestroyAll();
        }
    }

    private void RemoveFungiMines()
    {
        var pool = EffectPools.GetPool(EffectType.FungiMine);
        pool.FastDestroyAll();
    }

    private IEnumerator SpawnDelayed(int groupId, Enemy.Type type, SpawnVolume volume, float after, SWS.PathManager path = null)
    {
        yield return new WaitForSeconds(after);

        SpawnEnemy(groupId, type, volume, path);
    }

    /// <summary>
    /// The group count rises only after a successful instantiation, so the previous-group hold in
    /// SpawnGroups counts only enemies that really exist. The spawn position is read from the
    /// volume before the enemy is taken from the pool.
    /// </summary>
    private void SpawnEnemy(int groupId, Enemy.Type type, SpawnVolume volume, SWS.PathManager path = null)
    {
        FastPool pool = EnemyPools.GetPool(type);
        if (pool == null)
        {
            return;
        }

        Vector3 position = volume.Position;
        Enemy enemy = pool.FastInstantiate<Enemy>();
        if (enemy == null)
        {
            Debug.LogError(logPrefix + "Could not spawn enemy of type: " + type);
            // It was counted in the wave's total, so the wave must not wait for it.
            m_TotalRemainingCount--;
            return;
        }

        int remainingCount;
        if (m_GroupRemainingCounts.TryGetValue(groupId, out remainingCount))
        {
            m_GroupRemainingCounts[groupId] = remainingCount + 1;
        }
        else
        {
            m_GroupRemainingCounts[groupId] = 1;
        }

        enemy.groupId = groupId;

        if (Debug.isDebugBuild && !Profiler.enabled)          //debug only: set name
        {
            enemy.name = type.ToString() + "_" + (++enemy_count[(int)type]).ToString() + "_" + volume.transform.name;
        }

        enemy.SetRoute(position, path);
    }

    /// <summary>
    /// A dash is shown for both remaining and wave whenever nothing remains, which includes the
    /// time between waves.
    /// </summary>
    private void UpdateBannerText()
    {
        if (m_TotalRemainingCount <= 0)
        {
            m_RemainingText.text = dash;
        }
        else
        {
            m_RemainingText.text = m_TotalRemainingCount.ToString();
        }

        if (m_TotalRemainingCount <= 0)
        {
            m_WaveText.text = dash;
        }
        else
        {
            m_WaveText.text = (m_WaveNumber + m_WaveOffset).ToString();
        }

        m_ScoreText.text = ScoreController.Score.ToString();
    }

    /// <summary>
    /// The clamp keeps extra kill events from pushing the total below 0. A group count is lowered
    /// only while above 0, and a kill from an unknown group records that group as 0.
    /// </summary>
    private void OnEnemyKilled(Enemy enemy)
    {
        m_TotalRemainingCount--;
        if (m_TotalRemainingCount < 0)
        {
            m_TotalRemainingCount = 0;
        }

        int currentGroupRemaining;
        if (m_GroupRemainingCounts.TryGetValue(enemy.groupId, out currentGroupRemaining))
        {
            if (currentGroupRemaining > 0)
            {
                m_GroupRemainingCounts[enemy.groupId] = currentGroupRemaining - 1;
            }
        }
        else
        {
            m_GroupRemainingCounts[enemy.groupId] = 0;
        }

        UpdateBannerText();
    }

    /// <summary>
    /// Marks the save dead and stops every coroutine, ending MainRoutine mid-wave along with any
    /// sign coroutine. The death sequence then takes over.
    /// </summary>
    public void OnPlayerKilled(Dictionary<string, object> enemyInfo)
    {
		StatsRecorder.EndRecordingAndSave();
		SwarmBackgroundMusic.Instance.PlayDefeatClip();
		SwarmBackgroundMusic.Instance.PlayDeadMusic();

		Save save = SaveController.GetCurrentSave();
        save.isAlive = false;
        SaveController.UpdateCurrentSave(save);
        StopAllCoroutines();
        StartCoroutine(ShowDemoDeathSigns(enemyInfo));
    }

	private void OnMovedLeft()
	{
		m_MovedLeft = true;
	}

	private void OnMovedRight()
	{
		m_MovedRight = true;
	}

	/// <summary>
	/// Waits the sign's show time, then until both directions have been recorded. The flags are
	/// never cleared, so moves made before the sign appeared count. The hide runs as its own
	/// coroutine, and MainRoutine waits on m_MovedTutorialCompleted to cover it.
	/// </summary>
	private IEnumerator StartMoveTutorialSign()
	{
		m_MoveTutorialAnimator.gameObject.SetActive(true);
		AudioEffectsPlayer.Instance.signAudio.PlayShow();
		m_MoveTutorialAnimator.SetBool("Show", true);
		yield return new WaitForSeconds(4.833f);

		while (!m_MovedLeft || !m_MovedRight)
		{
			yield return null;
		}

		StartCoroutine (HideMoveTutorialSign ());
	}

	private IEnumerator HideMoveTutorialSign()
	{
		AudioEffectsPlayer.Instance.signAudio.PlayHide();
		m_MoveTutorialAnimator.SetBool("Show", false);
		yield return new WaitForSeconds(signHideAnimLength);
		m_MoveTutorialAnimator.gameObject.SetActive(false);

		m_MovedTutorialCompleted = true;
	}

    /// <summary>
    /// An already unlocked type is marked loaded at once and no sign is shown. Otherwise the sign
    /// shows, special arrows are enabled and the count set, and the routine waits until the
    /// player's current arrow is the awarded type.
    /// </summary>
    private IEnumerator StartNewArrowSign(Arrow.Type arrowType, uint count)
    {
        WeaponController.ArrowInfo info = WeaponController.Instance.GetArrowInfo(arrowType);
        if (info.IsUnlocked)
        {
            m_DidLoadArrows[(int)arrowType] = true;
            m_waitingOnArrowLoad = arrowType;
            yield break;
        }

        m_newArrowController.SetContent(arrowType, count);

        m_newArrowController.gameObject.SetActive(true);
        AudioEffectsPlayer.Instance.signAudio.PlayShow();
        m_NewArrowAnimator.SetBool("Show", true);

        WeaponController.Instance.DeserializeArrows();
        WeaponController.ArrowInfo.StandardOnly = false;

        yield return new WaitForSeconds(3f);

        yield return WeaponController.Instance.UpdateArrowCount(arrowType, count, m_newArrowController, null);

        //Pause so players can see the arrow count before the sign hides
        yield return new WaitForSeconds(0.5f);
        m_waitingOnArrowLoad = arrowType;
        // Waits on the weapon's current type, not on m_waitingOnArrowLoad.
        while (WeaponController.Instance.GetCurrentType() != arrowType)
        {
            yield return null;
        }

        StartCoroutine(HideNewArrowSign(arrowType));
    }

    /// <summary>
    /// m_DidLoadArrows is set only after the 1s hide delay, so MainRoutine resumes once the sign is
    /// gone.
    /// </summary>
    private IEnumerator HideNewArrowSign(Arrow.Type arrowType)
    {
        AudioEffectsPlayer.Instance.signAudio.PlayHide();
        m_NewArrowAnimator.SetBool("Show", false);
        yield return new WaitForSeconds(1f);

        m_newArrowController.gameObject.SetActive(false);
        m_DidLoadArrows[(int)arrowType] = true;
    }

    /// <summary>
    /// A load of any other type, or a load while nothing is awaited, leaves the marker as it is.
    /// </summary>
    private void LoadedArrow(Arrow.Type arrowType)
    {
        if (m_waitingOnArrowLoad == Arrow.Type.None || m_waitingOnArrowLoad != arrowType)
        {
            return;
        }

        m_waitingOnArrowLoad = Arrow.Type.None;
    }

    /// <summary>
    /// save.wave becomes the one-based number of completed waves. maxWave rises only while playing
    /// the furthest level reached, so replaying an earlier level leaves it unchanged.
    /// </summary>
    private void UpdateSave()
    {
        var save = SaveController.GetCurrentSave();
        save.arrows = WeaponController.Instance.GetSerializableArrowCounts();
        save.unlockedArrows = WeaponController.Instance.GetSerializableUnlockStates();
        save.score = ScoreController.Score;
        save.wave = m_WaveNumber;

        if (save.maxLevelIndex == save.levelIndex && save.wave > save.maxWave)
        {
            save.maxWave = save.wave;
        }

        if (Debug.isDebugBuild && !Profiler.enabled)
        {
            Debug.Log("Score for Wave: " + ScoreController.Score + " | Total Score: " + save.score);
        }

        SaveController.UpdateCurrentSave(save);
    }

    /// <summary>
    /// hasSeenCutscene is indexed relative to Level.LevelOne. Finishing LevelFour marks the game
    /// completed and keeps levelIndex. Any other level moves the save to newLevelIndex at wave 0.
    /// Only on first entry to a new level is previousLevels raised by this level's wave count. For
    /// example, first finishing a 10-wave level makes the next level's wave 1 show as 11.
    /// </summary>
    private void AdvanceSaveLevel(int newLevelIndex)
    {
        UpdateSave();
        var save = SaveController.GetCurrentSave();

		// Subtract level index offset.
        save.hasSeenCutscene[save.levelIndex - Level.LevelOne] = true;

		if (save.levelIndex == Level.LevelFour)
		{
			save.maxLevelIndex = Level.LevelFour;
			save.maxWave = 0;

			save.gameCompleted = true;
		}
		else
		{
			save.levelIndex = newLevelIndex;
			save.wave = 0;
			if (save.maxLevelIndex < newLevelIndex)
			{
				save.maxWave = 0;
				save.maxLevelIndex = newLevelIndex;
				save.previousLevels += WaveSystem.Instance.waves.Count;
			}
		}

        SaveController.UpdateCurrentSave(save);
    }

    /// <summary>
    /// MainRoutine re-reads the save, so play resumes from the first wave not finished and saved.
    /// </summary>
    public void RestartLevel()
    {
        StopAllCoroutines();
        SetValuesToDefault();
        StartCoroutine(MainRoutine());
    }

    public void QuitToMainMenu()
    {
        StopAllCoroutines();
        StartCoroutine(GoBackToMainMenu());
    }

    /// <summary>
    /// Closes the eyes fully before the loading scene, with World requested as the next level.
    /// </summary>
    private IEnumerator GoBackToMainMenu()
    {
        yield return EyesOverlay.Instance.CloseEyesRoutine();
		LevelLoader.NextRequestedLevel = Level.World;
        SceneManager.LoadScene(Level.Loading);
    }

    /// <summary>
    /// Both sign routines set this flag to false before showing the continue sign, so a shot made
    /// earlier is discarded.
    /// </summary>
    public void ContinueSignShot()
    {
        m_ContinueSignShot = true;
    }
}
