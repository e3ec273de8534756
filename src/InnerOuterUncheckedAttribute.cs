using UnityEngine;

/// <summary>
/// Data-free PropertyAttribute; it only tags serialized fields for a property drawer.
/// </summary>
public class InnerOuterUncheckedAttribute : PropertyAttribute
{
    public InnerOuterUncheckedAttribute()
    {
    }
}
