/// <summary>
/// The screen Tournaments shows: the list to join, the wait for the other players, or the
/// knockout tree of a running tournament.
/// </summary>
public enum TournamentScreen
{
    Join,
    WaitingForPlayers,
    Tree
}
