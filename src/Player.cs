/*
 * Singleton player that collects each frame's damage and applies it once per Update. Damage and
 * OnHit only accumulate into m_FrameHitInfo; UpdateDamage then either kills outright on a critical
 * hit or subtracts the summed damage, before the frame data is cleared. The enemy type and hit
 * direction from the last OnHit are passed to OnKilled on death. Reset restores health and the
 * starting pose, mirrors the weapon for the user's handedness, then raises OnReset.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[AddComponentMenu("Archery/Player")]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Dictionary keys for the hit info that OnKilled receives.
    /// </summary>
    public const string type = "type";
    public const string dir = "dir";

    public const int Layer = 10;

    public static Action<Dictionary<string, object>> OnKilled;
    public static Action OnReset;

    [SerializeField]
    private LimitedAudio m_hit;
    public LimitedAudio hit { get { return m_hit; } }

    [SerializeField]
    private LimitedAudio m_death;
    public LimitedAudio death { get { return m_death; } }

    [SerializeField]
    private HealthComponent m_UnitHealth = new HealthComponent(50u);
    public HealthComponent unitHealth { get { return m_UnitHealth; } }

    [SerializeField]
    private Transform m_Weapon;
    public Transform weapon { get { return m_Weapon; } }

    [SerializeField]
    private Transform m_Ammo;
    public Transform ammo { get { return m_Ammo; } }

    // Internal.
    private HitInfo m_FrameHitInfo = new HitInfo();
    private Dictionary<string, object> m_OnHitInfo;
    public static Player Instance { get; private set; }

    private Vector3 m_StartingPosition;
    private Quaternion m_StartingRotation;

    /// <summary>
    /// The first Player wins and any duplicate is destroyed before it records anything. The
    /// starting pose is captured here so that ResetPosition, which runs from OnEnable after Awake,
    /// returns to it.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        m_StartingPosition = transform.position;
        m_StartingRotation = transform.rotation;

        // Both keys start empty, so OnKilled still gets both entries when death comes only through
        // Damage with no prior OnHit.
        m_OnHitInfo = new Dictionary<string, object>() { {type, string.Empty}, {dir, string.Empty} };

        hit.Init();
        death.Init();
    }

    void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        unitHealth.Reset();
        m_FrameHitInfo.Reset();
        ResetPosition();

        // Left-handed users get the weapon mirrored on x, and the ammo's x scale flips sign in the
        // opposite way to the weapon.
        if (GvrSettings.Handedness == GvrSettings.UserPrefsHandedness.Left)
        {
            weapon.localScale = new Vector3(-1, 1, 1);
            ammo.localScale = new Vector3(0.025f, 0.025f, 1f);
        }
        else
        {
            weapon.localScale = Vector3.one;
            ammo.localScale = new Vector3(-0.025f, 0.025f, 1f);
        }

        if (OnReset != null)
        {
            OnReset();
        }
    }

    public void ResetPosition()
    {
        transform.position = m_StartingPosition;
        transform.rotation = m_StartingRotation;
    }

    /// <summary>
    /// Damage from every call since the last Update is applied together and then cleared. Hits that
    /// land after this Update in the same frame are carried into the next frame's total.
    /// </summary>
    void Update()
    {
        UpdateDamage();
        m_FrameHitInfo.Reset();
    }

    void UpdateDamage()
    {
        // A critical hit ignores the damage amount. OnDeath runs only when Kill reports Died.
        if (m_FrameHitInfo.Critical)
        {
            if(unitHealth.Kill() == HealthComponent.Result.Died)
            {
                OnDeath();
            }
        }
        else
        {
            // A frame with no damage skips TakeDamage entirely.
            if (m_FrameHitInfo.Damage == 0)
            {
                return;
            }

            var damageResult = unitHealth.TakeDamage(m_FrameHitInfo.Damage);
            switch (damageResult)
            {
                case HealthComponent.Result.Damaged:
                    OnDamaged();
                    break;
                case HealthComponent.Result.Died:
                    OnDeath();
                    break;
            }
        }
    }

    public void Damage(uint damage, DamageType damageType)
    {
        // Damage types from all hits this frame are OR'd together.
        m_FrameHitInfo.DamageType = m_FrameHitInfo.DamageType | damageType;
        try
        {
            // The sum saturates instead of wrapping. For example, uint.MaxValue - 1 plus 5
            // overflows, so Damage becomes uint.MaxValue.
            m_FrameHitInfo.Damage = checked(m_FrameHitInfo.Damage + damage);
        }
        catch (OverflowException)
        {
            m_FrameHitInfo.Damage = uint.MaxValue;
        }
    }

    /// <summary>
    /// Enemy type and direction are overwritten by each call and are never cleared by Reset, so the
    /// last recorded hit is what OnKilled reports.
    /// </summary>
    public void OnHit(uint damage, string enemyType, string hitDir)
    {
        Damage(damage, DamageType.Physical);
        m_OnHitInfo[type] = enemyType;
        m_OnHitInfo[dir] = hitDir;
    }

    void OnDamaged()
    {
        hit.PlayIfAvailable();
    }

    void OnDeath()
    {
        StatsRecorder.IncrementStat(StatsNumber.PlayerDeaths);
        death.PlayIfAvailable();

        if (OnKilled != null)
        {
            OnKilled(m_OnHitInfo);
        }
    }

    /// <summary>
    /// Compares the player's forward with the forward of the enemy's root, both flattened to the XZ
    /// plane. It rotates Vector2.up by the signed angle and picks the dominant axis; a tie falls to
    /// the y branch. If the enemy faces the same way, the angle is 0, hitDir is (0,1) and the
    /// result is "back". If it faces the opposite way, the angle is 180, hitDir is about (0,-1) and
    /// the result is "front". Instance must be set.
    /// </summary>
    public static string GetDirectionOfHit(Transform enemyTransfom)
    {
        string returnString = string.Empty;
        Transform playerTransform = Instance.transform;
        Transform hitTransform = enemyTransfom.root;

        Vector2 playerForward = new Vector2(playerTransform.forward.x, playerTransform.forward.z);
        Vector2 hitForward = new Vector2(hitTransform.forward.x, hitTransform.forward.z);

        Vector3 yRotationDirection = Vector3.Cross(playerTransform.forward, hitTransform.forward).normalized;
        float degrees = Vector2.Angle(playerForward, hitForward);

        // The cross product's y sign picks the side, turning the unsigned 0 to 180 angle into a
        // signed one; facing the same or the opposite way has no side.
        if (yRotationDirection.y < 0)
            degrees = -degrees;
        Vector2 hitDir = Vector2.up.Rotate(degrees);

        float hitDirX = hitDir.x;
        float hitDirY = hitDir.y;

        if (Mathf.Abs(hitDirX) > Mathf.Abs(hitDirY))
        {
            if(hitDirX > 0)
            {
                returnString = "right";
            }
            else
            {
                returnString = "left";
            }
        }
        else
        {
            if(hitDirY > 0)
            {
                returnString = "back";
            }
            else
            {
                returnString = "front";
            }
        }
        return returnString;
    }
}
