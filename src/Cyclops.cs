using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Archery;
using Archery.Volume;

public class Cyclops : Enemy {
	private const string _logPrefix = "Cyclops: ";
	public override string logPrefix { get { return _logPrefix; } }
    public override Enemy.Type enemyType { get { return Enemy.Type.Cyclops; } }

    [SerializeField] protected AttackDriver attackDriver;
	[SerializeField] protected CyclopsAudio soundCues;

    [SerializeField] private float m_SearchRadius = 12f;
    [SerializeField] private float m_SearchFrequency = 2f;
	[SerializeField] private Transform throwHand;

	private List<ThrowVolume> m_CurrentThrowVolumes = new List<ThrowVolume>();
	private const string throwVolumeTag = "ThrowVolume";

	public enum ThrowState {
		NotThrowing, Searching, Waiting, Grabbing, Throwing
	}

	// Pre-Cached animation hashes
	private int m_AbortHash;
	private int m_ThrowHash;
	private int m_IsThrowingHash;
	private int m_GrabHash;
	private int m_ThrownGruntDiedHash;
	private int m_ThrownGruntLandedHash;

	private static readonly Quaternion RotationToWall = Quaternion.Euler(0, 180, 0);

	// Keep track of how much time since the last grunt check
	private float m_SearchElapsedTime;

	// Current throwing state
	private ThrowState m_ThrowState;

	// Reference to the grunt we are currently targetting to throw
	private Grunt m_ThrowTarget;

	// Reference to the grunt we are currently throwing
	private Grunt m_ThrownTarget;

    /// <summary>
    /// Any throw state other than NotThrowing counts as busy, so canAttack is false and Attack()
    /// triggers nothing from Searching until the throw ends or is cancelled.
    /// </summary>
    protected override bool isBusy { get { return base.isBusy || m_ThrowState != ThrowState.NotThrowing; } }

	/// <summary>
	/// A throw starts only if the cyclops stands in at least one throw volume, at least one landing
	/// volume exists, and no earlier throw is still being watched.
	/// </summary>
	private bool canThrow {
		get {
			return !isPortaling &&
				!isJumping &&
				!isClimbing &&
				!isInAir &&
				!isDead &&
				!isFrozen &&
				!isStunned &&
				!isShocked &&
				m_ThrowState == ThrowState.NotThrowing &&
				m_ThrownTarget == null &&
				m_CurrentThrowVolumes.Count > 0 &&
				EnemyPools.Instance.landingVolumes.Count > 0;
		}
	}

	public bool canAttack {
		get {
			return !isBusy;
		}
	}

	public override bool canMove {
		get {
			if(showDebugInfo) {
				if(m_ThrowState == ThrowState.Waiting)
					Debug.Log ("m_ThrowState == ThrowState.Waiting");
				if(m_ThrowState == ThrowState.Grabbing)
					Debug.Log ("m_ThrowState == ThrowState.Grabbing");
				if(m_ThrowState == ThrowState.Throwing)
					Debug.Log ("m_ThrowState == ThrowState.Throwing");
			}

			// Searching still allows movement; from Waiting through Throwing the cyclops holds its
			// place so the grunt can reach the throw hand.
			return base.canMove && 
				m_ThrowState != ThrowState.Waiting &&
				m_ThrowState != ThrowState.Grabbing &&
				m_ThrowState != ThrowState.Throwing;
		}
	}

	protected override void Awake() {
		base.Awake();

		// Cache animation hashes
		m_AbortHash = Animator.StringToHash("Abort");
		m_ThrowHash = Animator.StringToHash("Throw");
		m_IsThrowingHash = Animator.StringToHash("IsThrowing");
		m_GrabHash = Animator.StringToHash("Grab");
		m_ThrownGruntDiedHash = Animator.StringToHash("ThrownGruntDied");
		m_ThrownGruntLandedHash = Animator.StringToHash("ThrownGruntLanded");
	}

	protected override void Start() {
		base.Start();

		attackDriver.Init(transform, playerTransform);
	}

	//----------
	// Methods
	//----------
	private void ResetThrowTarget() {
		if(m_ThrowTarget != null) {
            if (!m_ThrowTarget.isDead) {
                m_ThrowTarget.ResetAndSeekPlayer();
            }

			m_ThrowTarget = null;
		}
	}

