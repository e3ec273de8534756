/*
 * An enemy that fires fireballs on a randomized cooldown and can cast a timed shield. UpdateAttack
 * fills a normalized cooldown each frame, and AttackIfReady starts AttackRoutine, which turns the
 * mage toward the player and triggers the attack animation; the fireball and ShieldCasted methods
 * are then called from animation. ShieldRoutine moves m_ShieldState through Casting, Shielded,
 * Waiting and back to Ready, and canMove holds the mage still outside Ready or Cooldown.
 * OnFastInstantiate resets the cooldown and shield state for each pooled spawn.
 */
using System.Collections;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Mage : Enemy
{
	private const string _logPrefix = "Mage: ";

	public enum ShieldState: int
	{
		Ready = 0,
		Casting = 1,
		Shielded = 2,
		Waiting = 3,
		Cooldown = 4
	};

	public enum CooldownStartState: int
	{
		Ready = 0,
		Random = 1,
		NotReady = 2
	};
	
	[UnityEngine.SerializeField]
	protected Transform leftHand;
	[UnityEngine.SerializeField]
	protected Transform rightHand;

	[UnityEngine.SerializeField]
	protected CooldownStartState attackStartState;	// How mages start the game on regarding their attack cooldown.
	
	[UnityEngine.SerializeField]
	protected float attackMinCooldown = 5.0f;
	[UnityEngine.SerializeField]
	protected float attackMaxCooldown = 10.0f;
	
	[UnityEngine.SerializeField]
	protected Transform shieldSpawn;
	[UnityEngine.SerializeField]
	protected GameObject mageShieldGameObject;
	[UnityEngine.SerializeField]
	protected float shieldDuration = 6.0f;
	
	[UnityEngine.SerializeField]
	protected MageAudio soundCues;

	protected ShieldState m_ShieldState;
	
	// Basic Attack Variables
	protected bool m_IsAttacking;
	protected bool m_ReadyToAttack;	// Indicates whether this mage is ready to attack, basically whether m_AttackCooldownElapsedTime has reached m_AttackCooldownTime
	protected float m_AttackCooldownElapsedTime;
	protected float m_AttackCooldownTime;	// Time that selected by the enemy for its attack cooldown time
	protected int m_CastShieldHash;

	public override string logPrefix
	{
		get
		{
			return _logPrefix;
		}
	}
	
	public override Type enemyType
	{
		get
		{
			return Type.Mage;
		}
	}
	
	public bool canAttack
	{
		get
		{
			return !isBusy;
		}
	}

	public override bool canMove
	{
		get
		{
			// Movement is also blocked during an attack and while the animator's base layer is
			// transitioning.
			return base.canMove && (m_ShieldState == ShieldState.Ready || m_ShieldState == ShieldState.Cooldown ) && !m_IsAttacking && !UnitAnimator.IsInTransition(0);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		
		m_CastShieldHash = Animator.StringToHash("CastShield");
	}

	protected virtual void CastShield()
	{
		StartCoroutine(ShieldRoutine());
	}
	
	protected override void UpdateAttack()
	{
		if(!canAttack)
		{
			m_ReadyToAttack = false;
		}
		else if(!m_ReadyToAttack)
		{
			// Cooldown tick
			m_AttackCooldownElapsedTime += Time.deltaTime / m_AttackCooldownTime;
			// Progress is normalized to the chosen cooldown; with a cooldown of 8 s the mage is
			// ready after 8 s of frames in which it can attack. Busy frames clear the ready flag
			// but keep the progress.
			if(m_AttackCooldownElapsedTime > 1.0f)
			{
				m_ReadyToAttack = true;
			}
		}
	}
	
	public virtual void AttackIfReady()
	{
		if(!m_ReadyToAttack || !canAttack)
		{
			return;
		}
		
		if(m_IsAttacking)
		{
			return;
		}
		
		// Start the attack routine.
		StartCoroutine(AttackRoutine());
	}
	
	// Coroutine that will execute when an attack takes place, will stop movement until the attack has finished.
	protected virtual IEnumerator AttackRoutine()
	{
		navPather.StopNavAgent();
		
		m_IsAttacking = true;

		m_AttackCooldownElapsedTime = 0.0f;
		m_ReadyToAttack = false;
		// A new cooldown is drawn between the minimum and maximum for the next attack.
		m_AttackCooldownTime = Random.Range(attackMinCooldown, attackMaxCooldown);

		// Setup the rotation direction.
		Transform mageTransform = this.transform;
		Vector3 mageForwardDirection = mageTransform.forward;
		Vector3 directionToPlayer = mageTransform.position.NormalizedDirectionTo(playerTransform.position);
		directionToPlayer.y = 0;

		// Starts rotating until it's directly facing the player.
		while(Vector3.Angle(mageForwardDirection, directionToPlayer) > 5.0f)
		{
			// The facing direction is fixed when the routine starts and turns at 45 degrees per
			// second, so a player 90 degrees off takes about 2 s to face.
			mageForwardDirection = Vector3.RotateTowards(mageForwardDirection, directionToPlayer, 45.0f * Mathf.Deg2Rad * Time.deltaTime, 0.0f);
			mageTransform.forward = mageForwardDirection;
			
			yield return null;
		}

		UnitAnimator.SetTrigger(attackHash);
		// Movement resumes only 2 s after the trigger, so the animation has time to play.
		yield return new WaitForSeconds(2.0f);
		
		navPather.ResumeNavAgent();		
		m_IsAttacking = false;
	}


	protected virtual IEnumerator ShieldRoutine()
	{
		// Only a mage in the Ready shield state can start a cast; every other state exits at once.
		if(m_ShieldState != ShieldState.Ready)
		{
			if(Debug.isDebugBuild && !Profiler.enabled) Debug.Log( "break" );
			yield break;
		}
		if(Debug.isDebugBuild && !Profiler.enabled) Debug.Log( "ShieldRoutine" );

		navPather.StopNavAgent();
		
		m_ShieldState = ShieldState.Casting;
		UnitAnimator.SetTrigger(m_CastShieldHash);
		
		// Waits for the ShieldCasted animation call to switch the state to Shielded. If the mage
		// dies first, the routine exits without spawning the shield.
		while(m_ShieldState != ShieldState.Shielded)
		{
			if(unitHealth.isDead)
			{
				yield break;
			}

			yield return null;
		}

		// Spawn shield game object and do other tricks.
		mageShieldGameObject.SetActive(true);
		soundCues.StartShieldLoop();
		Taunt(99);
		
		Transform mageTransform = this.transform;
		Vector3 mageForwardDirection = mageTransform.forward;
		Vector3 directionToPlayer = mageTransform.position.NormalizedDirectionTo(playerTransform.position);
		directionToPlayer.y = 0;
		
		float elapsedTime = 0.0f;

		// The shield lasts shieldDuration seconds, 6 by default, and the mage keeps turning toward
		// the player during that time. Dying removes the shield and stops its sound at once.
		while(elapsedTime < 1.0f)
		{
			if(unitHealth.isDead)
			{
				mageShieldGameObject.SetActive(false);
				soundCues.StopShieldLoop();
				yield break;
			}

			elapsedTime += Time.deltaTime / shieldDuration;

			mageForwardDirection = Vector3.RotateTowards(mageForwardDirection, directionToPlayer, 45.0f * Mathf.Deg2Rad * Time.deltaTime, 0.0f);
			mageTransform.forward = mageForwardDirection;
			
			yield return null;
		}
			
		mageShieldGameObject.SetActive(false);
		soundCues.StopShieldLoop();
		StopTaunting();

		// The mage stays in Waiting for 0.5 s, which keeps canMove false, before it can move or
		// shield again.
		m_ShieldState = ShieldState.Waiting;
		yield return new WaitForSeconds(0.5f);

		if(unitHealth.isDead)
		{
			yield break;
		}

		m_ShieldState = ShieldState.Ready;
		navPather.ResumeNavAgent();
	}
	
	// Helper functions for animation.
	public void ShieldCasted()
	{
		if(m_ShieldState == ShieldState.Casting)
		{
			m_ShieldState = ShieldState.Shielded;
		}
	}
	
	public void ThrowFireballLeftHand()
	{
		if(unitHealth.isDead)
		{
			return;
        }

		FastPool fireBallPool = EffectPools.GetPool(EffectType.MageFireball);
		if(fireBallPool != null)
		{
			MageFireball mageFireball = fireBallPool.FastInstantiate<MageFireball>(leftHand.position, Quaternion.identity, null);
			// Each fireball is aimed at a point 0.25 units above the player's position.
			mageFireball.Launch(mageFireball.transform.position.NormalizedDirectionTo(playerTransform.position + (Vector3.up * 0.25f)));
		}
	}
	
	public void ThrowFireballRightHand()
	{
		if(unitHealth.isDead)
		{
			return;
		}

		FastPool fireBallPool = EffectPools.GetPool(EffectType.MageFireball);
		if(fireBallPool != null)
		{
			MageFireball mageFireball = fireBallPool.FastInstantiate<MageFireball>(rightHand.position, Quaternion.identity, null);
			mageFireball.Launch(mageFireball.transform.position.NormalizedDirectionTo(playerTransform.position + (Vector3.up * 0.25f)));
		}
	}
	
	public void ThrowFireballTwoHanded()
	{
		if(unitHealth.isDead)
		{
			return;
		}

		FastPool fireBallPool = EffectPools.GetPool(EffectType.MageFireball);
		if(fireBallPool != null)
		{
			MageFireball mageFireball = fireBallPool.FastInstantiate<MageFireball>(rightHand.position, Quaternion.identity, null);
			mageFireball.Launch(mageFireball.transform.position.NormalizedDirectionTo(playerTransform.position + (Vector3.up * 0.25f)));
		}
	}
	
	protected override void PlayHitSound ()
	{
		if(unitHealth.isDead)
		{
			return;
		}
		soundCues.PlayHit();
	}

	/// <summary>
	/// Left empty, so this class plays no scream-and-fall sound; FallToDeathRoutine plays an air
	/// scream instead.
	/// </summary>
	protected override void PlayScreamAndFall ()
	{
	}
	
	protected override void PlayDeathAnimation()
	{
		base.PlayDeathAnimation();
		soundCues.StopFireball();
		if(mageShieldGameObject != null)
		{
			mageShieldGameObject.SetActive(false);
		}
		soundCues.StopShieldLoop();
	}
	
	protected override IEnumerator FallToDeathRoutine()
	{
		soundCues.PlayAirScream();
		yield return base.FallToDeathRoutine();
	}

	public override void Threaten()
	{
		if (UnitAnimator.HasParameterOfType(m_AnimatorParameters, threatenHash, AnimatorControllerParameterType.Trigger))
		{
			UnitAnimator.SetTrigger(threatenHash);
			StartCoroutine(PauseNavigation(1.0f));
		}
		
		// The mage seeks the player even when the animator has no threaten trigger.
		navPather.SeekPlayer();
	}

	public override void OnFastDestroy()
	{
		base.OnFastDestroy();
		soundCues.StopFireball();
		if(mageShieldGameObject != null)
		{
			mageShieldGameObject.SetActive(false);
		}
		soundCues.StopShieldLoop();
	}
	
	public override void OnFastInstantiate()
	{
		base.OnFastInstantiate();

		if (mageShieldGameObject != null)
		{
			mageShieldGameObject.SetActive(false);
		}
		soundCues.StopShieldLoop();

		// Each spawn draws its own cooldown, so mages spawned together do not share the same
		// timing.
		m_AttackCooldownTime = Random.Range(attackMinCooldown, attackMaxCooldown);
		m_IsAttacking = false;

		switch(attackStartState)
		{
			case CooldownStartState.NotReady:
				m_AttackCooldownElapsedTime = 0.0f;
				m_ReadyToAttack = false;
				break;

			case CooldownStartState.Random:
			{
				// The initial attack cooldown time is partially synced and randomly calculated so that the first attack won't happen at the same exact time.
				// It's calculated by taking a random value, and if the resulting value is above 1 then the mage will be ready to attack immediately, otherwise
				// the cooldown remaining will be the resulting value from the random generator.
				m_AttackCooldownElapsedTime = Random.value;
				// Random.value lies between 0 and 1, so for example 0.7 leaves 30 percent of
				// m_AttackCooldownTime before the first attack.
				m_ReadyToAttack = (m_AttackCooldownElapsedTime >= 1.0f);
			}
			break;

			case CooldownStartState.Ready:
				m_AttackCooldownElapsedTime = 0.0f;
				m_ReadyToAttack = true;
				break;
		}

		m_ShieldState = ShieldState.Ready;
	}
}
