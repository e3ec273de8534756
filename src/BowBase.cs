/*
 * Runs one bow's arrow cycle: a load coroutine takes a pooled arrow and moves it from Unloaded
 * through Loading to Loaded. A per-frame UpdateCharge call then eases normalizedCharge toward the
 * input, moves the arrow, bends the bow and previews the trajectory. ShootArrow launches the
 * arrow, raises static events and resets the shared state. bowArrowState, m_ArrowInstance,
 * normalizedCharge and m_LastChargeTarget are shared by every routine, and the draw sound is faded
 * through an exposed mixer parameter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class BowBase : MonoBehaviour
{
	public const string logPrefix = "<color=#ffd700>BowBase:</color> ";

	public const string arrowLoadSpeedParameterName = "ArrowLoadSpeed";
	public const string arrowUnloadSpeedParameterName = "ArrowUnloadSpeed";
	public const string arrowLoadStateName = "LoadArrow";
	public const string arrowUnloadStateName = "UnloadArrow";
	/// <summary>
	/// Animator layer index passed to Play for both the load and unload states.
	/// </summary>
	public const int arrowDefaultLayer = 0;

	public enum BowArrowState
	{
		Unloaded,
		Loading,
		Loaded,
		Unloading,
		Shot,
	}

	/// <summary>
	/// Stays within 0..1, because every writer either clamps its target or moves toward 0.
	/// </summary>
	public float normalizedCharge { get; protected set; }

	public BowArrowState bowArrowState { get; protected set; }

	[Tooltip("The name of this bow.")]
	public string bowName = "Standard Bow";
	[Tooltip("The Animator that controls this bow.")]
	public Animator bowAnimator;
	[Tooltip("An optional image that will have its fillAmount set based on the bow's current charge state.")]
	public Image chargeMeter;
	[Tooltip("The time is takes, in seconds, to draw back the arrow completely.")]
	public float chargeTime = 0.4f;
	[Tooltip("How much speed the arrow has if the bow is minimally drawn (i.e. the player tapped the trigger).")]
	public float minArrowSpeed = 1f;
	[Tooltip("How much speed the arrow has if the bow is fully drawn (i.e. the player held down the trigger for the entire charge time duration).")]
	public float maxArrowSpeed = 100f;
	[Tooltip("Determines arrow speed at given normalized charge time.")]
	public AnimationCurve chargeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	[Tooltip("If the trigger's release delta is larger than this value, then the arrow will launch.")]
	public float maximumReleaseDelta = 0.04f;
	[Tooltip("The position the arrow moves to when the bow is being drawn.")]
	public Vector3 arrowDrawPosition = new Vector3(0, 0, -0.2f);
	[Tooltip("The time it takes, in seconds, to load an arrow with this bow.")]
	public float arrowLoadTime = 0.5f;
	[Tooltip("The time it takes, in seconds, to unload an arrow with this bow.")]
	public float arrowUnloadTime = 0.35f;
	[Tooltip("Where this bow's arrows are placed.")]
	public Transform arrowSpawnPoint;
	public ArrowAudioPlayer arrowAudioPlayer;
	public AudioMixer drawAudioMixer;
	public AudioSource drawAudioSource;
	public BowTrajectory bowTrajectory = new BowTrajectory();
	public BowBender bowBender;

	/// <summary>
	/// Play is called only the first time. After that the source is UnPaused, so it resumes where
	/// it was paused.
	/// </summary>
	protected bool m_PlayWasCalledOnDrawSource = false;
	protected float m_DrawSoundVelocity = 0f;
	protected float m_MovedNormalizedCharge = 0f;
	protected float m_NormalizedDrawDelta = 0f;
	protected Vector3 m_ArrowRestPosition = Vector3.zero;
	protected Vector3 m_ArrowVelocity = Vector3.zero;
	protected Vector3 m_ArrowPosition = Vector3.zero;
	protected Arrow m_ArrowInstance;
	/// <summary>
	/// The target from the last frame in which the charge moved. NegativeInfinity marks it for
	/// reseeding from the next target, so an old high value cannot look like a release.
	/// </summary>
	protected float m_LastChargeTarget;
	protected int m_ArrowLoadSpeedHash;
	protected int m_ArrowUnloadSpeedHash;
	protected int m_ArrowLoadStateHash;
	protected int m_ArrowUnloadStateHash;

	public delegate void BowShotAction(BowBase bow, Arrow arrow);
	public delegate void BowShotWithoutChargeAction();

	public static event BowShotAction BowShot;
	public static event BowShotWithoutChargeAction BowShotWithoutCharge;

	/// <summary>
	/// Names are hashed once here, so later Animator calls pass integers instead of strings.
	/// </summary>
	protected virtual void Awake()
	{
		m_ArrowLoadSpeedHash = Animator.StringToHash(arrowLoadSpeedParameterName);
		m_ArrowUnloadSpeedHash = Animator.StringToHash(arrowUnloadSpeedParameterName);
		m_ArrowLoadStateHash = Animator.StringToHash(arrowLoadStateName);
		m_ArrowUnloadStateHash = Animator.StringToHash(arrowUnloadStateName);
	}

	/// <summary>
	/// Call once per frame. A release is detected when the target drops by more than
	/// maximumReleaseDelta below the stored target: with the default 0.04, going from 0.9 to 0.8 (a
	/// drop of 0.1) shoots when fire and canShoot are both true.
	/// </summary>
	public virtual void UpdateCharge(float targetCharge, bool fire, bool canShoot)
	{
		// Without a loaded arrow the target is forced to 0, so no charge can build.
		if(m_ArrowInstance == null || bowArrowState != BowArrowState.Loaded)
			targetCharge = 0f;
		else
			targetCharge = Mathf.Clamp01(targetCharge);

		if(m_LastChargeTarget == float.NegativeInfinity)
			m_LastChargeTarget = targetCharge;

		if(bowArrowState == BowArrowState.Loaded)
		{
			if(canShoot && fire && m_LastChargeTarget - targetCharge > maximumReleaseDelta)
			{
				ShootArrow();
				return;
			}
			else if(!Mathf.Approximately(normalizedCharge, targetCharge))
			{
				// The draw and idle sounds start only when the charge leaves rest, not on every
				// frame of drawing.
				if(normalizedCharge < Mathf.Epsilon && targetCharge > Mathf.Epsilon)
				{
					if(arrowAudioPlayer != null)
					{
						arrowAudioPlayer.Play(m_ArrowInstance.arrowType, ArrowAudioType.Draw);
						arrowAudioPlayer.Play(m_ArrowInstance.arrowType, ArrowAudioType.StrongIdle);
					}
				}
				// The step per frame is deltaTime/chargeTime, so going from 0 to 1 takes
				// chargeTime seconds. With 0.4 s at 60 fps the step is about 0.042, roughly 24
				// frames.
				m_MovedNormalizedCharge = Mathf.MoveTowards(normalizedCharge, targetCharge, Time.deltaTime / chargeTime);
				// Signed: negative while easing back. UpdateDrawAudio uses it to choose between
				// fading and playing.
				m_NormalizedDrawDelta = m_MovedNormalizedCharge - normalizedCharge;
				normalizedCharge = m_MovedNormalizedCharge;

				// Moves the arrow linearly from rest to arrowDrawPosition. With a zero rest
				// position and the default (0,0,-0.2), half charge puts it at z = -0.1.
				m_ArrowPosition = Vector3.Lerp(m_ArrowRestPosition, arrowDrawPosition, normalizedCharge);
				m_ArrowInstance.transform.localPosition = m_ArrowPosition;

				if(chargeMeter != null)
					chargeMeter.fillAmount = EvaluateCharge();

				bowBender.SetBend(normalizedCharge);
				m_LastChargeTarget = targetCharge;
			}
			else
			{
				m_NormalizedDrawDelta = 0f;
			}
		}
		else
		{
			m_NormalizedDrawDelta = 0f;
		}

		// The preview shows only while an arrow is loaded, shooting is allowed and the charge is
		// not zero. In every other case it is hidden.
		if(canShoot && m_ArrowInstance != null && bowArrowState == BowArrowState.Loaded && !Mathf.Approximately(normalizedCharge, 0f))
		{
			// Uses the same velocity formula as ShootArrow, so the preview follows the launch
			// speed.
			m_ArrowVelocity = m_ArrowInstance.transform.forward.normalized * EvaluateSpeed();
			bowTrajectory.DrawTrajectory(m_ArrowInstance.transform.position, m_ArrowVelocity, Physics.gravity, 0.05f, normalizedCharge);
		}
		else
		{
			bowTrajectory.HideTrajectory();
		}

		UpdateDrawAudio();
	}

	/// <summary>
	/// Eases the charge back to 0 at a fixed rate of 1/0.2 per second, so a full charge returns in
	/// 0.2 s whatever chargeTime is. It yields once per frame, then snaps to exactly 0 and sets the
	/// NegativeInfinity marker.
	/// </summary>
	public virtual IEnumerator UnchargeRoutine()
	{
		bowTrajectory.HideTrajectory();
		while(!Mathf.Approximately(normalizedCharge, 0f))
		{
			m_MovedNormalizedCharge = Mathf.MoveTowards(normalizedCharge, 0f, Time.deltaTime / 0.2f);
			m_NormalizedDrawDelta = m_MovedNormalizedCharge - normalizedCharge;
			normalizedCharge = m_MovedNormalizedCharge;

			m_ArrowPosition = Vector3.Lerp(m_ArrowRestPosition, arrowDrawPosition, normalizedCharge);

			if(m_ArrowInstance != null)
				m_ArrowInstance.transform.localPosition = m_ArrowPosition;

			if(chargeMeter != null)
				chargeMeter.fillAmount = EvaluateCharge();

			m_LastChargeTarget = 0f;

			UpdateDrawAudio();

			yield return null;
		}

		normalizedCharge = 0f;
		m_LastChargeTarget = float.NegativeInfinity;

		if(chargeMeter != null)
			chargeMeter.fillAmount = 0f;

		UpdateDrawAudio();
	}

	/// <summary>
	/// Does nothing without a mixer. It fades out when the charge has reached its target, is at
	/// zero, is moving back or has stopped. Otherwise it plays.
	/// </summary>
	public virtual void UpdateDrawAudio()
	{
		if(drawAudioMixer != null)
		{
			float masterVolume;
			drawAudioMixer.GetFloat("MasterVolume", out masterVolume);
			if(Mathf.Approximately(normalizedCharge, m_LastChargeTarget) || Mathf.Approximately(normalizedCharge, 0f) || m_NormalizedDrawDelta < 0 || Mathf.Approximately(m_NormalizedDrawDelta, 0f))
			{
				if(drawAudioSource != null && drawAudioSource.isPlaying)
				{
					// Fades toward -80 dB with a 0.05 s smooth time. The source is paused once the
					// level read this frame is below -60.
					drawAudioMixer.SetFloat("MasterVolume", Mathf.SmoothDamp(masterVolume, -80f, ref m_DrawSoundVelocity, 0.05f));
					if(masterVolume < -60f)
					{
						drawAudioSource.Pause();
					}
				}
			}
			else
			{
				// Starting from silence would delay audibility, so the level jumps straight to -30
				// dB with zeroed velocity.
				if(masterVolume < -30f)
				{
					m_DrawSoundVelocity = 0f;
					masterVolume = -30f;	
				}
				// The target level rises with charge, from -30 to -10 dB. With a linear curve,
				// half charge aims at -20 dB.
				drawAudioMixer.SetFloat("MasterVolume", Mathf.SmoothDamp(masterVolume, Mathf.Lerp(-30f, -10f, EvaluateCharge()), ref m_DrawSoundVelocity, 0.01f));

				if(drawAudioSource != null && !drawAudioSource.isPlaying)
				{
					if(!m_PlayWasCalledOnDrawSource)
					{
						m_PlayWasCalledOnDrawSource = true;
						drawAudioSource.Play();
					}
					else
					{
						drawAudioSource.UnPause();
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads m_ArrowInstance without a null check, so an arrow must be held when this is called.
	/// </summary>
	public virtual void ShootArrow()
	{
		m_ArrowVelocity = m_ArrowInstance.transform.forward.normalized * EvaluateSpeed();
		m_ArrowInstance.Launch(m_ArrowVelocity);
		StatsRecorder.IncrementStat(StatsNumber.TotalArrowsShot);

		if(arrowAudioPlayer != null)
			arrowAudioPlayer.Play(m_ArrowInstance.arrowType, ArrowAudioType.Loose);

		if(BowShot != null)
			BowShot(this, m_ArrowInstance);

		// Shots at a quarter charge or less raise BowShotWithoutCharge. The dribble stat is
		// counted inside the same null check on the event.
		if(normalizedCharge <= 0.25f)
		{
			if(BowShotWithoutCharge != null)
			{
				StatsRecorder.IncrementStat(StatsNumber.ArrowsDribbled);
				BowShotWithoutCharge();
			}
		}

		// Clears the shared state so the next load starts fresh. The NegativeInfinity marker makes
		// the next UpdateCharge reseed the stored target.
		bowArrowState = BowArrowState.Shot;
		m_ArrowInstance = null;
		normalizedCharge = 0f;
		m_LastChargeTarget = float.NegativeInfinity;

		if(chargeMeter != null)
			chargeMeter.fillAmount = 0f;

		bowTrajectory.HideTrajectory();

		if(m_DrawSoundVelocity > -30f)
			m_DrawSoundVelocity = -30f;

		// The mixer is set to -80 dB at once, so the draw sound stops immediately instead of
		// fading.
		if(drawAudioMixer != null)
			drawAudioMixer.SetFloat("MasterVolume", -80f);

		// normalizedCharge is 0 at this point, so the bow returns to its rest shape.
		bowBender.SetBend(normalizedCharge);
	}

	/// <summary>
	/// Linear between the min and max speed by the clamped curve value. With the defaults of 1 and
	/// 100 and a curve value of 0.5, the result is 50.5.
	/// </summary>
	public virtual float EvaluateSpeed()
	{
		return Mathf.Lerp(minArrowSpeed, maxArrowSpeed, EvaluateCharge());
	}

	public virtual float EvaluateCharge()
	{
		return Mathf.Clamp01(chargeCurve.Evaluate(normalizedCharge));
	}

	/// <summary>
	/// The curve may return values outside 0..1. This keeps them, unlike EvaluateCharge.
	/// </summary>
	public virtual float EvaluateChargeUnclamped()
	{
		return chargeCurve.Evaluate(normalizedCharge);
	}

	/// <summary>
	/// Equip and stash differ only in the active flag they set. Both return any held arrow through
	/// FastDestroy with its type and reset the state to Unloaded.
	/// </summary>
	public virtual void EquipBow()
	{
		bowArrowState = BowArrowState.Unloaded;
		if(m_ArrowInstance != null)
		{
			m_ArrowInstance.gameObject.FastDestroy(m_ArrowInstance.arrowType);
			m_ArrowInstance = null;
		}
		gameObject.SetActive(true);
	}

	public virtual void StashBow()
	{
		bowArrowState = BowArrowState.Unloaded;
		if(m_ArrowInstance != null)
		{
			m_ArrowInstance.gameObject.FastDestroy(m_ArrowInstance.arrowType);
			m_ArrowInstance = null;
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// If the same type is already held, the state becomes Loaded at once. If a different type is
	/// held, that arrow is unloaded first.
	/// </summary>
	public virtual IEnumerator LoadArrowRoutine(Arrow.Type arrowType)
	{
		if(m_ArrowInstance != null)
		{
			if(m_ArrowInstance.arrowType != arrowType)
				yield return UnloadArrowRoutine();
			else
			{
				bowArrowState = BowArrowState.Loaded;
				yield break;
			}
		}

		m_ArrowInstance = SpawnArrow(arrowType);
		if(m_ArrowInstance != null)
		{
			if(arrowAudioPlayer != null)
				arrowAudioPlayer.Play(m_ArrowInstance.arrowType, ArrowAudioType.WeakIdle);

			bowArrowState = BowArrowState.Loading;
			// Animator speed is the reciprocal of the load time: 0.5 s gives a speed of 2.
			bowAnimator.SetFloat(m_ArrowLoadSpeedHash, (1f / arrowLoadTime));
			bowAnimator.Play(m_ArrowLoadStateHash, arrowDefaultLayer);

			if(arrowAudioPlayer != null)
				arrowAudioPlayer.Play(m_ArrowInstance.arrowType, ArrowAudioType.Equip);

			// The two waits add up to 20/18 of arrowLoadTime. For 0.5 s they are about 0.389 s
			// before the nock sound and 0.167 s after it, so Loaded is set about 0.556 s after the
			// load begins.
			yield return new WaitForSeconds(arrowLoadTime * (14f/18f));

			if(arrowAudioPlayer != null)
				arrowAudioPlayer.Play(m_ArrowInstance.arrowType, ArrowAudioType.Nock);

			yield return new WaitForSeconds(arrowLoadTime * (6f/18f));

			bowArrowState = BowArrowState.Loaded;
		}
		else
		{
			// If no arrow could be taken from a pool, the bow stays usable but empty.
			bowArrowState = BowArrowState.Unloaded;
		}
	}

	/// <summary>
	/// The state is Unloading for the whole wait, so UpdateCharge treats the bow as not loaded
	/// during it.
	/// </summary>
	public virtual IEnumerator UnloadArrowRoutine()
	{
		bowArrowState = BowArrowState.Unloading;
		if(m_ArrowInstance == null)
		{
			bowArrowState = BowArrowState.Unloaded;
			yield break;
		}

		// The unload speed has its own parameter, and the state is played on the default layer.
		bowAnimator.SetFloat(m_ArrowUnloadSpeedHash, (1f / arrowUnloadTime));
		bowAnimator.Play(m_ArrowUnloadStateHash, arrowDefaultLayer);

		yield return new WaitForSeconds(arrowUnloadTime);

		// Checked again after the wait, because Equip or Stash may have already released the arrow
		// meanwhile.
		if(m_ArrowInstance != null)
		{
			if(arrowAudioPlayer != null)
				arrowAudioPlayer.Stop(m_ArrowInstance.arrowType);

			m_ArrowInstance.gameObject.FastDestroy(m_ArrowInstance.arrowType);
			m_ArrowInstance = null;
		}

		bowArrowState = BowArrowState.Unloaded;
	}

	/// <summary>
	/// Returns null for Arrow.Type.None or when no pool exists for the type. The arrow is placed at
	/// arrowSpawnPoint and attached to it.
	/// </summary>
	protected virtual Arrow SpawnArrow(Arrow.Type arrowType)
	{
		Arrow arrow = null;

		if(m_ArrowInstance != null)
			Debug.LogError(logPrefix + "Spawning arrow while Arrow Instance is not null");

		if(arrowType != Arrow.Type.None)
		{
			FastPool arrowPool = ArrowPools.GetPool(arrowType);
			if(arrowPool != null)
			{
				arrow = arrowPool.FastInstantiate<Arrow>(false, false);
				if(arrow != null)
					arrow.InitArrow(arrowSpawnPoint.position, arrowSpawnPoint.rotation, arrowSpawnPoint);
				else
				{
					Debug.LogError("Arrow in pool does not have a component that derives from ArrowBase");
					Destroy(arrow.gameObject);
				}
			}
		}
		
		return arrow;
	}

	/// <summary>
	/// Keeps chargeTime above zero, because UpdateCharge divides by it.
	/// </summary>
	void OnValidate()
	{
		if(chargeTime <= 0f)
			chargeTime = Mathf.Epsilon;
	}
}
