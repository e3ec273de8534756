/*
 * Keeps a persistent Banned flag in ObscuredPrefs and raises it whenever a cheat callback fires.
 * While enabled, the component subscribes its tampering handler to the ObscuredPrefs alteration
 * and foreign-save events. The other two handlers are public and left for outside wiring. Each of
 * the three handlers logs an error and sets the flag.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;


public class CheatingDetected : MonoBehaviour
{
    public static bool Banned
    {
        get
        {
            // The flag is stored under the "Banned" key, so it survives restarts; only handlers in
            // this class can set it.
            return ObscuredPrefs.GetBool("Banned");
        }
        private set
        {
            ObscuredPrefs.SetBool("Banned", value);
        }
    }

    public void OnEnable()
    {
        // Listen for PlayerPrefs events
        ObscuredPrefs.onAlterationDetected += OnPlayerPrefTamperingDetected;
        // Both events route to the same handler, so a foreign save and an altered value are
        // treated alike.
        ObscuredPrefs.onPossibleForeignSavesDetected += OnPlayerPrefTamperingDetected;
    }

    public void OnDisable()
    {
        // Stop listening for PlayerPrefs events
        ObscuredPrefs.onAlterationDetected -= OnPlayerPrefTamperingDetected;
        // Removing the handlers in OnDisable keeps the static events from holding on to a disabled
        // or destroyed component.
        ObscuredPrefs.onPossibleForeignSavesDetected -= OnPlayerPrefTamperingDetected;
    }

    public void OnObscuredCheatingDetected()
    {
        Debug.LogError("Obscured Cheating Detected");
        Banned = true;
    }

    public void OnSpeedHackDetected()
    {
        Debug.LogError("Speed Hack Detected");
        Banned = true;
    }

    public void OnPlayerPrefTamperingDetected()
    {
        Debug.LogError("PlayerPref Tampering Detected");
        Banned = true;
    }
}
