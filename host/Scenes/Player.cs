// The player's rig, shared by World and the level scenes: the player with its head camera, the bow
// and its input, the quiver and arrow pools, the arrow HUD, the eyes overlay, and the cues and
// effects that arrows need.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using ArrowHUD;
using static Kit;

public static partial class Scenes
{
    /// <summary>
    /// The order here is shared by the rig: quiver slots, per-type audio, and HUD panel positions
    /// all follow it, and the arrow pools below use ids 0 to 4 in this same order (Standard 0,
    /// Lightning 1, Explosive 2, Fungi 3, Frost 4).
    /// </summary>
    private static readonly Arrow.Type[] s_ArrowTypes = { Arrow.Type.Standard, Arrow.Type.Lightning, Arrow.Type.Explosive, Arrow.Type.Fungi, Arrow.Type.Frost };

    /// <summary>
    /// Builds the player's rig with the feet at `position`, facing +z; the head (the main camera)
    /// is 1.6 m above the feet. Returns the Player; WeaponController.Instance, ArrowPools.Instance,
    /// EffectPools.Instance, AudioEffectsPlayer.Instance, InventoryCues.Instance and
    /// EyesOverlay.Instance are set once the scene wakes. The quiver holds the five types in
    /// Arrow.Type order (slot 0 Standard, unlocked and endless; the others locked, as a save fills
    /// them). Effect pools: ids as EffectPools.GetPool maps them; more can be added to
    /// EffectPools.Instance's `pools` list before the scene wakes (Object.FindObjectOfType), and the
    /// enemies' sound cues set on the AudioEffectsPlayer likewise. To face another way, turn the
    /// returned Player's transform before the scene wakes.
    /// </summary>
    public static Player PlayerRig(Vector3 position)
    {
        // The root sits at the feet; its collider spans from 0 to 1.8 m above them (a centre of
        // 0.9 plus or minus half the 1.8 height).
        GameObject root = Obj("Player", null, position);
        root.layer = Player.Layer;
        root.tag = "Player";
        Add<CapsuleCollider>(root, "center", new Vector3(0f, 0.9f, 0f), "height", 1.8f, "radius", 0.3f);
        // The head is parented to the root, so turning the root before the scene wakes turns the
        // view, the bow and the HUD together.
        Camera head = Head("Head", root.transform);
        head.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        // Hanging the weapon under the head makes the bow follow the gaze, 0.1 m below and 0.4 m
        // ahead of the eyes.
        Transform weapon = Obj("Weapon", head.transform, new Vector3(0f, -0.1f, 0.4f)).transform;

        // The bow: animator with the load states, spawn point, bender, charge meter, trajectory.
        GameObject bowObject = Obj("Bow", weapon);
        // Idle loops. The load and unload states each play a one-second clip scaled by their own
        // speed parameter (default 1), then fall back to Idle. A speed of 2 finishes one in half a
        // second.
        Animator bowAnimator = bowObject.AddComponent<Animator>();
        bowAnimator.AddParameter(BowBase.arrowLoadSpeedParameterName, AnimatorControllerParameterType.Float, 1f);
        bowAnimator.AddParameter(BowBase.arrowUnloadSpeedParameterName, AnimatorControllerParameterType.Float, 1f);
        bowAnimator.AddState("Idle", 1f, loop: true);
        bowAnimator.AddState(BowBase.arrowLoadStateName, 1f, next: "Idle").speedParameter = BowBase.arrowLoadSpeedParameterName;
        bowAnimator.AddState(BowBase.arrowUnloadStateName, 1f, next: "Idle").speedParameter = BowBase.arrowUnloadSpeedParameterName;
        // The spawn point sits at the bow's origin; BowBase is handed it as arrowSpawnPoint.
        Transform spawn = Obj("Arrow Spawn Point", bowObject.transform).transform;
        // The two limbs sit 0.6 m above and below the grip, and the bender turns both by its
        // rotationAmount of 5.
        Transform upperLimb = Obj("Upper Limb", bowObject.transform, new Vector3(0f, 0.6f, 0f)).transform;
        Transform lowerLimb = Obj("Lower Limb", bowObject.transform, new Vector3(0f, -0.6f, 0f)).transform;
        BowBender bender = Add<BowBender>(bowObject, "transforms", new[] { upperLimb, lowerLimb }, "rotationAmount", 5f);

        // The HUD canvas hangs under the weapon, so the charge meter, the arrow panels and the
        // hint move with the bow.
        Canvas hud = Canvas("Arrow HUD");
        hud.transform.SetParent(weapon, false);
        hud.transform.localPosition = new Vector3(-0.2f, -0.1f, 0f);
        Image chargeMeter = Picture("Charge Meter", hud.transform);
        // The meter starts empty; a fill of 0 shows no charge.
        chargeMeter.fillAmount = 0f;

        // The trajectory line and the hit marker hang under the root, not under the weapon, so
        // they do not inherit the head's rotation.
        LineRenderer line = Add<LineRenderer>(Obj("Trajectory", root.transform));
        line.sharedMaterial = new Material(Shader.Find("Trajectory"));
        Add<BowTrajectoryAnimator>(line.gameObject, "thelineRenderer", line);
        GameObject marker = Obj("Hit Marker", root.transform);
        marker.SetActive(false);
        BowTrajectory trajectory = new BowTrajectory();
        // These layers are inverted into the trajectory's mask, so its cast hits every other
        // layer. Arrows (Projectile), the player's own collider (Player) and the gaze layers
        // cannot stop the aim line.
        int unseen = LayerMask.GetMask("Ignore Raycast", "UI", "Projectile", "PlayerGaze", "Player", "PlayerBlocker");
        Set(trajectory, "m_LineRenderer", line, "m_MaxSteps", 100, "m_LayerMask", (LayerMask)~unseen, "m_TargetGameObject", marker);

        AudioMixer drawMixer = new AudioMixer { name = "Draw Mixer" };
        // MasterVolume is exposed starting at -80 dB, the mixer's floor, so the looping bow creak
        // below is silent until it is raised.
        drawMixer.ExposeParameter("MasterVolume", -80f);
        AudioSource drawSource = Add<AudioSource>(Obj("Draw Audio", bowObject.transform), "playOnAwake", false, "loop", true);
        drawSource.clip = AudioClip.Create("bow-creak", 1f);

        ArrowAudioPlayer arrowAudio = Add<ArrowAudioPlayer>(Obj("Arrow Audio", bowObject.transform));
        foreach (Arrow.Type t in s_ArrowTypes)
        {
            // Lowercasing the type name gives the cue and field prefixes. For example, Lightning
            // yields cues such as "lightning-equip" and is stored in the field "lightningAudio".
            // ArrowAudioPlayer therefore needs one field named this way per type.
            string n = t.ToString().ToLowerInvariant();
            Transform at = arrowAudio.transform;
            ArrowAudioPlayer.ArrowAudio a = new ArrowAudioPlayer.ArrowAudio
            {
                equipAudio = Cue(n + "-equip", at, 0.4f), nockAudio = Cue(n + "-nock", at, 0.3f), drawAudio = Cue(n + "-draw", at, 0.5f),
                looseAudio = Cue(n + "-loose", at, 0.6f), weakIdleAudio = Cue(n + "-idle-weak", at, 1f), strongIdleAudio = Cue(n + "-idle-strong", at, 1f)
            };
            Set(arrowAudio, n + "Audio", a);
        }

        // The charge takes 0.4 s, and arrow speed ranges from 1 to 100. The same trajectory and
        // bender objects built above are passed in here.
        BowBase bow = Add<BowBase>(bowObject, "bowName", "Standard Bow", "bowAnimator", bowAnimator, "chargeMeter", chargeMeter,
            "chargeTime", 0.4f, "minArrowSpeed", 1f, "maxArrowSpeed", 100f, "arrowSpawnPoint", spawn, "arrowAudioPlayer", arrowAudio,
            "drawAudioMixer", drawMixer, "drawAudioSource", drawSource, "bowTrajectory", trajectory, "bowBender", bender);

        // Input and the quiver.
        WeaponInput input = Add<WeaponInput>(Obj("Weapon Input", root.transform), "m_DoubleClickTime", 0.3f);
        List<WeaponController.ArrowInfo> quiver = new List<WeaponController.ArrowInfo>();
        foreach (Arrow.Type t in s_ArrowTypes)
        {
            // Only Standard comes out infinite, unlocked and selected; the other four start
            // locked, with nothing selected. Every slot shares the one trajectory line and hit
            // marker.
            WeaponController.ArrowInfo info = new WeaponController.ArrowInfo();
            bool standard = t == Arrow.Type.Standard;
            Set(info, "m_Type", t, "m_TrajectoryRenderer", line, "m_AimPointHolder", marker, "m_IsInfinite", standard, "m_IsUnlocked", standard, "m_IsSelected", standard);
            quiver.Add(info);
        }
        // The rig carries a single bow, the Standard one, unlocked, pointing at the BowBase
        // instance built above.
        WeaponController.BowInfo bowInfo = new WeaponController.BowInfo();
        Set(bowInfo, "m_Type", BowType.Standard, "m_BowInstance", bow, "m_IsUnlocked", true);
        Add<WeaponController>(Obj("Weapon Controller", root.transform), "m_WeaponInput", input, "m_Quiver", quiver,
            "m_Bows", new List<WeaponController.BowInfo> { bowInfo });

        // The HUD: one panel per arrow type, and the hint that fades in after weak shots.
        for (int i = 0; i < s_ArrowTypes.Length; i++) ArrowHudPanel(s_ArrowTypes[i], hud.transform, i);
        // The hint panel is created with 0 where the bow panel uses 1. FadeGroupOnZeroCharge then
        // drives its CanvasGroupFader.
        CanvasGroupFader hint = Panel("Draw Fully Hint", hud.transform, 0f);
        Label("Text", hint.transform, "Hold the trigger longer to draw the bow fully!");
        Add<FadeGroupOnZeroCharge>(hint.gameObject);

        // The Player gets its own hit and death cues, plus the weapon and HUD transforms; it is
        // the component this method returns.
        Add<Player>(root, "m_hit", Cue("player-hit", root.transform, 0.5f), "m_death", Cue("player-death", root.transform, 1.5f),
            "m_Weapon", weapon, "m_Ammo", hud.transform);

        // Pools: the five arrows, and the effects that arrows and hits spawn.
        Add<ArrowPools>(Obj("Arrow Pools"), "pools", new List<FastPool>
        {
            new FastPool(0, ArrowPrefab<StandardArrow>("Standard Arrow", 100u), 5), new FastPool(1, ArrowPrefab<LightningArrow>("Lightning Arrow", 100u), 2),
            new FastPool(2, ArrowPrefab<ExplosiveArrow>("Explosive Arrow", 100u), 2), new FastPool(3, ArrowPrefab<FungiArrow>("Fungi Arrow", 100u), 2),
            new FastPool(4, ArrowPrefab<FrostArrow>("Frost Arrow", 100u), 2)
        });
        // Each pool's id is the EffectType's integer value, so a lookup by effect type finds its
        // pool. Most of these keep one instance; the arrow dust pool keeps two.
        EffectPools effects = Add<EffectPools>(Obj("Effect Pools"), "pools", new List<FastPool>
        {
            new FastPool((int)EffectType.StandardArrowDust, Effect("Arrow Dust", EffectType.StandardArrowDust), 2),
            new FastPool((int)EffectType.ArmorRicochet, Effect("Armor Ricochet", EffectType.ArmorRicochet), 1),
            new FastPool((int)EffectType.LongShot, Effect("Long Shot", EffectType.LongShot), 1),
            new FastPool((int)EffectType.RicochetEffect, Effect("Ricochet Shot", EffectType.RicochetEffect), 1),
            new FastPool((int)EffectType.MultishotX3, Effect("Multishot x3", EffectType.MultishotX3), 1),
            new FastPool((int)EffectType.MultishotX5, Effect("Multishot x5", EffectType.MultishotX5), 1),
            new FastPool((int)EffectType.MultishotX10, Effect("Multishot x10", EffectType.MultishotX10), 1)
        });
        // SpecialEffects appends further pools to this same list before the scene wakes, just as
        // CutsceneActors does later.
        SpecialEffects(effects.pools);

        // Cues.
        EffectsAudio();
        GameObject cues = Obj("Inventory Cues");
        Add<InventoryCues>(cues, "m_Swap", Cue("arrow-swap", cues.transform, 0.4f),
            "m_ExplosiveAward", Cue("award-explosive", cues.transform, 0.8f), "m_LightningAward", Cue("award-lightning", cues.transform, 0.8f),
            "m_FungiAward", Cue("award-fungi", cues.transform, 0.8f), "m_FrostAward", Cue("award-frost", cues.transform, 0.8f));

        // The overlay hangs under the head, so fades and blinks cover the view wherever the player
        // looks.
        EyesOverlayRig(head.transform);
        return root.GetComponent<Player>();
    }

