/// <summary>
/// Plain data holder: player states, a goal direction and a charge value.
/// </summary>
public class cTeamState
{
    public cPlayerState[] players;
    public int goalDirection;
    public int charge;
}
