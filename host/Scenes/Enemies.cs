// The level scenes' enemies: EnemyPools with one pool per enemy type (ids as EnemyPools.GetPool maps
// them) and each type's prefab as the editor saves it, and the grunts' cue catalogue.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static Kit;

public static partial class Scenes
{
    /// <summary>
    /// EnemyPools with the grunt (id 1) and armored grunt (id 2) pools, and the grunt cues on
    /// AudioEffectsPlayer (build after PlayerRig). Later enemy types add their pools to the list here.
    /// </summary>
    public static EnemyPools EnemyPoolsRig()
    {
        GameObject go = Obj("Enemy Pools");
        go.SetActive(false);
        EnemyPools pools = Add<EnemyPools>(go, "pools", new List<FastPool>
        {
            new FastPool(1, GruntPrefab<Grunt>("Grunt", 150u, false), 6),
            new FastPool(2, GruntPrefab<ArmoredGrunt>("Armored Grunt", 250u, true), 3)
        });
        EnemyTypePools(pools.pools);
        go.SetActive(true);
        EnemyCues<GruntSoundCues>("grunt");
        return pools;
    }

    /// <summary>
    /// A grunt: nav agent and pather, an animator with the states and clip events the code waits
    /// for (layer 0 movement, 1 status, 2 death), a body and a Critical head on the Enemy layer, a
    /// trigger that feels the player near (PlayerBlocker layer, which arrows pass), and the club
    /// whose PlayerCollisionDamager the attack clip switches on and off through AnimationEventRouter.
    /// </summary>
    private static GameObject GruntPrefab<T>(string name, uint health, bool armored) where T : Grunt
    {
        GameObject go = Prefab(name);
        Rigidbody body = Add<Rigidbody>(go, "isKinematic", true, "useGravity", false);
        Add<CapsuleCollider>(Obj("Body", go.transform), "center", new Vector3(0f, 0.8f, 0f), "height", 1.6f, "radius", 0.4f).gameObject.layer = Enemy.Layer;
        GameObject head = Obj("Head", go.transform, new Vector3(0f, 1.75f, 0f));
        head.layer = Enemy.Layer;
        head.tag = Arrow.criticalTag;
        Add<SphereCollider>(head, "radius", 0.22f);
        if (armored)
        {
            GameObject plate = Obj("Armor", go.transform, new Vector3(0f, 1.1f, 0.35f));
            plate.layer = Enemy.Layer;
            plate.tag = Arrow.armorTag;
            Add<BoxCollider>(plate, "size", new Vector3(0.7f, 0.6f, 0.1f));
        }
        GameObject near = Obj("Near Player", go.transform);
        near.layer = LayerMask.NameToLayer("PlayerBlocker");
        Add<SphereCollider>(near, "isTrigger", true, "center", new Vector3(0f, 0.9f, 0f), "radius", 1.8f);
        GameObject club = Obj("Club", go.transform, new Vector3(0f, 1f, 0.9f));
        Add<SphereCollider>(club, "isTrigger", true, "radius", 0.6f);
        PlayerCollisionDamager damager = Add<PlayerCollisionDamager>(club, "m_Damage", armored ? 8u : 5u, "m_EnemyType", name);

        MeshRenderer mesh = Obj("Mesh", go.transform).AddComponent<MeshRenderer>();
        LODGroup lods = go.AddComponent<LODGroup>();
        lods.SetLODs(new[] { new LOD(0.1f, new Renderer[] { mesh }) });

        Animator animator = go.AddComponent<Animator>();
        foreach (string f in new[] { "MovementSpeed", "MovementAngle" }) animator.AddParameter(f, AnimatorControllerParameterType.Float);
        foreach (string b in new[] { "IsTaunting", "Climbing", "Flying", "Grabbed", "IsBeingGrabbed", "Shocked", "Poisoned", "Frozen", "Stunned" })
            animator.AddParameter(b, AnimatorControllerParameterType.Bool);
        foreach (string i in new[] { "DeathIndex", "CriticalIndex" }) animator.AddParameter(i, AnimatorControllerParameterType.Int);
        Steps(animator.AddState("Locomotion", 1f, loop: true));
        animator.AddState("Attack", 1.5f, next: "Locomotion").AddEvent(0.3f, "PlayAttack")
            .AddEvent(0.5f, "RouteEvent", "AttackStart").AddEvent(0.9f, "RouteEvent", "AttackEnd");
        animator.AddState("HitFlinch", 0.6f, next: "Locomotion");
        animator.AddState("Enrage", 1.25f, next: "Locomotion").AddEvent(0.2f, "SwitchToRageTexture").AddEvent(0.2f, "PlayRage");
        animator.AddState("Threaten", 1f, next: "Locomotion").AddEvent(0.1f, "PlayThreaten");
        animator.AddState("Taunt", 2f, loop: true).AddEvent(0.5f, "PlayTaunt", 1).AddEvent(1.9f, "DoneTaunting");
        animator.AddState("Nothing", 1f, loop: true);
        foreach (string trigger in new[] { "Attack", "HitFlinch", "Enrage", "Threaten" }) animator.AddTransition("Any", trigger, trigger);
        animator.AddTransition("Locomotion", "Taunt", "IsTaunting", true);
        animator.AddTransition("Taunt", "Locomotion", "IsTaunting", false);
        animator.AddState("Nothing", 1f, loop: true, layer: 1);
        // Layer 2: the death poses, picked by DeathIndex; the length of "Nothing" is how long the
        // body lies before it fades (Enemy reads it when the grunt is taken from its pool).
        animator.AddState("Nothing", 2.5f, loop: true, layer: 2);
        string[] deaths = { "BodyshotDeath", "CriticalDeath", "DeadOnGround", "FreezeDeath", "ShockDeath", "ExplosiveDeath", "PoisonDeath", "FallingBackwardLoop", "HitGroundDeath" };
        for (int i = 0; i < deaths.Length; i++)
        {
            animator.AddState(deaths[i], 2.5f, loop: i == 7, layer: 2);
            animator.AddTransition("Nothing", deaths[i], "DeathIndex", i + 1, 2);
        }
        animator.AddTransition("FallingBackwardLoop", "HitGroundDeath", "DeathIndex", 9, 2);

        NavMeshAgent agent = Add<NavMeshAgent>(go, "speed", Grunt.normalSpeed, "stoppingDistance", 1.5f);
        NavPather pather = Add<NavPather>(go, "m_NavMeshAgent", agent, "patrolType", NavPather.PatrolType.Path);
        AttackDriver attack = Add<AttackDriver>(go, "attackRange", 3f, "attackCooldown", 3u);
        GruntAudio audio = go.AddComponent<GruntAudio>();
        AnimationEventRouter router = go.AddComponent<AnimationEventRouter>();
        router.events.Add(new AnimationEventRouter.EventTie("AttackStart", Call(() => damager.SetColliderActivated(true))));
        router.events.Add(new AnimationEventRouter.EventTie("AttackEnd", Call(() => damager.SetColliderActivated(false))));

        Texture2D normal = new Texture2D { name = name + " skin" };
        Texture2D enraged = new Texture2D { name = name + " rage skin" };
        T grunt = Add<T>(go, "m_UnitLODGroup", lods, "m_UnitAnimator", animator, "m_UnitHealth", new HealthComponent(health),
            "m_UnitMaterialPrefab", new Material(Shader.Find("Enemy")) { name = name }, "m_FallingLayerMask", (LayerMask)1,
            "m_Rigidbody", body, "m_NavPather", pather, "m_MaxTimeAlive", 90f, "m_AttackDriver", attack, "m_SoundCues", audio,
            "m_UnitNormalTexture", normal, "m_UnitEnragedTexture", enraged,
            "m_PoisonDriver", go.AddComponent<PoisonDriver>(), "m_ShockDriver", go.AddComponent<ShockDriver>(),
            "m_FreezeDriver", go.AddComponent<FreezeDriver>(), "m_StunDriver", go.AddComponent<StunDriver>());
        Set(pather, "enemy", grunt);
        Add<NavMeshAgentToMecanim>(go, "m_Enemy", grunt, "m_Animator", animator, "m_NavMeshAgent", agent);
        Loot(grunt, armored ? 30f : 15f);
        return go;
    }

    /// <summary>A UnityEvent with one call, as the inspector's persistent call with its argument.</summary>
    private static UnityEvent Call(UnityAction action)
    {
        UnityEvent e = new UnityEvent();
        e.AddListener(action);
        return e;
    }
}