    /// <summary>A cue (LimitedAudio) with one blank clip of `length` seconds and its own source under parent.</summary>
    public static LimitedAudio Cue(string clip, Transform parent, float length)
    {
        // Each cue gets its own source object named after the clip, with playOnAwake off so
        // nothing sounds until the cue is played.
        AudioSource source = Add<AudioSource>(Obj(clip, parent), "playOnAwake", false);
        // The clip is blank and carries only its length, e.g. Cue("player-hit", …, 0.5f) gives one
        // 0.5-second clip.
        LimitedAudio cue = new LimitedAudio { audioClips = new List<AudioClip> { AudioClip.Create(clip, length) } };
        Set(cue, "m_audioSources", new List<AudioSource> { source });
        return cue;
    }

    private static GameObject ArrowPrefab<T>(string name, uint damage) where T : Arrow
    {
        GameObject go = Prefab(name);
        // Arrows sit on the Projectile layer, which the trajectory mask leaves out, so the aim
        // line passes through flying arrows.
        go.layer = LayerMask.NameToLayer("Projectile");
        go.tag = Arrow.arrowTag;
        // The body is kinematic and detects no collisions, so physics neither moves it nor reports
        // its contacts through it.
        Add<Rigidbody>(go, "isKinematic", true, "detectCollisions", false);
        // The capsule runs along local z (direction 2), 0.8 m long and 0.02 m in radius.
        Add<CapsuleCollider>(go, "direction", 2, "height", 0.8f, "radius", 0.02f);
        go.AddComponent<ShadowProjector>();
        ArrowTrail trail = new ArrowTrail { lineRenderer = Add<LineRenderer>(Obj("Trail", go.transform)), trailLength = 20 };
        T arrow = Add<T>(go, "damage", damage, "arrowTrail", trail, "timeoutTime", 5f);
        // Only StandardArrow prefabs get the wiggle animator; the other four types are built
        // without arrowAnimator.
        if (arrow is StandardArrow)
        {
            Animator wiggle = go.AddComponent<Animator>();
            wiggle.AddState("Still", 1f, loop: true);
            // The Wiggle state plays for 0.75 s, then returns to Still. It is entered from any
            // state through the "Wiggle" parameter.
            wiggle.AddState("Wiggle", 0.75f, next: "Still");
            wiggle.AddTransition("Any", "Wiggle", "Wiggle");
            Set(arrow, "arrowAnimator", wiggle);
        }
        return go;
    }

