/*
 * Base behaviour for a pooled enemy unit. Each frame, Update ticks the poison, shock, freeze and
 * stun drivers and mirrors their states into animator bools. It then applies the damage that Hit,
 * Shock, Explode and Freeze gathered into m_FrameHitInfo, and, while the unit is alive, runs the
 * subclass attack step, stuck detection and the lifetime limit. Death scores the shared frame hit
 * info, stops navigation, raises OnKilled, picks a death animation, fades the material and returns
 * the object to its pool. OnFastInstantiate and OnFastDestroy reset the per-life state, and the
 * subclass supplies the type, sounds and attack logic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Awake reads the Animator parameters, and CreateAndApplyMaterialInstance walks the LODGroup's
/// levels, so both components must be present on the object.
/// </summary>
[RequireComponent (typeof (Animator), typeof (LODGroup))]
public abstract class Enemy : MonoBehaviour, IFastPoolItem, IExplodeable, IHittable, IPoisonable, IShockable
{
	/// <summary>
	/// Passed to score, stats and the pool call in FadeOutBodyRoutine, so each concrete enemy
	/// reports one of these values through enemyType.
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// None is 0, and the later members count up from 1 in declaration order.
		/// </summary>
		None = 0,
		Grunt,
		DynamiteGrunt,
		ArmoredGrunt,
		Cyclops,
		Mage,
		GhostMage,
		Charger,
		MageFireball,
	}
	/// <summary>
	/// Compared directly with collider layers in GettingColliders, while the static layerMask is
	/// built from LayerName at run time.
	/// </summary>
	public const int	Layer						= 31;
	public const string	LayerName					= "Enemy";
	
	/// <summary>
	/// Values written to the animator's DeathIndex integer to pick a death state on layer 2;
	/// PlayDeathAnimation and FallToDeathRoutine choose among them.
	/// </summary>
	private const int	m_BodyShotDeathIndex		= 1;
	private const int	m_HeadshotDeathIndex		= 2;
	private const int	m_DeadOnGroundIndex			= 3;
	private const int	m_FreezeDeathIndex			= 4;
	private const int	m_ShockDeathIndex			= 5;
	private const int	m_ExplosiveDeathIndex		= 6;
	private const int	m_PoisonDeathIndex			= 7;
	private const int	m_FallingBackwardLoopIndex	= 8;
	private const int	m_HitGroundDeathIndex		= 9;
	
	/// <summary>
	/// Seconds of idle, aimless time before Update checks whether the unit has moved under one unit
	/// from m_StuckPosition.
	/// </summary>
	private const float	stuckTimer					= 5f;
	
	#region Editor Fields
	[SerializeField]
	private LODGroup		m_UnitLODGroup		= null;
	[SerializeField]
	private Animator		m_UnitAnimator		= null;
	[SerializeField]
	private HealthComponent	m_UnitHealth		= null;
	[Space]
	[SerializeField]
	private bool			m_ShowDebugInfo		= false;
	[Space]
	[SerializeField]
	private Material		m_UnitMaterialPrefab= null;	// The prefab to create and hand to drivers.
	[Space]
	[SerializeField]
	private PoisonDriver	m_PoisonDriver		= null;
	[SerializeField]
	private ShockDriver		m_ShockDriver		= null;
	[SerializeField]
	private FreezeDriver	m_FreezeDriver		= null;
	[SerializeField]
	private StunDriver		m_StunDriver		= null;
	[Space]
	[SerializeField]
	private LayerMask		m_FallingLayerMask	= 0;
	[Space]
	[SerializeField]
	private Rigidbody		m_Rigidbody			= null;
	[SerializeField]
	private NavPather		m_NavPather			= null;
	[Space]
	[SerializeField]
	private float			m_MaxTimeAlive		= 0f;
	
	[Space]
	[SerializeField]
	private LootDropper		m_LootDropper		= null;
	#endregion
	
	// Properties
	// Members Variables
	protected float						deathFadeOutLerp	= 0f;
	protected Transform					playerTransform		= null;
	
	/// <summary>
	/// Count that TauntRoutine loops on. DoneTaunting lowers it by one, and StopTaunting sets it to
	/// 0.
	/// </summary>
	private uint						m_TauntsRemaining	= 0;
	/// <summary>
	/// Number of PauseNavigation coroutines still running. canMove is false and the nav agent stays
	/// stopped until it returns to 0.
	/// </summary>
	private uint						m_NumberOfWaits		= 0;
	/// <summary>
	/// Frames left before ResetFrame clears the Exploded trigger. Each Explode call adds one.
	/// </summary>
	private uint						m_ExplodeTriggerFrameAllowance = 0;
	
	/// <summary>
	/// Handle of the running TauntRoutine, kept so StopTaunting and PlayDeathAnimation can stop it
	/// early.
	/// </summary>
	private Coroutine					TauntRoutineRef		= null;

	// stuck logic
	private float						m_StuckTime = 0f;
	/// <summary>
	/// Static mask shared by all enemies for OverlapSphere and SphereCast. It stays 0, which
	/// matches nothing, until some enemy has run GetColliders.
	/// </summary>
	private static int					layerMask;
	
	[System.NonSerialized]
	public int							groupId				= -1;
	/// <summary>
	/// Accumulates every hit taken within one frame. UpdateDamage applies it, and ResetFrame clears
	/// it at the end of a living unit's Update.
	/// </summary>
	protected HitInfo					m_FrameHitInfo		= new HitInfo();
	
	/// <summary>
	/// Number of OnStuck calls in this life. It is reset only by pooling, not by ReachedPoint.
	/// </summary>
	private int							m_StuckCount		= 0;
	private Vector3						m_StuckPosition		= Vector3.zero;
	
	/// <summary>
	/// Captured in OnFastInstantiate and again each time canMove is read, so it judges the states
	/// the layers are in now.
	/// </summary>
	private AnimatorStateInfo			m_MovementState		= new AnimatorStateInfo();
	private AnimatorStateInfo			m_DeathState		= new AnimatorStateInfo();
	
	/// <summary>
	/// When true in a debug build, every living enemy kills itself on its next Update.
	/// </summary>
	public static bool					m_Debug_Death		= false;
	
	/// <summary>
	/// Set in SetRoute and compared against maxTimeAlive in Update.
	/// </summary>
	private float spawnTime;
	
	
	/// <summary>
	/// Prepended to this class's log messages.
	/// </summary>
	public abstract string logPrefix { get; }
	public abstract Type enemyType { get; }

	/// <summary>
	/// abstract method for sound continuous pursuit then attack call chain
	/// </summary>
	public abstract void Threaten();
	/// <summary>
	/// Subclass hooks. Update calls UpdateAttack only while alive, OnDamaged calls PlayHitSound,
	/// and PlayDeathAnimation calls PlayScreamAndFall for grounded deaths.
	/// </summary>
	protected abstract void PlayHitSound();
	protected abstract void UpdateAttack();
	protected abstract void PlayScreamAndFall();
	
	#region Public Properties
	// Properties
	// Public Access
	public ActionMovement unitMovement	{ get ; private set; }
	
	public LODGroup UnitLODGroup
	{
		get { return m_UnitLODGroup; }
	}
	public Animator UnitAnimator
	{
		get { return m_UnitAnimator; }
	}
	#endregion
	
	#region Properties
	// Private Access
	protected HealthComponent unitHealth
	{
		get { return m_UnitHealth; }
	}
	
	protected bool showDebugInfo
	{
		get { return m_ShowDebugInfo; }
	}
	
	protected Material unitMaterialPrefab
	{
		get { return m_UnitMaterialPrefab; }
	}
	protected Material m_UnitMaterialInstance { get; set; }
	
	protected PoisonDriver poisonDriver
	{
		get { return m_PoisonDriver; }
	}
	protected ShockDriver shockDriver
	{
		get { return m_ShockDriver; }
	}
	protected FreezeDriver freezeDriver
	{
		get { return m_FreezeDriver; }
	}
	protected StunDriver stunDriver
	{
		get { return m_StunDriver; }
	}
	
	protected LayerMask fallingLayerMask
	{
		get { return m_FallingLayerMask; }
	}
	
	protected Rigidbody _rigidbody
	{
		get { return m_Rigidbody; }
	}
	
	protected NavPather navPather
	{
		get { return m_NavPather; }
	}
	
	private LootDropper lootDropper 
	{
		get { return m_LootDropper; }
	}
	
	private float maxTimeAlive
	{
		get { return m_MaxTimeAlive; }
	}
	#endregion
	
	private bool m_SpawnFungiOnDeath	{ get; set; }
	
	// hashes for commonly changed animator paramaters;
	protected int excitedTauntHash		{ get; private set; }
	protected int climbingHash			{ get; private set; }
	protected int flyingHash			{ get; private set; }
	protected int nothingHash			{ get; private set; }
	protected int locomotionHash		{ get; private set; }
	protected int shockedHash			{ get; private set; }
	protected int poisonedHash			{ get; private set; }
	protected int frozenHash			{ get; private set; }
	protected int stunnedHash			{ get; private set; }
	protected int explodedHash			{ get; private set; }
	protected int speedHash				{ get; private set; }
	protected int angleHash				{ get; private set; }
	protected int hitFlinchHash			{ get; private set; }
	protected int deathFadeOutHash		{ get; private set; }
	protected int deathIndexHash		{ get; private set; }
	protected int isTauntingHash		{ get; private set; }
	protected int threatenHash			{ get; private set; }
	protected int attackHash			{ get; private set; }
	
	// To Reset all parameters when reusing the animator
	protected AnimatorControllerParameter[] m_AnimatorParameters	{ get; private set; }
	
	#region Enemy Status
	public bool isTaunting				{ get; private set; }
	public bool isPortaling				{ get; set; }
	public bool isJumping				{ get; set; }
	public bool isClimbing				{ get; set; }
	public bool isInAir					{ get; set; }
	public bool isMovingWithPurpose		{ get; protected set; }
	public bool isFrozen				{ get { return freezeDriver != null && freezeDriver.isFrozen; } }
	public bool isStunned				{ get { return stunDriver != null && stunDriver.isStunned; } }
	public bool isShocked				{ get { return shockDriver != null && shockDriver.isShocked; } }
	/// <summary>
	/// Reads the health component directly, so it has no null check like the driver-based flags
	/// above.
	/// </summary>
	public bool isDead					{ get { return unitHealth.isDead; } }
	
	/// <summary>
	/// True if any single blocking state holds. Update uses it to pause stuck detection, and
	/// canMove builds on it.
	/// </summary>
	protected virtual bool isBusy
	{
		get { return isTaunting || isPortaling || isJumping || isClimbing || isInAir || isDead || isFrozen || isStunned || isShocked; }
	}
	/// <summary>
	/// Layer 0 is taken as movement and layer 2 as death, matching the state hashes compared below.
	/// </summary>
	public virtual bool canMove
	{
		get
		{
			m_MovementState = UnitAnimator.GetCurrentAnimatorStateInfo(0);
			m_DeathState = UnitAnimator.GetCurrentAnimatorStateInfo(2);
			if (showDebugInfo)
			{
				if (isFrozen)
					Debug.Log("isFrozen");
				if (isStunned)
					Debug.Log("isStunned");
				if (isShocked)
					Debug.Log("isShocked");
				if (isPortaling)
					Debug.Log("isPortaling");
				if (isTaunting)
					Debug.Log("isTaunting");
				if (isInAir)
					Debug.Log("isInAir");
				if (isJumping)
					Debug.Log("isJumping");
				if (m_NumberOfWaits != 0)
					Debug.Log("m_NumberOfWaits");
				if (isDead)
					Debug.Log("isDead");
				if (m_MovementState.shortNameHash != locomotionHash)
					Debug.Log("m_MovementState.shortNameHash != locomotionHash");
				if (m_DeathState.shortNameHash != nothingHash)
					Debug.Log("m_DeathState.shortNameHash != nothingHash");
				if (UnitAnimator.IsInTransition(0))
					Debug.Log("unitAnimator.IsInTransition(0)");
				if (UnitAnimator.IsInTransition(2))
					Debug.Log("unitAnimator.IsInTransition(2)");
			}
			// Example: a unit that is alive, idle and playing Locomotion on layer 0 can still not
			// move if a PauseNavigation wait is pending or layer 2 is mid-transition.
			return  (!isBusy) && 
					m_NumberOfWaits == 0 &&
					m_MovementState.shortNameHash == locomotionHash && 
					m_DeathState.shortNameHash == nothingHash && // don't move if dead
					!UnitAnimator.IsInTransition(0) && // don't move if starting a new layer; movement
					!UnitAnimator.IsInTransition(2);  // don't move if starting a new layer; death
		}
	}
	#endregion
	
	/// <summary>
	/// Raised from BroadcastDeath once per OnDeath call, with the dying enemy as argument.
	/// </summary>
	public static event System.Action<Enemy> OnKilled;
	// Methods
	#region Initialization
		
	protected virtual void Awake()
	{
		// Cached so ResetAllParameters can restore every parameter when the unit is reused or
		// reset.
		m_AnimatorParameters = UnitAnimator.parameters;
		unitMovement = new ActionMovement();

		// Runs once per instance because it is called from Awake, so a pooled unit keeps its
		// collider registrations across reuse.
		GetColliders();

		deathFadeOutLerp = 0;
		
		excitedTauntHash	= Animator.StringToHash("ExcitedTaunt");
		isTauntingHash		= Animator.StringToHash("IsTaunting");
		shockedHash			= Animator.StringToHash("Shocked");
		poisonedHash		= Animator.StringToHash("Poisoned");
		frozenHash			= Animator.StringToHash("Frozen");
		stunnedHash			= Animator.StringToHash("Stunned");
		explodedHash		= Animator.StringToHash("Exploded");
		speedHash			= Animator.StringToHash("MovementSpeed");
		angleHash			= Animator.StringToHash("MovementAngle");
		hitFlinchHash		= Animator.StringToHash("HitFlinch");
		deathIndexHash		= Animator.StringToHash("DeathIndex");
		// A shader property id, not an animator hash. FadeOutBodyRoutine and OnFastInstantiate
		// write the fade amount to the material with it.
		deathFadeOutHash	= Shader.PropertyToID("_DeathLerp");
		threatenHash		= Animator.StringToHash("Threaten");
		attackHash			= Animator.StringToHash("Attack");
		nothingHash			= Animator.StringToHash("Nothing");
		locomotionHash		= Animator.StringToHash("Locomotion");
		climbingHash		= Animator.StringToHash("Climbing");
		flyingHash			= Animator.StringToHash("Flying");
		
		unitHealth.Init();
		

		// Init the drivers
		// Create a material instance in these too
		if (!CreateAndApplyMaterialInstance())
			Debug.LogError(logPrefix + "EffectDrivers will not be properly init'd due to missing Material instance");
		
		// Not always needed, but useful for common state checking
		InitDriver(ref m_PoisonDriver);
		// These run after CreateAndApplyMaterialInstance because each driver is given
		// m_UnitMaterialInstance, which would otherwise still be null.
		InitDriver(ref m_ShockDriver);
		InitDriver(ref m_FreezeDriver);
		InitDriver(ref m_StunDriver);
	}
	
	public void GetColliders()
	{
		// Rebuilt on every call, but the value depends only on the layer name, so repeated calls
		// give the same mask.
		layerMask = 1 << LayerMask.NameToLayer(LayerName);
		StartCoroutine(GettingColliders());
	}
	private IEnumerator GettingColliders()
	{
		// The pools may be created after this enemy wakes, so registration waits a frame at a time
		// until both singletons exist.
		while(ArrowPools.Instance == null || EnemyPools.Instance == null)
		{
			yield return null;
		}
		
		// The true argument includes inactive children, so colliders that are switched off now are
		// still registered.
		var colliders = gameObject.GetComponentsInChildren<Collider>(true);
		for (int i = 0; i < colliders.Length; i++)
		{
			// Only colliders on the enemy layer are mapped back to this unit, for the overlap
			// queries and for arrow hits.
			if(colliders[i].gameObject.layer == Layer)
			{
				EnemyPools.Instance.enemyColliders.Add(colliders[i], this);
				ArrowPools.Instance.iHittableColliders.Add(colliders[i], this);
			}
		}
	}
	
	protected virtual void Start()
	{
		// Cached for TauntRoutine, which aims at the player's position.
		playerTransform = Player.Instance.transform;
	}

	public virtual void ReachedPoint()
	{
		// Arriving at a point counts as progress, so the stuck timer and reference position start
		// over from here.
		m_StuckTime = 0f;
		m_StuckPosition = transform.position;
	}

	#endregion

	#region State Machine
	public void SetDestiny(Transform target)
	{
		// Stopping first ends a running TauntRoutine so it cannot keep the unit facing the player
		// after a new target is set.
		if (isTaunting)
			StopTaunting();
		
		m_NavPather.SeekDestiny(target, false);
		isMovingWithPurpose = true;
	}
	public void ClearDestiny()
	{
		isMovingWithPurpose = false;
		m_NavPather.StopSeekingDestiny();
	}
	public void ResetAndSeekPlayer()
	{
		// Clears invulnerability, taunting and every animator parameter, then forces Locomotion
		// from its start on layer 0 before handing navigation back to the pather.
		unitHealth.isInvulnerable = false;
		StopTaunting();
		UnitAnimator.ResetAllParameters(m_AnimatorParameters);
		UnitAnimator.Play(locomotionHash, 0, 0f);
		m_NavPather.SeekPlayer();
	}
	
	protected virtual void OnTriggerEnter(Collider other)
	{
		// Only the player's layer sets the proximity flag. OnTriggerExit clears it the same way,
		// and OnFastDestroy clears it for pooled units that get no exit.
		if(other.gameObject.layer == Player.Layer)
		m_NavPather.isCloseToPlayer = true;
	}
	
	protected virtual void OnTriggerExit(Collider other)
	{
		if(other.gameObject.layer == Player.Layer)
		m_NavPather.isCloseToPlayer = false;
	}
	
	#endregion
	
	#region Actions
	public void SetRoute(Vector3 spawnPoint, SWS.PathManager pathManager)
	{
		// TELEPORT NAVAGENT TO SPAWNPOINT HERE
		m_NavPather.TeleportNavAgent(spawnPoint);
		
		// The transform is moved as well as the agent, and the stuck reference and lifetime clock
		// both start from this spawn point.
		transform.position = spawnPoint;
		m_StuckPosition = spawnPoint;
		m_StuckTime = 0f;
		
		spawnTime = Time.time;
		// Every spawn starts facing 180 degrees about the world Y axis.
		transform.rotation = Quaternion.Euler(0, 180, 0);
		UnitAnimator.ResetAllParameters(m_AnimatorParameters);
		UnitAnimator.Play(locomotionHash, 0, 0f);
		// The agent is enabled only after the animator is back in Locomotion, then the path is
		// followed.
		m_NavPather.EnableNavAgent();
		m_NavPather.FollowPath(pathManager);
	}
	public void StopTaunting()
	{
		// Clears all taunt state at once. The ExcitedTaunt bool is touched only if this animator
		// defines it.
		isTaunting = false;
		m_TauntsRemaining = 0;
		UnitAnimator.SetBool(isTauntingHash, false);
		if (UnitAnimator.HasParameterOfType(m_AnimatorParameters, excitedTauntHash, AnimatorControllerParameterType.Bool))
			UnitAnimator.SetBool(excitedTauntHash, false);
		
		// When TauntRoutine ends itself, it nulls this first, so this branch does not stop the
		// routine that is calling it.
		if (TauntRoutineRef != null)
		{
			StopCoroutine(TauntRoutineRef);
			TauntRoutineRef = null;
		}
	}
	public void Taunt(uint numberOfTaunts = 99)
	{
		// Ignores a new taunt while one runs and ignores a zero count. The default of 99 makes a
		// taunt that is in practice ended by StopTaunting.
		if (isTaunting || numberOfTaunts == 0)
			return;
		
		TauntRoutineRef = StartCoroutine(TauntRoutine(numberOfTaunts, isTauntingHash));
	}
	
	private IEnumerator TauntRoutine(uint numberOfTaunts, int hash)
	{
		// TauntRoutine exits once DoneTaunting has been called numberOfTaunts times, or when
		// StopTaunting zeroes the count. Example: Taunt(3) needs three DoneTaunting calls.
		isTaunting = true;
		m_TauntsRemaining = numberOfTaunts;
		UnitAnimator.SetBool(hash, true);
		
		// Y is zeroed on both points so the unit turns only about the vertical axis, however
		// different their heights are.
		var 		flatPosition		= transform.position;
		flatPosition.y = 0;
		var 		flatPlayerPosition	= playerTransform.position;
		flatPlayerPosition.y = 0;
		var 		directionToPlayer	= SimpleMath.NormalizedDirectionTo(
													flatPosition,
													flatPlayerPosition);
		// The facing is computed once, so the unit turns toward where the player stood when the
		// taunt began.
		var			desiredRotation		= Quaternion.LookRotation(directionToPlayer, Vector3.up);
		var			transformCache		= transform;
		
		// Speed and angle go to 0 so the locomotion blend stops while the agent is halted.
		m_NavPather.StopNavAgent();
		UnitAnimator.SetFloat(speedHash, 0);
		UnitAnimator.SetFloat(angleHash, 0);
		
		while (m_TauntsRemaining > 0)
		{
			// Turns at up to 90 degrees per second. Example: a 180 degree turn takes about two
			// seconds.
			transformCache.rotation = Quaternion.RotateTowards(
													transformCache.rotation,
													desiredRotation,
													90 * Time.deltaTime);
			yield return null;
		}
		
		// The nav agent is resumed only on this normal exit, because a coroutine stopped with
		// StopCoroutine never reaches this line.
		m_NavPather.ResumeNavAgent();
		TauntRoutineRef = null;
		StopTaunting();
	}

	public void ExcitedTaunt(uint numberOfTaunts = 99)
	{
		if (isTaunting || numberOfTaunts == 0)
			return;
			
		// Falls back to the plain taunt bool on animators that lack an ExcitedTaunt bool.
		if (UnitAnimator.HasParameterOfType(m_AnimatorParameters, excitedTauntHash, AnimatorControllerParameterType.Bool))
			TauntRoutineRef = StartCoroutine(TauntRoutine(numberOfTaunts, excitedTauntHash));
		else
			TauntRoutineRef = StartCoroutine(TauntRoutine(numberOfTaunts, isTauntingHash));
	}

	public void ChangeSpeed(float speed)
	{
		m_NavPather.SetPreferredSpeed(speed);
	}

	public void DoneTaunting()
	{
		// Guarded so the unsigned counter never wraps below 0 when extra calls arrive.
		if (m_TauntsRemaining > 0)
			--m_TauntsRemaining;
	}
	#endregion

	#region Timing Methods
	protected void Update()
	{
		// Drivers tick before damage, so driver state is current when UpdateDamage runs.
		// Everything after this runs only while the unit is alive.
		UpdateEffectDrivers();
		UpdateDamage();
		
		if (!unitHealth.isDead)
		{
			UpdateAttack();
			
			// Stuck time builds up only while the unit is free and has no destiny. Any busy or
			// purposeful frame restarts the timer from the current position.
			if (!isBusy && !isMovingWithPurpose)
			{
				m_StuckTime += Time.deltaTime;
				if (m_StuckTime > stuckTimer)
				{
					// After five seconds this check runs every frame until OnStuck resets the
					// timer, but it fires only if the unit is within one unit of where the timer
					// started.
					if (Vector3.Distance(transform.position, m_StuckPosition) < 1f)
					{
						OnStuck();
					}
				}
			}
			else 
			{
				m_StuckTime = 0;
				m_StuckPosition = transform.position;
			}

			// The && short-circuits, so Kill is called only after the lifetime has passed. The
			// damage type is set to Physical because OnDeath picks the animation and loot from it.
			if (Time.time > spawnTime + maxTimeAlive && unitHealth.Kill() == HealthComponent.Result.Died)
			{
				m_FrameHitInfo.DamageType = DamageType.Physical;
				OnDeath();
				if (UnityEngine.Debug.isDebugBuild)
					Debug.LogWarning(transform.name + "'s max Time Alive timer has run out and is now dead");
			}

			// Kill is called only when the debug flag is set in a debug build.
			if (UnityEngine.Debug.isDebugBuild && m_Debug_Death && unitHealth.Kill() == HealthComponent.Result.Died)
			{
				OnDeath();
			}
			
			// Reached only while alive. After a death this frame, the hit info is kept for the
			// death routines and cleared in OnFastInstantiate.
			ResetFrame();
		}
	}

	public void OnStuck()
	{
		// Resetting here means the next stuck check waits another five seconds.
		m_StuckTime = 0f;
		m_StuckPosition = transform.position;
		// Gives control of the transform back to the agent, in case a link or throw left it off.
		m_NavPather.NavAgentPositionUpdating(true);
		
		// Reset and Play are used only on an initialized animator.
		if(UnitAnimator.isInitialized)
		{
			UnitAnimator.ResetAllParameters(m_AnimatorParameters);
			UnitAnimator.Play(locomotionHash, 0, 0f);
			if (UnityEngine.Debug.isDebugBuild)
				Debug.LogWarning(transform.name + "'s idle timer has run out and is now resetting animations");
		}

		// Escalates on repeated stuck events. Calls 7 to 12 send the unit after the player, and
		// the 13th kills it outright as a Physical death.
		if(++m_StuckCount > 12 && unitHealth.Kill() == HealthComponent.Result.Died)
		{
			m_FrameHitInfo.DamageType = DamageType.Physical;
			OnDeath();
			if (UnityEngine.Debug.isDebugBuild)
				Debug.LogWarning(transform.name + "'s idle timer has run out and is now dead");
		}
		else if(m_StuckCount > 6 && !unitHealth.isDead)
		{
			m_NavPather.SeekPlayer();
			if (UnityEngine.Debug.isDebugBuild)
				Debug.LogWarning(transform.name + "'s idle timer has run out and is now seeking player");
		}
	}

	
	protected void ResetFrame()
	{
		m_FrameHitInfo.Reset();
		
		// Example: two Explode calls in one frame set this to 2. That frame's ResetFrame lowers it
		// to 1, and the next frame's ResetFrame clears the trigger and reaches 0.
		switch (m_ExplodeTriggerFrameAllowance)
		{
			case 0:
				break;
			case 1:
				UnitAnimator.ResetTrigger(explodedHash);
				--m_ExplodeTriggerFrameAllowance;
				break;
			default:
				--m_ExplodeTriggerFrameAllowance;
				break;
		}
	}
	
	protected void UpdateEffectDrivers()
	{
		var deltaTime = Time.deltaTime;
		if (poisonDriver != null)
		{
			poisonDriver.UpdateState(deltaTime);
			// The animator bool is written only when it differs from the driver state.
			if (UnitAnimator.GetBool(poisonedHash) != poisonDriver.isPoisoned)
				UnitAnimator.SetBool(poisonedHash, poisonDriver.isPoisoned);
		}
		if (shockDriver != null)
		{
			shockDriver.UpdateState(deltaTime);
			if (UnitAnimator.GetBool(shockedHash) != shockDriver.isShocked)
				UnitAnimator.SetBool(shockedHash, shockDriver.isShocked);
		}
		if (freezeDriver != null)
		{
			freezeDriver.UpdateState(deltaTime);
			if (UnitAnimator.GetBool(frozenHash) != freezeDriver.isFrozen)
				UnitAnimator.SetBool(frozenHash, freezeDriver.isFrozen);
		}
		if (stunDriver != null)
		{
			stunDriver.UpdateState(deltaTime);
			if (UnitAnimator.GetBool(stunnedHash) != stunDriver.isStunned)
				UnitAnimator.SetBool(stunnedHash, stunDriver.isStunned);
		}
	}
	#endregion

	#region Health & Damage
	protected void UpdateDamage()
	{
		// A critical hit kills outright whatever the summed damage is, and skips TakeDamage.
		if (m_FrameHitInfo.Critical)
		{
			if (unitHealth.Kill() == HealthComponent.Result.Died)
			{
				OnDeath();
			}
			return;
		}

		// No damage this frame means no flinch and no sound.
		if (m_FrameHitInfo.Damage == 0)
			return;

		// Results other than Damaged and Died cause no reaction here.
		var result = unitHealth.TakeDamage(m_FrameHitInfo.Damage);

		switch (result)
		{
			case HealthComponent.Result.Damaged:
				OnDamaged();
				break;
			case HealthComponent.Result.Died:
				OnDeath();
				break;
		}
	}

	public IEnumerator PauseNavigation(float time)
	{
		// Counted so overlapping pauses stack. The agent resumes only when the last one ends and
		// the unit is alive. Example: freeze then shock gives 2, and only the second to finish
		// resumes.
		m_NumberOfWaits++;
		m_NavPather.StopNavAgent();
		
		// Waits out every freeze, stun and shock before starting the extra delay, which is 0 for
		// the effect methods below.
		while (isFrozen || isStunned || isShocked)
			yield return null;
		
		yield return new WaitForSeconds(time);
		
		// OnFastDestroy stops this coroutine, so OnFastInstantiate zeroes the counter rather than
		// relying on this decrement.
		m_NumberOfWaits--;
		if (m_NumberOfWaits == 0 && !isDead)
			m_NavPather.ResumeNavAgent();
	}
	
	
	protected virtual void OnDamaged()
	{
		// Speed drops by a fifth but not below 1. Example: 5 becomes 4, 1 stays 1, and 0 becomes
		// 1.
		var speed = UnitAnimator.GetFloat(speedHash);
		UnitAnimator.SetFloat(speedHash, Mathf.Max(speed * .8f, 1));

		if (isTaunting)
			StopTaunting();
		
		PlayHitSound();
		UnitAnimator.SetTrigger(hitFlinchHash);
	}
	
	
	protected void OnDeath()
	{
		// Effects, score, loot and the death animation all read m_FrameHitInfo, so it must still
		// hold this frame's hits at this point.
		ShowDeathEffects(m_FrameHitInfo);
		
		ScoreController.Score += ScoreController.CalculateScore(m_FrameHitInfo, enemyType);
		StatsRecorder.IncrementDeath(enemyType);
		// Set by Poison when it was given hit info.
		if (m_SpawnFungiOnDeath)
		{
			var pool = EffectPools.GetPool(EffectType.FungiMine);
			var fungiMine = pool.FastInstantiate<FungiMine>(transform.position, Quaternion.identity);
			fungiMine.AlignToGround();
		}
		m_NavPather.StopAllNavigation();
		BroadcastDeath();
		
		PlayDeathAnimation();
		// Loot drops only for Physical deaths, which includes the timeout and stuck kills because
		// they set that type.
		if (lootDropper != null && m_FrameHitInfo.DamageType == DamageType.Physical)
			lootDropper.DropLoot(transform.position);
	}
	
	protected virtual void PlayDeathAnimation()
	{
		UnitAnimator.SetFloat(speedHash, 0);
		UnitAnimator.SetFloat(angleHash, 0);
		
		// A unit that is airborne, climbing or jumping falls to the ground first, and
		// FallToDeathRoutine starts the fade itself.
		if (isInAir || isClimbing || isJumping)
		{
			StartCoroutine(FallToDeathRoutine());
		}
		else
		{
			// Collisions are turned off so the corpse stops blocking and stops being hit.
			if (_rigidbody != null)
				_rigidbody.detectCollisions = false;
			if (TauntRoutineRef != null)
			{
				StopCoroutine(TauntRoutineRef);
				TauntRoutineRef = null;
			}
			
			PlayScreamAndFall();
			
			// Damage types not listed here leave DeathIndex unchanged.
			switch (m_FrameHitInfo.DamageType)
			{
				case DamageType.Explosive:	UnitAnimator.SetInteger(deathIndexHash, m_ExplosiveDeathIndex);	break;
				case DamageType.Shock:		UnitAnimator.SetInteger(deathIndexHash, m_ShockDeathIndex);		break;
				case DamageType.Poison:		UnitAnimator.SetInteger(deathIndexHash, m_PoisonDeathIndex);	break;
				case DamageType.Frost:		UnitAnimator.SetInteger(deathIndexHash, m_FreezeDeathIndex);	break;
				case DamageType.Physical:
					if (m_FrameHitInfo.Critical)
						UnitAnimator.SetInteger(deathIndexHash, m_HeadshotDeathIndex);
					else
						UnitAnimator.SetInteger(deathIndexHash, m_BodyShotDeathIndex);
					break;
				// With no damage type, the state of the drivers decides the animation, checked in
				// this order: stun or freeze, then poison, then shock.
				case DamageType.None:
					if ((stunDriver != null && stunDriver.isStunned) || (freezeDriver != null && freezeDriver.isFrozen))
						UnitAnimator.SetInteger(deathIndexHash, m_DeadOnGroundIndex);
					else if (poisonDriver != null && poisonDriver.isPoisoned)
						UnitAnimator.SetInteger(deathIndexHash, m_PoisonDeathIndex);
					else if (shockDriver != null && shockDriver.isShocked)
						UnitAnimator.SetInteger(deathIndexHash, m_ShockDeathIndex);
					else
						UnitAnimator.SetInteger(deathIndexHash, m_DeadOnGroundIndex);
					break;
			}
			
			// The fade waits for the death state's length plus 1 s, then fades for 1 s before going
			// back to the pool.
			StartCoroutine(FadeOutBodyRoutine(1));
		}
	}
	
	protected virtual IEnumerator FallToDeathRoutine()
	{
		// The transform is moved by hand each physics step rather than by the Rigidbody.
		var unitTransform = transform;
		var unitPosition = unitTransform.position;
		var groundHeight = 0f;
		
		UnitAnimator.SetInteger(deathIndexHash, m_FallingBackwardLoopIndex);
		// Loops until the unit is at or below the latest ground height. If no ground is ever hit,
		// that height stays 0.
		while (unitPosition.y > groundHeight && !Mathf.Approximately(unitPosition.y, groundHeight))
		{
			RaycastHit hitInfo;
			// The downward ray is cast again each step, so the target height follows the ground
			// under the moving unit.
			if (Physics.Raycast(unitPosition, Vector3.down, out hitInfo, Mathf.Infinity, fallingLayerMask))
				groundHeight = hitInfo.point.y;
			
			// The step is a fixed velocity, not an acceleration. With gravity (0, -9.81, 0) and a
			// 0.02 s step, the unit moves about 0.196 down and 0.16 backward per step.
			unitPosition += (Physics.gravity - unitTransform.forward * 8) * Time.fixedDeltaTime;
			unitTransform.position = unitPosition;
			
			yield return new WaitForFixedUpdate();
		}
		// Snaps to the ground so any overshoot from the last step is removed.
		unitPosition.y = groundHeight;
		unitTransform.position = unitPosition;
		
		UnitAnimator.SetInteger(deathIndexHash, m_HitGroundDeathIndex);
		
		// The agent is moved to the landing point.
		m_NavPather.TeleportNavAgent(transform.position);
		if (_rigidbody != null)
			_rigidbody.detectCollisions = false;
			
		StartCoroutine(FadeOutBodyRoutine(1));
	}
	
	
	/// <summary>
	/// Waits afterSeconds past the length of the death state, which the animator enters on its next
	/// update.
	/// </summary>
	protected IEnumerator FadeOutBodyRoutine(float afterSeconds)
	{
		// Driver particles stop at once, before the corpse starts waiting.
		StopAllDriverParticleEffects();
		yield return null;
		// During a transition the next state's length is used, because that is the death state
		// being entered.
		AnimatorStateInfo deathState = UnitAnimator.IsInTransition(2) ? UnitAnimator.GetNextAnimatorStateInfo(2) : UnitAnimator.GetCurrentAnimatorStateInfo(2);
		yield return new WaitForSeconds(deathState.length + afterSeconds);
		
		// Without a material instance the fade is skipped and the unit returns to the pool
		// straight after the wait.
		if (m_UnitMaterialInstance != null)
		{
			deathFadeOutLerp = 0;
			var fadeOutTime = 1f;
			
			// Fades over one second. Approximately stops the loop when floating-point sums land
			// just short of 1.
			while (deathFadeOutLerp < 1 && !Mathf.Approximately(deathFadeOutLerp, 1))
			{
				deathFadeOutLerp += Time.deltaTime / fadeOutTime;
				m_UnitMaterialInstance.SetFloat(deathFadeOutHash, Mathf.Clamp01(deathFadeOutLerp));
				
				yield return null;
			}
		}
		
		// Returns the object to the pool for its enemyType, which calls OnFastDestroy.
		gameObject.FastDestroy(enemyType);
	}

	protected void StopAllDriverParticleEffects()
	{
		if (stunDriver != null)
			stunDriver.StopParticleEffect();
		if (freezeDriver != null)
			freezeDriver.StopParticleEffect();
		if (shockDriver != null)
			shockDriver.StopParticleEffect();
		if (poisonDriver != null)
			poisonDriver.StopParticleEffect();
	}

	#endregion

	#region Hit Info VFX
	
	private static EffectType previousHitStreakEffect	= EffectType.None;
	/// <summary>
	/// Static so one hit-streak record is shared by all enemies. A streak effect plays only when it
	/// differs from the one seen at the previous death.
	/// </summary>
	public static void ShowDeathEffects(HitInfo hitInfo)
	{
		var hitStreak = ScoreController.GetHitStreakEffect(hitInfo.HitStreak);
		// Counts the bonus events in this kill. With more than one, the long-shot and multi-shot
		// particles get velocity so they do not overlap. Example: ricochet plus long shot gives 2.
		var amount = 0;
		if (hitInfo.Ricochetted)
		{
			++amount;
			StatsRecorder.IncrementStat(StatsNumber.RicochetHits);
		}
		if (hitInfo.Longshot)
		{
			++amount;
			StatsRecorder.IncrementStat(StatsNumber.LongShots);
		}
		if (hitStreak != EffectType.None && hitStreak != previousHitStreakEffect)
		{
			++amount;
		}
		
		if (hitInfo.Ricochetted)
			SpawnRicochetEffect(hitInfo.Position);
		if (hitInfo.Longshot)
			SpawnLongShotEffect(hitInfo.Position, amount > 1);
		// Only one sound plays, in this priority: a new streak, then ricochet, then long shot.
		if (hitStreak != EffectType.None && hitStreak != previousHitStreakEffect)
			SpawnMultiShotEffect(hitStreak, hitInfo.Position, amount > 1);
		
		// Play Sounds
		if (hitStreak != EffectType.None && hitStreak != previousHitStreakEffect)
			AudioEffectsPlayer.Instance.PlayMultiShot(hitStreak);
		else if (hitInfo.Ricochetted)
			AudioEffectsPlayer.Instance.PlayRicochetShot();
		else if (hitInfo.Longshot)
			AudioEffectsPlayer.Instance.PlayLongShot();
		
		
		// Updated even when the streak is None, so that after a break the same streak counts as
		// new.
		previousHitStreakEffect = hitStreak;
	}
	private static void SpawnLongShotEffect(Vector3 position, bool move)
	{
		var pool = EffectPools.GetPool(EffectType.LongShot);
		if (pool != null)
		{
			var particleSystem = pool.FastInstantiate<ParticleSystem>(position, Quaternion.Euler(-90, 0, 0));
			if (particleSystem != null)
			{
				var velocity = particleSystem.velocityOverLifetime;
				// velocityOverLifetime returns a module handle, so this setting applies to the
				// pooled system.
				velocity.enabled = move;
				particleSystem.Play();
			}
		}
	}
	private static void SpawnMultiShotEffect(EffectType effect, Vector3 position, bool move)
	{
		var pool = EffectPools.GetPool(effect);
		if (pool != null)
		{
			var particleSystem = pool.FastInstantiate<ParticleSystem>(position, Quaternion.Euler(-90, 0, 0));
			if (particleSystem != null)
			{
				var velocity = particleSystem.velocityOverLifetime;
				velocity.enabled = move;
				particleSystem.Play();
			}
		}
	}
	private static void SpawnRicochetEffect(Vector3 position)
	{
		var pool = EffectPools.GetPool(EffectType.RicochetEffect);
		if (pool != null)
		{
			pool.FastInstantiate(position, Quaternion.Euler(-90, 0, 0));
		}
	}
	#endregion
	
	#region Interface Methods
	public virtual void Hit(HitInfo hitInfo)
	{
		if (unitHealth.isDead)
			return;

		// Damage adds up across hits in a frame. The other fields are overwritten, so the last hit
		// decides type, crit and position.
		m_FrameHitInfo.Damage += hitInfo.Damage;
		m_FrameHitInfo.DamageType = hitInfo.DamageType;
		m_FrameHitInfo.Critical = hitInfo.Critical;
		m_FrameHitInfo.Longshot = hitInfo.Longshot;
		m_FrameHitInfo.Ricochetted = hitInfo.Ricochetted;
		m_FrameHitInfo.HitStreak = hitInfo.HitStreak;
		m_FrameHitInfo.Position = hitInfo.Position;
	}

	public void Poison(uint damagePerTick, uint numberOfTicks, HitInfo? hitInfo)
	{
		if (poisonDriver != null)
		{
			// The hit info is passed on only when given. Either way, ApplyEffect is called with
			// the new damage and tick count.
			if (hitInfo.HasValue)
				poisonDriver.SetHitInfo(hitInfo.Value);

			if (!poisonDriver.isPoisoned)
			{
				poisonDriver.ApplyEffect(damagePerTick, numberOfTicks);
			}
			else
			{
				poisonDriver.ApplyEffect(damagePerTick, numberOfTicks);
			}
		}
		// A poison with hit info marks the unit to leave a fungi mine on death, and a later poison
		// without hit info clears that mark.
		m_SpawnFungiOnDeath = hitInfo.HasValue;
	}

	public virtual void Shock(uint initialDamage, uint shockTicks)
	{
		// Added to this frame's damage, and the type becomes Shock even if other hits landed this
		// frame.
		m_FrameHitInfo.Damage += initialDamage;
		m_FrameHitInfo.DamageType = DamageType.Shock;

		if (shockDriver != null)
		{
			shockDriver.ApplyEffect(null, shockTicks);
			// Pauses navigation until the shock wears off, with no extra delay.
			StartCoroutine(PauseNavigation(0));
		}
	}

	public virtual void Explode(uint initialDamage, uint stunTicks)
	{
		// Counted so ResetFrame keeps the Exploded trigger set for as many frames as Explode
		// calls.
		++m_ExplodeTriggerFrameAllowance;
		m_FrameHitInfo.Damage += initialDamage;
		m_FrameHitInfo.DamageType = DamageType.Explosive;
		
		if (stunDriver != null)
		{
			stunDriver.ApplyEffect(null, stunTicks);
			StartCoroutine(PauseNavigation(0));
		}
		
		UnitAnimator.SetTrigger(explodedHash);
	}

	public virtual void Freeze(uint initialDamage, uint freezeTicks)
	{
		m_FrameHitInfo.Damage += initialDamage;
		m_FrameHitInfo.DamageType = DamageType.Frost;

		if (freezeDriver != null)
		{
			freezeDriver.ApplyEffect(null, freezeTicks);
			StartCoroutine(PauseNavigation(0));
		}
	}
	#endregion

	#region FastPoolItem
	public virtual void OnFastInstantiate()
	{
		// Clears all per-life counters so a reused unit starts with no stuck history, pauses or
		// pending explosion.
		m_StuckTime = 0f;
		m_StuckPosition = transform.position;
		m_StuckCount = 0;
		m_NumberOfWaits = 0;
		m_ExplodeTriggerFrameAllowance = 0;
		
		m_FrameHitInfo.Reset();
		unitHealth.Reset();
		
		if (_rigidbody != null)
			_rigidbody.detectCollisions = true;
		
		// OnFastDestroy disabled the animator, so it is re-enabled before its state is read.
		UnitAnimator.enabled = true;
		if (UnitAnimator.isInitialized)
		{
			m_MovementState = UnitAnimator.GetCurrentAnimatorStateInfo(0); 
			m_DeathState = UnitAnimator.GetCurrentAnimatorStateInfo(2);
		}
		else
			Debug.LogWarning(transform.name + "'s animator is not initialized");
		
		deathFadeOutLerp = 0f;
		// Sets the fade back to 0 so a unit that faded out on death is visible again.
		if (m_UnitMaterialInstance != null)
			m_UnitMaterialInstance.SetFloat(deathFadeOutHash, 0f);
	}
	
	public virtual void OnFastDestroy()
	{
		// Ends taunts, pauses, falls and fades, which is why their counters and handles are reset
		// here and in OnFastInstantiate.
		StopAllCoroutines();

		if (m_NavPather != null)
		{
			m_NavPather.StopAllNavigation();
			m_NavPather.DisableNavAgent();
			// A pooled unit gets no trigger exit, so it would come back still close to the player.
			m_NavPather.isCloseToPlayer = false;
			// A unit that died crossing a link or thrown never got its agent back; it would come back stuck.
			m_NavPather.NavAgentPositionUpdating(true);
		}
		
		if (_rigidbody != null)
			_rigidbody.detectCollisions = true;
		
		// Movement flags are cleared because no coroutine will clear them after StopAllCoroutines.
		m_StuckCount = 0;
		isPortaling = false;
		isJumping = false;
		isClimbing = false;
		isInAir = false;
		isTaunting = false;
		isMovingWithPurpose = false;
		m_SpawnFungiOnDeath = false;
		TauntRoutineRef = null;
		// Parameters are reset while the animator is still enabled, then it is disabled until
		// OnFastInstantiate.
		if (UnitAnimator.isInitialized)
		{
			UnitAnimator.ResetAllParameters(m_AnimatorParameters);
			UnitAnimator.enabled = false;
		}
		
		if (poisonDriver != null)
			poisonDriver.Reset();
		if (shockDriver != null)
			shockDriver.Reset();
		if (freezeDriver != null)
			freezeDriver.Reset();
		if (stunDriver != null)
			stunDriver.Reset();
	}
	#endregion
	
	private void BroadcastDeath()
	{
		// Subscribers are copied into no list. They run here, during OnDeath, before the death
		// animation starts.
		if (OnKilled != null)
			OnKilled(this);
	}


	#region Query Utility
	public static List<Enemy> OverlapSphere(Vector3 position, float radius)
	{
		var list = new List<Enemy>();
		// Uses the shared static mask, so results depend on GetColliders having run at least once.
		var colliders = Physics.OverlapSphere(position, radius, layerMask);
		for (int i = 0; i < colliders.Length; i++)
		{
			var dict = EnemyPools.Instance.enemyColliders;
			// A unit with several colliders in range is added once, and dead units are skipped.
			if (dict.ContainsKey(colliders[i]) && !list.Contains(dict[colliders[i]]) && !dict[colliders[i]].unitHealth.isDead)
				list.Add(dict[colliders[i]]);
		}
		return list;
	}

	public static Enemy SphereCast(Vector3 position, Vector3 direction, float maxDistance, float radius)
	{
		RaycastHit hitInfo;
		if (Physics.SphereCast(position, radius, direction, out hitInfo, maxDistance, layerMask))
		{
			// Only the first collider hit is considered. If it is unregistered or dead, null is
			// returned without looking past it.
			if (EnemyPools.Instance.enemyColliders.ContainsKey(hitInfo.collider) && !EnemyPools.Instance.enemyColliders[hitInfo.collider].unitHealth.isDead)
				return EnemyPools.Instance.enemyColliders[hitInfo.collider];
		}
		return null;
	}
	#endregion
	
	#region Utility
	private void InitDriver<driverType>(ref driverType driver) where driverType : IEffectDriver
	{
		// The parameter is passed by ref so a driver found in the children is stored back into the
		// serialized field, which the driver properties read.
		if (driver == null)
		{
			Debug.LogWarning(logPrefix + typeof(driverType) + " Driver is not linked, searching children.");
			driver = GetComponentInChildren<driverType>();
			if (driver == null)
			{
				Debug.LogError(logPrefix + "Failed to init " + typeof(driverType) + " driver; is not linked, could not be found.");
				return;
			}
		}
		// Called even when the material instance is null, which Awake has already logged as an
		// error.
		driver.Init(this, m_UnitMaterialInstance);
	}
	private bool CreateAndApplyMaterialInstance()
	{
		if (unitMaterialPrefab != null)
		{
			// A per-unit copy, so the death fade on one unit does not change others that share the
			// prefab material.
			if (m_UnitMaterialInstance == null)
				m_UnitMaterialInstance = UnityEngine.Object.Instantiate(unitMaterialPrefab);
			else
				Debug.LogWarning(logPrefix + "Will not create instance because Material instance is not null. CreateAndApply may be being called too many times.");
		}
		else
			Debug.LogError(logPrefix + "Material prefab is not linked.");
		
		if (m_UnitMaterialInstance != null)
		{
			// Only the first renderer of each LOD gets the instance. Returns true whenever an
			// instance exists, new or earlier.
			var lods = UnitLODGroup.GetLODs();
			for (int i = 0; i < lods.Length; i++)
			{
				var renderer = lods[i].renderers[0];
				renderer.sharedMaterial = m_UnitMaterialInstance;
			}
			return true;
		}
		else
			Debug.LogError(logPrefix + "Failed to CreateAndApplyMaterialInstance, Material instance is null.");
		return false;
	}
	#endregion
}
