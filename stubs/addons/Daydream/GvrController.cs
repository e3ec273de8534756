// Stands in for the Google VR SDK's GvrController and GvrSettings: no Daydream controller is
// connected (nothing pressed, no touch), and the player's handedness is right.
using UnityEngine;

public static class GvrController
{
    public static GvrConnectionState State
    {
        get { return GvrConnectionState.Disconnected; }
    }

    public static bool ClickButtonDown
    {
        get { return false; }
    }

    public static bool ClickButtonUp
    {
        get { return false; }
    }

    public static bool AppButtonDown
    {
        get { return false; }
    }

    public static bool IsTouching
    {
        get { return false; }
    }

    public static Vector2 TouchPos
    {
        get { return Vector2.zero; }
    }
}

public static class GvrSettings
{
    public enum UserPrefsHandedness
    {
        Right,
        Left
    }

    public static UserPrefsHandedness Handedness
    {
        get { return UserPrefsHandedness.Right; }
    }
}
