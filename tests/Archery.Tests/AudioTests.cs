/*
 * Drives the game's audio through scripted runs of scenes and checks by clip name what is playing,
 * how the shared limited cues hand out their sources, how the volume settings combine and persist,
 * and how the mixer snapshots step. Each test starts a scene with Game.Start, moves time with
 * Game.Run or scripted input with Game.Do, then asserts. The helpers at the top reach the shared
 * effects player's cues and count their busy sources. Time-based assertions depend on the exact
 * seconds run before them, so changing one Run shifts what later asserts see.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using static Game;

public class AudioTests
{
    private static AudioEffectsPlayer Effects { get { return AudioEffectsPlayer.Instance; } }

    /// <summary>
    /// Fetches one of the shared effects player's LimitedAudio cues by the field name it is stored
    /// under, such as "hit".
    /// </summary>
    private static LimitedAudio Cue(string field) { return Kit.Get<LimitedAudio>(Effects, field); }

    /// <summary>
    /// Counts the cue's sources playing right now; the tests below use it to tell a played request
    /// from one that was refused or merged.
    /// </summary>
    private static int Busy(LimitedAudio cue) { return cue.audioSources.Count(s => s.isPlaying); }

    /// <summary>Runs the frames of `seconds` and tells whether the clip played in any of them.</summary>
    private static bool Heard(string clip, float seconds)
    {
        bool heard = false;
        // Steps in frames of 1/60 s, so 0.5 s runs 30 frames; the OR keeps a clip counted as heard
        // once it was playing at the end of any frame.
        for (int i = 0; i < seconds * 60f; i++) { Game.Run(1f / 60f); heard |= Playing(clip); }
        return heard;
    }

    [Fact]
    public void TheSharedEffectsPlayEachCueAndNoneSoundsAtStart()
    {
        Game.Start(Level.World);
        Game.Run(0.1f);
        // The world must start without any loose, player, award or swap clip sounding.
        Assert.DoesNotContain(AudioSource.nowPlaying, c => c.EndsWith("-loose") || c.StartsWith("player-") || c.StartsWith("award-") || c == "arrow-swap");
        Game.Run(0.5f);
        foreach (RicochetType type in new[] { RicochetType.Armor, RicochetType.Rock, RicochetType.Shield, RicochetType.Castle })
            Effects.PlayRicochet(type, Vector3.zero);
        foreach (EffectType tier in new[] { EffectType.MultishotX3, EffectType.MultishotX5, EffectType.MultishotX10 })
            Effects.PlayMultiShot(tier);
        Effects.PlayRicochetShot();
        Effects.PlayLongShot();
        Effects.PlayEmptyInventory();
        Effects.PlayHit(Arrow.Type.Standard, Vector3.zero);
        Effects.PlayArrowWobble(Vector3.zero);
        Effects.signAudio.PlayShow();
        Effects.signAudio.PlayHide();
        // One 0.02 s step is enough for every cue fired above to be reported as playing; each clip
        // name is the assertion message, so a failure names the silent cue.
        Game.Run(0.02f);
        foreach (string clip in new[] { "ricochet-armor", "ricochet-rock", "ricochet-shield", "ricochet-castle", "multishot-x3", "multishot-x5",
            "multishot-x10", "ricochet-shot", "longshot", "empty-inventory", "arrow-hit", "arrow-wobble", "sign-show", "sign-hide" })
            Assert.True(Playing(clip), clip);
    }

    [Fact]
    public void ThePreventionTimerHoldsACueBackUntilItsTimeHasPassed()
    {
        Game.Start(Level.World);
        Game.Run(1f);
        LimitedAudio hit = Cue("hit");
        // After 1 s of warm-up the hit cue is idle, so the first request plays.
        Assert.True(hit.PlayIfAvailable(Vector3.zero));
        Game.Run(1f / 60f);
        // One frame later the cue is still inside preventPlayDuration and refuses, leaving one
        // source busy.
        Assert.False(hit.PlayIfAvailable(Vector3.zero));
        Assert.Equal(1, Busy(hit));
        // Running exactly preventPlayDuration lets the next request through while the first source
        // is still sounding, so two sources are busy.
        Game.Run(hit.preventPlayDuration);
        Assert.True(hit.PlayIfAvailable(Vector3.zero));
        Assert.Equal(2, Busy(hit));
    }

    [Fact]
    public void ACueTakesItsSourcesInTurnWithPitchInRangeAndDropsASoundWhenAllAreBusy()
    {
        Game.Start(Level.World);
        Game.Run(1f);
        LimitedAudio hit = Cue("hit");
        List<AudioSource> used = new List<AudioSource>();
        // Plays the hit cue once per source, 0.06 s apart so the prevention timer does not refuse;
        // the loop count and the four distinct sources show the cue has exactly four.
        for (int i = 0; i < hit.audioSources.Count; i++)
        {
            // The source expected next is the first idle one in list order; after playing, the cue
            // has moved it to the end of the list, which is how sources are taken in turn.
            AudioSource next = hit.audioSources.First(s => !s.isPlaying);
            Effects.PlayHit(Arrow.Type.Standard, new Vector3(i, 0f, 0f));
            Assert.Same(next, hit.audioSources.Last());
            Assert.InRange(next.pitch, hit.minPitch, hit.maxPitch);
            used.Add(next);
            Game.Run(0.06f);
        }
        Assert.Equal(4, used.Distinct().Count());
        // Pitch is picked within minPitch..maxPitch on each play, so four plays should not all
        // land on one value.
        Assert.True(used.Select(s => s.pitch).Distinct().Count() > 1);
        // All four sources are busy, so a fifth request is dropped; 0.25 s later the first source
        // has finished and is the one reused.
        Assert.False(hit.PlayIfAvailable(Vector3.zero));
        Game.Run(0.25f);
        Assert.True(hit.PlayIfAvailable(Vector3.zero));
        Assert.Same(used[0], hit.UsedSource);
    }

    private static Slider Slider(string name) { return Kit.Get<Slider>(Game.Find<AudioPrefs>(), "m_" + name + "Slider"); }

    [Fact]
    public void TheVolumeSlidersOnTheSettingsPanelSetTheVolumesAndTheNextRunReadsThemBack()
    {
        Game.Start(Level.World);
        Game.Run(1f);
        // Opens settings and sets Master 50%, FX 25% and Music 0% by shooting the panel's targets;
        // the last shot also plays the sign thud.
        Shoot("Settings Button", 1.2f);
        Shoot("Master 50%");
        Shoot("FX 25%");
        Shoot("Music 0%", 0.3f);
        Assert.True(Playing("sign-thud"));
        // The music and the shared cues are heard at the new volumes at once.
        Assert.True(Playing("Menu Music (volume 0.00)") && Playing("arrow-hit (volume 0.13)"));
        // Stored volumes are the settings times master: FX 0.25 × 0.5 = 0.125, shown as 0.13 in
        // the clip label, while the FX fill keeps the raw 0.25.
        Assert.Equal(new[] { 0.5f, 0.125f, 0f }, new[] { AudioPrefs.masterVolume, AudioPrefs.fxVolume, AudioPrefs.musicVolume });
        Assert.Equal(0.25f, GameObject.Find("FX Fill").GetComponent<Image>().fillAmount);
        // Restarting with keepSaves reloads the saved values: the sliders show the raw settings
        // again and the stored volumes keep their products.
        Game.Start(Level.World, keepSaves: true);
        Assert.Equal(new[] { 0.5f, 0.125f, 0f }, new[] { AudioPrefs.masterVolume, AudioPrefs.fxVolume, AudioPrefs.musicVolume });
        Assert.Equal(new[] { 0.5f, 0.25f, 0f }, new[] { Slider("Master").value, Slider("FX").value, Slider("Music").value });
        // A fresh shot checks that the reloaded FX volume reaches a loose sound, not only the cues
        // played earlier in the session.
        Game.Do("wait 1", "mouse down", "wait 0.6", "mouse up", "wait 0.1");
        Assert.True(Playing("Menu Music (volume 0.00)") && Playing("standard-loose (volume 0.13)"));
    }


    [Fact]
    public void TheFXAndMusicVolumesAreTheirSettingTimesTheMaster()
    {
        Game.Start(Level.World);
        // FX and Music are set before the master, so the products must follow a later master
        // change: 0.5 × 0.8 = 0.4 and 0.25 × 0.8 = 0.2, then 0.25 and 0.125 when the master drops
        // to 0.5.
        Slider("FX").value = 0.5f;
        Slider("Music").value = 0.25f;
        Slider("Master").value = 0.8f;
        Assert.Equal(new[] { 0.8f, 0.4f, 0.2f }, new[] { AudioPrefs.masterVolume, AudioPrefs.fxVolume, AudioPrefs.musicVolume });
        Slider("Master").value = 0.5f;
        Assert.Equal(new[] { 0.5f, 0.25f, 0.125f }, new[] { AudioPrefs.masterVolume, AudioPrefs.fxVolume, AudioPrefs.musicVolume });
    }

    [Fact]
    public void SnapshotControlStepsTheAmbienceThroughItsSnapshotsAtStart()
    {
        Game.Start(Level.World);
        // The ambience mixer is reached through the output group of the background music's ambient
        // source.
        AudioMixer ambience = Kit.Get<AudioSource>(Game.Find<SwarmBackgroundMusic>(), "ambientSource").outputAudioMixerGroup.audioMixer;
        // At 0.5 s the ambience is still on its silent snapshot; by 1.1 s it has stepped to full.
        Game.Run(0.5f);
        Assert.Equal("Ambience Silent", ambience.currentSnapshot.name);
        Game.Run(0.6f);
        Assert.Equal("Ambience Full", ambience.currentSnapshot.name);
    }

    [Fact]
    public void TheAmbienceWaitsForThePoolsAndTheMusicCrossFadesThroughItsSnapshots()
    {
        // The second argument starts a development build, as in StartCutscene.
        Game.Start(Level.LevelOne, true);
        SwarmBackgroundMusic music = Game.Find<SwarmBackgroundMusic>();
        AudioSource wave = Kit.Get<AudioSource>(music, "waveSource");
        AudioMixer mixer = wave.outputAudioMixerGroup.audioMixer;
        // Before the first frame the pools are not ready and the ambience waits; one frame later
        // both are up.
        Assert.False(FastPoolManager.Initialized || Playing("ambient-battlefield"));
        Game.Run(1f / 60f);
        Assert.True(FastPoolManager.Initialized && Playing("ambient-battlefield"));
        music.PlayWaveMusic();
        Game.Run(0.1f);
        Assert.True(Playing("wave-music-LevelOne"));
        Assert.Equal("Wave Loud", mixer.currentSnapshot.name);
        // Defeat and death are requested together. At first the wave snapshot goes silent, with
        // the wave music still sounding and the dead music held back. About 3.9 s in, the dead
        // snapshot is loud and only the dead music plays.
        music.PlayDefeatClip();
        music.PlayDeadMusic();
        Game.Run(0.1f);
        Assert.Equal("Wave Silent", mixer.currentSnapshot.name);
        Assert.True(Playing("defeat-sting") && Playing("wave-music-LevelOne") && !Playing("dead-music"));
        Game.Run(3.8f);
        Assert.Equal("Dead Loud", mixer.currentSnapshot.name);
        Assert.True(Playing("dead-music") && !Playing("wave-music-LevelOne"));
        // Cutscene music takes the mixer back to the loud wave snapshot and plays at volume 0.30
        // in place of the dead music.
        music.PlayCutsceneMusic();
        Game.Run(0.3f);
        Assert.Equal("Wave Loud", mixer.currentSnapshot.name);
        Assert.True(Playing("cutscene-music (volume 0.30)") && !Playing("dead-music"));
    }

    [Fact]
    public void GruntsStepHitAndDieWithTheirCatalogueAndEachGroupComesWithTheTrumpet()
    {
        Game.Start(Level.LevelOne, true);
        // The player is made invulnerable so the 11.2 s wait for the first group cannot end the
        // run; the group arrives with the trumpet and holds a single grunt.
        Game.Find<Player>().unitHealth.isInvulnerable = true;
        Game.Run(11.2f);
        Assert.True(Playing("trumpet"));
        Grunt grunt = Alive().Single();
        Assert.True(Heard("grunt-footsteps", 0.5f));
        for (int i = 0; i < 2; i++)
        {
            // Aims with lead. t is the flight time, taken at 100 units per second, and the target
            // moves on by the agent's velocity times t. The term 0.1 + 4.9·t² lifts the aim
            // against gravity; for a grunt 50 units away, t = 0.5 and the lift is 1.325.
            Vector3 eye = Camera.main.transform.position, at = grunt.transform.position + Vector3.up * 0.8f;
            float t = (at - eye).magnitude / 100f;
            Vector3 d = at + grunt.GetComponent<NavMeshAgent>().velocity * t + Vector3.up * (0.1f + 4.9f * t * t) - eye;
            // Yaw is atan2(x, z) and pitch is atan2(y, horizontal length), both in degrees; the
            // invariant culture keeps the decimal point a dot in the command.
            Game.Do(string.Format(CultureInfo.InvariantCulture, "look {0} {1}", Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg),
                "mouse down", "wait 0.6", "mouse up", "wait 0.4");
            // The first arrow only hurts the grunt; the second kills it with a body shot, which
            // plays both death cues.
            Assert.True(i == 0 ? Playing("grunt-hit") : Playing("grunt-bodyshotDeath") && Playing("grunt-bodyshotAnim"));
        }
        Assert.True(grunt.isDead);
    }

    [Fact]
    public void FallAndScreamRequestsOfOneFrameAreMergedIntoOneFallAndOneScream()
    {
        Game.Start(Level.LevelOne, true);
        // At 12.8 s exactly two grunts are alive to issue requests.
        Game.Run(12.8f);
        GruntAudio[] grunts = Alive().Select(g => g.GetComponent<GruntAudio>()).ToArray();
        Assert.Equal(2, grunts.Length);
        GruntSoundCues cues = Effects.gruntSoundCues;
        LimitedAudio fall = Kit.Get<LimitedAudio>(cues.explosive, "fall");
        // An explosive fall and an explosive scream from two grunts in one frame yield one
        // explosive fall and no spin death.
        grunts[0].PlayFall(DamageType.Explosive);
        grunts[1].PlayScream(DamageType.Explosive);
        Game.Run(1f / 60f);
        Assert.Equal(1, Busy(fall));
        Assert.Equal(0, Busy(cues.criticalSpinDeath));
        // Three frost requests in one frame yield one freeze fall and one flip death; the next
        // frame shows that no second flip death was queued.
        grunts[0].PlayScream(DamageType.Frost);
        grunts[1].PlayScreamAndFall(DamageType.Frost);
        grunts[0].PlayFall(DamageType.Frost);
        Game.Run(1f / 60f);
        Assert.Equal(1, Busy(Kit.Get<LimitedAudio>(cues.freeze, "fall")));
        Assert.Equal(1, Busy(cues.criticalFlipDeath));
        Game.Run(1f / 60f);
        Assert.Equal(1, Busy(cues.criticalFlipDeath));
    }

    /// <summary>Starts a level scene (development build) and turns its closing cutscene on.</summary>
    private static void StartCutscene(int level)
    {
        // Runs 0.1 s before switching the cutscene object on, so the cutscene tests count their
        // timings from activation.
        Game.Start(level, true);
        Game.Run(0.1f);
        Kit.Get<GameObject>(Game.Find<LevelCutsceneController>(), "m_Cutscene").SetActive(true);
    }

    [Fact]
    public void TheClosingCutscenePlaysItsSoundsInTurn()
    {
        StartCutscene(Level.LevelOne);
        // At 0.9 s both cyclopes push; by 1.6 s the left push has ended, the left rock launches
        // and the landing sounds.
        Game.Run(0.9f);
        Assert.True(Playing("left-cyclops-push") && Playing("right-cyclops-push"));
        Game.Run(0.7f);
        Assert.True(Playing("left-rock-launch") && !Playing("left-cyclops-push") && Playing("cyclops-landing"));
    }

    [Fact]
    public void LevelTwosCutsceneThrowsAGruntAndSetsOffTheCoverExplosion()
    {
        StartCutscene(Level.LevelTwo);
        // Heard runs its frames in sequence, so the explosion is looked for in the 2.5 s after the
        // first second.
        Assert.True(Heard("grunt-fly", 1f));
        Assert.True(Heard("cutscene-explosion", 2.5f));
    }

    [Fact]
    public void WalkingPlaysAStepEachStepCycleNeverTheSameClipTwiceInARow()
    {
        Game.Start(Level.LevelOne, true);
        // Steps are counted from new log lines each frame, not from the source, so two steps are
        // counted even when the source holds the same clip.
        AudioSource source = Kit.Get<AudioSource>(Game.Find<PlayerFootSteps>(), "m_AudioSource");
        List<string> steps = new List<string>();
        Game.Do("wait 0.2", "key RightArrow down");
        // 180 frames of 1/60 s give 3 s of walking, in which 5 to 8 steps are expected.
        for (int i = 0; i < 180; i++)
        {
            int before = Game.Log.Count;
            Game.Run(1f / 60f);
            if (Game.Log.Skip(before).Contains("Playing FootStep")) steps.Add(source.clip.name);
        }
        Assert.InRange(steps.Count, 5, 8);
        // No clip follows itself, and more than two clips appear across the walk.
        for (int i = 1; i < steps.Count; i++) Assert.NotEqual(steps[i - 1], steps[i]);
        Assert.True(steps.Distinct().Count() > 2);
        // After the key is released and 0.2 s passes, one more second must add no step.
        Game.Do("key RightArrow up", "wait 0.2");
        int walked = Game.Log.Count(l => l == "Playing FootStep");
        Game.Run(1f);
        Assert.Equal(walked, Game.Log.Count(l => l == "Playing FootStep"));
    }
}