    private static GameObject Effect(string name, EffectType type)
    {
        GameObject go = Prefab(name);
        // The particles play once on awake: 0.5 s of emission, each particle living 1 s. The
        // system is done about 1.5 s after spawning, which is when the OnParticlesDead despawner
        // acts.
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ps.playOnAwake = true;
        ps.loop = false;
        ps.duration = 0.5f;
        ps.startLifetime = 1f;
        Add<FPEffectDespawner>(go, "type", FPEffectDespawner.Type.OnParticlesDead, "effectType", type, "resetParticleSystem", true);
        return go;
    }

    private static void ArrowHudPanel(Arrow.Type type, Transform hud, int index)
    {
        string n = type.ToString();
        // Panels are spaced 8 units apart along x by their index in s_ArrowTypes: Standard at 0,
        // Lightning at 8, up to Frost at 32.
        GameObject panel = Obj(n + " Panel", hud, new Vector3(index * 8f, 0f, 0f));
        Image arrowImage = Picture("Arrow", panel.transform);
        arrowImage.sprite = Sprite.Create(n + " arrow");
        Image textBackground = Picture("Text Background", panel.transform);
        textBackground.sprite = Sprite.Create("count background");
        Image flash = Picture("Flash", panel.transform);
        Image flashText = Picture("Flash Text", panel.transform);
        // The flash and flash-text images start fully transparent (alpha 0).
        flash.color = flashText.color = new Color(1f, 1f, 1f, 0f);
        Add<ArrowPanel>(panel, "m_ArrowType", type, "m_ArrowText", Label("Count", panel.transform, ""), "m_ArrowImage", arrowImage,
            "m_flashImage", flash, "m_flashTextImage", flashText, "m_textBackground", textBackground,
            "m_selectedSprite", Sprite.Create(n + " arrow selected"), "m_emptySprite", Sprite.Create(n + " arrow empty"),
            "m_textSelectedSprite", Sprite.Create("count background selected"), "m_textEmptySprite", Sprite.Create("count background empty"));
    }

