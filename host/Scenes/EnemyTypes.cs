// The enemy types beside the grunts, as the level scenes hold them: the dynamite grunt with its
// barrel, the cyclops and the charging cyclops, the mage and the ghost mage (EnemyPools ids 4, 3, 6,
// 5 and 7, as EnemyPools.GetPool maps them), their cue catalogues, the mage's fireball and the
// cyclops's impact; and on the level's field what their moves need: the castle's battlement that
// enemies climb and drop from and the trench they jump (off-mesh links crossed along bezier paths),
// the volumes a cyclops throws from and grunts land in, and the watch on the wall with its mixer
// snapshot and climbing dust.
using System.Collections.Generic;
using Archery.Volume;
using SWS;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using static Kit;

public static partial class Scenes
{
    private static readonly string[] s_Statuses = { "Poisoned", "Shocked", "Frozen", "Stunned" };
    private static readonly string[] s_Deaths = { "BodyshotDeath", "CriticalDeath", "DeadOnGround", "FreezeDeath", "ShockDeath", "ExplosiveDeath", "PoisonDeath", "FallingBackwardLoop", "HitGroundDeath" };

    /// <summary>
    /// Adds the other types' pools to EnemyPools' list (before it wakes), gives every enemy prefab
    /// in the list the states of the moves over links and of the status effects, and puts the
    /// cyclops and mage cue catalogues on AudioEffectsPlayer (build after PlayerRig).
    /// </summary>
    public static void EnemyTypePools(List<FastPool> pools)
    {
        pools.Add(new FastPool(3, CyclopsPrefab<Cyclops>("Cyclops", 500u, 1.5f), 2));
        pools.Add(new FastPool(4, DynamiteGruntPrefab(), 2));
        pools.Add(new FastPool(5, MagePrefab<Mage>("Mage", 250u, NavPather.PatrolType.Path), 2));
        pools.Add(new FastPool(6, CyclopsPrefab<ChargingCyclops>("Charging Cyclops", 600u, 4.5f), 1));
        // The ghost mage walks its path to and fro, fading out and in at every waypoint.
        pools.Add(new FastPool(7, MagePrefab<GhostMage>("Ghost Mage", 250u, NavPather.PatrolType.PingPong), 1));
        foreach (FastPool pool in pools) Moves(pool.sourcePrefab.GetComponent<Animator>());

        EnemyCues<CyclopsSoundCues>("cyclops");
        EnemyCues<MageSoundCues>("mage");
    }

