/// <summary>
/// Byte values of <see cref="NavNode.status"/>, for direct comparison with the stored byte.
/// </summary>
public static class NavNodeStatus
{
	public const byte Blocked = (byte)CellStatus.Blocked;
	public const byte Free = (byte)CellStatus.Free;
	public const byte Mixed = (byte)CellStatus.Mixed;
}
