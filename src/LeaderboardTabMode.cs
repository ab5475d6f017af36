/// <summary>
/// The tab shown in the clan leaderboard modal, passed to ShowClanLeaderboard as its panel id:
/// 0 the clan's info and members, 1 its league pack.
/// </summary>
public enum LeaderboardTabMode
{
	INFO_TAB = 0,
	PACK_TAB = 1
}