    /// <summary>
    /// The field's pieces for the enemy types (build after PlayerRig): the mage's fireball and the
    /// cyclops's impact in EffectPools, the battlement (a climb up its outer face and a drop from
    /// its top in front of each wall point), the trench on the right-hand path, the throw and landing
    /// volumes, and the watch over the battlement's face.
    /// </summary>
    public static void EnemyTypeField(Transform field)
    {
        List<FastPool> effects = Object.FindObjectOfType<EffectPools>().pools;
        effects.Add(new FastPool((int)EffectType.MageFireball, FireballPrefab(), 3));
        effects.Add(new FastPool((int)EffectType.CyclopsDeathImpactEffect, Effect("Cyclops Impact", EffectType.CyclopsDeathImpactEffect), 1));

        // The player takes the blows of melee weapons.
        Object.FindObjectOfType<Player>().gameObject.AddComponent<MInteractable>();

        // The battlement: 1.5 m high, its outer face at z 10.5, its top from z 9.5 to 8.8.
        Transform wall = Obj("Battlement", field).transform;
        for (int i = -2; i <= 2; i++)
        {
            float x = i * 2.5f;
            Link(wall, "Climbspot", new Vector3(x, 0f, 10.5f), new Vector3(x, 1.5f, 9.5f), new Vector3(0f, 1.2f, -0.1f), new Vector3(0f, 0.2f, 0.7f));
            Link(wall, "DropOff", new Vector3(x, 1.5f, 8.8f), new Vector3(x, 0f, 8.8f), new Vector3(0f, -0.5f, -0.3f), new Vector3(0f, 0.5f, -0.3f));
        }

        // The trench across the right-hand path: the linker (the editor's tool) made the bezier
        // paths between its lips; the way over is raised to the jump's height.
        Transform trench = Obj("Trench", field, new Vector3(14.4f, 0f, 25f)).transform;
        trench.rotation = Quaternion.LookRotation(new Vector3(-7.2f, 0f, -10f));
        Transform near = Obj("Near Lip", trench, new Vector3(0f, 0f, -1.5f)).transform, far = Obj("Far Lip", trench, new Vector3(0f, 0f, 1.5f)).transform;
        trench.gameObject.AddComponent<LocationLinker>().CreateLocationLinks(new[] { near, far });
        BezierPathManager over = null;
        foreach (LocationLink l in trench.GetComponentsInChildren<LocationLink>()) if (l.startTransform == near) over = l.pathManager;
        over.bPoints[0].cp[1].position = trench.TransformPoint(new Vector3(0f, 2.7f, -0.8f));
        over.bPoints[1].cp[0].position = trench.TransformPoint(new Vector3(0f, 2.7f, 0.8f));
        over.CalculatePath();
        GameObject jump = Obj("Jump Link", trench);
        OffMeshLink jumpLink = Add<OffMeshLink>(jump, "startTransform", near, "endTransform", far, "area", NavMesh.GetAreaFromName("Jump"), "biDirectional", false);
        Add<CyclopsJumpLink>(jump, "offMeshLink", jumpLink, "height", 2f);
        Add<VoidMeshLink>(jump, "offMeshLink", jumpLink, "pathManager", over);

        // A cyclops out in the field throws grunts over the battlement onto the wall walk.
        GameObject throwing = Obj("Throw Volume", field, new Vector3(0f, 1.5f, 24f));
        throwing.transform.localScale = new Vector3(40f, 3f, 12f);
        throwing.layer = LayerMask.NameToLayer("PlayerBlocker");
        Add<BoxCollider>(throwing, "isTrigger", true);
        Add<ThrowVolume>(throwing, "Type", VolumeType.Rectangular);
        GameObject landing = Obj("Landing Volume", field, new Vector3(0f, 0f, 5.5f));
        landing.transform.localScale = new Vector3(10f, 0f, 1f);
        Add<LandingVolume>(landing, "Type", VolumeType.Rectangular);

        // The watch over the battlement's face (above the heads of those walking below it): an
        // enemy on the wall turns the mixer to its snapshot and the climbing dust on.
        GameObject watch = Obj("Wall Watch", wall, new Vector3(0f, 2.95f, 9.75f));
        watch.layer = LayerMask.NameToLayer("PlayerBlocker");
        Add<BoxCollider>(watch, "isTrigger", true, "size", new Vector3(16f, 1.3f, 2.5f));
        AudioMixer mixer = new AudioMixer { name = "Wall Mixer" };
        AudioSource loop = Add<AudioSource>(watch, "playOnAwake", false, "loop", true);
        loop.clip = AudioClip.Create("enemies-on-wall", 8f);
        loop.outputAudioMixerGroup = new AudioMixerGroup { name = "Enemies On Wall", audioMixer = mixer };
        EnemyOnWallSystem onWall = Add<EnemyOnWallSystem>(watch, "m_OnWallSnapshot", new AudioMixerSnapshot(mixer, "Enemies On Wall"),
            "m_OffWallSnapshot", new AudioMixerSnapshot(mixer, "Wall Quiet"), "m_Source", loop);
        ParticleSystem dust = Add<ParticleSystem>(Obj("Climbing Dust", wall, new Vector3(0f, 0.5f, 10.5f)), "playOnAwake", true, "loop", true, "startLifetime", 1.5f);
        ParticleSystem.EmissionModule emission = dust.emission;
        emission.enabled = false;
        EnemyClimbingSystem climbing = Add<EnemyClimbingSystem>(watch, "particleSystem", dust);
        EnemyTriggerTracker tracker = watch.AddComponent<EnemyTriggerTracker>();
        Get<EnemyTriggerTracker.TrackerEvent>(tracker, "m_OnTriggerEnter").AddListener(onWall.EnemyEnteredWall);
        Get<EnemyTriggerTracker.TrackerEvent>(tracker, "m_OnTriggerEnter").AddListener(climbing.EnemyEnteredWall);
        Get<EnemyTriggerTracker.TrackerEvent>(tracker, "m_OnTriggerExit").AddListener(onWall.EnemyExitedWall);
        Get<EnemyTriggerTracker.TrackerEvent>(tracker, "m_OnTriggerExit").AddListener(climbing.EnemyExitedWall);
    }

