// The level scenes (build indices 3 to 6): the player on the castle wall (z = 0, facing +z), the
// field the enemies cross from their spawn volumes along SWS paths to the wall points, the level's
// wave system, EnemyDefense with its signs, banner and score texts, the score rules, the music and
// the level's closing cutscene (its actors; the credits roll on LevelFour).
using System.Collections.Generic;
using Archery.Volume;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Kit;

public static partial class Scenes
{
    private static void LevelScene(int index)
    {
        TamperingWatch();
        LogConsole();
        int level = index - Level.LevelOne;
        PlayerRig(Vector3.zero);
        GameObject ground = Obj("Ground", null, new Vector3(0f, -0.5f, 0f));
        ground.tag = Arrow.terrainTag;
        Add<BoxCollider>(ground, "size", new Vector3(400f, 1f, 400f));

        // The field: spawn volumes far out, each with a path that leads in toward the wall, and
        // the points along the top of the wall where the enemies gather.
        Transform field = Obj("Field").transform;
        SpawnVolume[] volumes = new SpawnVolume[3];
        SWS.PathManager[] paths = new SWS.PathManager[3];
        for (int i = 0; i < 3; i++)
        {
            float x = (i - 1) * 18f;
            volumes[i] = Add<SpawnVolume>(Obj("Spawn Volume " + (i + 1), field, new Vector3(x, 0f, 34f)));
            Transform path = Obj("Path " + (i + 1), field).transform;
            Transform[] points = { Obj("Waypoint 1", path, new Vector3(x, 0f, 30f)).transform,
                Obj("Waypoint 2", path, new Vector3(x * 0.6f, 0f, 20f)).transform, Obj("Waypoint 3", path, new Vector3(x * 0.3f, 0f, 11f)).transform };
            paths[i] = Add<SWS.PathManager>(path.gameObject, "waypoints", points);
        }
        Transform[] wallPoints = new Transform[5];
        for (int i = 0; i < wallPoints.Length; i++) wallPoints[i] = Obj("Wall Point " + (i + 1), field, new Vector3((i - 2) * 2.5f, 0f, 4f)).transform;
        Waves.WaveSystemFor(level, field, volumes, paths);
        EnemyPoolsRig();
        EnemyTypeField(field);

        Add<ScoreController>(Obj("Score Controller"), "m_grunt", 100u, "m_armoredGrunt", 150u, "m_dynamiteGrunt", 150u, "m_cyclops", 300u,
            "m_chargingCyclops", 400u, "m_mage", 250u, "m_ghostMage", 300u, "m_fireball", 50u,
            "m_criticalShotMultiplier", 2f, "m_longShotMultiplier", 1.5f, "m_ricochetShotMultiplier", 1.5f,
            "multishotMultipliers", new[] { Streak(3, 1.5f, EffectType.MultishotX3), Streak(5, 2f, EffectType.MultishotX5), Streak(10, 3f, EffectType.MultishotX10) });
        Music(level);

        // EnemyDefense and what it shows: the signs in front of the wall, the banner above them.
        GameObject defenseObject = Obj("Enemy Defense");
        EnemyDefense defense = defenseObject.AddComponent<EnemyDefense>();
        Transform banner = WorldCanvas("Banner", new Vector3(0f, 7f, 16f));
        Label("Banner Title", banner, "Enemies left / Wave / Score");

        Animator readyGo = Sign("Ready Go Sign", new Vector3(0f, 3f, 10f), "Ready... Go!", out Transform readyFace);
        InventoryUpdate.Slot[] slots = new InventoryUpdate.Slot[4];
        for (int i = 0; i < slots.Length; i++)
        {
            GameObject slot = Obj("Award " + (i + 1), readyFace);
            slots[i] = new InventoryUpdate.Slot { root = slot, icon = Picture("Icon", slot.transform), count = Label("Award Count " + (i + 1), slot.transform, "") };
        }
        InventoryUpdate inventory = Add<InventoryUpdate>(readyGo.gameObject, "m_Slots", slots, "m_explosiveIcon", Sprite.Create("explosive icon"),
            "m_lightningIcon", Sprite.Create("lightning icon"), "m_fungiIcon", Sprite.Create("fungi icon"), "m_frostIcon", Sprite.Create("frost icon"));

        Animator stats = Sign("Stats Sign", new Vector3(0f, 3f, 10f), null, out Transform statsFace);
        GameObject waveComplete = Obj("Wave Complete", statsFace);
        Label("Wave Complete Title", waveComplete.transform, "Well done!");
        GameObject youDied = Obj("You Died", statsFace);
        Label("You Died Title", youDied.transform, "You died!");
        SignStats signStats = Add<SignStats>(stats.gameObject, "waveComplete", waveComplete.transform, "youDied", youDied.transform,
            "Wave", Label("Wave", statsFace, ""), "EnemiesKilled", Label("Enemies Killed", statsFace, ""), "Accuracy", Label("Accuracy", statsFace, ""),
            "ArrowsFired", Label("Arrows Fired", statsFace, ""), "Headshots", Label("Headshots", statsFace, ""));

        Animator shootContinue = Sign("Continue Sign", new Vector3(4.5f, 1.6f, 9f), "Continue", out _);
        Add<ArrowCollisionTriggerEvents>(shootContinue.gameObject, "resetOnEnable", true, "onArrowCollisionEnter", Call(defense.ContinueSignShot));
        Animator quit = Sign("Quit Sign", new Vector3(-4.5f, 1.6f, 9f), "Main Menu", out _);
        Add<ArrowCollisionTriggerEvents>(quit.gameObject, "resetOnEnable", true, "onArrowCollisionEnter", Call(defense.QuitToMainMenu));

        Animator newArrow = Sign("New Arrow Sign", new Vector3(0f, 3f, 10f), "New arrow!", out Transform newArrowFace);
        NewArrowSign newArrowSign = Add<NewArrowSign>(newArrow.gameObject, "m_newArrowType", Label("New Arrow", newArrowFace, ""),
            "m_newArrowIcon", Picture("New Arrow Icon", newArrowFace), "m_newArrowCount", Label("New Arrow Count", newArrowFace, ""),
            "m_explosiveIcon", Sprite.Create("explosive icon"), "m_lightningIcon", Sprite.Create("lightning icon"),
            "m_fungiIcon", Sprite.Create("fungi icon"), "m_frostIcon", Sprite.Create("frost icon"));
        Animator moveTutorial = Sign("Move Tutorial Sign", new Vector3(0f, 3f, 10f), "Lean left and right to move along the wall", out _);

        GameObject trumpet = Obj("Trumpet");
        TrumpetAudio trumpetAudio = Add<TrumpetAudio>(trumpet, "m_play", Cue("trumpet", trumpet.transform, 2f));
        Set(defense, "m_TrumpetAudio", trumpetAudio, "m_ReadyGoAnimator", readyGo, "m_StatsAnimator", stats, "m_ContinueAnimator", shootContinue,
            "m_QuitAnimator", quit, "m_NewArrowAnimator", newArrow, "m_MoveTutorialAnimator", moveTutorial,
            "m_RemainingText", Label("Enemies Left", banner, ""), "m_WaveText", Label("Wave Number", banner, ""), "m_ScoreText", Label("Score", banner, ""),
            "m_StatsSign", signStats, "m_GameMode", EnemyDefense.GameMode.Normal, "m_newArrowController", newArrowSign, "m_inventory", inventory,
            "m_TopOfWallPoints", wallPoints);

        Cutscene(level);
        LevelHelpers();
        UniversalMenu();
        PauseMenu();
        CheatSigns();
        FpsCounter();
    }

