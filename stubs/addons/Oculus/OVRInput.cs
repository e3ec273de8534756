// Stands in for the Oculus Utilities' OVRInput: no Oculus controller is connected, so no button is
// ever pressed or released.
public static class OVRInput
{
    public enum Button
    {
        None,
        Start,
        PrimaryShoulder,
        SecondaryIndexTrigger,
        SecondaryShoulder
    }

    public enum Controller
    {
        None,
        Active
    }

    /// <summary>Whether an Oculus controller is connected (the game's own extra; WeaponInput reads it).</summary>
    public static bool ControllerConnected
    {
        get { return false; }
    }

    public static bool GetDown(Button button, Controller controller = Controller.Active)
    {
        return false;
    }

    public static bool GetUp(Button button, Controller controller = Controller.Active)
    {
        return false;
    }
}
