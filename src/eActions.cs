/// <summary>
/// Names for the action codes that the engine stores in cMatch.action (the codes of
/// cSoccerEngine.actions). penaltyKick follows the last of those codes; the engine's own plays
/// never store it, so it stands for a penalty kick taken outside open play.
/// </summary>
public static class eActions
{
    public const int penaltyKick = 20;
}
