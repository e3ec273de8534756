using UnityEngine;

/// <summary>
/// Gives a pooled object back to the pool of its type, so that pool can hand it out again. An
/// object whose type has no pool (None) is destroyed instead.
/// </summary>
public static class FastDestroyExtensions
{
    #region Public

    public static void FastDestroy(this GameObject gameObject, Arrow.Type arrowType)
    {
        Release(gameObject, ArrowPools.GetPool(arrowType));
    }

    public static void FastDestroy(this GameObject gameObject, EffectType effectType)
    {
        Release(gameObject, EffectPools.GetPool(effectType));
    }

    public static void FastDestroy(this GameObject gameObject, Enemy.Type enemyType)
    {
        Release(gameObject, EnemyPools.GetPool(enemyType));
    }

    #endregion

    #region Private

    private static void Release(GameObject gameObject, FastPool pool)
    {
        if (pool == null)
        {
            Object.Destroy(gameObject);
            return;
        }

        pool.FastDestroy(gameObject);
    }

    #endregion
}
