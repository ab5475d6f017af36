/// <summary>
/// Holds the state of one tournament match as plain public fields: home and away IDs and clan
/// badges, scores with per-side change flags, round, state, timing values and a room ID. Both pens
/// values start at 100.
/// </summary>
public class TournamentFixture
{
    public int homeCustomerID;
    public int awayCustomerID;
    public int homeClubID;
    public int awayClubID;
    public int homePens = 100;
    public int awayPens = 100;
    public int round;
    public int fixtureState;
    public int fixtureID;
    public int tournamentFixtureID;
    public int homeScore;
    public int awayScore;
    public bool homeScoreChanged;
    public bool awayScoreChanged;
    public int estimatedTime;
    public int lastUpdatedTime;
    public bool lastUpdatedTimeJustChanged;
    public string roomID;
    public int homeClanBadgeID;
    public int awayClanBadgeID;
}
