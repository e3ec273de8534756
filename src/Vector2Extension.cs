/*
 * Rotates a 2D vector counterclockwise by the given degrees using the standard rotation matrix;
 * for example, (1,0) rotated by 90 gives about (0,1). Vector2 is a struct, so the caller's vector
 * is unchanged and a rotated copy is returned.
 */
using UnityEngine;

public static class Vector2Extension {
    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

        // The original components are saved because v.x is overwritten before v.y is computed from
        // it.
        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v;
    }
}
