/*
 * Holds every sound cue a grunt can use, each a LimitedAudio set in the Inspector, and hands them
 * out through read-only properties to GruntAudio, which reaches this component through
 * AudioEffectsPlayer. The properties return the cue objects themselves, so all grunts play through
 * the same sources, cooldowns and chosen-source state. Awake prepares each LimitedAudio field
 * once. It also wires the four damage-typed FallScreamAudio slots to existing death cues as their
 * screams. Until this Awake has run, those slots have no scream cue set.
 */
using UnityEngine;

public class GruntSoundCues : MonoBehaviour
{
    [SerializeField] private LimitedAudio m_footsteps;
    [SerializeField] private LimitedAudio m_hit;

    /// <summary>
    /// Numbering starts at 2, and GruntAudio.PlayIdle maps indices 2 to 5 onto these four.
    /// </summary>
    [SerializeField] private LimitedAudio m_idle2;
    [SerializeField] private LimitedAudio m_idle3;
    [SerializeField] private LimitedAudio m_idle4;
    [SerializeField] private LimitedAudio m_idle5;

    [SerializeField] private LimitedAudio m_impact;

    #region deaths
    /// <summary>
    /// poisonDeath, criticalSpinDeath and criticalFlipDeath are also used as the screams of
    /// damage-typed slots, as is shockDeath below. The wiring happens in Awake.
    /// </summary>
    [SerializeField] private LimitedAudio m_poisonDeath;
    [SerializeField] private LimitedAudio m_bodyshotDeath;

    [SerializeField] private LimitedAudio m_criticalSpinDeath;
    [SerializeField] private LimitedAudio m_criticalFlipDeath;
    [SerializeField] private LimitedAudio m_explosionDeath;
    [SerializeField] private LimitedAudio m_shockDeath;
    [SerializeField] private LimitedAudio m_flyingDeath;
    [SerializeField] private LimitedAudio m_wallDeath;
    #endregion

    #region death animations
    /// <summary>
    /// GruntAudio plays each of these directly at the grunt's position through a matching method.
    /// </summary>
    [SerializeField] private LimitedAudio m_frostAnim;
    [SerializeField] private LimitedAudio m_bodyshotAnim;
    
    [SerializeField] private LimitedAudio m_criticalSpinAnim;
    [SerializeField] private LimitedAudio m_criticalFlipAnim;
    [SerializeField] private LimitedAudio m_shockAnim;
    [SerializeField] private LimitedAudio m_freezeAnim;
    [SerializeField] private LimitedAudio m_explosionAnim;
    [SerializeField] private LimitedAudio m_poisonAnim;
    [SerializeField] private LimitedAudio m_crashLandingAnim;
    #endregion

    [SerializeField] private LimitedAudio m_clamberAnim;
    [SerializeField] private LimitedAudio m_threatenAnim;
    [SerializeField] private LimitedAudio m_standUpAnim;

    /// <summary>
    /// fly is started and stopped through AudioEffectsPlayer by grunt ID, while the other three
    /// play directly.
    /// </summary>
    [SerializeField] private LimitedAudio m_fly;
    [SerializeField] private LimitedAudio m_attack;
    [SerializeField] private LimitedAudio m_growl;
    [SerializeField] private LimitedAudio m_climb;

    [SerializeField] private LimitedAudio m_standUp;
    [SerializeField] private LimitedAudio m_rage;
    [SerializeField] private LimitedAudio m_recovery;
    [SerializeField] private LimitedAudio m_thaw;
    [SerializeField] private LimitedAudio m_landing;

    [SerializeField] private LimitedAudio m_neutralWait;
    [SerializeField] private LimitedAudio m_excitedWait;
    [SerializeField] private LimitedAudio m_scaredWait;

    /// <summary>
    /// Taunts are started through AudioEffectsPlayer by grunt ID so that GruntAudio.StopIdle can
    /// stop them.
    /// </summary>
    [SerializeField] private LimitedAudio m_taunt1;
    [SerializeField] private LimitedAudio m_taunt2;
    [SerializeField] private LimitedAudio m_taunt3;

    /// <summary>
    /// Each slot serializes its own fall cue and receives its scream cue in Awake. Each keeps one
    /// pending request that all grunts share.
    /// </summary>
    [SerializeField] private FallScreamAudio m_explosive;
    [SerializeField] private FallScreamAudio m_freeze;
    [SerializeField] private FallScreamAudio m_poison;
    [SerializeField] private FallScreamAudio m_shock;

    [SerializeField] private LimitedAudio m_cough;


    //  Properties ----------------------
    public LimitedAudio footsteps { get { return m_footsteps; } }
    /// <summary>
    /// These getters, footsteps included, return the live shared object. Callers can play through
    /// it and change its state, but cannot replace it.
    /// </summary>
    public LimitedAudio hit { get { return m_hit; } }

    public LimitedAudio idle2 { get { return m_idle2; } }
    public LimitedAudio idle3 { get { return m_idle3; } }
    public LimitedAudio idle4 { get { return m_idle4; } }
    public LimitedAudio idle5 { get { return m_idle5; } }

    public LimitedAudio impact { get { return m_impact; } }

