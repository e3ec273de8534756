/*
 * Deactivates its own GameObject as soon as it wakes, so it stays hidden until something activates
 * it.
 */
using UnityEngine;

public class DisableOnAwake : MonoBehaviour
{
    public DisableOnAwake()
    {
    }

    void Awake()
    {
        gameObject.SetActive(false);
    }
}
