using UnityEngine;

public static class CombatAimingUtility
{
    /// <summary>
    /// Returns a random normalized direction inside a cone around an axis.
    /// coneAngleDegrees is the maximum angle between the axis and the returned direction.
    /// </summary>
    public static Vector3 SampleDirectionInCone(Vector3 axis, float coneAngleDegrees)
    {
        if (coneAngleDegrees <= 0.001f || axis.sqrMagnitude <= 0.0001f)
            return axis.normalized;

        float halfAngleRad = coneAngleDegrees * Mathf.Deg2Rad;

        // Uniform sampling of directions inside a cone cap.
        float cosMax = Mathf.Cos(halfAngleRad);
        float z = Random.Range(cosMax, 1f);                 // cos(theta)
        float phi = Random.Range(0f, Mathf.PI * 2f);        // azimuth

        float sinTheta = Mathf.Sqrt(1f - z * z);

        Vector3 localDir = new Vector3(
            Mathf.Cos(phi) * sinTheta,
            Mathf.Sin(phi) * sinTheta,
            z
        );

        Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, axis.normalized);
        return rotation * localDir;
    }
}
