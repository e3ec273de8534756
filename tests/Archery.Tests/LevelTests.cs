/*
 * Drives whole levels through the Game test harness and checks what the player would see and hear.
 * Each test starts a level at a chosen zero-based wave, sometimes editing the save first, then
 * advances simulated time with Game.Run and shoots with ShootAt. It reads results from named UI
 * text, animator flags, sound names, the log and the save. Most assertions are tied to exact
 * elapsed times, so changing one Run duration can shift every later check in that test.
 */
using System.Linq;
using Archery.WaveSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class LevelTests
{
    /// <summary>
    /// First throws if no Text object has this name, so a missing label fails the test with an
    /// exception rather than an assertion message.
    /// </summary>
    private static string Text(string name) { return Object.FindObjectsOfType<Text>().First(t => t.name == name).text; }

    /// <summary>
    /// A sign counts as shown only while an animator with that object name has its "Show" bool set;
    /// a missing sign gives false rather than throwing.
    /// </summary>
    private static bool Shown(string sign) { return Object.FindObjectsOfType<Animator>().Any(a => a.name == sign && a.GetBool("Show")); }

    private static void Shoot(Grunt grunt, bool head)
    {
        // Aims 1.75 m above the grunt's origin for a head hit or 0.8 m for a body hit, and passes
        // the agent's velocity so the shot can lead a walking target; 0.7 is the wait after the
        // shot.
        ShootAt(grunt.transform.position + Vector3.up * (head ? 1.75f : 0.8f), grunt.GetComponent<NavMeshAgent>().velocity, 0.7f);
    }

    /// <summary>
    /// Signs stand still, so the aim gets zero velocity.
    /// </summary>
    private static void ShootSign(string sign) { ShootAt(Object.FindObjectsOfType<Animator>().First(a => a.name == sign).transform.position, Vector3.zero, 0.7f); }

    /// <summary>Headshots every grunt of the wave once it is within reach, nearest first, until none is left.</summary>
    private static void ClearWave(float reach)
    {
        // The 200-pass cap ends the loop if the wave never empties; each pass either fires one
        // shot or waits 0.5 s.
        for (int i = 0; i < 200 && EnemyDefense.Instance.currentWaveStatus[EnemyDefense.remaining] > 0; i++)
        {
            // Position magnitude is the distance from the world origin, used here as nearness to
            // the player.
            Grunt next = Alive().OrderBy(g => g.transform.position.magnitude).FirstOrDefault();
            // If nothing is alive or the nearest grunt is still out of reach, waiting half a
            // second lets grunts walk closer or the next group spawn.
            if (next != null && next.transform.position.magnitude < reach) Shoot(next, true);
            else Game.Run(0.5f);
        }
    }

    [Fact]
    public void AWaveRunsFromTheTimeline()
    {
        // Wave index 2 is zero-based, which is why the HUD later shows "3".
        StartLevel(Level.LevelTwo, 2);
        Wave wave = WaveSystem.Instance.waves[2];
        WeaponController.ArrowInfo explosive = WeaponController.Instance.GetArrowInfo(Arrow.Type.Explosive);
        // After 5.5 s the award counter shows the wave's whole explosive count, and only one award
        // line exists because this wave grants a single arrow type.
        Game.Run(5.5f);
        Assert.True(Shown("Ready Go Sign"));
        Assert.Equal("+" + wave.explosiveCount, Text("Award Count 1"));
        Assert.DoesNotContain(Object.FindObjectsOfType<Text>(), t => t.name == "Award Count 2");
        uint before = explosive.Count;
        // Over the next 1.5 s two arrows pass from the counter to the quiver, so with
        // explosiveCount 5 the label goes from "+5" to "+3".
        Game.Run(1.5f);
        Assert.Equal(before + 2, explosive.Count);
        Assert.Equal("+" + (wave.explosiveCount - 2), Text("Award Count 1"));
        Assert.True(Playing("award-explosive"));
        // After 7.2 s more every award has been handed over and no grunt is alive yet, while
        // Enemies Left already counts every spawn event of every group.
        Game.Run(7.2f);
        Assert.Empty(Alive());
        Assert.Equal(wave.groups.Sum(g => g.spawnEvents.Count).ToString(), Text("Enemies Left"));
        Assert.Equal("3", Text("Wave Number"));
        Assert.True(Playing("wave-music-LevelTwo"));
        Assert.Equal(before + wave.explosiveCount, explosive.Count);
        // The first group spawns one by one, 1.5 s apart; the second waits while the first lives.
        int first = wave.groups[0].spawnEvents.Count;
        // With four spawn events the last one lands at 1.5 × 3 = 4.5 s, and the extra second
        // covers it.
        Game.Run(1.5f * (first - 1) + 1f);
        Assert.Equal(first, Alive().Length);
        Assert.Contains(Alive(), g => g is ArmoredGrunt);
        // Five more seconds with the count unchanged shows the second group is held back while the
        // first group lives.
        Game.Run(5f);
        Assert.Equal(first, Alive().Length);
    }

    [Fact]
    public void TheNextGroupComesAfterItsSpawnTimeOrAsSoonAsThePreviousGroupIsDead()
    {
        StartLevel(Level.LevelOne);
        // At 11 s exactly one grunt is alive, and 1.5 s later the two-grunt first group is up.
        Game.Run(11f);
        Assert.Single(Alive());
        Game.Run(1.5f);
        Grunt[] firstGroup = Alive();
        Assert.Equal(2, firstGroup.Length);
        // Killing the whole first group lets the next group arrive within 1.2 s instead of at its
        // spawn time.
        foreach (Grunt g in firstGroup) Shoot(g, true);
        Assert.Empty(Alive());
        Game.Run(1.2f);
        Assert.Single(Alive());

        // Left alive, the first group holds the second back for its spawn time (12 s).
        StartLevel(Level.LevelOne);
        Game.Run(22f);
        Assert.Equal(2, Alive().Length);
        Game.Run(4f);
        // The range allows the second group to be part-way through spawning one by one.
        Assert.InRange(Alive().Length, 3, 4);
    }

    [Fact]
    public void GruntsTakeTheLeastCrowdedWallPointThenChaseAndHurtThePlayer()
    {
        StartLevel(Level.LevelOne);
        Game.Run(13f);
        System.Collections.Generic.HashSet<WallPoint> claimed = new System.Collections.Generic.HashSet<WallPoint>();
        System.Collections.Generic.HashSet<Grunt> seekers = new System.Collections.Generic.HashSet<Grunt>();
        // 600 frames of 1/60 s cover 10 s; the claim is read from NavPather's private m_WallPoint
        // field on every frame.
        for (int i = 0; i < 600; i++)
        {
            foreach (Grunt g in Alive())
            {
                WallPoint point = Kit.Get<WallPoint>(g.GetComponent<NavPather>(), "m_WallPoint");
                // An owner count of exactly 1 on every claimed point means grunts spread over the
                // wall points instead of sharing one.
                if (point != null) { claimed.Add(point); seekers.Add(g); Assert.Equal(1, point.ownerCount); }
            }
            Game.Run(1f / 60f);
        }
        Assert.Equal(2, claimed.Count);
        Game.Run(3f);
        Player player = Game.Find<Player>();
        // Once they give up their points, the grunts that held them close to within 3 m of the
        // player.
        Assert.All(seekers, g => Assert.InRange(Vector3.Distance(g.transform.position, player.transform.position), 0f, 3f));
        // After the chase begins, no wall point keeps an owner.
        Assert.Equal(0, EnemyDefense.Instance.wallPoints.Sum(p => p.ownerCount));
        Game.Run(4f);
        Assert.True(player.unitHealth.currentHealth < player.unitHealth.initialHealth);
    }

    [Fact]
    public void AStuckGruntResetsItsAnimationsThenSeeksThePlayer()
    {
        StartLevel(Level.LevelOne);
        Game.Run(11.2f);
        Game.Find<Player>().unitHealth.isInvulnerable = true;   // the others may attack; the player holds out here
        Grunt stuck = Alive().Single();
        Kit.Set(stuck.GetComponent<NavMeshAgent>(), "speed", 0f);   // blocked where it stands
        // Forcing the agent's speed to 0 keeps the grunt idle, so its first idle timeout fires
        // within 5.5 s.
        Game.Run(5.5f);
        Assert.Contains(Game.Log, l => l.EndsWith(stuck.name + "'s idle timer has run out and is now resetting animations"));
        // Thirty seconds more reaches the second timeout stage, and the grunt switches to the
        // player rather than dying.
        Game.Run(30f);
        Assert.Contains(Game.Log, l => l.EndsWith(stuck.name + "'s idle timer has run out and is now seeking player"));
        Assert.False(stuck.isDead);
    }

    [Fact]
    public void AGruntPastItsTimeAliveDies()
    {
        StartLevel(Level.LevelOne);
        // The value is set on pool 0's source prefab, so every grunt taken from that pool gets a 3
        // s lifetime.
        Kit.Set(EnemyPools.Instance.pools[0].sourcePrefab.GetComponent<Grunt>(), "m_MaxTimeAlive", 3f);
        Game.Run(12f);
        Assert.Single(Alive());
        // The grunt spawned around 11–12 s passes its 3 s limit by 14.5 s, and Enemies Left drops
        // from the wave's four enemies to 3.
        Game.Run(2.5f);
        Assert.Contains(Game.Log, l => l.EndsWith("max Time Alive timer has run out and is now dead"));
        Assert.Equal("3", Text("Enemies Left"));
    }

    [Fact]
    public void KillsScoreWithTheirMultipliersAndEachDeathGoesBackToItsPool()
    {
        StartLevel(Level.LevelOne);
        Game.Run(14f);
        ShootAt(new Vector3(0f, 0f, 8f), Vector3.zero, 0.7f);     // a miss ends any hit streak
        Game.Run(2f);
        Grunt first = Alive().OrderBy(g => g.transform.position.magnitude).First(), second = Alive().First(g => g != first);
        Shoot(first, true);
        // The death moment is taken as 0.6 s before now because the shot call returns only after
        // its 0.7 s trailing wait.
        float died = Time.time - 0.6f;
        Assert.True(first.isDead);
        // A head kill picks death clip 2 and a body kill picks 1, as checked below.
        Assert.Equal(2, first.UnitAnimator.GetInteger("DeathIndex"));
        Assert.Equal("200", Text("Score"));
        // The first body hit only enrages the grunt: it survives, its agent switches to run speed
        // and the rage sound plays.
        Shoot(second, false);
        Assert.False(second.isDead);
        Assert.Equal(Grunt.runSpeed, second.GetComponent<NavMeshAgent>().speed);
        Assert.True(Playing("grunt-rage"));
        Shoot(second, false);
        Assert.True(second.isDead);
        Assert.Equal(1, second.UnitAnimator.GetInteger("DeathIndex"));
        // The third hit in a row: 100 points at the streak's x1.5, with its effect and sound.
        Assert.Equal("350", Text("Score"));
        Assert.True(Playing("multishot-x3"));
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name.StartsWith("Multishot x3") && p.isPlaying);
        // The body lies for its death clip and a second, fades for a second, then goes back to its pool.
        while (first.gameObject.activeSelf && Time.time < died + 6f) Game.Run(1f / 60f);
        Assert.InRange(Time.time - died, 4.3f, 4.7f);
        Assert.Equal(2u, StatsRecorder.waveStats.gruntKills);
    }

    [Fact]
    public void ClearingAWaveSavesItShowsTheStatsAndContinueStartsTheNext()
    {
        StartLevel(Level.LevelOne);
        // A null spawn event in the wave's data is passed over.
        WaveSystem.Instance.waves[0].groups[0].spawnEvents.Insert(1, null);
        Game.Run(10f);
        // A reach of 4 m waits until each grunt is at the player before shooting it.
        ClearWave(4f);      // at the player, where they stand and swing
        Game.Run(1f);
        Assert.True(Playing("victory-sting"));
        Save save = SaveController.GetCurrentSave();
        // The saved wave is already the next zero-based index, 1.
        Assert.Equal(1, save.wave);
        Assert.Equal((uint)ScoreController.Score, save.score);
        // Four head kills at 200 each give at least 800, because streak multipliers only raise the
        // score.
        Assert.True(save.score >= 800);
        Game.Run(2f);
        Assert.True(Shown("Stats Sign"));
        Assert.Equal("Wave 1 Complete", Text("Wave"));
        // Four kills and four headshots show the inserted null spawn event neither spawned nor
        // blocked a grunt.
        Assert.Equal("4", Text("Enemies Killed"));
        Assert.Equal("4", Text("Headshots"));
        Assert.Equal(StatsRecorder.waveStats.totalArrowsShot.ToString(), Text("Arrows Fired"));
        Assert.Equal("Well done!", Text("Wave Complete Title"));
        Game.Run(2f);
        Assert.True(Shown("Continue Sign"));
        ShootSign("Continue Sign");
        // Hitting the Continue sign hides it at once; the next wave's Ready Go sign follows 8 s
        // later and the counter reads "2" after 6 s more.
        Assert.False(Shown("Continue Sign"));
        Game.Run(8f);
        Assert.True(Shown("Ready Go Sign"));
        Game.Run(6f);
        Assert.Equal("2", Text("Wave Number"));
        // The grunts come back from their pools and walk in again.
        Game.Run(1.2f);
        Grunt again = Alive().First();
        Vector3 from = again.transform.position;
        Game.Run(1f);
        // Moving more than 2 m in a second shows a reused grunt walks again rather than standing
        // where it died.
        Assert.True(Vector3.Distance(from, again.transform.position) > 2f);
    }

    [Fact]
    public void DyingShowsTheDeathStatsAndContinueRestartsFromTheSavedWave()
    {
        // The save's score is set to 500 so the restart can be seen restoring it.
        StartLevel(Level.LevelOne, 1, s => s.score = 500);
        Player player = Game.Find<Player>();
        // The player never shoots, so grunts kill them; the loop gives up after 90 s of game time.
        for (int i = 0; i < 90 && !player.unitHealth.isDead; i++) Game.Run(1f);
        Assert.True(player.unitHealth.isDead);
        Game.Run(0.1f);
        Assert.True(Playing("defeat-sting"));
        Assert.False(SaveController.GetCurrentSave().isAlive);
        Animator eyes = EyesOverlay.Instance.GetComponent<Animator>();
        Assert.True(eyes.GetCurrentAnimatorStateInfo(EyesOverlay.fadeDefaultLayer).IsName(EyesOverlay.fadeRedToBlackStateName));
        Game.Run(4f);
        Assert.Empty(Alive());
        // Four seconds after death the grunts are cleared and the player's health is back to its
        // initial value.
        Assert.Equal(player.unitHealth.initialHealth, (uint)player.unitHealth.currentHealth);
        Game.Run(4f);
        Assert.True(Shown("Stats Sign") && Shown("Quit Sign") && Shown("Continue Sign"));
        Assert.Equal("You died!", Text("You Died Title"));
        Assert.True(Playing("dead-music"));
        ShootSign("Continue Sign");
        Game.Run(16f);
        Assert.Equal("2", Text("Wave Number"));
        // Continuing reloads saved wave index 1, shown as "2", together with the saved score of
        // 500.
        Assert.Equal("500", Text("Score"));
    }

    [Fact]
    public void QuitAfterDyingGoesBackToWorldThroughLoading()
    {
        StartLevel(Level.LevelOne);
        Player player = Game.Find<Player>();
        for (int i = 0; i < 90 && !player.unitHealth.isDead; i++) Game.Run(1f);
        Game.Run(10f);
        ShootSign("Quit Sign");
        Game.Run(2f);
        // Quitting goes through the Loading scene with World as the requested level.
        Assert.Equal(Level.Loading, Game.Scene);
        Assert.Equal(Level.World, LevelLoader.NextRequestedLevel);
    }

    [Fact]
    public void AfterTheLastWaveTheCutsceneRunsAndTheSaveMovesToTheNextLevel()
    {
        // Wave index 3 is the level's last wave, so the cutscene starts almost at once.
        StartLevel(Level.LevelOne, 3);
        Game.Run(2f);
        Assert.True(Game.Find<LevelCutsceneController>() != null && Kit.Get<GameObject>(Game.Find<LevelCutsceneController>(), "m_Cutscene").activeSelf);
        Assert.True(Playing("cutscene-music (volume 0.30)"));
        Game.Run(6f);
        Save save = SaveController.GetCurrentSave();
        Assert.Equal(Level.LevelTwo, save.levelIndex);
        Assert.Equal(Level.LevelTwo, save.maxLevelIndex);
        Assert.Equal(0, save.wave);
        // Completing the level moves the save to LevelTwo at wave 0 and marks LevelOne's cutscene
        // as seen.
        Assert.Equal(3, save.previousLevels);
        Assert.True(save.hasSeenCutscene[0]);
        Assert.Equal(Level.Loading, Game.Scene);
        Game.Run(6f);
        // Six more seconds in Loading bring up LevelTwo.
        Assert.Equal(Level.LevelTwo, Game.Scene);
    }

    [Fact]
    public void TheLastLevelRollsTheCreditsMarksTheGameCompleteAndReturnsToWorld()
    {
        StartLevel(Level.LevelFour, 6, s => s.maxLevelIndex = Level.LevelFour);
        Game.Run(2f);
        // Credit pages change every 8 s, and after the last page the name text is empty while the
        // scene stays in LevelFour.
        Assert.Equal("Design", Text("Credit Title"));
        Assert.Equal("The Castle Crew", Text("Credit Name 1"));
        Game.Run(8f);
        Assert.Equal("Programming", Text("Credit Title"));
        Assert.Equal("Friends of the Castle", Text("Credit Name 2"));
        Game.Run(8f);
        Assert.Equal("", Text("Credit Name 2"));
        Assert.Equal(Level.LevelFour, Game.Scene);
        Game.Run(10f);
        Save save = SaveController.GetCurrentSave();
        Assert.True(save.gameCompleted);
        // On the last level levelIndex stays at LevelFour while gameCompleted is set and the game
        // returns to World.
        Assert.Equal(Level.LevelFour, save.levelIndex);
        Assert.True(save.hasSeenCutscene[3]);
        Assert.Equal(Level.Loading, Game.Scene);
        Assert.Equal(Level.World, LevelLoader.NextRequestedLevel);
    }

    [Fact]
    public void ReplayingALevelAdvancesTheSaveWithoutCountingItsWavesAgain()
    {
        // The save already reaches LevelThree with other counters set, so the replay of LevelOne
        // must leave them alone.
        StartLevel(Level.LevelOne, 3, s => { s.maxLevelIndex = Level.LevelThree; s.previousLevels = 7; s.maxWave = 2; });
        Game.Run(8f);
        Save save = SaveController.GetCurrentSave();
        // Only levelIndex moves on to LevelTwo; maxLevelIndex, previousLevels and maxWave keep
        // their earlier values.
        Assert.Equal(Level.LevelTwo, save.levelIndex);
        Assert.Equal(Level.LevelThree, save.maxLevelIndex);
        Assert.Equal(7, save.previousLevels);
        Assert.Equal(2, save.maxWave);
        Assert.Equal(Level.LevelTwo, LevelLoader.NextRequestedLevel);
    }

    [Fact]
    public void PlayingALevelDirectlyInADevelopmentBuildFixesTheSaveUpToIt()
    {
        StartLevel(Level.LevelOne, 2, s => s.previousLevels = 3);
        // A development start directly into LevelThree rewrites the save to that level at wave 0
        // with previousLevels cleared.
        Game.Start(Level.LevelThree, true, true);
        Save save = SaveController.GetCurrentSave();
        Assert.Equal(Level.LevelThree, save.levelIndex);
        Assert.Equal(0, save.wave);
        Assert.Equal(0, save.previousLevels);
        Assert.Contains(Game.Log, l => l.Contains("Starting at 1st Wave for Scene: LevelThree"));
        StartLevel(Level.LevelOne, 2);
        // With the development flag false, the same direct start leaves the save at LevelOne.
        Game.Start(Level.LevelThree, false, true);
        Assert.Equal(Level.LevelOne, SaveController.GetCurrentSave().levelIndex);
    }

    [Fact]
    public void ScoreMultipliesLongshotRicochetCriticalAndStreakAndStreakTiersPickTheirEffect()
    {
        StartLevel(Level.LevelOne);
        HitInfo hit = new HitInfo { HitStreak = 1 };
        // A plain grunt hit on a streak of 1 is worth 100.
        Assert.Equal(100u, (uint)ScoreController.CalculateScore(hit, Enemy.Type.Grunt));
        hit.Longshot = hit.Ricochetted = hit.Critical = true;
        // With longshot, ricochet and critical all set, an armored grunt's hit is worth 675.
        Assert.Equal(675u, (uint)ScoreController.CalculateScore(hit, Enemy.Type.ArmoredGrunt));
        hit.HitStreak = 10;
        // A streak of 10 triples that, 675 × 3 = 2025.
        Assert.Equal(2025u, (uint)ScoreController.CalculateScore(hit, Enemy.Type.ArmoredGrunt));
        // Tiers are: 2 gives no effect, 3–4 give x3, 5–9 give x5, and 10 or more give x10.
        EffectType[] tiers = new uint[] { 2, 3, 4, 5, 9, 10, 40 }.Select(ScoreController.GetHitStreakEffect).ToArray();
        Assert.Equal(new[] { EffectType.None, EffectType.MultishotX3, EffectType.MultishotX3, EffectType.MultishotX5, EffectType.MultishotX5,
            EffectType.MultishotX10, EffectType.MultishotX10 }, tiers);
    }

    [Fact]
    public void LifetimeStatsAddUpEveryCounter()
    {
        StatsData a = new StatsData { mageFireballKills = 2, longshotHits = 3, gruntKills = 1, timeDefending = 1.5 };
        StatsData b = new StatsData { mageFireballKills = 1, longshotHits = uint.MaxValue, gruntKills = 4, timeDefending = 2 };
        // The sum adds field by field.
        StatsData sum = a + b;
        Assert.Equal(3u, sum.mageFireballKills);
        // uint.MaxValue + 3 stays at uint.MaxValue, so counters saturate instead of wrapping to 2.
        Assert.Equal(uint.MaxValue, sum.longshotHits);
        Assert.Equal(5u, sum.gruntKills);
        Assert.Equal(3.5, sum.timeDefending);
        sum.Reset();
        Assert.Equal(0u, sum.mageFireballKills + sum.longshotHits + sum.gruntKills);

        Game.Start(Level.Splash);
        StatsData before = StatsRecorder.GetLifetimeStats();
        // A counter change counts toward the lifetime totals once it is recorded between
        // BeginRecordingAndReset and EndRecordingAndSave.
        StatsRecorder.BeginRecordingAndReset();
        StatsRecorder.IncrementStat(StatsNumber.LongShots);
        StatsRecorder.IncrementDeath(Enemy.Type.MageFireball);
        StatsRecorder.EndRecordingAndSave();
        StatsData after = StatsRecorder.GetLifetimeStats();
        Assert.Equal(before.longshotHits + 1, after.longshotHits);
        Assert.Equal(before.mageFireballKills + 1, after.mageFireballKills);
    }
}
