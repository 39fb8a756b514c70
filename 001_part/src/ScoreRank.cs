/// <summary>
/// Star rating from none to five, with each value equal to its star count.
/// </summary>
public enum ScoreRank
{
	None,
	OneStar,
	TwoStars,
	ThreeStars,
	FourStars,
	FiveStars
}
