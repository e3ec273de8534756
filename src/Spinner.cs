/*
 * Rotates the object continuously about one local axis at DegreesPerSecond, scaled by frame time.
 * Context-menu entries on the speed field and SetDPS change the speed at edit time or run time.
 */
using UnityEngine;

[AddComponentMenu("Utilities/Spinner")]
public class Spinner : MonoBehaviour
{
    public enum Axis { X, Y, Z };
    public Axis SpinAxis = Axis.Y;
    /// <summary>
    /// Each entry appears in the field's inspector right-click menu and calls the method of the
    /// same name.
    /// </summary>
    [ContextMenuItem("Set to 45", "SetTo45")]
    [ContextMenuItem("Set to 360", "SetTo360")]
    [ContextMenuItem("Set to 90", "SetTo90")]
    [ContextMenuItem("Set to 180", "SetTo180")]
    public float DegreesPerSecond = 45.0f;
    private Transform m_Transform;

    private void Awake()
    {
        m_Transform = GetComponent<Transform>();
    }

    private void Update()
    {
        switch (SpinAxis)
        {
            case Axis.X:
                // Rotate defaults to local space, so the axis is the object's own. At 45 degrees
                // per second and 60 fps, each frame turns about 0.75 degrees.
                m_Transform.Rotate(DegreesPerSecond * Time.deltaTime, 0.0f, 0.0f);
                break;
            case Axis.Y:
                m_Transform.Rotate(0.0f, DegreesPerSecond * Time.deltaTime, 0.0f);
                break;
            case Axis.Z:
                m_Transform.Rotate(0.0f, 0.0f, DegreesPerSecond * Time.deltaTime);
                break;
        }
    }

    #region ContextMenu Functions
    public void SetTo45()
    {
        DegreesPerSecond = 45.0f;
    }

    public void SetTo90()
    {
        DegreesPerSecond = 90.0f;
    }

    public void SetTo180()
    {
        DegreesPerSecond = 180.0f;
    }

    public void SetTo360()
    {
        DegreesPerSecond = 360.0f;
    }
    #endregion

    public void SetDPS(float degreesPerSecond)
    {
        DegreesPerSecond = degreesPerSecond;
    }
}
