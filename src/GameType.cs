/// <summary>
/// The kind of match PhotonMultiplayer.SpectateMatch joins as a spectator: a clan friendly or a
/// tournament fixture.
/// </summary>
public enum GameType
{
    Friendly,
    Tournament
}
