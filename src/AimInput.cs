/*
 * Each frame, stores whether the named aim button is held in a static flag.
 */
using UnityEngine;

public class AimInput : MonoBehaviour
{
    public static bool IsAiming = false;

    public string AimButton = "LeftShoulder";

    void Update()
    {
        IsAiming = Input.GetButton(AimButton);
    }
}
