/// <summary>
/// Byte-backed cell occupancy, so Blocked is 0, Free 1 and Mixed 2.
/// </summary>
public enum CellStatus : byte
{
	Blocked,
	Free,
	Mixed
}
