/*
 * Runs a poison effect on one unit. Init stores the unit and material and caches the shader
 * property ID. ApplyEffect starts or extends the poison, and the owner calls UpdateState every
 * frame with the frame time. While poisoned, the shader value fades toward 1 and the stored damage
 * is dealt once per second. The driver resets after the last tick, and the shader value then fades
 * back toward 0.
 */
using UnityEngine;

public class PoisonDriver : MonoBehaviour, IEffectDriver
{
    public const string logPrefix = "Poison Driver: ";

    public const float tickDuration = 1.0f;

    public const string poisonPropertyName = "_PoisonLerp";

    public ParticleSystem poisonTrailEffect;

    public float poisonLerp
    {
        get { return this.m_NormalizedPoisonLerp; }
    }

    public bool isPoisoned
    {
        get { return this.m_IsPoisoned; }
    }

    // Time in seconds for poison full lerp
    public float posionLerpTime = 0.2f;

    #region Private Fields

    /// <summary>
    /// Receives Hit once per tick.
    /// </summary>
    private IHittable m_Unit = null;

    /// <summary>
    /// Carries the damage dealt each tick. ApplyEffect sets or adds to its Damage.
    /// </summary>
    private HitInfo m_HitInfo = new HitInfo();

    private Material m_Material = null;

    private bool m_IsPoisoned = false;

    private uint m_PoisonTicks = 0;

    private uint m_ElapsedTicks = 0;

    private float m_ElapsedTime = 0.0f;

    private float m_NormalizedPoisonLerp = 0.0f;

    private int m_PoisonedLerpId;

    #endregion

    /// <summary>
    /// Replaces the hit info that later ticks send. The next ApplyEffect still overwrites or adds
    /// to its Damage.
    /// </summary>
    public void SetHitInfo(HitInfo hitInfo)
    {
        this.m_HitInfo = hitInfo;
    }

    public void Init(IHittable unit, Material material)
    {
        this.m_Unit = unit;
        this.m_Material = material;
        this.m_PoisonedLerpId = Shader.PropertyToID(PoisonDriver.poisonPropertyName);
    }

    public void Reset()
    {
        this.m_PoisonTicks = 0;
        this.m_IsPoisoned = false;
        this.m_ElapsedTime = 0f;
        this.m_HitInfo.Reset();

        if (this.m_Material != null)
        {
            // Writes 0 straight to the material. m_NormalizedPoisonLerp itself is left unchanged
            // here.
            this.m_Material.SetFloat(this.m_PoisonedLerpId, 0f);
        }

        this.StopParticleEffect();
    }

    public void StopParticleEffect()
    {
        if (this.poisonTrailEffect != null)
        {
            this.poisonTrailEffect.Stop();
        }
    }

    public void ApplyEffect(uint? damage, uint? ticks)
    {
        if (!damage.HasValue || !ticks.HasValue)
        {
            Debug.LogError(PoisonDriver.logPrefix + "ApplyEffect cannot have a null damage or ticks");
            return;
        }

        // Stacking keeps the longer duration and adds the damage. For example, with 5 damage for 3
        // ticks active, applying 2 damage for 2 ticks gives 7 damage per tick for 3 ticks, counted
        // again from zero.
        if (this.m_IsPoisoned)
        {
            if (this.m_PoisonTicks < ticks.Value)
            {
                this.m_PoisonTicks = ticks.Value;
            }
            this.m_HitInfo.Damage += damage.Value;
        }
        else
        {
            this.m_PoisonTicks = ticks.Value;
            this.m_HitInfo.Damage = damage.Value;
        }

        this.m_ElapsedTicks = 0;
        // Starting at a full tick makes the next UpdateState deal the first hit at once.
        this.m_ElapsedTime = PoisonDriver.tickDuration;

        this.m_IsPoisoned = true;

        if (this.poisonTrailEffect != null)
        {
            this.poisonTrailEffect.Play();
        }
    }

    public void UpdateState(float deltaTime)
    {
        if (this.m_IsPoisoned)
        {
            if (this.m_NormalizedPoisonLerp < 1f)
            {
                // This uses Time.deltaTime rather than the deltaTime parameter. With
                // posionLerpTime at 0.2, a full fade takes 0.2 seconds.
                this.m_NormalizedPoisonLerp = Mathf.Clamp01(this.m_NormalizedPoisonLerp + (Time.deltaTime) / this.posionLerpTime);

                if (this.m_Material != null)
                {
                    this.m_Material.SetFloat(this.m_PoisonedLerpId, this.m_NormalizedPoisonLerp);                    
                }
            }

            // Because tickDuration is 1, this adds seconds, and a tick fires once one second has
            // built up.
            this.m_ElapsedTime += deltaTime / PoisonDriver.tickDuration;

            if (this.m_ElapsedTime >= PoisonDriver.tickDuration)
            {
               
                this.m_ElapsedTime = 0f;
                this.m_ElapsedTicks++;

                if (this.m_Unit != null)
                {
                    // Set on every tick, so poison is always the damage type, whatever SetHitInfo
                    // supplied.
                    this.m_HitInfo.DamageType = DamageType.Poison;
                    this.m_Unit.Hit(this.m_HitInfo);
                }

                // The tick that reaches the stored count ends the poison.
                if (this.m_ElapsedTicks == this.m_PoisonTicks)
                {
                    this.Reset();
                }
            }
        }
        else
        {
            if (this.m_NormalizedPoisonLerp > 0f)
            {
                this.m_NormalizedPoisonLerp = Mathf.Clamp01(this.m_NormalizedPoisonLerp - (Time.deltaTime) / this.posionLerpTime);
                if (this.m_Material != null)
                {
                    this.m_Material.SetFloat(this.m_PoisonedLerpId, this.m_NormalizedPoisonLerp);
                }
            }
        }
    }
}
