/*
 * Pooled mine that arms after a short delay, then polls for enemies within a radius and detonates
 * when one is found. It also detonates when an arrow-tagged rigidbody enters its trigger, and
 * right after being placed on anything not tagged Terrain. Detonating spawns a pooled spore
 * explosion and returns the mine to its pool. m_HasDetonated limits this to once per use, and
 * OnFastDestroy clears it for reuse. Awake registers the mine's Triggerable-layer colliders in a
 * shared map, which OverlapSphere reads to find mines near a point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FungiMine : MonoBehaviour, IFastPoolItem, ITriggerable
{
	public const int Layer = 27;
	public const string LayerName = "Triggerable";

	public static readonly Color triggerRadiusColor = new Color32(0, 255, 255, 100);
	public static readonly Color damageRadiusColor = new Color32(255, 0, 0, 100);

	[SerializeField] private LODGroup m_LODGroup;

	[Header("Ground Alignment Settings")]
	[SerializeField] private LayerMask m_GroundCastMask = 0;
	[SerializeField] private float m_GroundRaycastHeight = 30f;
	[SerializeField] private float m_GroundRaycastDistance = 100f;
	[SerializeField] private bool m_AlignToNormal = true;

	[Header("Mine Settings")]
	[SerializeField] private float m_TimeToArm = 0.1f;
	[SerializeField] private float m_TriggerCheckFrequency = 0.25f;
	[SerializeField] private float m_TriggerCheckRadius = 2f;

	private WaitForSeconds m_TriggerCheckWait;
	private WaitForSeconds m_ArmWait;

	private bool m_HasDetonated;

	private static int layerMask;

	private void Awake()
	{
		GetColliders();

		// layerMask is static, so each mine's Awake overwrites it; every mine computes the same
		// value from LayerName.
		layerMask = 1 << LayerMask.NameToLayer(LayerName);

		m_TriggerCheckWait = new WaitForSeconds(m_TriggerCheckFrequency);
		m_ArmWait = new WaitForSeconds(m_TimeToArm);
	}

	public void GetColliders()
	{
		// Inactive children are included. Dictionary.Add throws on a key that is already present,
		// so this may run only once per mine, which Awake does.
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>(true);

		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].gameObject.layer == Layer)
			{
				EffectPools.Instance.iTriggerableColliders.Add(colliders[i], this);
			}
		}
	}
	
	private void OnEnable()
	{
		StartCoroutine(DetectEnemies());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	public void AlignToContactPoint(Collider collider, Vector3 point, Vector3 normal)
	{
		transform.position = point;
		transform.up = normal;
		// A random spin around the new up axis keeps placed mines from all facing the same way.
		transform.Rotate(0f, Random.Range(0f, 360f), 0f, Space.Self);

		// A mine placed on anything other than terrain, or with no collider at all, detonates at
		// once.
		if (collider == null || !collider.CompareTag("Terrain"))
		{
			Trigger();
		}
	}

	public void AlignToGround()
	{
		RaycastHit hit;

		Vector3 position = transform.position;
		// The ray starts at a fixed world height, not at the mine, so it begins above the ground.
		// If nothing is hit within m_GroundRaycastDistance, the mine also detonates.
		position.y = m_GroundRaycastHeight;

		if (Physics.Raycast(position, Vector3.down, out hit, m_GroundRaycastDistance, m_GroundCastMask))
		{
			transform.position = hit.point;

			if (m_AlignToNormal)
			{
				transform.up = hit.normal;
			}

			transform.Rotate(0f, Random.Range(0f, 360f), 0f, Space.Self);

			if (!hit.collider.CompareTag("Terrain"))
			{
				Trigger();
			}
		}
		else
		{
			Trigger();
		}
	}

	private IEnumerator DetectEnemies()
	{
		// The first check waits m_TimeToArm (0.1 s by default), so an enemy already in range sets
		// the mine off only after it has armed.
		yield return m_ArmWait;

		List<Enemy> enemies = null;

		while (true)
		{
			// Checks run every m_TriggerCheckFrequency seconds (0.25 by default) rather than every
			// frame.
			enemies = Enemy.OverlapSphere(transform.position, m_TriggerCheckRadius);

			if (enemies.Count > 0)
			{
				break;
			}
            
			yield return m_TriggerCheckWait;
		}

		Trigger();
	}

	public void Trigger()
	{
		if (m_HasDetonated)
		{
			return;
		}

		// Stopping coroutines ends the detection loop, which also covers the case where the loop
		// itself called Trigger.
		StopAllCoroutines();

		Detonate();

		gameObject.FastDestroy(EffectType.FungiMine);
	}

	private void Detonate()
	{
		if (m_HasDetonated)
		{
			return;
		}

		m_HasDetonated = true;

		if (m_LODGroup != null)
		{
			m_LODGroup.enabled = false;
		}

		FastPool explosionPool = EffectPools.GetPool(EffectType.FungiSpores);

		if (explosionPool != null)
		{
			FungiExplosion explosion = explosionPool.FastInstantiate<FungiExplosion>(transform.position, Quaternion.Euler(-90f, 0f, 0f));
			explosion.ExplodeAndDespawn();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		Rigidbody collisionBody = other.attachedRigidbody;

		if (collisionBody != null && collisionBody.CompareTag("Arrow"))
		{
			Trigger();
		}
	}

	public static List<ITriggerable> OverlapSphere(Vector3 position, float radius)
	{
		List<ITriggerable> results = new List<ITriggerable>();

		Collider[] colliders = Physics.OverlapSphere(position, radius, layerMask);

		for (int i = 0; i < colliders.Length; i++)
		{
			Dictionary<Collider, ITriggerable> dict = EffectPools.Instance.iTriggerableColliders;

			// Each mine is added once, even when several of its colliders fall inside the sphere.
			if (dict.ContainsKey(colliders[i]) && !results.Contains(dict[colliders[i]]))
			{
				results.Add(dict[colliders[i]]);
			}
		}

		return results;
	}

	public void OnFastInstantiate()
	{
	}

	/// <summary>
	/// Clears the detonation flag and re-enables the LOD group that Detonate turned off, so the
	/// pooled mine can show and arm again.
	/// </summary>
	public void OnFastDestroy()
	{
		m_HasDetonated = false;

		if (m_LODGroup != null)
		{
			m_LODGroup.enabled = true;
		}

		StopAllCoroutines();
	}
}
