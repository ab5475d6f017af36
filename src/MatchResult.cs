/// <summary>
/// The user's result of a finished match (MPData.result). None is the value before a result is
/// set.
/// </summary>
public enum MatchResult
{
	None,
	Win,
	Loss
}
