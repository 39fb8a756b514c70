using System;
using UnityEngine;

/// <summary>
/// Represents a "path node"; the building block for nav mesh information.
/// </summary>
[Serializable]
public struct NavNode
{
	public int id;
	public Vector3 position;
	public Vector3Int gridCoord;
	[Tooltip("0 = Blocked, 1 = Free, 2 = Mixed")]
	public byte status;
	[Tooltip("True when a node owns a sub-grid that should be queried for finer detail.")]
	public bool hasChildren;
	[Tooltip("Index of the first child node inside the next LOD array when hasChildren is true. -1 otherwise.")]
	public int childStartIndex;
	[Tooltip("Number of mixed child nodes that were generated for this parent.")]
	public byte childCount;
}
