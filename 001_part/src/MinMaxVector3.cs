/*
 * Holds two serializable 3D points and treats them both as a segment from min to max and as the
 * axis-aligned box they span. The Lerp methods map a scalar onto the segment. InverseLerp and
 * RemapProjected project a point onto a segment to recover that scalar. Clamp and RandomInBox
 * reorder each axis first, so min need not be below max.
 */
using UnityEngine;

[System.Serializable]
public struct MinMaxVector3
{
    public Vector3 min;
    public Vector3 max;

    public MinMaxVector3(Vector3 min, Vector3 max)
    {
        this.min = min;
        this.max = max;
    }

    public MinMaxVector3(Vector3 value) : this(value, value) { }

    public readonly Vector3 Lerp01(float t)
    {
        t = Mathf.Clamp01(t);
        return min + t * (max - min);
    }

    public readonly Vector3 LerpNeg1Pos1(float t)
    {
        t = Mathf.Clamp(t, -1f, 1f);
        // Maps -1..1 onto 0..1: t = -1 gives a = 0 (min), t = 0 gives 0.5 (midpoint), and t = 1
        // gives 1 (max).
        float a = (t + 1f) * 0.5f;
        return min + a * (max - min);
    }

    public readonly Vector3 LerpUnclamped(float t) => min + t * (max - min);

    public readonly float InverseLerp(Vector3 value)
    {
        var seg = max - min;
        float sqr = Vector3.Dot(seg, seg);
        // A segment whose squared length is within epsilon of zero would cause a division by zero
        // below, so it returns 0 instead.
        if (sqr <= Mathf.Epsilon) return 0f;

        // Projects value onto the segment and divides by its squared length. For example, min
        // (0,0,0), max (2,0,0) and value (1,5,0) give t = 2/4 = 0.5, because the sideways offset
        // is ignored.
        float t = Vector3.Dot(value - min, seg) / sqr;
        return Mathf.Clamp01(t);
    }

    public readonly Vector3 Clamp(Vector3 value)
    {
        // Ordering each axis lets min exceed max: with min.x 3 and max.x 1, x is still clamped
        // into 1..3.
        float xmin = Mathf.Min(min.x, max.x), xmax = Mathf.Max(min.x, max.x);
        float ymin = Mathf.Min(min.y, max.y), ymax = Mathf.Max(min.y, max.y);
        float zmin = Mathf.Min(min.z, max.z), zmax = Mathf.Max(min.z, max.z);
        return new Vector3(
            Mathf.Clamp(value.x, xmin, xmax),
            Mathf.Clamp(value.y, ymin, ymax),
            Mathf.Clamp(value.z, zmin, zmax)
        );
    }

    public readonly Vector3 Delta => max - min;
    public readonly Vector3 Midpoint => min + 0.5f * (max - min);
    public readonly float Distance => (max - min).magnitude;

    public readonly Vector3 LerpClamped(float t) => Lerp01(t);

    public readonly Vector3 RemapProjected(Vector3 value, Vector3 srcMin, Vector3 srcMax)
    {
        var seg = srcMax - srcMin;
        float sqr = Vector3.Dot(seg, seg);
        // A zero-length source segment maps every value to min.
        if (sqr <= Mathf.Epsilon) return min;

        float t01 = Mathf.Clamp01(Vector3.Dot(value - srcMin, seg) / sqr);
        return Lerp01(t01);
    }

    public readonly Vector3 RemapPerComponent(Vector3 value, Vector3 srcMin, Vector3 srcMax)
    {
        // Each axis is mapped on its own. Mathf.InverseLerp clamps to 0..1 and returns 0 when both
        // bounds on that axis are equal.
        float tx = Mathf.InverseLerp(srcMin.x, srcMax.x, value.x);
        float ty = Mathf.InverseLerp(srcMin.y, srcMax.y, value.y);
        float tz = Mathf.InverseLerp(srcMin.z, srcMax.z, value.z);
        return new Vector3(
            Mathf.Lerp(min.x, max.x, tx),
            Mathf.Lerp(min.y, max.y, ty),
            Mathf.Lerp(min.z, max.z, tz)
        );
    }

    public readonly Vector3 RandomInBox()
    {
        var lo = new Vector3(
            Mathf.Min(min.x, max.x),
            Mathf.Min(min.y, max.y),
            Mathf.Min(min.z, max.z)
        );
        var hi = new Vector3(
            Mathf.Max(min.x, max.x),
            Mathf.Max(min.y, max.y),
            Mathf.Max(min.z, max.z)
        );
        // The float overload of Random.Range includes both ends, so a flat axis always yields its
        // single value.
        return new Vector3(
            Random.Range(lo.x, hi.x),
            Random.Range(lo.y, hi.y),
            Random.Range(lo.z, hi.z)
        );
    }

    public readonly Vector3 RandomOnSegment() => Lerp01(Random.value);
    public readonly Vector3 RandomValue() => RandomInBox();

    public override readonly string ToString() => $"[{min} → {max}]";
}
