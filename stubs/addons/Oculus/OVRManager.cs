// Stands in for the Oculus Utilities' OVRManager: its calls that open the headset's own menus, which
// belong to the Gear VR system, not to the game. No headset is here, so each prints which system menu
// was asked for.
public static class OVRManager
{
    /// <summary>The system's confirm-quit dialog.</summary>
    public static void PlatformUIConfirmQuit()
    {
        Show("confirm-quit menu");
    }

    /// <summary>The system's global (universal) menu.</summary>
    public static void PlatformUIGlobalMenu()
    {
        Show("global menu");
    }

    private static void Show(string menu)
    {
        if (UnityEngine.Hosting.Engine.LogWriter != null) UnityEngine.Hosting.Engine.LogWriter("Oculus headset: " + menu);
    }
}
