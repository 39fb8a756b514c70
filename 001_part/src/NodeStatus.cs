/// <summary>
/// Status of a nav node, stored in <see cref="NavNode.status"/> as a byte with the values of
/// <see cref="CellStatus"/> (0 = Blocked, 1 = Walkable/Free, 2 = Mixed).
/// </summary>
public enum NodeStatus : byte
{
	Blocked = (byte)CellStatus.Blocked,
	Walkable = (byte)CellStatus.Free,
	Mixed = (byte)CellStatus.Mixed
}
