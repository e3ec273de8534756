/*
 * Small vector helpers: a random vector with each component drawn independently between min and
 * max, a unit direction from one point to another as an extension method, and an approximate
 * equality test.
 */
using UnityEngine;

public static class SimpleMath
{
    const double FLOATING_POINT_EPSILON = 0.0001;

    public static Vector3 RandomRangeV3(float min, float max)
    {
        return new Vector3(Random.Range(min, max), Random.Range(min, max), Random.Range(min, max));
    }

    public static Vector3 NormalizedDirectionTo(this Vector3 start, Vector3 end)
    {
        Vector3 diff = (end - start);
        // When start equals end, the magnitude is 0 and every component comes out NaN.
        return (diff) / (diff.magnitude);
    }

    public static bool V3Equal(Vector3 a, Vector3 b)
    {
        // Compares the squared distance with 0.0001, so points less than 0.01 apart count as
        // equal.
        return Vector3.SqrMagnitude(a - b) < FLOATING_POINT_EPSILON;
    }
}
