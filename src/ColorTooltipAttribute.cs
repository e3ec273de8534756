/*
 * Field-only inspector attribute that carries one tooltip string, fixed at construction and
 * inherited by subclasses.
 */
using UnityEngine;
 
[System.AttributeUsage(System.AttributeTargets.Field,
                       Inherited = true,
                       AllowMultiple = false)]
public class ColorTooltipAttribute : PropertyAttribute
{
    public readonly string tooltip;
 
    public ColorTooltipAttribute(string tooltip)
    {
        this.tooltip = tooltip;
    }
}
