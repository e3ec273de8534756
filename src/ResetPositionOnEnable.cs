/*
 * Each enable moves the object back to a fixed world-space position.
 */
using UnityEngine;

public class ResetPositionOnEnable : MonoBehaviour {

    [SerializeField]
    private Vector3 position;

    private void OnEnable()
    {
        this.transform.position = position;
    }
}
