/*
 * A Mage that swaps between visible and invisible each time it reaches a path point. While
 * invisible its rigidbody ignores collisions and AttackIfReady does nothing. Each frame
 * UpdateAttack fades the material's death-fade value toward the current state, then runs the same
 * cooldown logic as Mage. The shield routine is replaced by an empty one, so this mage never
 * shields.
 */
using System.Collections;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class GhostMage : Mage
{
	public enum Visibility : int
	{
		Visible = 0,
		Invisible = 1,
	};

	protected const float m_VisibilityChangeDuration = 0.5f;

	protected Visibility m_Visibility;
	protected float m_VisibilityVelocity;
	protected Rigidbody m_UnitRigidbody;
	protected bool m_IsDetectingCollisions = true;

	public override Type enemyType
	{
		get
		{
			return Type.GhostMage;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		m_UnitRigidbody = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Any value other than Visible is treated as invisible, so every call flips the state. Each
	/// flip plays the matching sound and switches collision detection.
	/// </summary>
	public void ToggleVisibility()
	{
		switch(m_Visibility)
		{
			case(Visibility.Visible):
				AudioEffectsPlayer.Instance.mageSoundCues.disappear.PlayIfAvailable(transform.position);
				m_Visibility = Visibility.Invisible;
				if(m_UnitRigidbody != null)
				{
					m_UnitRigidbody.detectCollisions = false;
				}
				break;
			default:
				AudioEffectsPlayer.Instance.mageSoundCues.appear.PlayIfAvailable(transform.position);
				m_Visibility = Visibility.Visible;
				if(m_UnitRigidbody != null)
				{
					m_UnitRigidbody.detectCollisions = true;
				}
				break;
		}
	}

	protected override IEnumerator ShieldRoutine()
	{
		yield break;
	}

	protected override void UpdateAttack()
	{
		UpdateVisibility();
		if(!canAttack)
		{
			m_ReadyToAttack = false;
		}
		else if(!m_ReadyToAttack)
		{
			m_AttackCooldownElapsedTime += Time.deltaTime / m_AttackCooldownTime;
			if(m_AttackCooldownElapsedTime > 1.0f)
			{
				m_ReadyToAttack = true;
			}
		}
	}

	public override void AttackIfReady()
	{
		if(m_Visibility == Visibility.Invisible)
		{
			return;
		}

		base.AttackIfReady();
	}

	
	/// <summary>
	/// Skipped once dead so that the death fade is not overridden. SmoothDamp keeps its velocity in
	/// m_VisibilityVelocity between frames and moves the value toward 0 when visible or 1 when
	/// invisible, taking roughly 0.5 s.
	/// </summary>
	private void UpdateVisibility()
	{
		if(unitHealth.isDead)
		{
			return;
		}

		switch(m_Visibility)
		{
			case(Visibility.Visible):
				deathFadeOutLerp = Mathf.SmoothDamp(deathFadeOutLerp, 0.0f, ref m_VisibilityVelocity, m_VisibilityChangeDuration);
				break;
			case(Visibility.Invisible):
				deathFadeOutLerp = Mathf.SmoothDamp(deathFadeOutLerp, 1.0f, ref m_VisibilityVelocity, m_VisibilityChangeDuration);
				break;
		}

		m_UnitMaterialInstance.SetFloat(deathFadeOutHash, deathFadeOutLerp);
	}
	
	public override void ReachedPoint()
	{
		base.ReachedPoint();
		
		ToggleVisibility();
	}
}
