/*
 * Drives a cutscene cyclops that is carried by its parent transform. Each frame it turns the
 * parent's movement and turning into a speed sample, averages the last 20 samples and feeds the
 * result to the animator's MovementSpeed. Unless m_startRed is set, Awake gives the LOD renderers
 * their own material copy. The enrage routine fades that copy's _PoisonLerp and then starts the
 * smoke. The other public methods set animator triggers or values for hits, death and chest
 * pounding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneChargingCyclops : CutsceneCyclops
{
	[SerializeField] private ParticleSystem m_smoke;

	[SerializeField] private Material unitMaterialPrefab;

	[SerializeField] private LODGroup unitLODGroup;

    [SerializeField] private bool m_startRed;

	private Material m_UnitMaterialInstance;

    private Transform m_parentTransform;
    private Vector3 m_parentPreviousPosition = Vector3.zero;
    private Vector3 m_parentPreviousForward = Vector3.zero;
    /// <summary>
    /// Ring buffer of the last 20 speed samples, written at m_currentVelocityIndex; zeroed in
    /// Awake, so the average ramps up from 0 over the first 20 frames.
    /// </summary>
    private float[] m_velocities;
    private int m_currentVelocityIndex = 0;

    protected override void Awake()
    {
        base.Awake();
        m_velocities = new float[20];
        for (int i = 0; i < m_velocities.Length; ++i)
        {
            m_velocities[i] = 0;
        }
        if (!m_startRed)
        {
            CreateAndApplyMaterialInstance();
        }

        // Needs a parent transform; seeding the previous pose from it keeps the first Update from
        // reading a jump from the origin.
        m_parentTransform = transform.parent;
        m_parentPreviousPosition = m_parentTransform.position;
        m_parentPreviousForward = m_parentTransform.forward;
    }

    void Update()
    {
        Vector3 positionDelta = m_parentTransform.position - m_parentPreviousPosition;
        // Turning counts as speed: the angle change in radians times 4 is added to the distance
        // moved, then divided by the frame time; e.g. a 45 degree turn (0.785 rad) with no
        // movement in a 0.02 s frame gives 0.785 * 4 / 0.02 = 157.
        float angle = Mathf.Abs(Vector3.Angle(m_parentTransform.forward, m_parentPreviousForward));
        angle *= Mathf.Deg2Rad;
        angle *= 4;
        float speed = (Mathf.Sqrt(positionDelta.sqrMagnitude) + angle) / Time.deltaTime;
        m_parentPreviousPosition = m_parentTransform.position;
        m_parentPreviousForward = m_parentTransform.forward;

        m_velocities[m_currentVelocityIndex] = speed;
        unitAnimator.SetFloat("MovementSpeed", getAverageVelocity());
        // The index wraps at the buffer length, so each new sample overwrites the oldest one.
        m_currentVelocityIndex = (m_currentVelocityIndex + 1) % m_velocities.Length;
    }

    private float getAverageVelocity()
    {
        float sum = 0;
        for (int i = 0; i < m_velocities.Length; ++i)
        {
            sum += m_velocities[i];
        }
        // Divides by the full buffer length, so zero slots left from Awake still pull the average
        // down.
        return sum / m_velocities.Length;
    }

	private bool CreateAndApplyMaterialInstance()
	{
		// Try to find LODGroup if it is not set.
		if( unitLODGroup == null )
		{
			Debug.LogWarning(" unitLODGroup is not linked, searching children.");
			unitLODGroup = GetComponentInChildren<LODGroup>();

			if( unitLODGroup == null )
			{
				Debug.LogError("Failed to CreateAndApplyMaterialInstance, LODGroup is not linked, could not be found.");
				return false;
			}
		}

        // Instantiate material if we can
        if (unitMaterialPrefab != null)
        {
            // Only one copy is made per object; a repeated call keeps the existing copy and only
            // logs a warning.
            if (m_UnitMaterialInstance == null)
			    m_UnitMaterialInstance = Material.Instantiate( unitMaterialPrefab );
		    else
			    Debug.LogWarning("Will not create instance because Material instance is not null. CreateAndApply may be being called too many times.");
        }
		else
			Debug.LogError("Material prefab is not linked.");

		if( m_UnitMaterialInstance != null )
		{
			// Apply material instance to the first renderer of every LOD
			LOD[] lods = unitLODGroup.GetLODs();
			for( int i = 0; i < lods.Length; ++i )
			{
				// Only the first renderer of each LOD gets the copy; LODs with no renderers or a
				// null first renderer are skipped.
				if( lods[i].renderers.Length > 0 )
				{
					if( lods[i].renderers[0] != null )
					{
						Renderer renderer = lods[i].renderers[0];
						renderer.sharedMaterial = m_UnitMaterialInstance;
					}
				}
			}

			return true;
		}

		Debug.LogError("Failed to CreateAndApplyMaterialInstance, Material instance is null.");
		return false;
	}

    public void GetAngry()
    {
		unitAnimator.SetTrigger("Enrage");
		StartCoroutine( EnrageRoutine() );
	}

	IEnumerator EnrageRoutine()
	{
		// _PoisonLerp is the clamped time left, so it stays 1 for the first 0.333 s, then falls to
		// 0; e.g. with 0.333 s left it is 0.333. It is set to 0 after the loop in case the last
		// frame overshot.
		float totalTime = 1.333f;
		float currentTime = 0.0f;
		while( currentTime < totalTime )
		{
			currentTime += Time.deltaTime;
			m_UnitMaterialInstance.SetFloat( "_PoisonLerp", Mathf.Clamp01(totalTime - currentTime) );
			yield return null;
		}
		m_UnitMaterialInstance.SetFloat( "_PoisonLerp", 0.0f );
		m_smoke.Play();
	}

    public void Die()
    {
        unitAnimator.SetInteger("DeathIndex", 6);
		m_smoke.Pause();
    }

    public void PlayHit()
    {
        unitAnimator.SetTrigger("HitFlinch");
    }

    public void PoundChest()
    {
        unitAnimator.SetTrigger("PoundChest");
    }
}
