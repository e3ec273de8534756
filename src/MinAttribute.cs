/*
 * Field-only property attribute holding a lower float bound, fixed at construction, one per field.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field,
    Inherited = true,
    AllowMultiple = false)]
public sealed class MinAttribute : PropertyAttribute {
    public readonly float min;

    public MinAttribute(float min) {
        this.min = min;
    }
} 
