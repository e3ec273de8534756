/*
 * Tracks a unit's hit points and death flag. TakeDamage and Kill both refuse with AlreadyDead once
 * dead and with Immune while invulnerable; Reset, which Init calls, restores initialHealth and
 * clears both flags.
 */
using System;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class HealthComponent
{
	public enum Result: int
	{
		Immune = 0,
		Damaged = 1,
		Died = 2,
		AlreadyDead = 3
	};
	
	public uint initialHealth;
	public bool isInvulnerable;

	public ObscuredUInt	currentHealth
	{
		get;
		private set;
	}

	public bool isDead
	{
		get;
		private set;
	}
	
	public HealthComponent(uint initialHealth)
	{
		this.initialHealth = initialHealth;
	}
	
	public void Init()
	{
		Reset();
	}

	public Result TakeDamage(uint damage)
	{
		if(isDead)
		{
			return Result.AlreadyDead;
		}
		
		if (isInvulnerable)
		{
			return Result.Immune;
		}
		
		// Damage equal to or above the remaining health kills: with 10 health, 10 damage returns
		// Died and 3 damage leaves 7.
		if(currentHealth <= damage)
		{
			return Kill();
		}

		currentHealth = (uint)currentHealth - damage;
		return Result.Damaged;
	}
	
	public Result Kill()
	{
		if(isDead)
		{
			return Result.AlreadyDead;
		}
		if(isInvulnerable)
		{
			return Result.Immune;
		}

		currentHealth = 0;
		
		isDead = true;
		return Result.Died;
	}

	public void Reset()
	{
		isDead = false;
		isInvulnerable = false;
		currentHealth = initialHealth;
	}
}
