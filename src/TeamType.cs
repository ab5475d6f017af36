/// <summary>
/// The user's side in a match: MatchInitializer casts 0 for the home team and 1 for the away team.
/// </summary>
public enum TeamType
{
	Home = 0,
	Away = 1
}
