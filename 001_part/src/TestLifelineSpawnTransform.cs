/*
 * Immutable value holding a spawn position and rotation, together with the index and bounds of the
 * node it was taken from.
 */
using UnityEngine;

public readonly struct TestLifelineSpawnTransform
{
    public Vector3 Position { get; }
    public Quaternion Rotation { get; }
    public int NodeIndex { get; }
    public Bounds NodeBounds { get; }

    public TestLifelineSpawnTransform(Vector3 position, Quaternion rotation, int nodeIndex, Bounds nodeBounds)
    {
        Position = position;
        Rotation = rotation;
        NodeIndex = nodeIndex;
        NodeBounds = nodeBounds;
    }
}