    /// <summary>The overlay before the eyes: one animator layer each for fade, blink, cursor, GearVR circle and volume bar.</summary>
    private static void EyesOverlayRig(Transform head)
    {
        GameObject go = Obj("Eyes Overlay", head);
        Animator a = go.AddComponent<Animator>();
        // On the fade layer, Transparent and Black loop, while RedToBlack plays once and then
        // moves on to Black. An int index parameter picks the transition, and either Black or
        // RedToBlack leads back to Transparent.
        a.AddState(EyesOverlay.fadeTransparentStateName, 1f, EyesOverlay.fadeTransparentStateTagName, true, null, EyesOverlay.fadeDefaultLayer);
        a.AddState(EyesOverlay.fadeRedToBlackStateName, 1f, EyesOverlay.fadeRedToBlackStateTagName, false, EyesOverlay.fadeBlackStateName, EyesOverlay.fadeDefaultLayer);
        a.AddState(EyesOverlay.fadeBlackStateName, 1f, EyesOverlay.fadeBlackStateTagName, true, null, EyesOverlay.fadeDefaultLayer);
        a.AddTransition(EyesOverlay.fadeTransparentStateName, EyesOverlay.fadeRedToBlackStateName, EyesOverlay.fadeIndexParameterName, EyesOverlay.fadeRedToBlackIndex, EyesOverlay.fadeDefaultLayer);
        a.AddTransition(EyesOverlay.fadeTransparentStateName, EyesOverlay.fadeBlackStateName, EyesOverlay.fadeIndexParameterName, EyesOverlay.fadeBlackIndex, EyesOverlay.fadeDefaultLayer);
        a.AddTransition(EyesOverlay.fadeBlackStateName, EyesOverlay.fadeTransparentStateName, EyesOverlay.fadeIndexParameterName, EyesOverlay.fadeTransparentIndex, EyesOverlay.fadeDefaultLayer);
        a.AddTransition(EyesOverlay.fadeRedToBlackStateName, EyesOverlay.fadeTransparentStateName, EyesOverlay.fadeIndexParameterName, EyesOverlay.fadeTransparentIndex, EyesOverlay.fadeDefaultLayer);
        // Each of the four remaining layers is a two-state bool switch built by Toggle.
        Toggle(a, EyesOverlay.blinkDefaultLayer, EyesOverlay.eyesOpenParameterName, EyesOverlay.eyesClosedStateName, EyesOverlay.eyesOpenedStateName);
        Toggle(a, EyesOverlay.cursorDefaultLayer, EyesOverlay.showCursorParameterName, EyesOverlay.hiddenCursorStateName, EyesOverlay.shownCursorStateName);
        Toggle(a, EyesOverlay.gearVRCircleDefaultLayer, EyesOverlay.showGearVRCircleParameterName, EyesOverlay.hiddenGearVRCircleStateName, EyesOverlay.shownGearVRCircleStateName);
        Toggle(a, EyesOverlay.gearVRVolumeBarDefaultLayer, EyesOverlay.showGearVRVolumeBarParameterName, EyesOverlay.hiddenGearVRVolumeBarStateName, EyesOverlay.shownGearVRVolumeBarStateName);
        Canvas canvas = Canvas("Overlay Canvas");
        canvas.transform.SetParent(go.transform, false);
        Image circle = Picture("GearVR Circle", canvas.transform);
        Image volume = Picture("GearVR Volume Bar", canvas.transform);
        // The GearVR circle and volume bar start transparent.
        circle.color = volume.color = new Color(1f, 1f, 1f, 0f);
        List<Sprite> bars = new List<Sprite>();
        // Eight volume sprites, named "volume 0" through "volume 7", go to EyesOverlay as
        // gearVRVolumeBarSprites.
        for (int i = 0; i < 8; i++) bars.Add(Sprite.Create("volume " + i));
        Add<EyesOverlay>(go, "gearVRCircleImageView", circle, "gearVRVolumeBarImageView", volume, "gearVRVolumeBarSprites", bars);
    }

    // Two states on a layer (the first the default, each tagged with its name) switched by a bool.
    private static void Toggle(Animator a, int layer, string parameter, string off, string on)
    {
        // The first state added on the layer becomes its default, so off is where the layer
        // starts. Both states loop and carry their own name as their tag.
        a.AddState(off, 1f, off, true, null, layer);
        a.AddState(on, 1f, on, true, null, layer);
        // True on the parameter moves off to on, and false moves on back to off.
        a.AddTransition(off, on, parameter, true, layer);
        a.AddTransition(on, off, parameter, false, layer);
    }
}
