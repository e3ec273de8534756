/*
 * Tracks a stun as a count of one-second ticks with a trail effect. No material or unit is used,
 * so Init does nothing. ApplyEffect starts or extends the stun, and the owner calls UpdateState
 * each frame until the stored tick count has passed and Reset clears the state.
 */
using UnityEngine;

public class StunDriver : MonoBehaviour, IEffectDriver
{
    public const string logPrefix = "Stun Driver: ";

    public const float tickDuration = 1.0f;

    public ParticleSystem stunTrailEffect;

    public bool isStunned
    {
        get { return this.m_IsStunned; }
    }

    #region Private Fields

    private bool m_IsStunned = false;

    private uint m_StunTicks = 0;

    private uint m_ElapsedTicks = 0;

    private float m_ElapsedTime = 0.0f;

    #endregion

    public void Init(IHittable unit, Material material)
    {
        
    }

    public void Reset()
    {
        this.m_StunTicks = 0;
        this.m_IsStunned = false;
        this.m_ElapsedTime = 0f;

        StopParticleEffect();
    }

    public void StopParticleEffect()
    {
        if (stunTrailEffect != null)
        {
            this.stunTrailEffect.Stop();
        }
    }

    public void ApplyEffect(uint? damage, uint? ticks)
    {
        if (!ticks.HasValue)
        {
            Debug.LogError(StunDriver.logPrefix + "ApplyEffect cannot have a null ticks");
            return;
        }

        if (damage.HasValue)
        {
            Debug.LogWarning(StunDriver.logPrefix + "ApplyEffect damage will be ignored");
        }

        // Reapplying keeps the longer tick count and restarts the elapsed count.
        if (this.m_IsStunned)
        {
            if (this.m_StunTicks < ticks.Value)
            {
                this.m_StunTicks = ticks.Value;
            }
        }
        else
        {
            this.m_StunTicks = ticks.Value;
        }

        this.m_ElapsedTicks = 0;
        this.m_IsStunned = true;

        if (stunTrailEffect != null)
        {
            this.stunTrailEffect.Play();
        }
    }

    public void UpdateState(float deltaTime)
    {
        if (this.m_IsStunned)
        {
            // Because tickDuration is 1, this adds seconds. ApplyEffect does not reset it, so time
            // carries over.
            this.m_ElapsedTime += deltaTime / StunDriver.tickDuration;

            // Approximately also counts a tick when float rounding leaves the sum just below 1.
            if (this.m_ElapsedTime > StunDriver.tickDuration || Mathf.Approximately(this.m_ElapsedTime, StunDriver.tickDuration))
            {
                this.m_ElapsedTime = 0f;

                try
                {
                    // The checked add stops at uint.MaxValue instead of wrapping.
                    this.m_ElapsedTicks = checked(this.m_ElapsedTicks + 1);
                }
                catch (System.OverflowException)
                {
                    this.m_ElapsedTicks = uint.MaxValue;
                }

                // Using >= means a stun applied with 0 ticks still ends at the first tick, about
                // one second later.
                if (this.m_ElapsedTicks >= this.m_StunTicks)
                {
                    this.Reset();
                }
            }
        }
    }
}
