using UnityEngine;

/// <summary>
/// Describes one logical combat lane within a repeating path band.
/// All lanes inside the same band share the same normalized path range.
/// </summary>
[System.Serializable]
public struct SegmentCellTemplate
{
	public int localBandIndex;

	public int laneIndex;

	public Vector2Int laneGridCoordinate;

	public Vector2 laneLocalOffset;

	public float bandStartT;

	public float bandEndT;

	public bool allowEnemies;

	public bool allowObstacles;

	public bool allowPickups;
}
