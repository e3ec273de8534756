/*
 * Tracks a freeze on one unit in whole ticks of tickDuration seconds and eases a material float
 * between 0 and 1 over freezeLerpTime seconds. Init stores the material and the shader property
 * id, and ApplyEffect starts or extends the freeze. The owner must call UpdateState every frame,
 * or neither the ticks nor the tint move. When the tick count is reached, Reset ends the freeze
 * and later frames ease the tint back toward 0.
 */
using System;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FreezeDriver: MonoBehaviour, IEffectDriver
{
	public const string logPrefix = "Freeze Driver: ";
	public const float tickDuration = 1.0f;
	public const string freezePropertyName = "_FrozenLerp";
	
	public ParticleSystem freezeTrailEffect;
	public float freezeLerpTime = 0.1f;
	
	private Material m_Material;
	
	private bool m_IsFrozen;
	private uint m_FreezeTicks;
	private uint m_ElapsedTicks;
	private float m_ElapsedTime;

	private float m_NormalizedFreezeLerp;
	private int m_FreezeLerpId;

	public float freezeLerp
	{
		get
		{
			return m_NormalizedFreezeLerp;
		}
	}

	public bool isFrozen
	{
		get
		{
			return m_IsFrozen;
		}
	}

	public void Init(IHittable unit, Material material)
	{
		m_Material = material;
		m_FreezeLerpId = Shader.PropertyToID(freezePropertyName);
	}

	public void Reset()
	{
		m_FreezeTicks = 0;
		m_IsFrozen = false;
		m_ElapsedTime = 0.0f;
		
		if (m_Material != null)
		{
			m_Material.SetFloat(m_FreezeLerpId, 0.0f);
		}
		
		StopParticleEffect();
	}

	public void StopParticleEffect()
	{
		if (freezeTrailEffect != null)
		{
			freezeTrailEffect.Stop();
		}
	}

	/// <summary>
	/// Ticks are required and damage is only logged. A refreeze keeps the larger of the current
	/// total and the new count, and restarts the elapsed count. For example, 3 ticks with 2
	/// elapsed, plus a new request for 2, gives 3 more ticks.
	/// </summary>
	public void ApplyEffect(uint? damage, uint? ticks)
	{
		if	(!ticks.HasValue)
		{
			Debug.LogError(logPrefix + "ApplyEffect cannot have a null ticks");
			return;
		}

		if(damage.HasValue)
		{
			Debug.LogWarning(logPrefix + "ApplyEffect damage will be ignored");
		}

		if(m_IsFrozen)
		{
			if(m_FreezeTicks < ticks.Value)
			{
				m_FreezeTicks = ticks.Value;
			}
		}
		else
		{
			m_FreezeTicks = ticks.Value;
		}
		
		m_ElapsedTicks = 0;
		m_IsFrozen = true;

		if (freezeTrailEffect != null)
		{
			freezeTrailEffect.Play();
		}
	}
	
	public void UpdateState(float deltaTime)
	{
		if(m_IsFrozen)
		{
			if(m_NormalizedFreezeLerp < 1.0f)
			{
				// Rises by frame time divided by freezeLerpTime and is clamped, so with the
				// default 0.1 the tint reaches 1 after about 0.1 s of frames.
				m_NormalizedFreezeLerp = Mathf.Clamp01(m_NormalizedFreezeLerp + (Time.deltaTime / freezeLerpTime));

				if(m_Material != null)
				{
					m_Material.SetFloat(m_FreezeLerpId, m_NormalizedFreezeLerp);
				}
			}
			// Holds progress toward the next tick as a fraction; each time it reaches 1 it
			// restarts at 0 and one tick is counted.
			m_ElapsedTime += deltaTime / tickDuration;
			
			if(m_ElapsedTime >= 1.0f)
			{
				m_ElapsedTime = 0.0f;
				try
				{
					// The checked add saturates at uint.MaxValue instead of wrapping back to 0.
					m_ElapsedTicks = checked(m_ElapsedTicks + 1);
				}
				catch(System.OverflowException)
				{
					m_ElapsedTicks = uint.MaxValue;
				}

				if(m_ElapsedTicks == m_FreezeTicks)
				{
					Reset();
				}
			}
		}
		else if(m_NormalizedFreezeLerp > 0.0f)
		{
			m_NormalizedFreezeLerp = Mathf.Clamp01(m_NormalizedFreezeLerp - (Time.deltaTime / freezeLerpTime));
			
			if(m_Material != null)
			{
				m_Material.SetFloat(m_FreezeLerpId, m_NormalizedFreezeLerp);
			}
		}
	}
}
