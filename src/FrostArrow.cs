/*
 * Frost arrow that, on landing, bursts a pooled frost explosion at the contact point, facing along
 * the surface normal. It then returns itself to its pool instead of sticking.
 */
using UnityEngine;

public class FrostArrow : Arrow
{
    public override Type arrowType
    {
        get { return Type.Frost; }
    }

    private void SpawnExplosion(Quaternion rotation, Vector3? position = null)
    {
        FastPool explosionPool = EffectPools.GetPool(EffectType.FrostExplosion);

        if (explosionPool != null)
        {
            // With no position given, the explosion spawns at the arrow's own position. A missing
            // pool or a null instance spawns nothing.
            Vector3 newPosition = (!position.HasValue) ? transform.position : (Vector3)position;

            FrostExplosion fx = explosionPool.FastInstantiate<FrostExplosion>(newPosition, rotation);

            if (fx != null)
            {
                fx.ExplodeAndDespawn();
            }
        }
    }

    protected override void OnLanding(Collider collider, Vector3 point, Vector3 normal, IHittable hittable)
    {
        base.OnLanding(collider, point, normal, hittable);

        SpawnExplosion(Quaternion.LookRotation(normal), point);

        // m_Stuck is set before the object goes back to the pool, so a second landing can't return
        // it twice.
        if (!m_Stuck)
        {
            m_Stuck = true;

            gameObject.FastDestroy(arrowType);
        }
    }
}
