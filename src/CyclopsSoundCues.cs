/*
 * Holds every cyclops sound cue, assigned in the inspector, and exposes each one through a
 * read-only property. Awake calls Init once on each of the 33 cues. Each of the four
 * FallScreamAudio cues is initialized with a LimitedAudio death cue that was itself initialized
 * earlier in the same Awake.
 */
using UnityEngine;

public class CyclopsSoundCues : MonoBehaviour
{
    /// <summary>
    /// The LimitedAudio fields are the single cues that CyclopsAudio plays by position or instance
    /// ID. Their properties below have no setter, so code outside this class cannot replace them.
    /// </summary>
    [SerializeField]
    private LimitedAudio m_footsteps;
    [SerializeField]
    private LimitedAudio m_hit;
    [SerializeField]
    private LimitedAudio m_injured;
    [SerializeField]
    private LimitedAudio m_idle2;
    [SerializeField]
    private LimitedAudio m_idle4;
    [SerializeField]
    private LimitedAudio m_bodyshotDeath;
    [SerializeField]
    private LimitedAudio m_criticalDeath;
    [SerializeField]
    private LimitedAudio m_explosionDeath;
    [SerializeField]
    private LimitedAudio m_shockDeath;
    [SerializeField]
    private LimitedAudio m_poisonDeath;
    [SerializeField]
    private LimitedAudio m_bodyshotAnim;
    [SerializeField]
    private LimitedAudio m_criticalAnim;
    [SerializeField]
    private LimitedAudio m_shockAnim;
    [SerializeField]
    private LimitedAudio m_explosionAnim;
    [SerializeField]
    private LimitedAudio m_poisonAnim;
    [SerializeField]
    private LimitedAudio m_attackTell;
    [SerializeField]
    private LimitedAudio m_attackImpact;
    [SerializeField]
    private LimitedAudio m_beginGrab;
    [SerializeField]
    private LimitedAudio m_reachBack;
    [SerializeField]
    private LimitedAudio m_release;
    [SerializeField]
    private LimitedAudio m_celebration;
    [SerializeField]
    private LimitedAudio m_celebrationMovement;
    [SerializeField]
    private LimitedAudio m_dejected;
    [SerializeField]
    private LimitedAudio m_jumpBegin;
    [SerializeField]
    private LimitedAudio m_jumpApex;
    [SerializeField]
    private LimitedAudio m_landing;
    [SerializeField]
    private LimitedAudio m_thaw;
    [SerializeField]
    private LimitedAudio m_airDeathLanding;
    /// <summary>
    /// One FallScreamAudio per damage type, picked by CyclopsAudio's switches: Explosive to
    /// explosive, Frost to freeze, Poison to poison and Shock to shock.
    /// </summary>
    [SerializeField]
    private FallScreamAudio m_explosive;
    [SerializeField]
    private FallScreamAudio m_freeze;
    [SerializeField]
    private FallScreamAudio m_poison;
    [SerializeField]
    private FallScreamAudio m_shock;
    [SerializeField]
    private LimitedAudio m_cough;

    /// <summary>
    /// Static accessor with a private setter. CyclopsAudio does not read it; it reaches this
    /// component through AudioEffectsPlayer.Instance.cyclopsSoundCues.
    /// </summary>
    public static CyclopsSoundCues Instance { get; private set; }

    public LimitedAudio footsteps
    {
        get { return m_footsteps; }
    }

    public LimitedAudio hit
    {
        get { return m_hit; }
    }

    public LimitedAudio injured
    {
        get { return m_injured; }
    }

    /// <summary>
    /// idle2 and idle4 are played through AudioEffectsPlayer with an instance ID rather than
    /// directly, so StopIdle can stop them per creature.
    /// </summary>
    public LimitedAudio idle2
    {
        get { return m_idle2; }
    }

    public LimitedAudio idle4
    {
        get { return m_idle4; }
    }

    /// <summary>
    /// Played by both PlayBodyshotDeathScream and PlayHitGroundDead in CyclopsAudio.
    /// </summary>
    public LimitedAudio bodyshotDeath
    {
        get { return m_bodyshotDeath; }
    }