	/// <summary>
	/// With a target, the grunt and the cyclops are both sent back to seeking the player; without
	/// one, the animator is cleared and Abort fires instead. Either way the state returns to
	/// NotThrowing.
	/// </summary>
	private void CancelThrow() {
		if(m_ThrowTarget != null) {
			ResetThrowTarget();

            if (!isDead) {
                ResetAndSeekPlayer();
            }
		}
        else if (!isDead) {
			UnitAnimator.SetBool(m_IsThrowingHash, false);
			UnitAnimator.ResetTrigger(m_GrabHash);
			UnitAnimator.SetTrigger(m_AbortHash);
		}

		m_ThrowState = ThrowState.NotThrowing;
	}

	protected override void UpdateAttack() {
		switch(m_ThrowState) {
		case ThrowState.NotThrowing:

			// We're not throwing right now, check on attacking
			Attack();

			// Check to see if we can throw
			if(canThrow) {
				// Start searching
				m_SearchElapsedTime = 0;
				m_ThrowState = ThrowState.Searching;
				// Clear triggers left over from an earlier cancel so they cannot fire during the
				// new attempt.
				UnitAnimator.ResetTrigger(m_AbortHash);
				UnitAnimator.ResetTrigger(m_GrabHash);
			}

			break;
		case ThrowState.Searching:
			m_SearchElapsedTime += Time.deltaTime;

			// Only search once in a while
			if(m_SearchElapsedTime >= m_SearchFrequency) {
				m_SearchElapsedTime = 0;

				// Look for an available grunt near the throw hand
				m_ThrowTarget = CheckForNearbyGrunt();

				if(m_ThrowTarget != null) {
					// Set the grunt's destiny to the throw hand
					m_ThrowTarget.SetDestiny( throwHand );

					// Move to waiting
					m_ThrowState = ThrowState.Waiting;

					// Set some animation variables
					UnitAnimator.SetBool(m_IsThrowingHash, true);
					Taunt(99);
				}
				else {
					// An empty search ends the attempt, and canThrow is checked again on the next
					// NotThrowing frame.
					CancelThrow();
				}
			}

			break;
		case ThrowState.Waiting:
			// We're waiting for the grunt stuck in a destiny to get close enough to grab
			if(m_ThrowTarget == null || m_ThrowTarget.isDead || !m_ThrowTarget.isMovingWithPurpose) {
				CancelThrow();
			}
			else {
				// Check to see if they're close enough to grab
				if(Vector3.Distance(m_ThrowTarget.transform.position, throwHand.position) <= 3f) {
					// If so, start grabbing them
					m_ThrowState = ThrowState.Grabbing;
					StopTaunting();
					UnitAnimator.SetTrigger(m_GrabHash);

					// Notify the grunt
					m_ThrowTarget.IsBeingGrabbed();
				}
			}

			// Keep facing the current wall
			transform.rotation = Quaternion.Slerp(transform.rotation, RotationToWall, Time.deltaTime);
			break;

		case ThrowState.Grabbing:
			// Nothing to do here, the grab to throw animation is event driven, so the reset will happen there
			if(m_ThrowTarget == null || m_ThrowTarget.isDead || !m_ThrowTarget.isMovingWithPurpose) {
				CancelThrow();
			}
			break;

		case ThrowState.Throwing:
			// Nothing to do here, the throw animation is event driven, so the reset will happen there
			if(m_ThrowTarget == null || m_ThrowTarget.isDead || !m_ThrowTarget.isMovingWithPurpose) {
				CancelThrow();
			}
			break;
		}
	}

	// This method is called by the grab animation
	public void GrabThrowTarget() {
		// Animation events can fire after death or after the target is lost, so every condition is
		// checked again here.
		if(isDead || m_ThrowTarget == null || m_ThrowTarget.isDead || !m_ThrowTarget.isMovingWithPurpose) {
			CancelThrow();
		}
		else {
			// Start the grunt down the road of being thrown
			StartCoroutine(m_ThrowTarget.IsBeingThrown(throwHand));

			// Begin the throw animation
			UnitAnimator.ResetTrigger(m_AbortHash);
			m_ThrowState = ThrowState.Throwing;
			UnitAnimator.SetTrigger(m_ThrowHash);
		}
	}

