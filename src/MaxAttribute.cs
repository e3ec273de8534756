/*
 * Field-only property attribute holding an upper float bound, fixed at construction, one per
 * field.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field,
    Inherited = true,
    AllowMultiple = false)]
public sealed class MaxAttribute : PropertyAttribute
{
    public readonly float max;

    public MaxAttribute(float max)
    {
        this.max = max;
    }
} 
