// The special arrows' effects, in every scene with a bow: the explosion, the frost explosion, the
// lightning strike with its chain line, the fungi mine and its spores (EffectPools, ids as
// EffectPools.GetPool maps them), and the line renderer pool that lives on across scenes.
using System.Collections.Generic;
using UnityEngine;
using static Kit;

public static partial class Scenes
{
    /// <summary>Adds the special arrows' effect pools to EffectPools' `pools` (before the scene wakes) and the line renderer pool.</summary>
    public static void SpecialEffects(List<FastPool> pools)
    {
        GameObject explosion = Blast("Explosion", "explosion", 2f, 1.5f);
        Add<Explosion>(explosion, "m_AudioSource", explosion.GetComponent<AudioSource>(), "m_EffectType", EffectType.Explosion,
            "m_Radius", 8f, "m_Damage", 100u, "innerRadius", 4f, "innerDamage", 200u, "knockDownTime", 1f);

        GameObject frost = Blast("Frost Explosion", "frost-explosion", 1.5f, 1.5f);
        Add<FrostExplosion>(frost, "m_AudioSource", frost.GetComponent<AudioSource>(), "m_EffectType", EffectType.FrostExplosion,
            "m_Radius", 6f, "m_Damage", 50u, "m_Ticks", 10u);

        // The strike's chain: each jump is drawn with a clone of this line.
        GameObject chain = Prefab("Chain Lightning");
        LineRenderer chainLine = chain.AddComponent<LineRenderer>();
        chainLine.sharedMaterial = new Material(Shader.Find("Lightning")) { name = "lightning" };
        GameObject strike = Blast("Lightning Strike", "lightning-strike", 1.5f, 1f);
        Obj("ChainRenderers", strike.transform);
        Add<LightningStrike>(strike, "m_AudioSource", strike.GetComponent<AudioSource>(), "m_EffectType", EffectType.LightningStrike,
            "m_Radius", 1.5f, "m_Damage", 200u, "chainLineRendererPrefab", chainLine, "numberOfJumps", 5u, "jumpHitDamage", 150u,
            "chainJumpRadius", 15f, "strikeHeight", 17f, "chainLightningShowDuration", 0.5f);

        // The mine: a mushroom (LOD renderer) on the Triggerable layer, whose trigger an arrow sets off.
        GameObject mine = Prefab("Fungi Mine");
        mine.layer = FungiMine.Layer;
        Add<SphereCollider>(mine, "isTrigger", true, "center", new Vector3(0f, 0.3f, 0f), "radius", 0.4f);
        LODGroup lods = mine.AddComponent<LODGroup>();
        lods.SetLODs(new[] { new LOD(0.05f, new Renderer[] { Obj("Mushroom", mine.transform).AddComponent<MeshRenderer>() }) });
        Add<FungiMine>(mine, "m_LODGroup", lods, "m_GroundCastMask", (LayerMask)LayerMask.GetMask("Default"), "m_GroundRaycastHeight", 30f,
            "m_GroundRaycastDistance", 100f, "m_AlignToNormal", true, "m_TimeToArm", 0.1f, "m_TriggerCheckFrequency", 0.25f, "m_TriggerCheckRadius", 2f);

        GameObject spores = Blast("Fungi Spores", "fungi-spores", 1f, 4f);
        Add<FungiExplosion>(spores, "m_AudioSource", spores.GetComponent<AudioSource>(), "m_EffectType", EffectType.FungiSpores,
            "m_Radius", 4f, "m_Damage", 50u, "m_Ticks", 5u, "m_NumberOfDamageTicks", 16u, "m_DamageTickTime", 0.25f);

        pools.Add(new FastPool((int)EffectType.Explosion, explosion, 1));
        pools.Add(new FastPool((int)EffectType.FrostExplosion, frost, 1));
        pools.Add(new FastPool((int)EffectType.LightningStrike, strike, 1));
        pools.Add(new FastPool((int)EffectType.FungiMine, mine, 2));
        pools.Add(new FastPool((int)EffectType.FungiSpores, spores, 1));

        Add<LineRendererPool>(Obj("Line Renderer Pool"), "preloadCount", 20, "maxCapacity", 100);
    }

    /// <summary>
    /// An enemy's loot: with `rate` percent chance, a kill by physical damage drops one or two arrows
    /// of one of the special types that the player has unlocked.
    /// </summary>
    public static void Loot(Enemy enemy, float rate)
    {
        Set(enemy, "m_LootDropper", Add<LootDropper>(enemy.gameObject, "m_DropRate", rate, "m_DropCount", 2,
            "m_DropType", new[] { Arrow.Type.Explosive, Arrow.Type.Lightning, Arrow.Type.Fungi, Arrow.Type.Frost }));
    }

    // An area effect's body: particles that its AreaOfEffect plays (not on waking) and its sound.
    private static GameObject Blast(string name, string clip, float clipLength, float particleLifetime)
    {
        GameObject go = Prefab(name);
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ps.playOnAwake = false;
        ps.loop = false;
        ps.duration = 0.3f;
        ps.startLifetime = particleLifetime;
        AudioSource source = Add<AudioSource>(go, "playOnAwake", false);
        source.clip = AudioClip.Create(clip, clipLength);
        return go;
    }
}
