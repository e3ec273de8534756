/*
 * Runs a timed shock effect on one unit without dealing damage. Init keeps only the material and
 * the cached shader ID, and the unit argument is unused. ApplyEffect starts or extends the shock
 * by a number of one-second ticks. UpdateState, called each frame, fades the shader value toward
 * 1, counts ticks and resets after the last one. Once the shock ends, it fades the value back
 * toward 0.
 */
using UnityEngine;

public class ShockDriver : MonoBehaviour, IEffectDriver
{
    public const string logPrefix = "Shock Driver: ";

    public const float tickDuration = 1.0f;

    public const string shockPropertyName = "_Electrocute";

    public ParticleSystem shockTrailEffect;

    public float shockLerp
    {
        get { return this.m_NormalizedShockLerp; }
    }

    public bool isShocked
    {
        get { return this.m_IsShocked; }
    }

	// Time in seconds for shock full lerp
	public float shockLerpTime = 0.1f;

    #region Private Fields

    private Material m_Material = null;

    private bool m_IsShocked = false;

    private uint m_ShockTicks = 0;

    private uint m_ElapsedTicks = 0;

    /// <summary>
    /// Unlike poison, ApplyEffect does not reset this, so a partly elapsed second carries into a
    /// new or extended shock.
    /// </summary>
    private float m_ElapsedTime = 0.0f;

    private float m_NormalizedShockLerp = 0.0f;

    private int m_ShockLerpId;

    #endregion

    public void Init(IHittable unit, Material material)
    {
        this.m_Material = material;
        this.m_ShockLerpId = Shader.PropertyToID(ShockDriver.shockPropertyName);
    }

    public void Reset()
    {
        this.m_ShockTicks = 0;
        this.m_IsShocked = false;
        this.m_ElapsedTime = 0f;

        if (this.m_Material != null)
        {
            // Writes 0 straight to the material. The stored lerp is left unchanged here.
            this.m_Material.SetFloat(this.m_ShockLerpId, 0f);
        }

        StopParticleEffect();
    }

    public void StopParticleEffect()
    {
        if (shockTrailEffect != null)
        {
            this.shockTrailEffect.Stop();
        }
    }

    public void ApplyEffect(uint? damage, uint? ticks)
    {
        if (!ticks.HasValue)
        {
            Debug.LogError(ShockDriver.logPrefix + "ApplyEffect cannot have a null ticks");
            return;
        }

        // Damage is accepted but only logged, since shock deals none.
        if (damage.HasValue)
        {
            Debug.LogWarning(ShockDriver.logPrefix + "ApplyEffect damage will be ignored");
        }

        // Reapplying keeps the longer of the remaining and the new tick count.
        if (this.m_IsShocked)
        {
            if (this.m_ShockTicks < ticks.Value)
            {
                this.m_ShockTicks = ticks.Value;
            }
        }
        else
        {
            this.m_ShockTicks = ticks.Value;
        }

        // Restarts the tick count, so reapplying 3 ticks partway through a shock runs for 3 more
        // ticks.
        this.m_ElapsedTicks = 0;
        this.m_IsShocked = true;

        if (shockTrailEffect != null)
        {
            this.shockTrailEffect.Play();
        }
    }

    public void UpdateState(float deltaTime)
    {
        if (this.m_IsShocked)
        {
            if (this.m_NormalizedShockLerp < 1f)
            {
                // This uses Time.deltaTime rather than the parameter. With shockLerpTime at 0.1,
                // the value reaches 1 in 0.1 seconds.
                this.m_NormalizedShockLerp = Mathf.Clamp01(this.m_NormalizedShockLerp + (Time.deltaTime) / this.shockLerpTime);
                if (this.m_Material != null)
                {
                    this.m_Material.SetFloat(this.m_ShockLerpId, this.m_NormalizedShockLerp);
                }
            }

            // Because tickDuration is 1, this adds seconds, and a tick fires once one second has
            // built up.
            this.m_ElapsedTime += deltaTime / ShockDriver.tickDuration;

            if (this.m_ElapsedTime >= ShockDriver.tickDuration)
            {
                this.m_ElapsedTime = 0f;

                try
                {
                    // The checked add stops at uint.MaxValue instead of wrapping to 0.
                    this.m_ElapsedTicks = checked(this.m_ElapsedTicks + 1);
                }
                catch (System.OverflowException)
                {
                    this.m_ElapsedTicks = uint.MaxValue;
                }

                // With 3 ticks, the shock ends on the third elapsed second.
                if (this.m_ElapsedTicks == this.m_ShockTicks)
                {
                    this.Reset();
                }
            }
        }
        else
        {
            if (this.m_NormalizedShockLerp > 0f)
            {
                this.m_NormalizedShockLerp = Mathf.Clamp01(this.m_NormalizedShockLerp - (Time.deltaTime) / this.shockLerpTime);
                if (this.m_Material != null)
                {
                    this.m_Material.SetFloat(this.m_ShockLerpId, this.m_NormalizedShockLerp);
                }
            }
        }
    }
}
