/*
 * A melee enemy that walks at normal speed, enrages when damaged, and can be grabbed, held and
 * thrown. A throw runs in this order: IsBeingGrabbed sets the animator flags, IsBeingThrown pins
 * the grunt to a hand while invulnerable, and Throw unparents it and starts GetThrown, which flies
 * it along an arc and lands it. Its busy and pick-up checks combine the base movement flags with
 * isBeingThrown and the enrage flag. OnFastInstantiate and OnFastDestroy reset texture, speed,
 * enrage, throw and attack state so that pooled instances can be reused.
 */
using System.Collections;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class Grunt : Enemy
{
	private const string _logPrefix = "Grunt: ";

	public const float normalSpeed = 3.0f;
	public const float runSpeed = 6.0f;

	[UnityEngine.SerializeField]
	private Texture2D m_UnitEnragedTexture = null;
	
	[UnityEngine.SerializeField]
	private Texture2D m_UnitNormalTexture = null;
	
	[UnityEngine.SerializeField]
	private AttackDriver m_AttackDriver;

	[UnityEngine.SerializeField]
	private GruntAudio m_SoundCues;

	private bool m_IsEnraged;
	
	protected int m_CriticalIndexHash;
	private int m_EnrageHash;
	private int m_GrabbedHash;
	private int m_IsBeingGrabbedHash;
	
	private AnimatorStateInfo nextMovementState;

	public override string logPrefix
	{
		get
		{
			return _logPrefix;
		}
	}
	
	private Texture2D unitEnragedTexture
	{
		get
		{
			return m_UnitEnragedTexture;
		}
	}

	private Texture2D unitNormalTexture
	{
		get
		{
			return m_UnitNormalTexture;
		}
	}

	private AttackDriver attackDriver
	{
		get
		{
			return m_AttackDriver;
		}
	}

	protected GruntAudio soundCues
	{
		get
		{
			return m_SoundCues;
		}
	}

	public override Type enemyType
	{
		get
		{
			return Type.Grunt;
		}
	}

	protected override bool isBusy
	{
		get
		{
			return base.isBusy || isBeingThrown;
		}
	}

	public bool isBeingThrown
	{
		get;
		private set;
	}

	public bool canBePickedUp
	{
		get
		{
			return !m_IsEnraged && !isPortaling && !isJumping && !isClimbing && !isInAir && !isBeingThrown && !unitHealth.isDead && !isMovingWithPurpose;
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
			// A next-state hash of 0 is taken as no pending transition, so movement is allowed
			// only with no transition or when heading into locomotion.
			nextMovementState = UnitAnimator.GetNextAnimatorStateInfo(0);
			if(showDebugInfo)
			{
				if (nextMovementState.shortNameHash != 0 && nextMovementState.shortNameHash != locomotionHash)
				{
					Debug.Log("nextMovementState.shortNameHash != 0 && nextMovementState.shortNameHash != locomotionHash");
				}
				
				if (isBeingThrown)
				{
					Debug.Log("isBeingThrown");
				}
			}
			return base.canMove && !isBeingThrown && (nextMovementState.shortNameHash == 0 || nextMovementState.shortNameHash == locomotionHash);
		}
	}
	
	protected override void Awake ()
	{
		base.Awake();
		
		m_CriticalIndexHash = Animator.StringToHash("CriticalIndex");
		m_EnrageHash = Animator.StringToHash("Enrage");
		m_GrabbedHash = Animator.StringToHash("Grabbed");
		m_IsBeingGrabbedHash = Animator.StringToHash("IsBeingGrabbed");
	}

	protected override void Start()
	{
		base.Start();

		attackDriver.Init(this.transform, playerTransform);
	}

	protected override void UpdateAttack()
	{
		// The driver is advanced every frame. A pending attack is consumed and animated only while
		// the grunt is not busy, so a request made during a throw stays with the driver.
		attackDriver.UpdateState(Time.deltaTime);
		if(attackDriver.isAttacking && canAttack)
		{
			attackDriver.ConsumeAttack();
			UnitAnimator.SetTrigger(attackHash);
		}
	}
	
	public override void Hit(HitInfo hitInfo)
	{
		base.Hit(hitInfo);
		
		// These checks run after base.Hit has applied the hit. A hit taken while airborne,
		// climbing or jumping is flagged critical, and PlayDeathAnimation later reads that flag.
		if(!unitHealth.isDead && isInAir)
		{
			StatsRecorder.IncrementStat(StatsNumber.AirKills);
			m_FrameHitInfo.Critical = true;
		}
		
		if (isClimbing || isJumping)
		{
			m_FrameHitInfo.Critical = true;
		}
	}
	
	protected override void PlayHitSound ()
	{
		// Any typed damage other than physical plays a scream even on death; plain hits play only
		// while the grunt is alive.
		if(m_FrameHitInfo.DamageType != DamageType.None && m_FrameHitInfo.DamageType != DamageType.Physical)
		{
			soundCues.PlayScream(m_FrameHitInfo.DamageType);
		}
		else if(!unitHealth.isDead)
		{
			soundCues.PlayHit();
		}
	}
	
	protected override void PlayScreamAndFall ()
	{
		soundCues.PlayScreamAndFall(m_FrameHitInfo.DamageType);
	}

	protected override void OnDamaged()
	{
		base.OnDamaged();

		soundCues.StopIdle();
		Enrage();
	}
	
	public void Enrage()
	{
		// Runs only once per spawn because m_IsEnraged is cleared only in OnFastDestroy. Enraging
		// also makes canBePickedUp false and pauses navigation for 1.25 s before the run toward
		// the player.
		if(!m_IsEnraged)
		{
			m_IsEnraged = true;
			UnitAnimator.SetTrigger(m_EnrageHash);
			StartCoroutine(PauseNavigation(1.25f));
			navPather.SeekPlayer();
			navPather.SetPreferredSpeed(runSpeed);
		}
	}

	public void SwitchToRageTexture()
	{
		if(m_UnitMaterialInstance != null)
		{
			m_UnitMaterialInstance.SetTexture("_MainTex", unitEnragedTexture);
		}
	}

	public void PlaceBackOnGround()
	{
		transform.SetParent(null);
		RaycastHit raycastHit;
		// Casts down up to 20 units against fallingLayerMask and keeps the current position if
		// nothing is hit. The grunt is then turned to face 180 degrees and the invulnerability set
		// while it was held is removed.
		if(Physics.Raycast(this.transform.position, Vector3.down, out raycastHit, 20.0f, fallingLayerMask))
		{
			transform.position = raycastHit.point;
		}
		transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		
		unitHealth.isInvulnerable = false;
	}

	public void IsBeingGrabbed()
	{
		UnitAnimator.SetBool(m_GrabbedHash, false);
		UnitAnimator.SetBool(m_IsBeingGrabbedHash, true);
	}

	public void Throw(Vector3 startPosition, Vector3 endPosition, float height, float duration)
	{
		transform.SetParent(null);
		
		UnitAnimator.SetBool(m_GrabbedHash, false);
			
		navPather.StopAllNavigation();
		StartCoroutine(GetThrown(startPosition, endPosition, height, duration));
	}
	
	public IEnumerator IsBeingThrown(Transform throwHand)
	{
		UnitAnimator.SetBool(m_GrabbedHash, true);
		UnitAnimator.SetBool(m_IsBeingGrabbedHash, false);
		unitHealth.isInvulnerable = true;
		isBeingThrown = true;
		
		transform.SetParent(throwHand);
		
		navPather.StopAllNavigation();
		// Each frame the local position is reset to zero so the grunt stays on the hand. The loop
		// ends when GetThrown clears isBeingThrown or when the grunt is unparented.
		while(isBeingThrown && transform.parent != null)
		{
			this.transform.localPosition = Vector3.zero;

			yield return null;
		}
	}
	
	protected IEnumerator GetThrown(Vector3 startPosition, Vector3 endPosition, float height, float duration)
	{
		unitHealth.isInvulnerable = false;
		soundCues.PlayFly();
		navPather.StopAllNavigation();
		navPather.NavAgentPositionUpdating(false);
		isBeingThrown = false;
		isMovingWithPurpose = true;
		isInAir = true;

		if(UnitAnimator != null)
		{
			UnitAnimator.SetTrigger(flyingHash);
		}
		
		float elapsedTime = 0.0f;

		this.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);

		while(elapsedTime < 1.0f)
		{
			if(unitHealth.isDead)
			{
				navPather.TeleportNavAgent(startPosition);
				yield break;
			}

			// A parabola over normalized time: height * 4 * (t - t^2) peaks at t = 0.5. For
			// example, height 2 gives 2 * 4 * 0.25 = 2 units above the straight line. Time
			// advances by frame time divided by duration, so the flight takes about duration
			// seconds.
			float yOffset = height * 4.0f * (elapsedTime - elapsedTime * elapsedTime);
			
			this.transform.position = Vector3.Lerp(startPosition, endPosition, elapsedTime) + yOffset * Vector3.up;

			elapsedTime = elapsedTime + Time.deltaTime / duration;

			yield return null;
		}

		gameObject.SendMessage("RouteEvent", "PlayCrashLandingSound");
	
		if (UnitAnimator != null)
		{
			// During the landing, about 1.243 s, the grunt slides back at 3 units per second,
			// roughly 3.7 units in total, unless it dies first.
			float animLength = 1.243f;

			UnitAnimator.SetBool(flyingHash, false);
			elapsedTime = 0.0f;
			
			while(elapsedTime < animLength)
			{
				if(unitHealth.isDead)
				{
					navPather.TeleportNavAgent(this.transform.position);
					yield break;
				}

				elapsedTime = elapsedTime + Time.deltaTime;

				this.transform.position += 3.0f * Vector3.back * Time.deltaTime;

				yield return null;
			}
		}

		isInAir = false;
		isMovingWithPurpose = false;
		navPather.NavAgentPositionUpdating(true);
		navPather.SeekPlayer();
		isBeingThrown = false;
	}
	
	protected override void PlayDeathAnimation()
	{
		base.PlayDeathAnimation();
		StopTaunting();
		soundCues.StopIdle();
		UnitAnimator.SetBool(climbingHash, false);
		UnitAnimator.SetBool(flyingHash, false);
		UnitAnimator.Play(nothingHash, 0, 0.0f);
		
		// Deaths while airborne, climbing or jumping skip the ground death variants below.
		if(isInAir || isClimbing || isJumping)
		{
			return;
		}
			
		if(m_FrameHitInfo.DamageType == DamageType.Physical)
		{
			if(m_FrameHitInfo.Critical)
			{
				// The integer overload returns 0 or 1, giving each critical death variant an even
				// chance.
				int spinOrFlipIndex = UnityEngine.Random.Range(0, 2);
				if (spinOrFlipIndex == 1)
				{
					UnitAnimator.SetInteger(m_CriticalIndexHash, 1);	// 1 is spin
					soundCues.PlayCriticalSpinAnim();
					soundCues.PlayCriticalSpinScream();
				}
				else
				{
					UnitAnimator.SetInteger(m_CriticalIndexHash, 0);	//0 is flip
					soundCues.PlayCriticalFlipAnim();
					soundCues.PlayCriticalFlipScream();
				}
			}
			else
			{
				soundCues.PlayBodyshotDeathAnim();
				soundCues.PlayBodyshotDeathScream();
			}
		}		
	}
	protected override IEnumerator FallToDeathRoutine()
	{
		if(isInAir)
		{
			soundCues.PlayFlyingDeathScream();
		}
		else if (isClimbing)
		{
			// The wall scream plays only when the grunt is above a height of 10.
			if(this.transform.position.y > 10.0f)
			{
				soundCues.PlayWallDeathScream();
			}
		}
		
		yield return base.FallToDeathRoutine();
		soundCues.StopFallingDeathScream();
		soundCues.PlayImpact();
		// After the fall completes, a dust effect is spawned at the landing point if that pool
		// exists.
		FastPool dustEffectPool = EffectPools.GetPool(EffectType.StandardArrowDust);
		if (dustEffectPool != null)
		{
			dustEffectPool.FastInstantiate(this.transform.position, Quaternion.identity, null);
		}
	}
	
	public override void Threaten()
	{
		if (UnitAnimator.HasParameterOfType(m_AnimatorParameters, threatenHash, AnimatorControllerParameterType.Trigger))
		{
			UnitAnimator.SetTrigger(threatenHash);
			StartCoroutine(PauseNavigation(1.0f));
			navPather.SeekPlayer();
			navPather.SetPreferredSpeed(runSpeed);
		}
	}
	
	public override void OnFastInstantiate()
	{
		base.OnFastInstantiate();
		
		if(m_UnitMaterialInstance != null)
		{
			m_UnitMaterialInstance.SetTexture("_MainTex", unitNormalTexture);
		}
		
		// Restores the normal texture and walk speed that Enrage or SwitchToRageTexture may have
		// changed on a previous use of this pooled instance.
		navPather.SetPreferredSpeed(normalSpeed);

		if (UnitAnimator.isInitialized)
		{
			nextMovementState = UnitAnimator.GetNextAnimatorStateInfo(0);
		}
	}
	
	public override void OnFastDestroy()
	{
		base.OnFastDestroy();

		// Clears the flags so that the next spawn can enrage again and is not treated as held.
		m_IsEnraged = false;
		isBeingThrown = false;

		attackDriver.Reset();
	}
}
