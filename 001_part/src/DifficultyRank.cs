/// <summary>
/// Difficulty scale from F (easiest) to SSS. Sprite tables index it by value, so the order is fixed.
/// The boss tiers Medium, Hard and Extreme are names on the same scale (B, A and S).
/// </summary>
public enum DifficultyRank
{
	F,
	E,
	D,
	C,
	B,
	A,
	S,
	SS,
	SSS,
	Medium = B,
	Hard = A,
	Extreme = S
}