    private static ScoreController.Multishot Streak(int streak, float multiplier, EffectType effect)
    {
        return new ScoreController.Multishot { streak = streak, multiplier = multiplier, effect = effect };
    }

    /// <summary>A world-space canvas at position (its texts are what the player reads there).</summary>
    private static Transform WorldCanvas(string name, Vector3 position, Transform parent = null)
    {
        Canvas canvas = Canvas(name);
        canvas.transform.SetParent(parent, false);
        canvas.transform.localPosition = position;
        return canvas.transform;
    }

    /// <summary>
    /// A sign as EnemyDefense shows it: inactive until shown, an animator whose "Show" bool plays the
    /// show and hide clips, a board that arrows hit, and a face (canvas) with its title.
    /// </summary>
    private static Animator Sign(string name, Vector3 position, string title, out Transform face)
    {
        GameObject go = Obj(name, null, position);
        Animator a = SignAnimator(go, "Show", EnemyDefense.signShowAnimLength, EnemyDefense.signHideAnimLength);
        Add<BoxCollider>(go, "size", new Vector3(3f, 1.6f, 0.2f));
        face = WorldCanvas(name + " Face", Vector3.zero, go.transform);
        face.gameObject.AddComponent<CanvasGroup>();
        if (title != null) Label(name + " Title", face, title);
        go.SetActive(false);
        return a;
    }

    /// <summary>
    /// A sign's animator: its bool `parameter` plays the show clip (`show` seconds, then held shown)
    /// and the hide clip (`hide` seconds, then held hidden), each state posing the sign (SignPose).
    /// </summary>
    private static Animator SignAnimator(GameObject go, string parameter, float show, float hide)
    {
        Animator a = go.AddComponent<Animator>();
        a.AddState("Hidden", 1f, loop: true).AddBehaviour(new SignPose { shown = false });
        a.AddState("Showing", show, next: "Shown").AddBehaviour(new SignPose { shown = true });
        a.AddState("Shown", 1f, loop: true).AddBehaviour(new SignPose { shown = true });
        a.AddState("Hiding", hide, next: "Hidden").AddBehaviour(new SignPose { shown = true });
        a.AddTransition("Hidden", "Showing", parameter, true);
        a.AddTransition("Showing", "Hiding", parameter, false);
        a.AddTransition("Shown", "Hiding", parameter, false);
        a.AddTransition("Hiding", "Showing", parameter, true);
        return a;
    }

