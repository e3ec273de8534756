/*
 * An Arrow subtype that, on landing, spawns a pooled Explosion at the contact point facing along
 * the surface normal. The first time it lands while not stuck, it marks itself stuck and removes
 * its GameObject through FastDestroy with its arrow type. Nothing is spawned if the pool is
 * missing.
 */
using UnityEngine;


public class ExplosiveArrow : Arrow
{
	public override Type arrowType { get { return Type.Explosive; } }
	
	private void SpawnExplosion(Quaternion rotation, Vector3? position = null)
	{
		var explosionPool = EffectPools.GetPool(EffectType.Explosion);
		if (explosionPool != null)
		{
			// Falls back to the arrow's own position when no point is given.
			var positionToUse = position.HasValue ? position.Value : transform.position;
			var explosion = explosionPool.FastInstantiate<Explosion>(positionToUse, rotation);
			if (explosion != null)
			{
				explosion.ExplodeAndDespawn();
			}
		}
	}

    protected override void OnLanding(Collider collider, Vector3 point, Vector3 normal, IHittable hittable)
    {
        base.OnLanding(collider, point, normal, hittable);

        SpawnExplosion(Quaternion.LookRotation(normal), point);

        if (!m_Stuck)
        {
            m_Stuck = true;
            gameObject.FastDestroy(arrowType);
        }
    }
}
