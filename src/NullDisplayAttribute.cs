/*
 * Field attribute that carries one tint color, fixed at construction from a preset kind, an
 * HTML-style string, or float or byte channels. It derives from PropertyAttribute, the type
 * Unity's inspector uses to match fields with custom drawers.
 */
using System;
using UnityEngine;

/// <summary>
/// Use this attribute to highlight fields that are useless because they're set to null and won't work that way.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public sealed class NullDisplayAttribute : PropertyAttribute {
	public readonly static Color errorColor = new Color32(255, 186, 186, 255);
	public readonly static Color infoColor = new Color32(189, 229, 248, 255);
	public readonly static Color warningColor = new Color32(254, 239, 179, 255);
	public readonly Color color;

	public NullDisplayAttribute () {
		color = errorColor;
	}

	/// <summary>
	/// If the string does not parse, the color falls back to opaque white instead.
	/// </summary>
	public NullDisplayAttribute (string hex) {
		if (!ColorUtility.TryParseHtmlString(hex, out color)) {
			color = Color.white;
		}
	}

	/// <summary>
	/// Channels are in Unity's 0 to 1 range, and this overload leaves alpha at 1.
	/// </summary>
	public NullDisplayAttribute (float r, float g, float b) {
		color = new Color(r, g, b);
	}

	public NullDisplayAttribute (float r, float g, float b, float a) {
		color = new Color(r, g, b, a);
	}

	/// <summary>
	/// Alpha is forced to 255, fully opaque; the Color32 converts implicitly to Color.
	/// </summary>
	public NullDisplayAttribute (byte r, byte g, byte b) {
		color = new Color32(r, g, b, 255);
	}

	public NullDisplayAttribute (byte r, byte g, byte b, byte a) {
		color = new Color32(r, g, b, a);
	}

	public NullDisplayAttribute (NullColorType colorType) {
		switch (colorType) {
		case NullColorType.Error:
			color = errorColor;
			break;
		case NullColorType.Info:
			color = infoColor;
			break;
		// Default sits beside Warning, so any enum value without its own case gets the warning
		// color.
		default:
		case NullColorType.Warning:
			color = warningColor;
			break;
		}
	}
}
