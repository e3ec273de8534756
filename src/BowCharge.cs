/*
 * Tracks how far a bow is drawn as a charge from 0 to 1 and turns it into an arrow launch speed.
 * Each Charge call moves the charge toward a target at a rate set by ChargeTime, interpolates the
 * speed between the no-charge and full-charge speeds, and mirrors the charge into an optional fill
 * image. Reset zeroes all three values and the fill.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BowCharge
{
    #region Inspector

    [SerializeField]
    private Image m_ChargeImage;

    [SerializeField]
    [Tooltip("How long it takes to draw back the arrow for a full charge")]
    private float m_ChargeTime = 0.4f;

    [Tooltip("How much speed the arrow has if the bow is not charged")]
    [SerializeField]
    private float m_NoChargeSpeed = 1;

    [Tooltip("How much speed the arrow has if the bow is fully charged")]
    [SerializeField]
    private float m_FullChargeSpeed = 100;

    #endregion

    #region Properties

    public float ChargeTime { get { return m_ChargeTime; } }

    public float NoChargeSpeed { get { return m_NoChargeSpeed; } }

    public float FullChargeSpeed { get { return m_FullChargeSpeed; } }

    public float NormalizedCharge { get { return m_NormalizedCharge; } }

    public float CurrentSpeed { get { return m_CurrentSpeed; } }

    public float LastTarget { get { return m_LastTarget; } }

    #endregion

    #region Cache

    private float m_NormalizedCharge;

    private float m_CurrentSpeed;

    private float m_LastTarget;

    #endregion

    #region Public Functions

    public void Charge(float target, float deltaTime)
    {
        // The step per call is deltaTime / ChargeTime, so with 0.4 s and 0.1 s frames a charge
        // rises from 0 to 1 in four calls.
        m_NormalizedCharge = Mathf.MoveTowards(m_NormalizedCharge, target, deltaTime / m_ChargeTime);
        // Mathf.Lerp clamps its factor, so the speed stays between the two limits; at half charge
        // with the defaults 1 and 100 it is 50.5.
        m_CurrentSpeed = Mathf.Lerp(m_NoChargeSpeed, m_FullChargeSpeed, m_NormalizedCharge);
        m_LastTarget = target;

        if (m_ChargeImage != null)
        {
            m_ChargeImage.fillAmount = m_NormalizedCharge;
        }
    }

    public void Reset()
    {
        m_NormalizedCharge = 0;
        // Speed reads 0 here, not NoChargeSpeed, until the next Charge call.
        m_CurrentSpeed = 0;
        m_LastTarget = 0;

        if (m_ChargeImage != null)
        {
            m_ChargeImage.fillAmount = 0;
        }
    }

    #endregion
}
