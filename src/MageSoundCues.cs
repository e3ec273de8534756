/*
 * Holds the mage's sound cues as Inspector-set LimitedAudio objects and exposes each through a
 * read-only property that MageAudio reaches via AudioEffectsPlayer. All mages share these objects,
 * and with them each cue's sources, cooldown and chosen source. Awake prepares the cues once at
 * load.
 */
using UnityEngine;

public class MageSoundCues : MonoBehaviour
{
    /// <summary>
    /// Wraps the label in Unity rich-text color markup, so the console shows it in blue before the
    /// message.
    /// </summary>
    public const string logPrefix = "<color=blue>Mage Audio Cues</color>: ";

    [SerializeField] private LimitedAudio m_footsteps;
    [SerializeField] private LimitedAudio m_hit;

    #region deaths
    /// <summary>
    /// Each kind of death has a fall cue here and a scream cue below. MageAudio plays the headshot,
    /// bodyshot and poison pairs together and plays the midair pair through two separate methods.
    /// </summary>
    [SerializeField] private LimitedAudio m_headshotFall;
    [SerializeField] private LimitedAudio m_bodyshotFall;
    [SerializeField] private LimitedAudio m_explosionFall;
    [SerializeField] private LimitedAudio m_shockFall;
    [SerializeField] private LimitedAudio m_poisonFall;
    [SerializeField] private LimitedAudio m_midairFall;
    #endregion

    #region screams
    [SerializeField] private LimitedAudio m_headshotScream;
    [SerializeField] private LimitedAudio m_bodyshotScream;
    [SerializeField] private LimitedAudio m_explosionScream;
    [SerializeField] private LimitedAudio m_shockScream;
    [SerializeField] private LimitedAudio m_poisonScream;
    [SerializeField] private LimitedAudio m_freezeScream;
    [SerializeField] private LimitedAudio m_midairScream;
    #endregion

    /// <summary>
    /// shieldLoop is started and stopped by ID through AudioEffectsPlayer, while charge and impact
    /// play directly.
    /// </summary>
    [SerializeField] private LimitedAudio m_shieldCharge;
    [SerializeField] private LimitedAudio m_shieldImpact;
    [SerializeField] private LimitedAudio m_shieldLoop;

    /// <summary>
    /// fireBall is started and stopped by ID through AudioEffectsPlayer.
    /// </summary>
    [SerializeField] private LimitedAudio m_fireBall;
    [SerializeField] private LimitedAudio m_fireballSizzle;
    [SerializeField] private LimitedAudio m_fireballExplosion;

    [SerializeField] private LimitedAudio m_thaw;

    [SerializeField] private LimitedAudio m_appear;
    [SerializeField] private LimitedAudio m_disappear;

    [SerializeField] private LimitedAudio m_disco;
    [SerializeField] private LimitedAudio m_kiss;
    

    //  Properties ----------------------
    public LimitedAudio footsteps { get { return m_footsteps; } }
    /// <summary>
    /// These getters return the live shared object, so callers can play it and change its state but
    /// cannot replace it.
    /// </summary>
    public LimitedAudio hit { get { return m_hit; } }

    public LimitedAudio headshotFall { get { return m_headshotFall; } }
    public LimitedAudio bodyshotFall { get { return m_bodyshotFall; } }
    public LimitedAudio explosionFall { get { return m_explosionFall; } }
    public LimitedAudio shockFall { get { return m_shockFall; } }
    public LimitedAudio poisonFall { get { return m_poisonFall; } }
    public LimitedAudio midairFall { get { return m_midairFall; } }

    public LimitedAudio headshotScream { get { return m_headshotScream; } }
    public LimitedAudio bodyshotScream { get { return m_bodyshotScream; } }
    public LimitedAudio explosionScream { get { return m_explosionScream; } }
    public LimitedAudio shockScream { get { return m_shockScream; } }
    public LimitedAudio poisonScream { get { return m_poisonScream; } }
    public LimitedAudio freezeScream { get { return m_freezeScream; } }
    public LimitedAudio midairScream { get { return m_midairScream; } }

    public LimitedAudio shieldCharge { get { return m_shieldCharge; } }
    public LimitedAudio shieldImpact { get { return m_shieldImpact; } }
    public LimitedAudio shieldLoop { get { return m_shieldLoop; } }

    public LimitedAudio fireBall { get { return m_fireBall; } }
    public LimitedAudio fireballSizzle { get { return m_fireballSizzle; } }
    public LimitedAudio fireballExplosion { get { return m_fireballExplosion; } }

    public LimitedAudio thaw { get { return m_thaw; } }

    public LimitedAudio appear { get { return m_appear; } }
    public LimitedAudio disappear { get { return m_disappear; } }

    public LimitedAudio disco { get { return m_disco; } }
    public LimitedAudio kiss { get { return m_kiss; } }


    /// <summary>
    /// Each Init call shuffles the cue's clips if requested. Only the cues listed here get that
    /// preparation.
    /// </summary>
    void Awake()
    {
        // sound settings init
        m_hit.Init();
        // The order is free, since each Init touches only its own clip list.
        m_headshotFall.Init();
        m_bodyshotFall.Init();
        m_explosionFall.Init();
        m_shockFall.Init();
        m_poisonFall.Init();
        m_midairFall.Init();
        m_headshotScream.Init();
        m_bodyshotScream.Init();
        m_explosionScream.Init();
        m_shockScream.Init();
        m_poisonScream.Init();
        m_freezeScream.Init();
        m_midairScream.Init();
        m_shieldCharge.Init();
        m_shieldImpact.Init();
        m_shieldLoop.Init();
        m_fireBall.Init();
        m_fireballSizzle.Init();
        m_fireballExplosion.Init();
        m_thaw.Init();

        // disco and kiss back MageAudio's dance and kiss taunts.
        m_appear.Init();
        m_disappear.Init();
        m_disco.Init();
        m_kiss.Init();
    }
}
