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
    /// A grunt: an animator with the states and clip events the code waits for (layer 0 movement,
    /// 1 status, 2 death), the armored one's plate, the club, and the parts every type has.
    /// </summary>
    private static GameObject GruntPrefab<T>(string name, uint health, bool armored) where T : Grunt
    {
        GameObject go = Prefab(name);
        if (armored)
        {
            GameObject plate = Obj("Armor", go.transform, new Vector3(0f, 1.1f, 0.35f));
            plate.layer = Enemy.Layer;
            plate.tag = Arrow.armorTag;
            Add<BoxCollider>(plate, "size", new Vector3(0.7f, 0.6f, 0.1f));
        }
        Club(go, name, new Vector3(0f, 1f, 0.9f), 0.6f, armored ? 8u : 5u);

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
        DeathLayer(animator, 2.5f, null);

        T grunt = EnemyParts<T>(go, name, health, 1.6f, 0.4f, Grunt.normalSpeed, 1.5f, NavPather.PatrolType.Path);
        Set(grunt, "m_MaxTimeAlive", 90f, "m_AttackDriver", Add<AttackDriver>(go, "attackRange", 3f, "attackCooldown", 3u), "m_SoundCues", go.AddComponent<GruntAudio>(),
            "m_UnitNormalTexture", new Texture2D { name = name + " skin" }, "m_UnitEnragedTexture", new Texture2D { name = name + " rage skin" });
        Loot(grunt, armored ? 30f : 15f);
        return go;
    }

    /// <summary>The club, whose PlayerCollisionDamager the attack clip switches on and off through AnimationEventRouter.</summary>
    private static GameObject Club(GameObject go, string name, Vector3 position, float radius, uint damage)
    {
        GameObject club = Obj("Club", go.transform, position);
        Add<SphereCollider>(club, "isTrigger", true, "radius", radius);
        PlayerCollisionDamager damager = Add<PlayerCollisionDamager>(club, "m_Damage", damage, "m_EnemyType", name);
        AnimationEventRouter router = go.AddComponent<AnimationEventRouter>();
        router.events.Add(new AnimationEventRouter.EventTie("AttackStart", Call(() => damager.SetColliderActivated(true))));
        router.events.Add(new AnimationEventRouter.EventTie("AttackEnd", Call(() => damager.SetColliderActivated(false))));
        return club;
    }

    /// <summary>A UnityEvent with one call, as the inspector's persistent call with its argument.</summary>
    private static UnityEvent Call(UnityAction action)
    {
        UnityEvent e = new UnityEvent();
        e.AddListener(action);
        return e;
    }
}