	// This method is called by the throw animation
	public void ThrowTarget() {
		if(isDead || m_ThrowTarget == null || m_ThrowTarget.isDead || !m_ThrowTarget.isMovingWithPurpose) {
			CancelThrow();
		}
		else {
			// The state is cleared before the throw so a new throw can start once
			// CheckOnThrownGrunt releases m_ThrownTarget.
			m_ThrowState = ThrowState.NotThrowing;

			// Reset a couple of animation properties
			UnitAnimator.SetBool(m_IsThrowingHash, false);

			// Pick a random landing volume
            var landingVolume = EnemyPools.Instance.landingVolumes[Random.Range(0, EnemyPools.Instance.landingVolumes.Count)];

			// Get a random point in it
			var target = landingVolume.randomPointInsideVolume;

			// Hand the grunt off to the physics simulator
            m_ThrowTarget.Throw(throwHand.position, target, 20f, 5f);

			// Keep track of the current target
			m_ThrownTarget = m_ThrowTarget;

			// Reset the temp one
			m_ThrowTarget = null;

			// Start a coroutine to watch for it to land or die
			StartCoroutine(CheckOnThrownGrunt());
		}
	}

	/// <summary>
	/// Runs until the thrown grunt dies or lands, then plays a reaction. Whatever the outcome,
	/// m_ThrownTarget is cleared at the end, which allows the next throw.
	/// </summary>
	private IEnumerator CheckOnThrownGrunt() {
		while(!isDead && m_ThrownTarget != null) {
			if(m_ThrownTarget.isDead) {
				// They died mid throw
				if(m_ThrowState == ThrowState.Grabbing || m_ThrowState == ThrowState.Throwing) {
					// Allow the cyclops to catch up
					break;
				}

                if (isPortaling || isTaunting || isInAir || isJumping || isClimbing) {
                    break;
                }

                if (shockDriver.isShocked || poisonDriver.isPoisoned || stunDriver.isStunned) {
                    break;
                }

				UnitAnimator.SetTrigger(m_ThrownGruntDiedHash);
				// Navigation pauses for 2 seconds while the reaction plays; the trigger is then
				// reset so it cannot fire again later.
				yield return PauseNavigation(2f);
				UnitAnimator.ResetTrigger(m_ThrownGruntDiedHash);
				break;
			}
			else if(!m_ThrownTarget.isBeingThrown && !m_ThrownTarget.isInAir) {
				// They landed safely
				if(m_ThrowState == ThrowState.Grabbing || m_ThrowState == ThrowState.Throwing) {
					// Allow the cyclops to catch up
					break;
				}

                if (isPortaling || isTaunting || isInAir || isJumping || isClimbing) {
                    break;
                }

                if (shockDriver.isShocked || poisonDriver.isPoisoned || stunDriver.isStunned) {
                    break;
                }

				UnitAnimator.SetTrigger(m_ThrownGruntLandedHash);
				yield return PauseNavigation(1.3f);
				UnitAnimator.ResetTrigger(m_ThrownGruntLandedHash);
				break;
			}

			yield return null;
		}

		m_ThrownTarget = null;
	}
 
    // Cast a sphere around the position, look for grunts that can be picked up and are navable
	private Grunt CheckForNearbyGrunt() {
		// Takes the grunt closest to the throw hand (not to the body) that can be picked up and
		// has a nav path to the hand. A path is computed only for a candidate nearer than the
		// current best.
		var overlappingEnemies = OverlapSphere(transform.position, m_SearchRadius);
		var enemyCount = overlappingEnemies.Count;

		Grunt closestGrunt = null;
		float smallestDistance = System.Single.MaxValue;
		float distance = 0;

		NavMeshPath path = new NavMeshPath();

		for(int enemyIndex = 0; enemyIndex < enemyCount; enemyIndex++) {
			var enemy = overlappingEnemies[enemyIndex];
			var grunt = enemy as Grunt;
			if(grunt != null) {
				if(grunt.canBePickedUp) {
					distance = Vector3.Distance(throwHand.position, grunt.transform.position);
					if(distance < smallestDistance) {
						if(NavMesh.CalculatePath(throwHand.position, grunt.transform.position, NavMesh.AllAreas, path)) {
							smallestDistance = distance;
							closestGrunt = grunt;
						}
					}
				}
			}
		}

		return closestGrunt;
	}