    /// <summary>
    /// A one-way manual off-mesh link of `area` from start to end, crossed by VoidMeshLink along its
    /// bezier path: the start's handle toward the end and the end's handle back toward the start
    /// are given as offsets from their points.
    /// </summary>
    private static void Link(Transform parent, string area, Vector3 start, Vector3 end, Vector3 startHandle, Vector3 endHandle)
    {
        GameObject go = Obj(area + " Link", parent);
        Transform s = Obj("Start", go.transform, start).transform, e = Obj("End", go.transform, end).transform;
        OffMeshLink link = Add<OffMeshLink>(go, "startTransform", s, "endTransform", e, "area", NavMesh.GetAreaFromName(area), "biDirectional", false);
        BezierPathManager path = Add<BezierPathManager>(go, "bPoints", new List<BezierPoint> {
            new BezierPoint { wp = s, cp = new[] { Obj("Left", s, -startHandle).transform, Obj("Right", s, startHandle).transform } },
            new BezierPoint { wp = e, cp = new[] { Obj("Left", e, endHandle).transform, Obj("Right", e, -endHandle).transform } } });
        go.AddComponent<CustomOffMeshLink>();
        Add<VoidMeshLink>(go, "offMeshLink", link, "pathManager", path);
    }

    /// <summary>
    /// The grunt with a barrel of dynamite carried before its chest (Default layer, so it is the
    /// barrel's own hittable and not the grunt's), its fuse burning.
    /// </summary>
    private static GameObject DynamiteGruntPrefab()
    {
        GameObject go = GruntPrefab<DynamiteGrunt>("Dynamite Grunt", 150u, false);
        GameObject barrel = Obj("Barrel", go.transform, new Vector3(0f, 1.1f, 0.55f));
        Add<BoxCollider>(barrel, "size", new Vector3(0.5f, 0.6f, 0.4f));
        AudioSource fuse = Add<AudioSource>(barrel, "playOnAwake", true, "loop", true);
        fuse.clip = AudioClip.Create("dynamite-fuse", 2f);
        Add<ParticleSystem>(Obj("Fuse Sparks", barrel.transform, new Vector3(0f, 0.35f, 0f)), "playOnAwake", true, "loop", true, "startLifetime", 0.3f);
        Explosive explosive = Add<Explosive>(barrel, "fuseSource", fuse, "materialPrefab", new Material(Shader.Find("Barrel")) { name = "Barrel" },
            "explosiveRenderer", barrel.AddComponent<MeshRenderer>(), "damageToPlayer", 25u, "playerRadiusCheck", 4f);
        Set(go.GetComponent<DynamiteGrunt>(), "m_Explosive", explosive);
        return go;
    }

