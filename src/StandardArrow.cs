/*
 * Standard arrow that plays the shared hit sound on landing and sticks into the collider it hit.
 * When it sticks, it adds a wobble sound and a wiggle animation.
 */
using UnityEngine;

public class StandardArrow : Arrow
{
    [SerializeField] private Animator arrowAnimator;

    private int m_WiggleHash;

    public override Type arrowType
    {
        get { return Type.Standard; }
    }

    protected override void Awake()
    {
        base.Awake();

        // The hash is computed once, so the trigger calls don't hash the string each time.
        m_WiggleHash = Animator.StringToHash("Wiggle");
    }

    public override void InitArrow(Vector3 worldPosition, Quaternion worldRotation, Transform parent)
    {
        base.InitArrow(worldPosition, worldRotation, parent);

        if (arrowAnimator != null)
        {
            // Clears any wiggle trigger still pending from earlier use, so the arrow doesn't
            // wiggle as soon as it is set up.
            arrowAnimator.ResetTrigger(m_WiggleHash);
        }
    }

    protected override void OnLanding(Collider collider, Vector3 point, Vector3 normal, IHittable hittable)
    {
        base.OnLanding(collider, point, normal, hittable);

        AudioEffectsPlayer.Instance.PlayHit(arrowType, transform.position);

        if (!m_Stuck)
        {
            StickToTransform(collider.transform);
        }
    }

    protected override void StickToTransform(Transform other)
    {
        // Returning early on an already-stuck arrow keeps the wobble sound and animation to one
        // play per sticking.
        if (m_Stuck)
        {
            return;
        }

        base.StickToTransform(other);

        AudioEffectsPlayer.Instance.PlayArrowWobble(transform.position);

        // The trigger is set only on an initialized animator.
        if (arrowAnimator != null && arrowAnimator.isInitialized)
        {
            arrowAnimator.SetTrigger(m_WiggleHash);
        }
    }
}
