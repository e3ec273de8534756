/*
 * Scene singleton that turns enemy hits into points. Inspector values for base points and
 * multipliers are copied into obscured fields in Awake. The static CalculateScore reads them and
 * multiplies the base points by the long-shot, ricochet, critical and hit-streak multipliers. The
 * streak table must be sorted by ascending streak, because lookups stop at the first threshold
 * above the current streak. With no live instance, every lookup falls back to a neutral value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    private static ScoreController instance = null;
    public static ObscuredUInt Score = 0;

    [SerializeField]
    private uint m_grunt;
    [SerializeField]
    private uint m_armoredGrunt;
    [SerializeField]
    private uint m_dynamiteGrunt;
    [SerializeField]
    private uint m_cyclops;
    [SerializeField]
    private uint m_chargingCyclops;
    [SerializeField]
    private uint m_mage;
    [SerializeField]
    private uint m_ghostMage;
    [SerializeField]
    private uint m_fireball;
    [SerializeField]
    private float m_criticalShotMultiplier;
    [SerializeField]
    private float m_longShotMultiplier;
    [SerializeField]
    private float m_ricochetShotMultiplier;

    private ObscuredUInt grunt;
    private ObscuredUInt armoredGrunt;
    private ObscuredUInt dynamiteGrunt;
    private ObscuredUInt cyclops;
    private ObscuredUInt chargingCyclops;
    private ObscuredUInt mage;
    private ObscuredUInt ghostMage;
    private ObscuredUInt fireball;
    private ObscuredFloat criticalShotMultiplier;
    private ObscuredFloat longShotMultiplier;
    private ObscuredFloat ricochetShotMultiplier;

    [System.Serializable]
    public struct Multishot
    {
        public int streak;
        public float multiplier;
        public EffectType effect;
    }
    [SerializeField]
    Multishot[] multishotMultipliers;

    /// <summary>
    /// Walks the ascending table and keeps the last row whose streak is at or below hitStreak. With
    /// rows at 2, 4 and 6, a streak of 5 gets row 4's effect, and a streak of 1 gets None.
    /// </summary>
    public static EffectType GetHitStreakEffect(uint hitStreak)
    {
        EffectType effect = EffectType.None;
        if (instance != null)
        {
            for (int i = 0; i < instance.multishotMultipliers.Length; i++)
            {
                if (hitStreak < instance.multishotMultipliers[i].streak)
                {
                    break;
                }
                effect = instance.multishotMultipliers[i].effect;
            }
        }
        return effect;
    }

    /// <summary>
    /// Uses the same walk as GetHitStreakEffect. It returns 1 when no row qualifies or there is no
    /// instance, so a missing table leaves the score unchanged.
    /// </summary>
    private static ObscuredFloat GetHitStreakMultiplier(uint hitStreak)
    {
        ObscuredFloat multiplier = 1;
        if (instance != null)
        {
            for (int i = 0; i < instance.multishotMultipliers.Length; i++)
            {
                if (hitStreak < instance.multishotMultipliers[i].streak)
                {
                    break;
                }
                multiplier = instance.multishotMultipliers[i].multiplier;
            }
        }
        return multiplier;
    }

    public static ObscuredUInt CalculateScore(HitInfo hitInfo, Enemy.Type enemyType)
    {
        // Called before the instance check; without an instance it logs a warning and returns 0.
        uint points = GetPoints(enemyType);

        ObscuredUInt finalScore = 0;
        if (instance != null)
        {
            // The product is computed as a float and truncated by the cast. For example, 100
            // points with a long shot at 1.5 and a critical at 2 gives 300, while 15 × 1.5 = 22.5
            // becomes 22.
            finalScore = (uint)(points *
                (hitInfo.Longshot ? instance.longShotMultiplier : 1) *
                (hitInfo.Ricochetted ? instance.ricochetShotMultiplier : 1) *
                (hitInfo.Critical ? instance.criticalShotMultiplier : 1) *
                GetHitStreakMultiplier(hitInfo.HitStreak));

            if (Debug.isDebugBuild && !Profiler.enabled)
            {
                Debug.Log(enemyType + ": " + points + " | total: " + finalScore);
            }
        }
        return finalScore;
    }

    /// <summary>
    /// Returns the obscured base value for the enemy type, or 0 for an unsupported type or when no
    /// instance exists.
    /// </summary>
    private static ObscuredUInt GetPoints(Enemy.Type type)
    {
        if (instance != null)
        {
            switch (type)
            {
                case Enemy.Type.Grunt:
                    return instance.grunt;
                case Enemy.Type.ArmoredGrunt:
                    return instance.armoredGrunt;
                case Enemy.Type.DynamiteGrunt:
                    return instance.dynamiteGrunt;
                case Enemy.Type.Cyclops:
                    return instance.cyclops;
                case Enemy.Type.Charger:
                    return instance.chargingCyclops;
                case Enemy.Type.Mage:
                    return instance.mage;
                case Enemy.Type.GhostMage:
                    return instance.ghostMage;
                case Enemy.Type.MageFireball:
                    return instance.fireball;
                default:
                    Debug.LogWarning("Enemy type score not supported. No points rewarded");
                    break;
            }
        }
        Debug.LogWarning("Score Controller is null.");
        return 0;
    }

    /// <summary>
    /// The first controller registers and later ones destroy themselves. The instance does not
    /// persist across loads, and OnDestroy frees the slot for the next scene's controller.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        // Copying into obscured types keeps the values encoded in memory while the plain
        // serialized fields remain editable in the inspector.
        grunt = m_grunt;
        armoredGrunt = m_armoredGrunt;
        dynamiteGrunt = m_dynamiteGrunt;
        cyclops = m_cyclops;
        chargingCyclops = m_chargingCyclops;
        mage = m_mage;
        ghostMage = m_ghostMage;
        fireball = m_fireball;
        criticalShotMultiplier = m_criticalShotMultiplier;
        longShotMultiplier = m_longShotMultiplier;
        ricochetShotMultiplier = m_ricochetShotMultiplier;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Only logs an error; it does not touch any score.
    /// </summary>
    public void OnCheatingDetected()
    {
        Debug.LogError("Cheating Detected");
    }
}