    /// <summary>
    /// A cyclops: a club whose damager the attack clip switches (as the grunts'), the throw hand,
    /// the grab, throw and reaction clips whose events drive the throw, and the melee weapon that
    /// swings at whatever comes within its reach.
    /// </summary>
    private static GameObject CyclopsPrefab<T>(string name, uint health, float speed) where T : Cyclops
    {
        GameObject go = Prefab(name);
        Animator a = EnemyAnimator(go, new[] { "IsThrowing" }, new[] { "Abort", "Throw", "Grab", "ThrownGruntDied", "ThrownGruntLanded" });
        Steps(a.AddState("Locomotion", 1.2f, loop: true));
        a.AddState("Attack", 2f, next: "Locomotion").AddEvent(0.2f, "PlayAttackTell").AddEvent(0.8f, "RouteEvent", "AttackStart")
            .AddEvent(0.9f, "PlayAttackImpact").AddEvent(1.3f, "RouteEvent", "AttackEnd");
        a.AddState("HitFlinch", 0.7f, next: "Locomotion");
        a.AddState("Threaten", 1.3f, next: "Locomotion").AddEvent(0.2f, "PlayIdle", 2);
        a.AddState("Taunt", 2f, loop: true).AddEvent(0.3f, "PlayIdle", 4).AddEvent(1.9f, "DoneTaunting");
        a.AddState("Grab", 1.2f, next: "Locomotion").AddEvent(0.1f, "PlayGrabBegin").AddEvent(0.8f, "GrabThrowTarget");
        a.AddState("Throw", 1f, next: "Locomotion").AddEvent(0.2f, "PlayReachBack").AddEvent(0.6f, "PlayThrow").AddEvent(0.6f, "ThrowTarget");
        a.AddState("Celebrate", 1.3f, next: "Locomotion").AddEvent(0.2f, "PlayCelebration");
        a.AddState("Dejected", 2f, next: "Locomotion").AddEvent(0.2f, "PlayDejected");
        a.AddState("Nothing", 1f, loop: true);
        foreach (string trigger in new[] { "Attack", "HitFlinch", "Threaten", "Grab", "Throw" }) a.AddTransition("Any", trigger, trigger);
        a.AddTransition("Any", "Celebrate", "ThrownGruntLanded");
        a.AddTransition("Any", "Dejected", "ThrownGruntDied");
        a.AddTransition("Locomotion", "Taunt", "IsTaunting", true);
        a.AddTransition("Taunt", "Locomotion", "IsTaunting", false);
        a.AddTransition("Grab", "Locomotion", "Abort");
        a.AddTransition("Throw", "Locomotion", "Abort");
        DeathLayer(a, 3f, "SpawnEffect", null, null, null, null, null, null, null, null, "PlayHitGroundDead");

        // The club: its damager on the attack clip, and the melee weapon swinging at its reach.
        GameObject club = Club(go, name, new Vector3(0.3f, 1.3f, 1.3f), 1f, 15u);
        MeleeWeapon weapon = Add<MeleeWeapon>(club, "WeaponName", "Club", "InfiniteMagazine", true, "CyclicRate", 1.5f,
            "RangeRadius", 1.5f, "AttackMask", (LayerMask)LayerMask.GetMask("Player"));
        Add<EnemyMelee>(club, "m_MeleeWeapon", weapon);
        Add<SpawnEffectAtTransform>(go, "effectToSpawn", EffectType.CyclopsDeathImpactEffect, "atTransform", Obj("Impact Point", go.transform, new Vector3(0f, 0f, 1.5f)).transform);

        T cyclops = EnemyParts<T>(go, name, health, 3.2f, 0.8f, speed, 2.5f, NavPather.PatrolType.Path);
        Set(cyclops, "attackDriver", Add<AttackDriver>(go, "attackRange", 3.5f, "attackCooldown", 3u), "soundCues", go.AddComponent<CyclopsAudio>(),
            "throwHand", Obj("Throw Hand", go.transform, new Vector3(0.9f, 1f, 1.2f)).transform, "m_SearchRadius", 20f, "m_SearchFrequency", 2f);
        return go;
    }

