/*
 * Scores arrow hits on a ring target. When a Projectile-layer object carrying an Arrow collides,
 * the hit point is found by raycasting along the arrow against this collider. The hit's local
 * distance from m_TargetLocalCenter picks the innermost matching ring, which gives a score and a
 * particle color. A cooldown then ignores further collisions for m_CooldownTime seconds.
 */
using System.Collections;
using UnityEngine;

public class SimpleTarget : MonoBehaviour
{
	[SerializeField]
	ParticleSystem m_ParticleSystem = null;

	[SerializeField]
	float m_Tolerance = 0.01f;

	[SerializeField]
	Vector3 m_TargetLocalCenter = new Vector3(0f, 1f, 0f);

	/// <summary>
	/// Ring radii in local units, from 0.05 to 0.5, innermost first; the index of the first ring
	/// that contains the hit decides the score and color.
	/// </summary>
	[SerializeField]
	float[] m_RingDistances = {5f * 0.01f,
		10f * 0.01f,
		15f * 0.01f,
		20f * 0.01f,
		25f * 0.01f,
		30f * 0.01f,
		35f * 0.01f,
		40f * 0.01f,
		45f * 0.01f,
		50f * 0.01f};

	[SerializeField]
	float m_CooldownTime = 0.25f;

	bool m_Cooldowning = false;

	static readonly string LogPrefix = "Simple Target: ";

	void OnCollisionEnter(Collision collisionInfo)
	{
		if (m_Cooldowning)
		{
			return;
		}

		// Check for projectiles and find the hit result
		if (collisionInfo.gameObject.layer == LayerMask.NameToLayer("Projectile"))
		{
			Arrow arrow = collisionInfo.gameObject.GetComponent<Arrow>();
			if (arrow != null)
			{
				Vector3 hitPoint = GetHitPointForTransform(arrow.transform);
				// Report score
				float distanceFromCenter = GetDistanceFromCenter(hitPoint);
				int ringIndex = GetRingIndexForDistance(distanceFromCenter);
				int score = GetScoreForRingIndex(ringIndex);

				if (Debug.isDebugBuild && !Profiler.enabled)
				{
					Debug.Log(LogPrefix + "Distance: " + distanceFromCenter + ", Ring Index: " + ringIndex + ", Score: " + score);
				}

				if (m_ParticleSystem != null)
				{
					m_ParticleSystem.startColor = GetRingColor(ringIndex);
					m_ParticleSystem.Emit(1);
				}

				StartCoroutine(Cooldown());
			}
		}
	}

	IEnumerator Cooldown()
	{
		m_Cooldowning = true;
		yield return new WaitForSeconds(m_CooldownTime);
		m_Cooldowning = false;
	}

	Vector3 GetHitPointForTransform(Transform transform)
	{
		// Cast from arrow to target
		Ray ray = new Ray(transform.position - transform.forward * 5f, transform.forward);
		RaycastHit raycastHit;
		// The colliders could be further away
		if (GetComponent<Collider>().Raycast(ray, out raycastHit, 10f))
		{
			return raycastHit.point;
		}

		throw new UnityException(LogPrefix + "Collider Raycast failed");
	}

	int GetScoreForRingIndex(int ringIndex)
	{
		if (ringIndex < 0 || m_RingDistances == null || m_RingDistances.Length <= 0)
		{
			return 0;
		}

		// The score counts down from the number of rings: with 10 rings, index 0 scores 10, index
		// 9 scores 1, and index 10 (outside every ring) scores 0.
		return Mathf.Clamp(m_RingDistances.Length - ringIndex, 0, m_RingDistances.Length);
	}

	int GetRingIndexForDistance(float distance)
	{
		if (m_RingDistances != null && m_RingDistances.Length > 0)
		{
			// Starts at Length, meaning outside every ring. For example, distance 0.12 with
			// tolerance 0.01 fails 0.06 and 0.11 but passes 0.16, giving index 2 and a score of 8.
			int ringIndex = m_RingDistances.Length;
			for (int i = 0; i < m_RingDistances.Length; i++)
			{
				if (distance <= m_RingDistances[i] + m_Tolerance && i < ringIndex)
				{
					ringIndex = i;
				}
			}

			return ringIndex;
		}

		throw new UnityException(LogPrefix + "Ring Distances are not valid");
	}

	float GetDistanceFromCenter(Vector3 worldPoint)
	{
		Vector3 localPoint = transform.InverseTransformPoint(worldPoint);
		worldPoint.y = 0f;
		return Vector3.Distance(m_TargetLocalCenter, localPoint);
	}

	Color GetRingColor(int ringIndex)
	{
		// Rings share colors in pairs: indexes 0–1 are yellow, 2–3 red, 4–5 blue, 6–7 black, and 8
		// and above white.
		if (ringIndex >= 8)
		{
			return Color.white;
		}
		else if (ringIndex >= 6)
		{
			return Color.black;
		}
		else if (ringIndex >= 4)
		{
			return Color.blue;
		}
		else if (ringIndex >= 2)
		{
			return Color.red;
		}

		// Default
		return Color.yellow;
	}

	void OnDrawGizmosSelected()
	{
		if (m_RingDistances != null && m_RingDistances.Length > 0)
		{
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.DrawSphere(m_TargetLocalCenter, m_RingDistances[0] * 0.5f);

			for (int i = 0; i < m_RingDistances.Length; i++)
			{
				Gizmos.color = GetRingColor(i);
				Gizmos.DrawWireSphere(m_TargetLocalCenter, m_RingDistances[i]);
			}
		}
	}
}