    /// <summary>What a sign's clips animate: in its Hidden state the board (and what hangs on it) is folded away, with no face to read and nothing to hit.</summary>
    private class SignPose : StateMachineBehaviour
    {
        public bool shown;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The board's collider and the signs on it (not the arrows stuck in them).
            Collider board = animator.GetComponent<Collider>();
            if (board != null) board.enabled = shown;
            foreach (ArrowCollisionTriggerEvents sign in animator.GetComponentsInChildren<ArrowCollisionTriggerEvents>(true))
            {
                sign.enabled = shown;
                sign.GetComponent<Collider>().enabled = shown;
            }
            animator.GetComponentInChildren<CanvasGroup>(true).alpha = shown ? 1f : 0f;
        }
    }

    /// <summary>SwarmBackgroundMusic: wave (one clip per scene), dead and cutscene music, the stings, the ambient loop and the mixer snapshots.</summary>
    private static void Music(int level)
    {
        GameObject go = Obj("Background Music");
        AudioSource Source(string name, bool loop) { return Add<AudioSource>(Obj(name, go.transform), "playOnAwake", false, "loop", loop); }
        AudioMixer mixer = new AudioMixer { name = "Music Mixer" };
        AudioClip[] waveClips = new AudioClip[Names.Length];
        for (int i = Level.LevelOne; i < waveClips.Length; i++) waveClips[i] = AudioClip.Create("wave-music-" + Names[i], 60f);
        AudioSource ambient = Source("Ambient", true);
        ambient.clip = AudioClip.Create("ambient-battlefield", 30f);
        Add<SwarmBackgroundMusic>(go, "waveClip", waveClips, "cutsceneClip", AudioClip.Create("cutscene-music", 60f),
            "waveSource", Source("Wave Music", true), "deadSource", Source("Dead Music", true), "stingSource", Source("Sting", false), "ambientSource", ambient,
            "deadClip", AudioClip.Create("dead-music", 30f), "victoryClip", AudioClip.Create("victory-sting", 3f), "defeatClip", AudioClip.Create("defeat-sting", 3f),
            "waveSilent", new AudioMixerSnapshot(mixer, "Wave Silent"), "waveLoud", new AudioMixerSnapshot(mixer, "Wave Loud"),
            "deadSilent", new AudioMixerSnapshot(mixer, "Dead Silent"), "deadLoud", new AudioMixerSnapshot(mixer, "Dead Loud"));
        MusicMix(go.GetComponent<SwarmBackgroundMusic>());
    }

    private const float CutsceneLength = 6f;

    /// <summary>
    /// The level's closing cutscene, waiting inactive: on the first three levels a short flyover of
    /// the field, whose clip ends it with an event routed to CutsceneDone (as the inspector joins it
    /// through AnimationEventRouter); on LevelFour the credits roll, which reports CutsceneDone when
    /// its last name has gone.
    /// </summary>
    private static void Cutscene(int level)
    {
        GameObject cutscene = Obj("Cutscene");
        cutscene.SetActive(false);
        bool last = level == Level.LevelFour - Level.LevelOne;
        LevelCutsceneController controller = Add<LevelCutsceneController>(Obj("Level Cutscene Controller"), "m_Cutscene", cutscene);
        if (!last)
        {
            cutscene.AddComponent<Animator>().AddState("Cutscene", CutsceneLength).AddEvent(CutsceneLength, "RouteEvent", "CutsceneDone");
            cutscene.AddComponent<AnimationEventRouter>().events.Add(new AnimationEventRouter.EventTie("CutsceneDone", Call(controller.CutsceneDone)));
        }
        CutsceneAudio(cutscene, level);
        CutsceneActors(cutscene, level);
        if (!last) return;
        Animator sign = Sign("Credits Sign", new Vector3(0f, 3f, 10f), null, out Transform face);
        sign.transform.SetParent(cutscene.transform, true);
        Text[] names = { Label("Credit Name 1", face, ""), Label("Credit Name 2", face, ""), Label("Credit Name 3", face, "") };
        Add<Credits>(cutscene, "m_TimeNamesShown", 3f, "m_TimeBetweenNames", 0.5f, "m_SignAnimator", sign, "m_Title", Label("Credit Title", face, ""),
            "m_Names", names, "m_Credits", new[] { Credit("Design", "The Castle Crew"), Credit("Programming", "The Castle Crew", "Friends of the Castle"),
                Credit("Thanks for playing", "You") });
    }

    /// <summary>
    /// The cutscene's actors (level 0 .. 3), as its sound (CutsceneAudio) tells their parts, each an
    /// object under it whose own clip calls it. LevelOne, on each side (the right 0.3 s after the
    /// left): a cyclops pushes its rock, jumps and, landing, launches it; the rock trails through the
    /// air and raises dust where it ricochets and where it lands. LevelTwo: a grunt is thrown and a
    /// flying rock hits its head, so it falls; the cover explosion (the boom) knocks the taunting mage
    /// down and angers the charging cyclops, which pounds its chest. The later levels have none.
    /// </summary>
    private static void CutsceneActors(GameObject cutscene, int level)
    {
        if (level > 1) return;
        List<FastPool> effects = Object.FindObjectOfType<EffectPools>().pools;
        effects.Add(new FastPool((int)EffectType.RockImpact, Effect("Rock Impact", EffectType.RockImpact), 2));
        if (level == 0)
        {
            foreach ((string side, float x, float delay) in new[] { ("Left", -12f, 0f), ("Right", 12f, 0.3f) })
            {
                Animator cyclops = Actor(cutscene, side + " Cyclops", new Vector3(x, 0f, 40f), (0.9f + delay, "Jump"), (1.2f + delay, "AtTop"), (1.5f + delay, "Landed"));
                Add<CutsceneCyclops>(cyclops.gameObject, "unitAnimator", cyclops);
                Animator rock = Actor(cutscene, side + " Rock", new Vector3(x, 2f, 38f), (1.5f + delay, "RockThrown"),
                    (2.5f + delay, "SpawnDustEffect"), (3.5f + delay, "SpawnDustEffect"), (3.5f + delay, "RockLanded"));
                Add<ThrownRock>(rock.gameObject, "m_TrailRenderer", rock.gameObject.AddComponent<LineRenderer>());
                rock.gameObject.AddComponent<FlyingRock>();
            }
            return;
        }
        GameObject blast = Blast("Cutscene Explosion", "cutscene-explosion", 2f, 1.5f);
        Add<Explosion>(blast, "m_AudioSource", blast.GetComponent<AudioSource>(), "m_EffectType", EffectType.CutsceneExplosion, "m_Radius", 8f, "m_Damage", 100u);
        effects.Add(new FastPool((int)EffectType.CutsceneExplosion, blast, 5));
        Animator grunt = Actor(cutscene, "Flying Grunt", new Vector3(0f, 3f, 20f), (0.5f, "StartFlying"), (2.3f, "StartFalling"));
        Add<CutsceneFlyingGrunt>(grunt.gameObject, "unitAnimator", grunt);
        Actor(cutscene, "Flying Rock", new Vector3(0f, 4f, 18f), (1.5f, "SpawnDustEffect")).gameObject.AddComponent<FlyingRock>();
        Animator cover = Actor(cutscene, "Cover Explosive", new Vector3(0f, 0f, 30f), (3f, "SpawnCoverExplosion"));
        Add<Explosive>(cover.gameObject, "materialPrefab", new Material(Shader.Find("Barrel")) { name = "Barrel" });
        Animator mage = Actor(cutscene, "Mage", new Vector3(-6f, 0f, 28f), (0.2f, "PlayTaunt"), (3f, "PlayDeath"));
        Add<CutsceneMage>(mage.gameObject, "unitAnimator", mage);
        Animator charger = Actor(cutscene, "Charging Cyclops", new Vector3(6f, 0f, 30f), (3.3f, "GetAngry"), (4.8f, "PoundChest"));
        LODGroup lods = charger.gameObject.AddComponent<LODGroup>();
        lods.SetLODs(new[] { new LOD(0.1f, new Renderer[] { Obj("Mesh", charger.transform).AddComponent<MeshRenderer>() }) });
        Add<CutsceneChargingCyclops>(charger.gameObject, "unitAnimator", charger, "unitLODGroup", lods,
            "unitMaterialPrefab", new Material(Shader.Find("Enemy")) { name = "Charging Cyclops" }, "m_smoke", Add<ParticleSystem>(Obj("Smoke", charger.transform), "playOnAwake", false, "loop", true));
    }

    // An actor of the cutscene: an object under it whose animator's clip sends these calls at their times.
    private static Animator Actor(GameObject cutscene, string name, Vector3 position, params (float time, string call)[] calls)
    {
        Animator a = Obj(name, cutscene.transform, position).AddComponent<Animator>();
        AnimatorState clip = a.AddState("Cutscene", CutsceneLength);
        foreach ((float time, string call) in calls) clip.AddEvent(time, call);
        return a;
    }

    private static Credits.Credit Credit(string title, params string[] names) { return new Credits.Credit { title = title, names = names }; }
}