	protected void Attack() {
        attackDriver.UpdateState (Time.deltaTime);

        if (attackDriver.isAttacking && canAttack) {
            attackDriver.ConsumeAttack ();
            UnitAnimator.SetTrigger (attackHash);
        }
    }

    protected override void PlayHitSound () {
        if (unitHealth.isDead)
            return;

        // At or below half of initial health, the injured sound plays. With an initial health of
        // 100, it plays from 50 downward. Integer division rounds down, so an initial health of
        // 101 also gives 50.
        if ((uint)unitHealth.currentHealth <= unitHealth.initialHealth / 2u)
            soundCues.PlayInjured ();
        else soundCues.PlayHit ();
    }

    protected override void PlayScreamAndFall() {
        soundCues.PlayScreamAndFall(m_FrameHitInfo.DamageType);
	}

	protected override void OnDamaged() {
		base.OnDamaged();
		navPather.SeekPlayer();
		soundCues.StopIdle();
	}

	protected override void PlayDeathAnimation () {
		base.PlayDeathAnimation();

		// stop Cyclops footsteps
		soundCues.StopIdle();

		// Check to see if we're throwing a guy right now
		if(m_ThrowTarget != null && m_ThrowTarget.transform.parent == throwHand) {
			m_ThrowTarget.PlaceBackOnGround();
		}

		CancelThrow();
		StopTaunting();

		// Jumps to the empty state on layer 0 so that no throw or attack animation stays active.
		UnitAnimator.Play(nothingHash, 0, 0f);

		// Deaths in the air, while climbing or while jumping skip these cues; FallToDeathRoutine
		// covers falls.
		if(isInAir || isClimbing || isJumping)
			return;

		// play death animation
		if(m_FrameHitInfo.DamageType == DamageType.Physical) {
			if(m_FrameHitInfo.Critical) {
				soundCues.PlayCriticalDeathAnim();
				soundCues.PlayCriticalDeathScream();
			} else {
				soundCues.PlayBodyshotDeathAnim();
				soundCues.PlayBodyshotDeathScream();
			}
		}
	}

    // Allow the cyclops a fall to death/death effect
    protected override IEnumerator FallToDeathRoutine() {
        // Play the sound cue
        soundCues.PlayCriticalDeathScream();

        // Play the animation
        yield return base.FallToDeathRoutine();

        // Get the effect
        var dustEffectPool = EffectPools.GetPool(EffectType.CyclopsDeathImpactEffect);
        if (dustEffectPool != null) {
            dustEffectPool.FastInstantiate(transform.position, Quaternion.identity, null);
        } 
    }

	public override void Threaten() {
		// Not every animator has a Threaten trigger; without one, the cyclops only seeks the
		// player.
		if(UnitAnimator.HasParameterOfType(m_AnimatorParameters, threatenHash, AnimatorControllerParameterType.Trigger)) {
			UnitAnimator.SetTrigger(threatenHash);
			StartCoroutine(PauseNavigation(1.3f));
		}

		navPather.SeekPlayer();
	}

	//----------
	// Triggered Volumes
	//----------
	protected override void OnTriggerEnter(Collider other) {
		base.OnTriggerEnter(other);

		var throwVols = EnemyPools.Instance.throwVolumes;
		if(throwVols.ContainsKey(other)) {
			// Guards against adding the same volume twice if enter fires again for a collider.
			if(!m_CurrentThrowVolumes.Contains(throwVols[other]))
				m_CurrentThrowVolumes.Add(throwVols[other]);
		}
	}

	protected override void OnTriggerExit(Collider other) {
		base.OnTriggerExit(other);

		var throwVols = EnemyPools.Instance.throwVolumes;
		if(throwVols.ContainsKey(other)) {
			m_CurrentThrowVolumes.Remove(throwVols[other]);
		}
	}

	public override void OnFastDestroy() {
		base.OnFastDestroy();

		attackDriver.Reset();

		if(m_CurrentThrowVolumes != null)
			m_CurrentThrowVolumes.Clear();

		// make sure we don't try to release these again
		m_ThrowTarget = null;
		m_ThrownTarget = null;
		m_ThrowState = ThrowState.NotThrowing;
	}

	#region Editor Utilities
	private void OnDrawGizmosSelected() {
		// Draw grunt search radius
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position, m_SearchRadius);
	}
	#endregion
}
