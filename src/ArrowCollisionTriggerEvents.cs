/*
 * Raises a UnityEvent when something tagged "Arrow" hits this object's collider, with an optional
 * cap on how many times it fires. When maxEmits is nonzero, hits past the cap are ignored; with
 * resetOnEnable set, the count restarts each time the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArrowCollisionTriggerEvents : MonoBehaviour
{

    ///<sumary>
    ///If maxEmits is zero, then it is unlimited.
    ///<sumary>
    [Tooltip("If maxEmits is zero, then it is unlimited.")]
    [SerializeField]
    bool resetOnEnable;

    [SerializeField]
    uint maxEmits;

    public UnityEvent onArrowCollisionEnter;

    uint m_EmitCount;

    #region Monobehaviour Methods

    void OnEnable()
    {
        if (resetOnEnable)
            m_EmitCount = 0;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Arrow"))
        {
            // The count only advances under a cap. With maxEmits 2, the first two arrow hits
            // invoke the event and the third returns early.
            if (maxEmits != 0)
            {
                if (m_EmitCount >= maxEmits)
                    return;

                ++m_EmitCount;
            }
                

            if(onArrowCollisionEnter != null)
                onArrowCollisionEnter.Invoke();
        }
    }
    #endregion
}