    /// <summary>
    /// A mage: fireballs from its hands on the attack clips (left, right, two-handed in turn), the
    /// readiness check on its walk, the shield bubble (a Shield-tagged body that arrows glance off)
    /// cast after a flinch, and the walk sound that follows its speed.
    /// </summary>
    private static GameObject MagePrefab<T>(string name, uint health, NavPather.PatrolType patrol) where T : Mage
    {
        GameObject go = Prefab(name);
        Animator a = EnemyAnimator(go, new string[0], new[] { "CastShield" });
        a.AddParameter("AttackIndex", AnimatorControllerParameterType.Int);
        a.AddState("Locomotion", 1f, loop: true).AddEvent(0.5f, "AttackIfReady");
        IntSequencer sequencer = new IntSequencer();
        Set(sequencer, "min", 0, "max", 2, "parameterName", "AttackIndex");
        a.AddState("Attack", 0.05f, next: "Locomotion").AddBehaviour(sequencer);
        a.AddState("Attack Left", 1.2f, next: "Locomotion").AddEvent(0.1f, "PlayFireball").AddEvent(0.5f, "ThrowFireballLeftHand");
        a.AddState("Attack Right", 1.2f, next: "Locomotion").AddEvent(0.1f, "PlayFireball").AddEvent(0.5f, "ThrowFireballRightHand");
        a.AddState("Attack Two Handed", 1.5f, next: "Locomotion").AddEvent(0.1f, "PlayFireball").AddEvent(0.8f, "ThrowFireballTwoHanded");
        a.AddState("HitFlinch", 0.6f, next: "Locomotion").AddEvent(0.3f, "CastShield");
        a.AddState("Cast Shield", 1f, next: "Locomotion").AddEvent(0.1f, "PlayShieldCharge").AddEvent(0.6f, "ShieldCasted");
        a.AddState("Threaten", 1f, next: "Locomotion");
        a.AddState("Taunt", 2f, loop: true).AddEvent(0.4f, "PlayDanceTaunt").AddEvent(1.9f, "DoneTaunting");
        a.AddState("Nothing", 1f, loop: true);
        foreach (string trigger in new[] { "Attack", "HitFlinch", "Threaten" }) a.AddTransition("Any", trigger, trigger);
        a.AddTransition("Any", "Cast Shield", "CastShield");
        a.AddTransition("Attack", "Attack Left", "AttackIndex", 0);
        a.AddTransition("Attack", "Attack Right", "AttackIndex", 1);
        a.AddTransition("Attack", "Attack Two Handed", "AttackIndex", 2);
        a.AddTransition("Locomotion", "Taunt", "IsTaunting", true);
        a.AddTransition("Taunt", "Locomotion", "IsTaunting", false);
        DeathLayer(a, 2.5f, null, "PlayBodyshotDeathSounds", "PlayHeadshotDeathSounds", null, null, null, null, "PlayPoisonDeathSounds", null, "PlayAirFallImpactSound");

        GameObject shield = Obj("Shield Bubble", go.transform, new Vector3(0f, 1f, 0f));
        shield.layer = Enemy.Layer;
        shield.tag = Arrow.shieldTag;
        Add<SphereCollider>(shield, "radius", 1.3f);
        shield.SetActive(false);
        AudioSource walk = Add<AudioSource>(go, "playOnAwake", true, "loop", true);
        walk.clip = AudioClip.Create(name.ToLowerInvariant().Replace(' ', '-') + "-walk", 2f);

        T mage = EnemyParts<T>(go, name, health, 1.8f, 0.4f, 2.5f, 1.5f, patrol);
        Set(mage, "leftHand", Obj("Left Hand", go.transform, new Vector3(-0.7f, 1.4f, 0.3f)).transform,
            "rightHand", Obj("Right Hand", go.transform, new Vector3(0.7f, 1.4f, 0.3f)).transform,
            "attackStartState", Mage.CooldownStartState.Random, "attackMinCooldown", 5f, "attackMaxCooldown", 10f,
            "shieldSpawn", shield.transform, "mageShieldGameObject", shield, "shieldDuration", 6f, "soundCues", go.AddComponent<MageAudio>());
        Add<MageWalkAudio>(go, "m_AudioSource", walk, "m_NavMeshAgentToMecanim", go.GetComponent<NavMeshAgentToMecanim>(), "m_NavMeshAgent", go.GetComponent<NavMeshAgent>());
        return go;
    }