    /// <summary>
    /// Besides its own death-scream use, this cue is also handed to the freeze FallScreamAudio in
    /// Awake.
    /// </summary>
    public LimitedAudio criticalDeath
    {
        get { return m_criticalDeath; }
    }

    public LimitedAudio explosionDeath
    {
        get { return m_explosionDeath; }
    }

    public LimitedAudio shockDeath
    {
        get { return m_shockDeath; }
    }

    /// <summary>
    /// Passed to the poison FallScreamAudio in Awake; CyclopsAudio has no method that plays it
    /// directly.
    /// </summary>
    public LimitedAudio poisonDeath
    {
        get { return m_poisonDeath; }
    }

    public LimitedAudio bodyshotAnim
    {
        get { return m_bodyshotAnim; }
    }

    public LimitedAudio criticalAnim
    {
        get { return m_criticalAnim; }
    }

    public LimitedAudio shockAnim
    {
        get { return m_shockAnim; }
    }

    public LimitedAudio explosionAnim
    {
        get { return m_explosionAnim; }
    }

    public LimitedAudio poisonAnim
    {
        get { return m_poisonAnim; }
    }

    public LimitedAudio attackTell
    {
        get { return m_attackTell; }
    }

    public LimitedAudio attackImpact
    {
        get { return m_attackImpact; }
    }

    public LimitedAudio beginGrab
    {
        get { return m_beginGrab; }
    }

    public LimitedAudio reachBack
    {
        get { return m_reachBack; }
    }

    public LimitedAudio release
    {
        get { return m_release; }
    }

    public LimitedAudio celebration
    {
        get { return m_celebration; }
    }

    public LimitedAudio celebrationMovement
    {
        get { return m_celebrationMovement; }
    }

    public LimitedAudio dejected
    {
        get { return m_dejected; }
    }

    public LimitedAudio jumpBegin
    {
        get { return m_jumpBegin; }
    }

    public LimitedAudio jumpApex
    {
        get { return m_jumpApex; }
    }

    public LimitedAudio landing
    {
        get { return m_landing; }
    }

    public LimitedAudio thaw
    {
        get { return m_thaw; }
    }

    public LimitedAudio airDeathLanding
    {
        get { return m_airDeathLanding; }
    }

    public FallScreamAudio explosive
    {
        get { return m_explosive; }
    }

    public FallScreamAudio freeze
    {
        get { return m_freeze; }
    }

    public FallScreamAudio poison
    {
        get { return m_poison; }
    }

    public FallScreamAudio shock
    {
        get { return m_shock; }
    }

    public LimitedAudio cough
    {
        get { return m_cough; }
    }

    /// <summary>
    /// Awake runs once when the object loads, before any Start, so the cues are initialized before
    /// Start-time code could play them. The death cues are initialized above before they are passed
    /// to the FallScreamAudio cues below.
    /// </summary>
    private void Awake()
    {
        footsteps.Init();
        hit.Init();
        injured.Init();
        idle2.Init();
        idle4.Init();
        bodyshotDeath.Init();
        criticalDeath.Init();
        explosionDeath.Init();
        shockDeath.Init();
        poisonDeath.Init();
        bodyshotAnim.Init();
        criticalAnim.Init();
        shockAnim.Init();
        explosionAnim.Init();
        poisonAnim.Init();
        attackTell.Init();
        attackImpact.Init();
        jumpBegin.Init();
        jumpApex.Init();
        landing.Init();
        thaw.Init();
        airDeathLanding.Init();
        dejected.Init();
        beginGrab.Init();
        reachBack.Init();
        release.Init();
        celebration.Init();
        celebrationMovement.Init();
        // Freeze is paired with criticalDeath, while shock, explosive and poison each get the
        // death cue of the same name.
        freeze.Init(criticalDeath);
        shock.Init(shockDeath);
        explosive.Init(explosionDeath);
        poison.Init(poisonDeath);
        cough.Init();
    }
}