    public LimitedAudio poisonDeath { get { return m_poisonDeath; } }
    public LimitedAudio bodyshotDeath { get { return m_bodyshotDeath; } }
    public LimitedAudio criticalSpinDeath { get { return m_criticalSpinDeath; } }
    public LimitedAudio criticalFlipDeath { get { return m_criticalFlipDeath; } }
    public LimitedAudio explosionDeath { get { return m_explosionDeath; } }
    public LimitedAudio shockDeath { get { return m_shockDeath; } }
    public LimitedAudio flyingDeath { get { return m_flyingDeath; } }
    public LimitedAudio wallDeath { get { return m_wallDeath; } }

    public LimitedAudio frostAnim { get { return m_frostAnim; } }
    public LimitedAudio bodyshotAnim { get { return m_bodyshotAnim; } }
    public LimitedAudio criticalSpinAnim { get { return m_criticalSpinAnim; } }
    public LimitedAudio criticalFlipAnim { get { return m_criticalFlipAnim; } }
    public LimitedAudio shockAnim { get { return m_shockAnim; } }
    public LimitedAudio freezeAnim { get { return m_freezeAnim; } }
    public LimitedAudio explosionAnim { get { return m_explosionAnim; } }
    public LimitedAudio poisonAnim { get { return m_poisonAnim; } }
    public LimitedAudio crashLandingAnim { get { return m_crashLandingAnim; } }

    public LimitedAudio clamberAnim { get { return m_clamberAnim; } }
    public LimitedAudio threatenAnim { get { return m_threatenAnim; } }
    public LimitedAudio standUpAnim { get { return m_standUpAnim; } }

    public LimitedAudio fly { get { return m_fly; } }
    public LimitedAudio attack { get { return m_attack; } }
    public LimitedAudio growl { get { return m_growl; } }
    public LimitedAudio climb { get { return m_climb; } }

    public LimitedAudio standUp { get { return m_standUp; } }
    public LimitedAudio rage { get { return m_rage; } }
    public LimitedAudio recovery { get { return m_recovery; } }
    public LimitedAudio thaw { get { return m_thaw; } }
    public LimitedAudio landing { get { return m_landing; } }

    public LimitedAudio neutralWait { get { return m_neutralWait; } }
    public LimitedAudio excitedWait { get { return m_excitedWait; } }
    public LimitedAudio scaredWait { get { return m_scaredWait; } }

    public LimitedAudio taunt1 { get { return m_taunt1; } }
    public LimitedAudio taunt2 { get { return m_taunt2; } }
    public LimitedAudio taunt3 { get { return m_taunt3; } }
    
    /// <summary>
    /// GruntAudio routes DamageType Explosive, Frost, Poison and Shock to these four slots in that
    /// order.
    /// </summary>
    public FallScreamAudio explosive { get { return m_explosive; } }
    public FallScreamAudio freeze { get { return m_freeze; } }
    public FallScreamAudio poison { get { return m_poison; } }
    public FallScreamAudio shock { get { return m_shock; } }

    public LimitedAudio cough { get { return m_cough; } }


    /// <summary>
    /// Every cue is initialised here. That shuffles its clips if requested.
    /// </summary>
    void Awake()
    {
        // sound settings init
        m_footsteps.Init();
        // The order of these calls does not matter. Each Init only shuffles its own clip list when
        // randomizeOrder is set, and leaves the list as serialized otherwise.
        m_hit.Init();
        m_freezeAnim.Init();
        m_frostAnim.Init();
        m_poisonDeath.Init();
        m_bodyshotDeath.Init();
        m_criticalSpinDeath.Init();
        m_criticalFlipDeath.Init();
        m_bodyshotAnim.Init();
        m_criticalSpinAnim.Init();
        m_criticalFlipAnim.Init();
        m_shockAnim.Init();
        m_explosionAnim.Init();
        m_poisonAnim.Init();
        m_fly.Init();
        m_attack.Init();
        m_growl.Init();
        m_climb.Init();
        m_rage.Init();
        m_landing.Init();
        m_neutralWait.Init();
        m_excitedWait.Init();
        m_scaredWait.Init();
        m_explosionDeath.Init();
        m_shockDeath.Init();
        m_flyingDeath.Init();
        m_crashLandingAnim.Init();
        m_impact.Init();
        m_wallDeath.Init();
        m_clamberAnim.Init();

        m_idle2.Init();
        m_idle3.Init();
        m_idle4.Init();
        m_idle5.Init();

        m_threatenAnim.Init();
        m_standUpAnim.Init();
        m_standUp.Init();
        m_recovery.Init();
        m_thaw.Init();

        m_taunt1.Init();
        m_taunt2.Init();
        m_taunt3.Init();

        // Freeze takes criticalFlipDeath as its scream. The slot keeps the reference, so its
        // scream shares clip order, sources and cooldown with direct plays of criticalFlipDeath.
        m_freeze.Init(m_criticalFlipDeath);
        // GruntAudio has no direct method for shockDeath, so this slot is the only way it gets
        // played there.
        m_shock.Init(m_shockDeath);
        // Explosive shares criticalSpinDeath with GruntAudio.PlayCriticalSpinScream.
        m_explosive.Init(m_criticalSpinDeath);
        // Poison shares poisonDeath with GruntAudio.PlayPoisonDeathScream.
        m_poison.Init(m_poisonDeath);

        m_cough.Init();
    }
}