    /// <summary>The animator of a cyclops or mage with the parameters every enemy reads, and these bools and triggers.</summary>
    private static Animator EnemyAnimator(GameObject go, string[] bools, string[] triggers)
    {
        Animator a = go.AddComponent<Animator>();
        foreach (string f in new[] { "MovementSpeed", "MovementAngle" }) a.AddParameter(f, AnimatorControllerParameterType.Float);
        foreach (string b in new[] { "IsTaunting", "Climbing" }) a.AddParameter(b, AnimatorControllerParameterType.Bool);
        foreach (string b in bools) a.AddParameter(b, AnimatorControllerParameterType.Bool);
        foreach (string t in triggers) a.AddParameter(t, AnimatorControllerParameterType.Trigger);
        foreach (string t in new[] { "Attack", "HitFlinch", "Threaten", "Exploded" }) a.AddParameter(t, AnimatorControllerParameterType.Trigger);
        a.AddParameter("DeathIndex", AnimatorControllerParameterType.Int);
        a.AddState("Nothing", 1f, loop: true, layer: 1);
        return a;
    }

    /// <summary>
    /// Layer 2, the death poses picked by DeathIndex (as the grunts'); a pose's length, `lie`, is
    /// how long the body lies before it fades. `onGround` is sent as each pose reaches the ground,
    /// and each pose's own event (in s_Deaths' order, null for none) as it starts.
    /// </summary>
    private static void DeathLayer(Animator a, float lie, string onGround, params string[] events)
    {
        a.AddState("Nothing", 1f, loop: true, layer: 2);
        for (int i = 0; i < s_Deaths.Length; i++)
        {
            AnimatorState death = a.AddState(s_Deaths[i], lie, loop: i == 7, layer: 2);
            if (onGround != null && i != 7) death.AddEvent(1f, onGround);
            if (i < events.Length && events[i] != null) death.AddEvent(0.1f, events[i]);
            a.AddTransition("Nothing", s_Deaths[i], "DeathIndex", i + 1, 2);
        }
        a.AddTransition("FallingBackwardLoop", "HitGroundDeath", "DeathIndex", 9, 2);
    }

    /// <summary>
    /// The parts every type has, set on `enemy` as its inspector holds them: a kinematic body, a
    /// body and a Critical head on the Enemy layer, the trigger that feels the player near
    /// (PlayerBlocker, which arrows pass), a mesh with its LOD, the nav agent and its pather, the
    /// four effect drivers and the material they tint.
    /// </summary>
    private static T EnemyParts<T>(GameObject go, string name, uint health, float height, float radius, float speed, float stopping, NavPather.PatrolType patrol) where T : Enemy
    {
        Rigidbody body = Add<Rigidbody>(go, "isKinematic", true, "useGravity", false);
        Add<CapsuleCollider>(Obj("Body", go.transform), "center", new Vector3(0f, height * 0.5f, 0f), "height", height, "radius", radius).gameObject.layer = Enemy.Layer;
        GameObject head = Obj("Head", go.transform, new Vector3(0f, height + radius * 0.4f, radius * 0.4f));
        head.layer = Enemy.Layer;
        head.tag = Arrow.criticalTag;
        Add<SphereCollider>(head, "radius", radius * 0.5f);
        GameObject near = Obj("Near Player", go.transform);
        near.layer = LayerMask.NameToLayer("PlayerBlocker");
        Add<SphereCollider>(near, "isTrigger", true, "center", new Vector3(0f, height * 0.5f, 0f), "radius", radius + 1.4f);
        MeshRenderer mesh = Obj("Mesh", go.transform).AddComponent<MeshRenderer>();
        LODGroup lods = go.AddComponent<LODGroup>();
        lods.SetLODs(new[] { new LOD(0.1f, new Renderer[] { mesh }) });

        NavMeshAgent agent = Add<NavMeshAgent>(go, "speed", speed, "stoppingDistance", stopping);
        NavPather pather = Add<NavPather>(go, "m_NavMeshAgent", agent, "patrolType", patrol);
        T enemy = Add<T>(go, "m_UnitLODGroup", lods, "m_UnitAnimator", go.GetComponent<Animator>(), "m_UnitHealth", new HealthComponent(health),
            "m_UnitMaterialPrefab", new Material(Shader.Find("Enemy")) { name = name }, "m_FallingLayerMask", (LayerMask)1,
            "m_Rigidbody", body, "m_NavPather", pather, "m_MaxTimeAlive", 120f,
            "m_PoisonDriver", go.AddComponent<PoisonDriver>(), "m_ShockDriver", go.AddComponent<ShockDriver>(),
            "m_FreezeDriver", go.AddComponent<FreezeDriver>(), "m_StunDriver", go.AddComponent<StunDriver>());
        Set(pather, "enemy", enemy);
        Add<NavMeshAgentToMecanim>(go, "m_Enemy", enemy, "m_Animator", go.GetComponent<Animator>(), "m_NavMeshAgent", agent);
        NearPlayerThreatens(go);
        return enemy;
    }

