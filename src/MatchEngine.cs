/// <summary>
/// Names for the match engine's state numbers (cMatch.engineState), as the scene controller reads
/// them. The numbers are cMatch's own ES_ constants.
/// </summary>
public static class MatchEngine
{
    public static class matchEngineState
    {
        public const int playing = 1;           // ES_BALL_IN_FLIGHT: open play
        public const int halfTimeWait = 52;     // ES_AFTER_END_OF_HALF
        public const int goalKick = 103;        // ES_GOAL_KICK_READY
        public const int throwIn = 107;         // ES_THROW_IN_READY
        public const int fulltime = 210;        // ES_GAME_OVER
    }
}