    /// <summary>The player coming within the enemy's near trigger raises its player-enter event: the enemy threatens.</summary>
    private static void NearPlayerThreatens(GameObject go)
    {
        Add<PlayerCollisionTriggerEvents>(go.transform.Find("Near Player").gameObject, "onPlayerTriggerEnter", new UnityEvent())
            .onPlayerTriggerEnter.AddListener(go.GetComponent<Enemy>().Threaten);
    }

    /// <summary>
    /// The states of the moves over links (climbing, the jump's rise, falling) on layer 0, and of
    /// the status effects on layer 1, each entered while its bool is set.
    /// </summary>
    private static void Moves(Animator a)
    {
        foreach (string b in new[] { "Climbing", "Ascending", "Falling" }) a.AddParameter(b, AnimatorControllerParameterType.Bool);
        a.AddState("Climbing", 1f, loop: true).AddEvent(0.5f, "PlayClimb");
        a.AddState("Jump", 0.4f).AddEvent(0f, "PlayJumpBegin");
        a.AddState("Falling", 1f, loop: true);
        a.AddTransition("Locomotion", "Climbing", "Climbing", true);
        a.AddTransition("Climbing", "Locomotion", "Climbing", false);
        a.AddTransition("Locomotion", "Jump", "Ascending", true);
        a.AddTransition("Jump", "Falling", "Falling", true);
        a.AddTransition("Jump", "Locomotion", "Ascending", false);
        a.AddTransition("Locomotion", "Falling", "Falling", true);
        a.AddTransition("Falling", "Locomotion", "Falling", false);
        foreach (string status in s_Statuses)
        {
            a.AddParameter(status, AnimatorControllerParameterType.Bool);
            a.AddState(status, 1f, loop: true, layer: 1);
            a.AddTransition("Nothing", status, status, true, 1);
            a.AddTransition(status, "Nothing", status, false, 1);
        }
    }

    /// <summary>The mage's fireball: a body without gravity that its launch sets flying.</summary>
    private static GameObject FireballPrefab()
    {
        GameObject go = Prefab("Mage Fireball");
        Rigidbody body = Add<Rigidbody>(go, "isKinematic", true, "useGravity", false, "detectCollisions", false);
        Add<SphereCollider>(go, "radius", 0.25f);
        Add<ParticleSystem>(go, "playOnAwake", true, "loop", true, "startLifetime", 0.5f);
        Add<MageFireball>(go, "m_Rigidbody", body, "damage", 10u, "speed", 10f);
        return go;
    }
}
