/*
 * Runs one arena match as a chain of timed engine states, each stored as a cState in a reusable
 * history list. On the master, generateState loads the last state, prepareNextState promotes its
 * queued "next" fields to current ones, and runState picks a handler that fills the next fields
 * again before saveState records the result. When byte packets from another machine are queued,
 * they are sorted, released in state-count order and decoded by unsquishState in place of running
 * the engine. update and generateStatesToTime advance time, the countdown clock and the history.
 * doLiveUpdates then turns each newly counted state into stats, camera flags and controller calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cMatch
{
    /// <summary>
    /// Engine state codes. They are also compared as plain numbers: generateStatesToTime counts a
    /// next state below 100 as play time and 100 or above as down time, and doLiveUpdates counts
    /// possession only below ES_KICK_OFF_PREPARE (101). Every code must fit in one byte, because
    /// unsquishState reads engine states with unsquishByte.
    /// </summary>
    private const int ES_BALL_IN_FLIGHT = 1;
    private const int ES_GOAL_SCORED = 2;
    private const int ES_BALL_HITS_POST = 3;
    private const int ES_ARENA_BALL_HITS_WALL = 14;
    private const int ES_FREE_BALL = 15;
    private const int ES_SLIDING_TACKLE = 16;
    private const int ES_TACKLING = 17;
    private const int ES_AFTER_END_OF_HALF = 52;
    private const int ES_SAVED = 62;
    private const int ES_BALL_OUT_OF_PLAY = 100;
    private const int ES_KICK_OFF_PREPARE = 101;
    private const int ES_GOAL_KICK_READY = 103;
    private const int ES_CORNER_READY = 104;
    private const int ES_THROW_IN_READY = 107;
    private const int ES_KICK_OFF_START = 122;
    private const int ES_DROP_KICK = 162;
    private const int ES_GAME_OVER = 210;
    private const int ES_PERIOD_ENDED = 211;
    private const int ES_NEXT_PERIOD_START = 212;
    private const int ES_AFTER_GOAL_WAIT = 224;
    private const int ES_COIN_TOSS = 249;

    /// <summary>
    /// Timing event codes passed to matchStats.registerTimingEvent. TIMING_FULL_TIME is logged for
    /// both ES_AFTER_END_OF_HALF and ES_GAME_OVER, and endCurrentPeriod picks the others from the
    /// new period index.
    /// </summary>
    private const int TIMING_KICK_OFF = 1;
    private const int TIMING_HALF_TIME = 2;
    private const int TIMING_FULL_TIME = 3;
    private const int TIMING_EXTRA_TIME_END = 4;
    private const int TIMING_SHOOT_OUT_END = 5;
    private const int TIMING_MATCH_END = 6;

    /// <summary>
    /// Action codes compared with action and prevAction in doLiveUpdates to choose which stats
    /// event to log. processReceiveBall returns action 7, which matches none of these.
    /// </summary>
    private const int A_PASS = 1;
    private const int A_TACKLE_WON = 3;
    private const int A_INTERCEPT = 4;
    private const int A_KICK = 6;
    private const int A_TACKLED = 10;

    /// <summary>
    /// Goal type passed to matchStats.registerGoal; doLiveUpdates switches to GT_OWN_GOAL when the
    /// credited scorer is not on the scoring side.
    /// </summary>
    private const int GT_NORMAL_GOAL = 1;
    private const int GT_OWN_GOAL = 300;

    /// <summary>
    /// Form add-on codes given to cPlayer.updateFormAddons by the goal branch of processOutOfPlay.
    /// </summary>
    private const int FORM_ASSIST = 1;
    private const int FORM_SHOT_STOP = 3;

    private cMatchSetup seSetup;
    private SeFixtureInfo.SeFixtureInfoData fixtureInfo;

    /// <summary>
    /// Pool of saved states. Only the first historyLength entries are live; entries past that are
    /// spare objects that saveState overwrites instead of allocating, and freeOneState moves freed
    /// entries there.
    /// </summary>
    public List<cState> stateHistory;
    public int historyLength;

    /// <summary>
    /// Reaching maxGoals ends an arena match in checkMatchIsOver and selects the final message in
    /// triggerPeriodEndState.
    /// </summary>
    public int maxGoals = 5, highlightMode;
    public bool penaltyUpdate = true;
    /// <summary>
    /// Rebuilt from a packet only when its penaltyUpdate flag bit (8192) is set; each byte gives
    /// one kick result.
    /// </summary>
    public List<bool> penaltiesResults = new List<bool>();
    public bool homeTakingFirstPenalty = true;

    /// <summary>
    /// Stays -1 until the first packet arrives, after which bit 16384 of the flags sets it to 0 or
    /// 1.
    /// </summary>
    public int tossWin = -1;

    /// <summary>
    /// Filled by unsquishState only when the pass flag is set; generateState hands them to
    /// ShowPassTargetZone.
    /// </summary>
    public v3d passOrigin;
    public float passRadius;
    public int passReceiverNum;

    /// <summary>
    /// Two report slots, so one packet can tell of up to two ability uses; generateState applies
    /// the remaining count to the matching player's ability objects.
    /// </summary>
    public bool abilityUsed;
    public int abilityUsedPlayer, abilityUsedTeam, abilityUsedRemaining, abilityUsedSlot;
    public bool abilityUsed2;
    public int abilityUsedPlayer2, abilityUsedTeam2, abilityUsedRemaining2, abilityUsedSlot2;
    /// <summary>
    /// Set from bit 4096 of a packet; when set, visionReady is raised and the two target ids and
    /// positions are read.
    /// </summary>
    public bool visionRunners;
    public bool visionReady;
    public int visionTargetHomeAway, visionTargetID1, visionTargetID2;
    public v3d visionTarget1 = new v3d(0f, 0f, 0f), visionTarget2 = new v3d(0f, 0f, 0f);
    public string printString = string.Empty;

    public List<cAbilityState> abilityStates = new List<cAbilityState>();
    public List<cSubState> subStates = new List<cSubState>();

    /// <summary>
    /// Queue filled by unsquishState and emptied by generateState into the visuals list of the
    /// state it saves.
    /// </summary>
    public List<cVisualAbility> visualAbilities = new List<cVisualAbility>();

    /// <summary>
    /// Lowered by generateState when there is neither a queued packet nor master status, which
    /// makes generateStatesToTime stop generating and return early.
    /// </summary>
    public bool slaveUpdated = true;
    /// <summary>
    /// truncate comes from bit 128 of a packet and stops generateState from calling doLiveUpdates;
    /// skipStates lets one unlockSlaveStates pass release packets across a state-count gap.
    /// </summary>
    public bool truncate, passAction, skipStates, replay;

    public List<cForcefield> forcefields = new List<cForcefield>();

    public int tutorialIdx;

    /// <summary>
    /// True until the first packet is released, when unlockSlaveStates adopts that packet's state
    /// count as its own.
    /// </summary>
    private bool clientJoiningLate = true;
    /// <summary>
    /// newSlaveStates holds packets sorted by state count and waiting for their turn; slaveStates
    /// holds released packets, oldest first, that generateState decodes one at a time.
    /// </summary>
    public List<byte[]> slaveStates = new List<byte[]>();
    public List<byte[]> newSlaveStates = new List<byte[]>();
    /// <summary>
    /// Set from bit 16 of a packet; generateState then cuts the history to its first entry, zeroes
    /// time and drops every queued packet.
    /// </summary>
    public int resetTimers;
    /// <summary>
    /// Read cursor for the unsquish helpers without arguments: each call reads squishArray at
    /// squishIdx and advances squishIdx by the bytes it consumed.
    /// </summary>
    public byte[] squishArray;
    public int squishIdx;

    public string tacticsChangeSuggested = string.Empty;

    public float slaveDt;

    public float speedUpFactor = 1f;
    public PitchEffects pitchEffects;
    public PitchActionsHandler pitchActionsHandler;
    public int pauseCount;

    /// <summary>
    /// Duration used by processReceiveBall for the ball projection, the receiver's run and the
    /// returned state length.
    /// </summary>
    public float remainingTime;

    public cPlayer possessionPlayer;

    public cMatchStats matchStats;
    public bool predOn;
    public bool isArena;
    public float getBallTime;
    public float ballTimeCount;
    public float[] ballTime;
    public bool halfTimeTactics;
    public float kickTime;
    public bool commentaryEnabled;
    public SeController seController;
    public Dictionary<string, cSquad> squads;
    public bool inputPause;
    public float pauseClock;
    private float clockTarget;
    /// <summary>
    /// time is the start of the loaded state. clock is the countdown in seconds (9999 until
    /// initTiming sets it) and only updateClock lowers it. frameClock is the sum of clock steps
    /// taken; gameTime and downTime add up the lengths of play states and of stoppage states, and
    /// updateClock runs only while frameClock trails both gameTime and time minus downTime.
    /// </summary>
    public float time;
    public float clock = 9999f;
    public float frameClock;
    public float gameTime;
    public float downTime = 2f;
    public int currentPeriod;
    /// <summary>
    /// Each engine field comes in a current, next and prev form. runState writes the next ones,
    /// prepareNextState moves next into current and current into prev, and saveState and loadState
    /// copy all three sets.
    /// </summary>
    public int engineState = ES_KICK_OFF_PREPARE;
    public string teamInPlay = "home";
    public int playerOnBall;
    public int seed = 2;
    public Dictionary<string, cTeam> teams;
    public string managedTeam;
    public cBall ball;
    public Dictionary<string, object> engineStateInfo;
    public int action;
    /// <summary>
    /// Absolute time at which the current state ends; stateLoadedForTime treats a state as covering
    /// time in the half-open span from its time up to this value.
    /// </summary>
    public float nextStateTime;
    public int stateCount;
    public int nextEngineState = ES_KICK_OFF_START;
    public Dictionary<string, object> nextEngineStateInfo;
    public string nextTeamInPlay = "home";
    public int nextPlayerOnBall;
    public float nextSeed;
    /// <summary>
    /// Index of the ball effect to show, or -1 for none; unsquishState stores the packet byte minus
    /// one, so a zero byte means no effect.
    /// </summary>
    public int abilityEffect = -1;
    public int prevEngineState;
    public Dictionary<string, object> prevEngineStateInfo;
    public string prevTeamInPlay = "home";
    public int prevPlayerOnBall;
    public int prevAction;
    public float prevStateTime;
    public string kickoffTeam = "home";
    public bool halfStart = true;
    public int finished;
    /// <summary>
    /// State count last handled by doLiveUpdates; -1 lets the first state through, and a timer
    /// reset sets it back to -1 so counts restart.
    /// </summary>
    public int liveMatchStateCount = -1;
    public float lookAheadStateTime = -1f;
    public float liveMatchTime;
    public cState currentState;
    public bool firstStateReceived;
    public cSoccerEngine soccerEngine;

    /// <summary>
    /// Builds both squads and teams from the fixture, creates the ball, configures the global
    /// physics, resets history and stats, and saves the opening state. stateHistory must exist
    /// before _initState runs, because _initState ends with saveState.
    /// </summary>
    public void init(cMatchSetup setup, int tutorialIdx, cSoccerEngine soccerEngine)
    {
        this.soccerEngine = soccerEngine;
        seSetup = setup;
        this.tutorialIdx = tutorialIdx;

        // Prefers the fixture held by the GameManager found in the scene and falls back to the
        // engine's own reference when that object or its fixture is null.
        SeFixtureInfo fi = soccerEngine.gameManager.g_fixInfo;
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        if (gm != null && gm.g_fixInfo != null)
        {
            fixtureInfo = gm.g_fixInfo.fixtureInfo;
        }
        else
        {
            fixtureInfo = fi.fixtureInfo;
        }

        // Ticks modulo 65536 give a seed between 0 and 65535, so each match starts from a
        // different random sequence unless loadState or a packet later replaces it.
        int seed = (int)(DateTime.Now.Ticks % 65536);
        soccerEngine.rand.setSeed(seed);

        // Set before initTiming runs, so the arena timing branch is always taken here and clock
        // starts at regulation time.
        isArena = true;
        squads = new Dictionary<string, cSquad>();

        squads.Add("home", new cSquad("home", fixtureInfo.home, soccerEngine));
        squads["home"].init(setup);

        squads.Add("away", new cSquad("away", fixtureInfo.away, soccerEngine));
        squads["away"].init(setup);

        teams = new Dictionary<string, cTeam>();

        teams.Add("home", new cTeam("home", fixtureInfo.home, squads["home"], soccerEngine));
        teams.Add("away", new cTeam("away", fixtureInfo.away, squads["away"], soccerEngine));

        // The local player manages the side that is not AI; when the home side is AI the managed
        // side is away.
        if (fixtureInfo.home.isAI == true)
        {
            managedTeam = "away";
        }
        else
        {
            managedTeam = "home";
        }

        ball = new cBall(soccerEngine);

        // Global trajectory settings used by p3d ball paths: bouncing on with at most 5 bounces,
        // friction 0.3 and gravity of -9.81 along z.
        p3d.configureGlobal("bounce", true);

        p3d.configureGlobal("maxBounces", 5);
        p3d.configureGlobal("friction", 0.3f);
        p3d.configureGlobal("vForce", new v3d(0f, 0f, -9.81f));

        finished = 0;

        liveMatchStateCount = -1;
        lookAheadStateTime = -1f;
        liveMatchTime = 0f;

        stateHistory = new List<cState>();
        historyLength = 0;
        currentState = null;

        matchStats = soccerEngine.matchStats;
        matchStats.init(soccerEngine);
        initEngineStats();
        initTiming();
        _initState();

        pitchActionsHandler = GameObject.Find("MatchActions").GetComponent<PitchActionsHandler>();
        pitchEffects = GameObject.Find("EffectsController").GetComponent<PitchEffects>();
    }

    /// <summary>
    /// Resets to the first kick-off: time 0, period 0, home in play, home attacking direction +1
    /// and away -1. It queues ES_KICK_OFF_START at time 2 and saves this as history entry 0, which
    /// freeOneState never removes.
    /// </summary>
    public void _initState()
    {
        time = 0f;
        currentPeriod = 0;

        engineState = ES_KICK_OFF_PREPARE;
        halfStart = true;

        prevEngineState = 0;
        engineStateInfo = new Dictionary<string, object>() { { "type", "kickOffPrepare" }, { "phase", 0 } };

        ball.initState();

        string homeAway = "home";
        teamInPlay = homeAway;
        nextTeamInPlay = homeAway;
        prevTeamInPlay = homeAway;
        kickoffTeam = homeAway;

        int dirHomeAway = +1;
        teams["home"].initState(dirHomeAway);
        teams["away"].initState(-dirHomeAway);

        nextSeed = 0f;
        nextEngineState = ES_KICK_OFF_START;
        nextStateTime = 2f;

        saveState();
    }

    /// <summary>
    /// Returns null for null and the same dictionary object when it has a "type" key, so a saved
    /// state shares that dictionary with the live match. Any other dictionary is replaced by a new
    /// empty one.
    /// </summary>
    public Dictionary<string, object> engineStateInfoSerialize(Dictionary<string, object> engineStateInfo = null)
    {
        if (engineStateInfo == null)
        {
            return null;
        }
        else if (engineStateInfo.ContainsKey("type"))
        {
            return engineStateInfo;
        }
        else
        {
            return new Dictionary<string, object>();
        }
    }

    /// <summary>
    /// Hands the dictionary back as is, so loaded states share the info object with the history
    /// entry.
    /// </summary>
    public Dictionary<string, object> engineStateInfoDeserialize(Dictionary<string, object> data)
    {
        return data;
    }

    /// <summary>
    /// Fills the pool entry at historyLength, reusing an old object when there is one, and makes it
    /// currentState. seed is the seed of the state, while nextSeed is the generator's seed at save
    /// time, which prepareNextState later restores so the next state continues the same random
    /// sequence.
    /// </summary>
    public cState saveState()
    {	// serialize engine state
        cState state;

        if (historyLength < stateHistory.Count)
        {
            state = stateHistory[historyLength];
        }
        else
        {
            state = new cState();
            stateHistory.Add(state);
        }

        state.time = time;
        state.stateCount = stateCount;
        state.currentPeriod = currentPeriod;
        state.engineState = engineState;

        state.nextStateTime = nextStateTime;
        state.nextEngineState = nextEngineState;

        state.teamInPlay = teamInPlay;
        state.nextTeamInPlay = nextTeamInPlay;

        state.seed = seed;

        state.playerOnBall = playerOnBall;
        state.nextPlayerOnBall = nextPlayerOnBall;

        state.engineStateInfo = engineStateInfoSerialize(engineStateInfo);
        state.nextEngineStateInfo = engineStateInfoSerialize(nextEngineStateInfo);

        state.nextSeed = soccerEngine.rand.getSeed();

        state.action = action;
        state.prevPlayerOnBall = prevPlayerOnBall;
        state.prevTeamInPlay = prevTeamInPlay;
        state.prevAction = prevAction;

        state.prevStateTime = prevStateTime;
        state.prevEngineState = prevEngineState;
        state.prevEngineStateInfo = engineStateInfoSerialize(prevEngineStateInfo);

        // The teams and the ball write into the objects already held by the reused state and
        // return them.
        state.teams["home"] = teams["home"].saveState(state.teams["home"]);
        state.teams["away"] = teams["away"].saveState(state.teams["away"]);

        state.ball = ball.saveState(state.ball);

        // Always a fresh list; generateState appends this state's queued ability visuals to it
        // right after saving.
        state.visuals = new List<cVisualAbility>();

        historyLength++;

        currentState = state;

        return state;
    }

    /// <summary>
    /// Recycles history entry 1 by moving it behind the live entries. For example [S0,S1,S2,S3]
    /// with length 4 becomes [S0,S2,S3,S1] with length 3, and S1 becomes the next object saveState
    /// reuses. Entry 0 is never moved.
    /// </summary>
    public void freeOneState()
    {
        cState t = stateHistory[1];

        stateHistory.RemoveAt(1);

        stateHistory.Add(t);
        historyLength--;
    }

    /// <summary>
    /// Restores every engine field, both teams and the ball from a saved state. Squads are brought
    /// to the state's time before the teams load. setSeed reseeds the shared generator, so runs
    /// from this state repeat the recorded random draws.
    /// </summary>
    public void loadState(cState state)
    {	// deserialize engine state
        currentState = state;

        time = state.time;
        currentPeriod = state.currentPeriod;

        squads["home"].update(time);
        squads["away"].update(time);

        engineState = state.engineState;

        nextStateTime = state.nextStateTime;

        nextEngineState = state.nextEngineState;

        teamInPlay = state.teamInPlay;
        nextTeamInPlay = state.nextTeamInPlay;

        teams["home"].loadState(state.teams["home"]);
        teams["away"].loadState(state.teams["away"]);

        ball.loadState(state.ball);

        setSeed(state.seed);
        nextSeed = state.nextSeed;

        playerOnBall = state.playerOnBall;
        nextPlayerOnBall = state.nextPlayerOnBall;

        engineStateInfo = engineStateInfoDeserialize(state.engineStateInfo);
        nextEngineStateInfo = engineStateInfoDeserialize(state.nextEngineStateInfo);

        action = state.action;
        prevPlayerOnBall = state.prevPlayerOnBall;

        prevTeamInPlay = state.prevTeamInPlay;
        prevAction = state.prevAction;

        prevStateTime = state.prevStateTime;
        prevEngineState = state.prevEngineState;
        prevEngineStateInfo = engineStateInfoDeserialize(state.prevEngineStateInfo);

        // In playback, logs the ability visuals this state carries, one line per visual with its
        // ability id, time and player index.
        if (seController.inPlayback && state.visuals.Count > 0)
        {
            string msg = string.Empty;
            msg += "Visuals found: " + state.visuals.Count + Environment.NewLine;

            int count = 0;
            foreach (var vis in state.visuals)
            {
                msg += "   visual[" + count + "]   AbilityID = " + vis.abilityID + "   t = " + vis.time + "    player = " + vis.playerIndex + Environment.NewLine;
                count++;
            }
            msg += "-------------------------";
            Debug.Log(msg);
        }
    }

    /// <summary>
    /// Advances from currentState, which must be the state being continued. Squads, teams and ball
    /// are projected forward by the state's length; the state's next fields become current and the
    /// generator takes its nextSeed. The next fields are then cleared for runState to refill.
    /// </summary>
    public void prepareNextState()
    {
        float dt = nextStateTime - time;
        cState state = currentState;

        cTeam teamHome = teams["home"];
        cTeam teamAway = teams["away"];

        squads["home"].update(nextStateTime);
        teamHome.prepareNextState(dt);
        squads["away"].update(nextStateTime);
        teamAway.prepareNextState(dt);

        ball.prepareNextState(dt);

        time = state.nextStateTime;
        currentPeriod = state.currentPeriod;

        engineState = state.nextEngineState;
        engineStateInfo = engineStateInfoDeserialize(state.nextEngineStateInfo);

        setSeed(state.nextSeed);

        teamInPlay = state.nextTeamInPlay;

        playerOnBall = state.nextPlayerOnBall;

        nextStateTime = 0;
        nextEngineState = 0;
        nextEngineStateInfo = null;
        nextSeed = 0f;
        nextTeamInPlay = null;
        nextPlayerOnBall = 0;
        action = 0;
        // Keeps the older previous holder when the same side keeps the ball, the same player stays
        // on it and the next state is ES_BALL_IN_FLIGHT. For example, if player 4 passed to player
        // 7 and player 7 then plays the ball on himself, prevPlayerOnBall stays 4 instead of
        // becoming 7.
        int t = prevPlayerOnBall;

        prevPlayerOnBall = state.playerOnBall;

        // Compares against the previous team before that field is overwritten below.
        if (prevTeamInPlay == state.teamInPlay)
        {
            if ((state.playerOnBall == state.nextPlayerOnBall) && (state.nextEngineState == ES_BALL_IN_FLIGHT))
            {
                prevPlayerOnBall = t;
            }
        }

        prevTeamInPlay = state.teamInPlay;
        prevAction = state.action;

        prevStateTime = state.time;
        prevEngineState = state.engineState;
        prevEngineStateInfo = engineStateInfoDeserialize(state.engineStateInfo);
    }

    /// <summary>
    /// Computes the next state from the current one. The order is fixed: formation changes, charge
    /// and input first, then a possible forced free ball, then period end checks, then one handler
    /// chosen by engine state. A returned result fills the next fields; if no result is returned,
    /// the next fields are not written here.
    /// </summary>
    public void runState()
    {	// calculate next engine state
        cPlayResult playResult = null;

        float[] period = periods[currentPeriod];

        // gt is the period's start offset plus the time elapsed since the period's incoming time
        // in row index 2. For example, row {0,180,0,180,0} at time 50 gives gt = 0 + (50 - 0) =
        // 50.
        float gt = period[0] + (time - period[2]);

        float periodMinutes = period[1];
        float matchEnds = period[4];

        cTeam teamHome = teams["home"];
        cTeam teamAway = teams["away"];

        if (teamHome.formationChanged)
        {
            teamHome.setFormation(teamHome.squad.currentInst.formationid);
        }
        if (teamAway.formationChanged)
        {
            teamAway.setFormation(teamAway.squad.currentInst.formationid);
        }

        teamHome.checkCharge();
        teamAway.checkCharge();

        teamHome.applyInput();
        teamAway.applyInput();

        // An independent holder means the ball is loose, so the state becomes ES_FREE_BALL, except
        // during a sliding tackle, whose handler clears the flag itself.
        if (teams[teamInPlay].players[playerOnBall].independent && (engineState != ES_SLIDING_TACKLE))
        {	// intercept
            engineState = ES_FREE_BALL;
        }

        // Once the previous state was game over, the same state is repeated every 5 seconds with
        // no handler run.
        if (prevEngineState == ES_GAME_OVER)
        {
            nextEngineState = ES_GAME_OVER;
            nextEngineStateInfo = engineStateInfo;
            nextStateTime = time + 5f;
            nextTeamInPlay = teamInPlay;
            nextPlayerOnBall = playerOnBall;
        }
        else
        {
            // Arena matches end a period only by the countdown reaching zero. The other branch
            // uses gt against the period length plus stoppage time, which is always zero here, and
            // only whistles while the ball is in flight.
            if (isArena)
            {
                if (clock <= 0f)
                {
                    // triggerPeriodEndState writes the next fields directly; if a handler below
                    // returns a result, that result replaces them.
                    triggerPeriodEndState();
                }
            }
            else
            {
                if (gt >= periodMinutes)
                {
                    float stoppageTime = getStoppageMinutes(time, currentPeriod) * 60f;

                    if ((matchEnds == 0f) && (gt >= (periodMinutes + stoppageTime)))
                    {
                        if ((engineState != ES_GAME_OVER) && goodTimeToBlowWhistle())
                        {
                            triggerPeriodEndState();
                        }
                    }
                }
            }

            // The checks run in priority order, so a period end wins over a dead ball, and a dead
            // ball wins over walls, free balls, tackles and posts.
            if (endOfHalf())
            {
                playResult = processEndOfHalf();
            }
            else if (ballOutOfPlay())
            {	// set piece update
                playResult = processOutOfPlay();
            }
            else if (engineState == ES_ARENA_BALL_HITS_WALL)
            {
                playResult = processArenaWall(false);
            }
            else if (engineState == ES_FREE_BALL)
            {
                playResult = processFreeBall();
            }
            else if (engineState == ES_SLIDING_TACKLE)
            {
                playResult = processSlidingTackle();
            }
            else if (ballHittingPost())
            {	// independent update for posts / iron
                playResult = processHittingPost();
            }
            else
            {	// team interactions update
                teamHome.runState();
                teamAway.runState();
            }

            if (playResult != null)
            {
                nextEngineState = playResult.engineState;
                nextEngineStateInfo = playResult.engineStateInfo;
                nextStateTime = time + playResult.t;
                nextTeamInPlay = playResult.teamInPlay;
                nextPlayerOnBall = playResult.playerOnBall;
            }

            if (engineState == ES_KICK_OFF_START)
            {
                matchStats.registerTimingEvent(Mathf.Floor(time), TIMING_KICK_OFF);
            }
            else if ((engineState == ES_AFTER_END_OF_HALF) || (engineState == ES_GAME_OVER))
            {
                matchStats.registerTimingEvent(Mathf.Floor(time), TIMING_FULL_TIME);
            }
        }
    }

    /// <summary>
    /// Keeps the seed in the match and reseeds the shared generator with it.
    /// </summary>
    public void setSeed(int seed)
    {
        this.seed = seed;
        soccerEngine.rand.setSeed(seed);
    }

    /// <summary>
    /// Returns zero, so the regulation check in runState ends a period as soon as gt reaches the
    /// period length.
    /// </summary>
    public float getStoppageMinutes(float time, int currentPeriod)
    {
        return 0f;
    }

    /// <summary>
    /// True when the loaded state covers time: from its start time inclusive up to its
    /// nextStateTime exclusive.
    /// </summary>
    public bool stateLoadedForTime(float time)
    {
        return currentState != null && time >= currentState.time && time < currentState.nextStateTime;
    }

    /// <summary>
    /// Scans the live history from oldest to newest and loads the first state whose span holds
    /// time. It returns false and leaves the match unchanged when no state covers it, for example
    /// when time is past the last state's end.
    /// </summary>
    public bool loadStateFromHistory(float time)
    {
        cState state = null;
        for (int i = 0; i < historyLength; i++)
        {
            state = stateHistory[i];
            if (time >= state.time && time < state.nextStateTime)
            {
                loadState(state);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Advances power, cards, the countdown and frameClock by the same fixed step of 0.0333333. The
    /// countdown is clamped at zero, so clock never goes negative.
    /// </summary>
    public void updateClock()
    {
        teams["home"].updatePower(0.0333333f);
        teams["away"].updatePower(0.0333333f);

        teams["home"].updateCards(0.0333333f);
        teams["away"].updateCards(0.0333333f);

        clock -= 0.0333333f;
        if (clock < 0f)
        {
            clock = 0f;
        }

        frameClock += 0.0333333f;
    }

    /// <summary>
    /// Moves live time forward by dt, decodes or generates states until the newest one covers the
    /// new time, keeps the clock caught up and recycles old history. It returns the time reached,
    /// which can be later than requested when a packet's time pulls it ahead, or the newest state's
    /// end when no state could be produced.
    /// </summary>
    public float generateStatesToTime(float time, float dt)
    {
        cState prevState = stateHistory[historyLength - 1];

        // Releases in-order packets first so the checks below see them.
        unlockSlaveStates();

        // Nothing to do when the history already reaches past time and no packet waits.
        if ((prevState.nextStateTime <= time) && (slaveStates.Count == 0))
        {
            return time;
        }

        // During a live match, dt is stretched so time reaches the newest released packet. For
        // example, time 10 with a packet stamped 10.5 gives dt 0.5; a packet stamped at or before
        // time leaves dt unchanged.
        if (!seController.inPlayback && !(replay) && (slaveStates.Count > 0))
        {
            byte[] squishState = slaveStates[slaveStates.Count - 1];
            float nextTimeFromClient = unsquishFloat(squishState, 0);
            if (nextTimeFromClient > time)
            {
                dt = nextTimeFromClient - time;
            }
        }

        time += dt;

        // Each clock step needs frameClock behind both the played time and the live time minus
        // stoppage time, so the countdown stands still while down time builds up.
        while ((frameClock < gameTime) && (frameClock < (time - downTime)))
        {
            updateClock();
        }

        // One pass per state until the newest state ends after time; each pass starts from the
        // state just produced.
        while (prevState.nextStateTime <= time)
        {
            prevState = generateState(prevState, time);

            // With no packet and no master role there is nothing to generate, so the end of the
            // newest stored state is returned as the reachable time.
            if (!slaveUpdated)
            {
                return stateHistory[historyLength - 1].nextStateTime;
            }

            // Uses the next engine state left by the pass: codes below 100 add the state's length
            // to gameTime and others add it to downTime, which is what lets the clock run or
            // pause.
            if (nextEngineState < 100)
            {
                gameTime += (prevState.nextStateTime - prevState.time);
            }
            else
            {
                downTime += (prevState.nextStateTime - prevState.time);
            }

            while ((frameClock < gameTime) && (frameClock < (time - downTime)))
            {
                updateClock();
            }

            // Keeps at least ten seconds before the newest state's end and anything within 0.1
            // seconds of time. For example, time 30 and a newest end of 32 give freeDist =
            // min(29.9, 22) = 22, so entries from index 1 that end before 22 are recycled.
            float freeDist = Mathf.Min(time - 0.1f, prevState.nextStateTime - 10f);
            while ((stateHistory[1] != null) && (stateHistory[1].nextStateTime < freeDist))
            {
                freeOneState();
            }
        }

        return time;
    }

    /// <summary>
    /// Two states count as the same when both start and end times match, so a reused pool object
    /// holding other values still compares by its times.
    /// </summary>
    public bool stateLoaded(cState state)
    {
        return (currentState != null) && (currentState.time == state.time) && (currentState.nextStateTime == state.nextStateTime);
    }

    /// <summary>
    /// Produces the next state by one of three routes: decode the oldest released packet, run the
    /// engine when this machine is the master, or give up and return null. The new state is then
    /// saved, its queued visuals are attached and shown, and unless truncate is set doLiveUpdates
    /// reacts to it.
    /// </summary>
    public cState generateState(cState prevState, float liveTime)
    {
        if (slaveStates.Count > 0)
        {	// deserialize client state    
            unsquishState(this, slaveStates[0]);

            slaveStates.RemoveAt(0);

            slaveUpdated = true;

            #region Update Scoring
            // The controller's goal flag follows the decoded state on every packet, so it is
            // cleared again on the first state that is not ES_GOAL_SCORED.
            if (engineState == ES_GOAL_SCORED)
            {
                seController.SetGoalScored(true);
            }
            else
            {
                seController.SetGoalScored(false);
            }
            #endregion

            cMatch m = seController.sm.match;
            Dictionary<string, object> engineStateInfo = m.engineStateInfo;	// make local for readability
            // The "passHappened", "abilityUsed" and "abilityUsed2" keys are written by
            // unsquishState on each packet, so these casts depend on the packet path having run.
            if ((bool)engineStateInfo["passHappened"])
            {
                seController.ShowPassTargetZone(m.passOrigin, m.passRadius, teamInPlay == "home", false);
            }

            if ((bool)engineStateInfo["abilityUsed"])
            {
                // Maps the viewer to the team number used in packets: 0 home, 1 away and -1 for
                // spectators. A spectator never matches, because the team byte in a packet is 0 or
                // more.
                int team = 0;
                if (!seController.IsHome)
                {
                    team = 1;
                }

                if (seController.IsSpectator)
                {
                    team = -1;
                }

                if (team == m.abilityUsedTeam)
                {
                    int abilityCount = seController.GetAbilityCount(abilityUsedPlayer);
                    for (int i = 0; i < abilityCount; i++)
                    {
                        seController.GetAbilityObject(abilityUsedPlayer, i).SetUses(abilityUsedRemaining);
                    }
                }
            }

            if ((bool)engineStateInfo["abilityUsed2"])
            {
                int team2 = 0;
                if (!seController.IsHome)
                {
                    team2 = 1;
                }

                if (seController.IsSpectator)
                {
                    team2 = -1;
                }

                if (team2 == m.abilityUsedTeam2)
                {
                    int abilityCount2 = seController.GetAbilityCount(abilityUsedPlayer2);
                    for (int j = 0; j < abilityCount2; j++)
                    {
                        seController.GetAbilityObject(abilityUsedPlayer2, j).SetUses(abilityUsedRemaining2);
                    }
                }
            }

            if (engineState == ES_TACKLING)
            {
                // The holder is the side in play and the defender is the other side, so the
                // attribute fields are filled in mirror form. weight0 always belongs to the side
                // in play, which is why the away branch puts weight1 on home.
                TackleResolution.TackleInfo tackleInfo = new TackleResolution.TackleInfo();
                tackleInfo.timeToComplete = 1f;
                if (m.teamInPlay == "home")
                {
                    tackleInfo.homePlayer = m.teams["home"].players[m.playerOnBall];		// they pressed the ball
                    tackleInfo.awayPlayer = m.teams["away"].players[(int)engineStateInfo["defenderNum"]];
                    tackleInfo.timeToComplete = (float)engineStateInfo["strength0"];		// strength
                    tackleInfo.awayStrengthAttr = (float)engineStateInfo["strength1"];		// defendee strength
                    tackleInfo.homeDribbleAttr = (float)engineStateInfo["dribbleAttr"];		// ball owner dribble skills
                    tackleInfo.awayTacklingAttr = (float)engineStateInfo["tackleAttr"];		// defender tackle skills
                    tackleInfo.finalHomeWeight = (float)engineStateInfo["weight0"];		// final pseudo random weight calculated for home team
                    tackleInfo.finalAwayWeight = (float)engineStateInfo["weight1"];		// final pseudo random weight calculated for away team
                    tackleInfo.homeUsedAbility = (bool)engineStateInfo["slowHome"];		// home used a slow tackle
                    tackleInfo.awayUsedAbility = (bool)engineStateInfo["slowAway"];		// away used a slow tackle
                }
                else
                {	// teamInPlay=away
                    tackleInfo.awayPlayer = m.teams["away"].players[m.playerOnBall];		// they pressed the ball
                    tackleInfo.homePlayer = m.teams["home"].players[(int)engineStateInfo["defenderNum"]];
                    tackleInfo.timeToComplete = (float)engineStateInfo["strength0"];		// strength
                    tackleInfo.homeStrengthAttr = (float)engineStateInfo["strength1"];		// defendee strength
                    tackleInfo.awayDribbleAttr = (float)engineStateInfo["dribbleAttr"];		// ball owner dribble skills
                    tackleInfo.homeTacklingAttr = (float)engineStateInfo["tackleAttr"];	// defender tackle skills
                    tackleInfo.finalHomeWeight = (float)engineStateInfo["weight1"];	// final pseudo random weight calculated for home team
                    tackleInfo.finalAwayWeight = (float)engineStateInfo["weight0"];	// final pseudo random weight calculated for away team
                    tackleInfo.homeUsedAbility = (bool)engineStateInfo["slowHome"];	// home used a slow tackle
                    tackleInfo.awayUsedAbility = (bool)engineStateInfo["slowAway"];		// away used a slow tackle		
                }
                seController.ShowTackleBar(tackleInfo);

                // The tackle ability buttons are redrawn only on the change into a tackling state,
                // not on every tackling packet.
                if (!seController.slowTackleState)
                {
                    seController.slowTackleState = true;
                    seController.RedrawTackleAbilityButtons();
                }

                seController.slowTackleState = true;
            }
            else
            {
                seController.slowTackleState = false;
            }

            // A timer reset keeps only history entry 0 and drops every queued packet, so the next
            // packet starts a fresh sequence from time 0.
            if (resetTimers != 0)
            {
                resetTimers = 0;
                liveMatchStateCount = -1;
                time = 0f;
                historyLength = 1;
                nextStateTime = 0f;
                slaveStates = new List<byte[]>();
                newSlaveStates = new List<byte[]>();
            }
        }
        else if (GameManager.instance.gameData.mpData.isMaster)
        {	// no match server (bot game): this client is the master and runs the engine on from the last state
            // Reloads the previous state only when it is not already current, because
            // prepareNextState advances whatever currentState holds.
            if (!stateLoaded(prevState))
            {
                loadState(prevState);
            }
            prepareNextState();
            runState();
            stateCount++;
            firstStateReceived = true;
        }
        else
        {
            slaveUpdated = false;
            return null;
        }

        // The show and hide calls run only on the change into or out of a pausable state;
        // tacticsPausable records which side of that change the match is on.
        if (((engineState == engineStates.KEEPER_KICK_PAUSE) || (engineState == ES_KICK_OFF_PREPARE) || (engineState == engineStates.KEEPER_KICK_WAIT)) && !seController.inPlayback)
        {	// only client sees pause button
            if (!seController.tacticsPausable)
            { // first time that a pausable state is displayed
                seController.MakeTacticsButtonVisible(false);
            }
            seController.tacticsPausable = true;
        }
        else
        {
            if (seController.tacticsPausable)
            {
                seController.HideTacticsButton();
            }

            seController.tacticsPausable = false;
        }

        cState savedState = saveState();

        // Queued visuals move into the saved state and are shown at once, so a later playback of
        // this state can show them again through update.
        while (visualAbilities.Count > 0)
        {
            cVisualAbility v = visualAbilities[0];

            savedState.visuals.Add(v);
            teams[v.homeAway].showAbilityVisuals(v);
            visualAbilities.RemoveAt(0);
        }

        if (!truncate)
        {
            doLiveUpdates(savedState);
        }

        return savedState;
    }

    public float getNextStateTime()
    {
        return nextStateTime;
    }

    public void initEngineStats()
    {
        // called at start of game initilisation
    }

    /// <summary>
    /// Builds the line-up and instructions for a side, preferring pending changes unless
    /// ignorePending is set. Slots 1 to 7 are filled and slot 0 stays null; each slot holds the
    /// line-up number followed by 0. pending is true whenever a pending change object exists, even
    /// when it carries neither a line-up nor instructions.
    /// </summary>
    public cTeamTactics getTeamTactics(string homeAway, bool ignorePending = false)
    {
        cSquad squad = teams[homeAway].squad;
        int numPlayers = 7;

        int[] currentLineUp = squad.currentLineUp;
        int[][] newLineUp = new int[numPlayers + 1][];

        cSquad.cInstructions currentInstructions = squad.getCurrentInstStringKeys();

        bool pending = false;
        cSquad.cTactics pendingChanges = squad.getPendingChangesStringKeys();
        if (pendingChanges != null && (!ignorePending))
        {
            pending = true;
            if (pendingChanges.lineUp != null)
            {
                currentLineUp = pendingChanges.lineUp;
            }

            if (pendingChanges.inst != null)
            {
                currentInstructions = pendingChanges.inst;
            }
        }

        for (int i = 1; i <= numPlayers; i++)
        {
            newLineUp[i] = new int[2];
            newLineUp[i][0] = currentLineUp[i];
        }

        return new cTeamTactics() { lineUp = newLineUp, inst = currentInstructions, pending = pending };
    }

    /// <summary>
    /// One row per period. runState reads index 0 as the period's game-time start, index 1 as its
    /// length, index 2 as the time it began and index 4 as its ended mark. endCurrentPeriod writes
    /// index 3 for the end and the next row's index 2, and markCurrentPeriodAsEnded writes index 4.
    /// </summary>
    public float[][] periods;

    public void initTiming()
    {
        // Five rows are made but the arena branch fills only rows 0 to 2. Rows 3 and 4 stay null,
        // which is why endCurrentPeriod checks the next row before writing to it.
        periods = new float[5][];

        if (isArena)
        {	// arena time is based around standstill periods, no need to take into account stoppage time (unlike core soccer). Formation to standstill and 'first touch' random is deemed to be enough.
            float RT = 180;		// regulation time 3 min for ARENA blitz. NOTE: COUNTDOWN DEPENDS ON THIS!!
            float ET = 240;		// extra time 1 min for ARENA blitz
            periods[0] = new float[] { 0f, RT, 0f, RT, 0f }; // RT - regulation time
            periods[1] = new float[] { RT, ET, RT, ET, 0f }; // ET - extra time
            periods[2] = new float[] { ET, ET + 3600, ET, ET + 3600, 0f }; // ET - extra time        
            clock = RT;		// the countdown starts at regulation time; a match server's states set it from then on
        }

        currentPeriod = 0;

        speedUpFactor = 1f;
    }

    /// <summary>
    /// Stores the end time in index 4 of the current period's row.
    /// </summary>
    public void markCurrentPeriodAsEnded(float t)
    {
        periods[currentPeriod][4] = t;
    }

    /// <summary>
    /// Closes the current period at t and moves on, either to the next period with both teams
    /// changing ends or straight to row 4 for a shootout. The new row's start time becomes t. The
    /// timing event is chosen by the new period index and stamped with the match time, not t, and
    /// period 2 logs none.
    /// </summary>
    public void endCurrentPeriod(float t, bool shootout = false)
    {
        float[] period = periods[currentPeriod];
        period[3] = t;

        if (shootout)
        {	// if PSO then just move time on, but don't change ends
            currentPeriod = 4;
        }
        else
        {
            currentPeriod++;
            teams["home"].changeEnds();
            teams["away"].changeEnds();
        }

        float[] nextPeriod = periods[currentPeriod];
        if (nextPeriod != null)
        {
            nextPeriod[2] = t; 	// incoming time [2] is always single = end of previous period time
        }

        switch (currentPeriod)
        {
            case 1:
                matchStats.registerTimingEvent(Mathf.Floor(time), TIMING_HALF_TIME);
                break;
            case 3:
                matchStats.registerTimingEvent(Mathf.Floor(time), TIMING_EXTRA_TIME_END);
                break;
            case 4:
                matchStats.registerTimingEvent(Mathf.Floor(time), TIMING_SHOOT_OUT_END);
                break;
            case 5:
                matchStats.registerTimingEvent(Mathf.Floor(time), TIMING_MATCH_END);
                break;
        }
    }

    /// <summary>
    /// Chooses "direct", "wide" or "indirect" from the kick spot turned to the kicking side's frame
    /// and mirrored so y is never negative. With prob fixed at 0.5, dist is the midpoint of the min
    /// and max distances: if those were 20 and 30, dist is 25 and a central spot is direct once x
    /// is past 52 - 25 = 27.
    /// </summary>
    public string getFreeKickType(v3d pos, cPlayer iAttrSelector, int kickDirection)
    {
        Dictionary<string, float> aiDefines = cMatchSetup.aiDefines;
        float halfPitchLength = 52f;
        v3d relativePos = v3d.pitchPos(kickDirection, pos, true);
        if (relativePos.vy < 0)
        {
            relativePos.vy *= -1;
        }

        string kickType = "indirect";

        if (relativePos.vy < aiDefines["crossFKDistY"])
        {
            float directKickFKMinDist = aiDefines["directFKDistMin"];
            float directKickFKMaxDist = aiDefines["directFKDistMax"];

            double prob = 0.5;
            double dist = directKickFKMinDist + ((directKickFKMaxDist - directKickFKMinDist) * prob);

            if (relativePos.vx > (halfPitchLength - dist))
            {
                kickType = "direct";
            }
        }
        else if (relativePos.vx > (halfPitchLength - aiDefines["crossFKDistX"]))
        {
            kickType = "wide";
        }

        return kickType;
    }

    /// <summary>
    /// Places the kicker behind the ball, on the line from the goal through the ball. The run
    /// length is a random value between half and all of maxRunLength, and the line is turned by a
    /// random angle to one side or the other depending on the kicker's foot. A two-footed player
    /// ("b") is given a random foot first.
    /// </summary>
    public v3d getKickerPos(v3d vKickPos, int goalDirection, cPlayer iAttrSelector, float maxRunLength)
    {
        float runLength = soccerEngine.rand.minMax(maxRunLength / 2f, maxRunLength);
        float kickDirOffset = soccerEngine.rand.minMax(0.08726647f, 0.17453294f);      // 5 to 10 degrees
        int goalIndex = cGameutil.convertGoalDir(goalDirection, 1, 0);
        v3d goalPos = soccerEngine.places.goal[goalIndex];

        // The direction from ball to goal, scaled to the run length and then negated, points from
        // the ball back to where the run starts.
        v3d kickDir = v3d.normalize(v3d.sub(goalPos, vKickPos, true), true);                    // get kick direction
        v3d.scale(kickDir, runLength, false);                                        // make it the run length
        v3d runDir = v3d.negate(kickDir, true);                                          // got player run direction
        string foot = iAttrSelector.foot;                                                   // get player foot attr
        if (foot == "b")
        {
            foot = soccerEngine.rand.list(new List<string>(new string[] { "r", "l" }));
        }

        if (foot == "l")
        {	// if left footed goalward run is clockwise rotated a little
            kickDirOffset = -kickDirOffset;
        }

        v3d.rotateXY(runDir, kickDirOffset, false);                                        // rotate the run direction a little
        return v3d.add(vKickPos, runDir, true);                                               // offset start position to get kicker position.			
    }

    /// <summary>
    /// Returns "tied", "winner" ("home", "away" or empty) and "extra", which is "awayGoals" only
    /// when a level second-leg aggregate is settled by comparing this leg's away score with the
    /// first leg's. With isLeg2 false, only this match's scores are compared.
    /// </summary>
    public Dictionary<string, object> scoresTied(int homeScore, int awayScore, bool isLeg2, int leg1HomeScore, int leg1AwayScore)
    {
        string winner = string.Empty;
        bool tied = false;

        string extraInfo = string.Empty;

        int localAwayScore = homeScore;
        int localHomeScore = awayScore;
        if (isLeg2)
        {
            localAwayScore += leg1AwayScore;
            localHomeScore += leg1HomeScore;
        }

        if (localAwayScore == localHomeScore)
        {
            if (isLeg2)
            {
                if (awayScore == leg1AwayScore)
                {
                    tied = true;
                }
                else if (awayScore > leg1AwayScore)
                {
                    winner = "away";
                    extraInfo = "awayGoals";
                }
                else if (leg1AwayScore > awayScore)
                {
                    winner = "home";
                    extraInfo = "awayGoals";
                }
            }
            else
            {
                tied = true;
            }
        }
        else if (localAwayScore > localHomeScore)
        {
            winner = "home";
        }
        else
        {
            winner = "away";
        }

        return new Dictionary<string, object>() { { "tied", tied }, { "winner", winner }, { "extra", extraInfo} };
    }

    /// <summary>
    /// A period may end on time only while the ball is in flight, never during a set piece or
    /// stoppage.
    /// </summary>
    public bool goodTimeToBlowWhistle()
    {
        return engineState == ES_BALL_IN_FLIGHT;
    }

    /// <summary>
    /// Applies the side effects of a saved state once: its state count must be above
    /// liveMatchStateCount, so replaying or reloading a state already handled does nothing. It
    /// updates ball effects, timing events, camera flags, goal and event stats, possession and
    /// player form, then records the count.
    /// </summary>
    public void doLiveUpdates(cState state)
    {
        float time = state.time;

        cMatchStats matchStats = this.matchStats;

        v3d vGoalVel = null;

        bool doUpdate = state.stateCount > liveMatchStateCount;

        if (doUpdate)
        {
            if (abilityEffect > -1)
            {
                pitchEffects.AddBallEffect(abilityEffect);
            }
            else
            {
                pitchEffects.RemoveBallEffect();
            }

            engineState = state.engineState;

            // store state state variables before updates
            string teamInPlay = state.teamInPlay;
            // Values are read from the saved state rather than the live fields, which may already
            // have moved on to a later state.
            int playerOnBall = state.playerOnBall;
            int action = state.action;
            int goalDirection = state.teams["home"].goalDirection;

            if (engineState == ES_KICK_OFF_START)
            {
                matchStats.registerTimingEvent(Mathf.Floor(time), TIMING_KICK_OFF);
            }
            else if ((engineState == ES_AFTER_END_OF_HALF) || (engineState == ES_GAME_OVER))
            {
                matchStats.registerTimingEvent(Mathf.Floor(time), TIMING_FULL_TIME);
            }

            // store strings for stats	
            string prevTeamInPlay = state.prevTeamInPlay;
            int prevPlayerOnBall = state.prevPlayerOnBall;
            int prevAction = state.prevAction;
            int prevEngineState = state.prevEngineState;

            string eventString;

            Dictionary<string, object> engineStateInfo = state.engineStateInfo;

            if (engineState == ES_DROP_KICK && playerOnBall == 1)
            {	// drop kick
                seController.PerformDropkick();
            }

            // Wall hits, post hits and the end of a ball flight tell the controller that the
            // current camera event is over; after a flight, the pitch camera case also needs
            // player 1 on the ball.
            if (engineState == ES_ARENA_BALL_HITS_WALL)
            {
                if (seController.PitchCameraInUse())
                {
                    seController.cameraEventFinished = true;
                }
                if (seController.GetGoalkeeperCamera().enabled)
                {
                    seController.cameraEventFinished = true;
                }
            }
            else if (engineState == ES_BALL_HITS_POST)
            {
                if (seController.PitchCameraInUse())
                {
                    seController.cameraEventFinished = true;
                }
                if (seController.GetGoalkeeperCamera().enabled)
                {
                    seController.cameraEventFinished = true;
                }
            }
            else if (prevEngineState == ES_BALL_IN_FLIGHT)
            {
                if (seController.PitchCameraInUse() && playerOnBall == 1)
                {
                    seController.cameraEventFinished = true;
                }
                if (seController.GetGoalkeeperCamera().enabled)
                {
                    seController.cameraEventFinished = true;
                }
            }

            // Tests the live next state field, not the saved state's.
            if (nextEngineState == ES_COIN_TOSS)
            {	// shootout coin toss
                seController.CoinTossNeeded();
            }

            if (prevEngineState != 0)
            {
                seController.showBall = true;
            }

            if (engineState == ES_GAME_OVER)
            {
                finished = 1;
            }
            else if (engineState == ES_NEXT_PERIOD_START)
            {
                tacticsChangeSuggested = "halfTime";
                halfTimeTactics = true;
            }
            else if (engineState == ES_GOAL_SCORED)
            {
                // A goal without a "players" list falls back to two fixed home slots, so scorers
                // always holds at least two entries for the code below.
                cPlayerID[] scorers;
                if (engineStateInfo.ContainsKey("players"))
                {
                    scorers = (cPlayerID[])engineStateInfo["players"];
                }
                else
                {
                    scorers = new cPlayerID[] { new cPlayerID(3, "home"), new cPlayerID(4, "home") };
                }

                int playerNumber = scorers[0].playerNum;
                string team = scorers[0].team;
                int playerNumber2 = scorers[1].playerNum;
                string team2 = scorers[1].team;

                string goalScoringTeam = "home";

                // The side is read from where the ball sits against the home attacking direction:
                // a product below zero means the ball is at the other end and away scored.
                vGoalVel = ball.posFromMatchState(state);
                if (vGoalVel.vx * goalDirection < 0f)
                {
                    goalScoringTeam = "away";
                }

                int goalType = GT_NORMAL_GOAL;
                // When the first scorer is not on the scoring side, the credit moves. If the first
                // scorer is slot 1, the second player takes the goal, and it is an own goal when
                // that player is also on the other side. Otherwise it is an own goal unless the
                // second player is on the scoring side and predOn is off, in which case the second
                // player is credited with no assist. For example, a home goal listed as away 4
                // then home 7 credits home 7 as a normal goal.
                if (goalScoringTeam != team)
                {
                    if (playerNumber == 1)
                    {
                        playerNumber = playerNumber2; 	// allow own goals for the goalkeeper
                        team = team2;
                        playerNumber2 = 0;
                        team2 = string.Empty;
                        if (team != goalScoringTeam)
                        {
                            goalType = GT_OWN_GOAL;	// if the assist was for an own goal, it should still be logged as an OWN GOAL
                        }
                    }
                    else if ((team2 != goalScoringTeam) || predOn)
                    {	// if the assist was for an own goal, it should still be logged as an OWN GOAL
                        goalType = GT_OWN_GOAL;
                    }
                    else
                    {	// if the second scorer was the actual goal scorer then we should swap around
                        playerNumber = playerNumber2;
                        team = team2;
                        playerNumber2 = 0;
                        team2 = string.Empty;
                    }
                }

                matchStats.registerGoal(goalScoringTeam, team, playerNumber, goalType, Mathf.Floor(time), team2, playerNumber2, prevAction);

                bool homeGoal = goalScoringTeam == "home";
                seController.doGoalActions(homeGoal);
            }
            else
            {
                eventString = string.Empty;

                int statsPlayerOnBall;
                string statsTeamInPlay;

                statsPlayerOnBall = prevPlayerOnBall;
                statsTeamInPlay = prevTeamInPlay;


                // Attacking events are credited to the previous holder. A pass kept by the same
                // side is "cpass", while a pass that reached the other side is "pass", and if play
                // then continues in flight the new holder also gets "inter".
                switch (prevAction)
                {
                    case A_PASS:
                        if (prevTeamInPlay == teamInPlay)
                        {
                            eventString = "cpass";
                        }
                        else
                        {
                            eventString = "pass";

                            if (engineState == ES_BALL_IN_FLIGHT)
                            { // was an intercept
                                matchStats.registerEvent(teamInPlay, playerOnBall, "inter");
                            }
                        }
                        break;
                    case A_KICK:
                        // Every kick starts the ball trail, but it counts as a shot only when the
                        // state info marks it with "countAsShot"; "shotOnTarget" then picks
                        // "shotot" or "shot".
                        seController.ballObj.transform.Find("ParticlesBallTrail").GetComponent<ParticleSystem>().Play();

                        if (state.engineStateInfo != null)
                        {
                            if (state.engineStateInfo.ContainsKey("countAsShot") && (bool)state.engineStateInfo["countAsShot"])
                            {
                                eventString = (bool)state.engineStateInfo["shotOnTarget"] ? "shotot" : "shot";
                            }
                        }
                        break;
                }

                if (eventString != string.Empty)
                {
                    matchStats.registerEvent(statsTeamInPlay, statsPlayerOnBall, eventString);
                }

                string defensiveEventString = string.Empty;

                // Defensive events go to the current holder, using this state's own action.
                switch (action)
                {
                    case A_INTERCEPT:
                        defensiveEventString = "inter";
                        break;
                    case A_TACKLE_WON:
                        defensiveEventString = "wtackle";
                        break;
                    case A_TACKLED:
                        defensiveEventString = "tackle";
                        break;
                }


                if (defensiveEventString != string.Empty)
                {
                    matchStats.registerEvent(teamInPlay, playerOnBall, defensiveEventString);
                }
            }

            // Possession counts only for play states below ES_KICK_OFF_PREPARE other than keeper
            // pauses. Time is doubled while the ball starts on the side the holder attacks: a 1.5
            // second state there adds 3.
            if ((engineState != ES_AFTER_END_OF_HALF) && (engineState != ES_GAME_OVER) && (engineState < ES_KICK_OFF_PREPARE) && (engineState != engineStates.KEEPER_KICK_PAUSE))
            {
                float timerPlayer = state.nextStateTime - state.time;
                if ((ball.startPosition.vx * teams[teamInPlay].goalDirection) > 0f)
                {
                    timerPlayer *= 2;
                }
                matchStats.updatePossession(teamInPlay, timerPlayer);
            }

            //check players for ability usage - keep track of form boosts
            Dictionary<string, cTeam> allTeams = teams;

            //loop through home then away
            for (int t = 1; t < 18; t++)
            {
                // Form is refreshed for shirt numbers 1 to 17 on each side that has them, whether
                // or not the player is on the pitch.
                if (allTeams["home"].players.ContainsKey(t))
                {
                    cPlayer checkPlayer = allTeams["home"].players[t];
                    matchStats.updatePerf("home", t, checkPlayer.getForm(time));
                }

                if (allTeams["away"].players.ContainsKey(t))
                {
                    cPlayer checkPlayer = allTeams["away"].players[t];
                    matchStats.updatePerf("away", t, checkPlayer.getForm(time));
                }
            }

            liveMatchStateCount = state.stateCount;
        }
    }

    public void enableCommentary(bool trueFalse)
    {
        commentaryEnabled = trueFalse;
    }

    public void clearPendingTactics(string homeAway)
    {
        cSquad squad = teams[homeAway].squad;
        squad.clearPendingChanges();
    }

    public string isTacticsChangeSuggested()
    {
        return tacticsChangeSuggested;
    }

    public void clearSuggestedTacticsChange()
    {
        tacticsChangeSuggested = string.Empty;
    }

    /// <summary>
    /// Advances the match to time, records it as the live time and makes sure the loaded state
    /// covers it. In playback, the loaded state's stored visuals are shown once their time is at or
    /// before the state's start and then removed, so each plays once; stepping i back keeps the
    /// index on the next entry after a removal.
    /// </summary>
    public float update(float time, bool live, float dt)
    {
        time = generateStatesToTime(time, dt);

        liveMatchTime = time;

        if (!stateLoadedForTime(time))
        {
            loadStateFromHistory(time);
        }

        if (seController.inPlayback)
        {
            cState state = currentState;

            for (int i = 0; i < state.visuals.Count; i++)
            {
                if (state.visuals[i].time <= state.time)
                {
                    teams[state.visuals[i].homeAway].showAbilityVisuals(state.visuals[i]);
                    state.visuals.RemoveAt(i);
                    i--;
                }
            }
        }

        return time;
    }

    public void playCard(int team, int cardID, int cardCost, v3d pitchPos = null)
    {
        string[] teams = new string[] { "home", "away" };
    }

    /// <summary>
    /// teamIndex 0 means home and 1 means away.
    /// </summary>
    public void playAbility(AbilityState ability, ConfigPowerCardData abilityData)
    {
        string[] teams = new string[] { "home", "away" };
        string teamName = teams[ability.teamIndex];

        this.teams[teamName].playAbility(ability, abilityData);
    }

    public void adjustRunSpeeds(float timeTaken)
    {
        teams["home"].adjustRunSpeeds(timeTaken);
        teams["away"].adjustRunSpeeds(timeTaken);
    }

    /// <summary>
    /// Sends both teams to a standstill and returns the longer of the two times, which is how long
    /// play has to wait for everyone to stop.
    /// </summary>
    public float formationsToStandstill(List<int> playersToIgnore = null, float randDist = 0f)
    {
        cTeam tip = teams[teamInPlay];
        cTeam not = teams[soccerEngine.otherTeam(tip.homeAway)];

        float fpTime = tip.standstill(playersToIgnore, randDist);
        fpTime = Mathf.Max(not.standstill(playersToIgnore, randDist), fpTime);

        return fpTime;
    }

    /// <summary>
    /// Ends the current period and queues the next state from the score. In arena period 0, a lead
    /// ends the game and level scores add 60 seconds and move to period 1; period 1 always ends the
    /// game. The next state comes after both teams reach a standstill with a random spread of 10,
    /// since the initial 3 second value is overwritten.
    /// </summary>
    public void triggerPeriodEndState()
    {
        // A local copy that shadows the field; only the game-over branches also set the field. In
        // the level-score branch it stays ES_PERIOD_ENDED, and that is what gets queued as next.
        int engineState = ES_PERIOD_ENDED;

        Dictionary<string, object> engineStateInfo = null;

        float nextStateTime = 3f;

        int homeScore = matchStats.teams["home"].score;
        int awayScore = matchStats.teams["away"].score;

        // The old info is kept for the queued next state while the live one is emptied; the
        // level-score branch puts it back.
        engineStateInfo = this.engineStateInfo;
        this.engineStateInfo = new Dictionary<string, object>();

        if (isArena)
        {
            if (currentPeriod == 0)
            {
                if (homeScore != awayScore)
                {
                    // In a tournament, a side on the rule's goal count gets the translated win
                    // text with "{number}" replaced by that count, for example a rule of 3 gives
                    // the text with 3 in it. Otherwise the message key depends on maxGoals or
                    // falls back to "m-ft".
                    if (GameManager.instance.gameData.clubData.tournamentID > 0)
                    {
                        TournamentTypeData t = Tournaments.GetTournamentTypeData(GameManager.instance.gameData.clubData.tournamentTypeID);
                        if (soccerEngine.matchStats.teams["home"].score == t.ruleGoals || soccerEngine.matchStats.teams["away"].score == t.ruleGoals)
                        {
                            string goalWin = Translation.GetText("goal-win");
                            goalWin = goalWin.Replace("{number}", t.ruleGoals.ToString());
                            seController.doOtherActions(goalWin, string.Empty);
                        }
                        else
                        {
                            seController.doOtherActions("m-ft", string.Empty);
                        }
                    }
                    else if (soccerEngine.matchStats.teams["home"].score == maxGoals || soccerEngine.matchStats.teams["away"].score == maxGoals)
                    {
                        seController.doOtherActions("m-3gw", string.Empty);
                    }
                    else
                    {
                        seController.doOtherActions("m-ft", string.Empty);
                    }

                    this.engineState = ES_GAME_OVER;
                    engineState = ES_GAME_OVER;
                }
                else
                {
                    seController.doOtherActions("m-et", string.Empty);
                    clock += 60; 	// arena goes to 60 seconds on golden goal
                    currentPeriod = 1;
                    this.engineStateInfo = engineStateInfo;	// play goes on in this state, which keeps its info
                }
            }
            else if (currentPeriod == 1)
            {
                this.engineState = ES_GAME_OVER;
                engineState = ES_GAME_OVER;
            }
        }

        markCurrentPeriodAsEnded(time);

        nextStateTime = formationsToStandstill(null, 10);

        this.nextEngineState = engineState;
        this.nextEngineStateInfo = engineStateInfo;
        this.nextStateTime = time + nextStateTime;
        this.nextTeamInPlay = teamInPlay;
        this.nextPlayerOnBall = playerOnBall;
    }

    /// <summary>
    /// Substitutions are only accepted while a kick-off, throw-in, goal kick, corner, free kick or
    /// penalty is being prepared.
    /// </summary>
    public bool subAllowed(int engineState)
    {
        return ((engineState == ES_KICK_OFF_PREPARE) || (engineState == engineStates.THROW_IN_PREPARE) ||
                 (engineState == ES_THROW_IN_READY) || (engineState == ES_GOAL_KICK_READY) || (engineState == engineStates.GOAL_KICK_RETURN) ||
                 (engineState == ES_CORNER_READY) || (engineState == engineStates.FREE_KICK_PLAYER_SELECT) || (engineState == engineStates.PENALTY_PREPARE));
    }

    public void setHighlightMode(int mode)
    {
        highlightMode = mode;
    }

    public void toWorld(float time)
    {
    }

    /// <summary>
    /// The states handled by processEndOfHalf; runState checks them before any other handler.
    /// </summary>
    public bool endOfHalf()
    {
        return (engineState == ES_AFTER_END_OF_HALF) || (engineState == ES_GAME_OVER) || (engineState == ES_PERIOD_ENDED) || (engineState == ES_NEXT_PERIOD_START);
    }

    /// <summary>
    /// The states handled by processOutOfPlay: a dead ball, a goal and the wait after a goal.
    /// </summary>
    public bool ballOutOfPlay()
    {
        return (engineState == ES_BALL_OUT_OF_PLAY) || (engineState == ES_GOAL_SCORED) || (engineState == ES_AFTER_GOAL_WAIT);
    }

    public bool ballHittingPost()
    {
        return engineState == ES_BALL_HITS_POST;
    }

    /// <summary>
    /// Boundary 1 returns the side whose goal direction is positive and 0 the side whose direction
    /// is negative; any other value gives null. With home at +1, boundary 1 gives "home" and 0
    /// gives "away".
    /// </summary>
    public string whoseGoal(int boundary)
    {
        if (boundary == 1)
        {
            return (teams["home"].goalDirection > 0) ? "home" : "away";
        }
        else if (boundary == 0)
        {
            return (teams["home"].goalDirection < 0) ? "home" : "away";
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Builds the next state for the end-of-period states. ES_AFTER_END_OF_HALF leads to game over
    /// after 0.1 seconds. ES_PERIOD_ENDED waits for the tunnel walk and closes the period.
    /// ES_NEXT_PERIOD_START leads to a kick-off by the side that did not start the match.
    /// ES_GAME_OVER repeats itself. Any other state returns the result with none of its fields set
    /// here.
    /// </summary>
    public cPlayResult processEndOfHalf()
    {
        cPlayResult result = new cPlayResult();

        float t = 0f;
        float tArr = 0f;

        float kickoffDelay;

        if (engineState == ES_AFTER_END_OF_HALF)
        {
            t = 0.1f;
            result.t = t;
            result.engineState = ES_GAME_OVER;
            result.engineStateInfo = new Dictionary<string, object>() { { "type", string.Empty } };
            result.teamInPlay = teamInPlay;
            result.action = 0;
            result.playerOnBall = playerOnBall;
        }
        else if (engineState == ES_PERIOD_ENDED)
        {
            // The wait is at least 30 seconds or the longer tunnel walk of the two teams. With
            // walks of 12 and 35 it is 35, so the next state starts 35.1 seconds on, and that is
            // also the time passed to endCurrentPeriod as the new period's start.
            kickoffDelay = 30f;
            tArr = teams[teamInPlay].returnPlayersToTunnel(1f);
            kickoffDelay = Mathf.Max(tArr, kickoffDelay);
            tArr = teams[soccerEngine.otherTeam(teamInPlay)].returnPlayersToTunnel(1f);
            kickoffDelay = Mathf.Max(tArr, kickoffDelay);

            endCurrentPeriod(time + kickoffDelay + 0.1f, false);

            result.t = kickoffDelay + 0.1f;
            result.engineState = ES_NEXT_PERIOD_START;
            result.engineStateInfo = new Dictionary<string, object>() { { "type", "kickOffPrepare" }, { "phase", this.currentPeriod } };
            result.teamInPlay = teamInPlay;
            result.action = 0;
            result.playerOnBall = playerOnBall;
        }
        else if (engineState == ES_NEXT_PERIOD_START)
        {
            kickoffDelay = 3f;
            tArr = teams[teamInPlay].returnPlayersToTunnel(1f);
            kickoffDelay = Mathf.Max(tArr, kickoffDelay);
            tArr = teams[soccerEngine.otherTeam(teamInPlay)].returnPlayersToTunnel(1f);
            kickoffDelay = Mathf.Max(tArr, kickoffDelay);

            // Raised so the next kick-off is treated as the start of a half.
            halfStart = true;

            result.t = kickoffDelay + 0.1f;
            result.engineState = ES_KICK_OFF_PREPARE;
            result.engineStateInfo = new Dictionary<string, object>() { { "type", "kickOffPrepare" }, { "phase", this.currentPeriod }, { "subFudge", true }, { "subFudgeCount", 0 } };
            result.teamInPlay = soccerEngine.otherTeam(kickoffTeam);
            result.action = 0;
            result.playerOnBall = playerOnBall;
        }
        else if (engineState == ES_GAME_OVER)
        {           
            kickoffDelay = 1f;
            tArr = teams[teamInPlay].returnPlayersToTunnel(1f);
            kickoffDelay = Mathf.Max(tArr, kickoffDelay);
            tArr = teams[soccerEngine.otherTeam(teamInPlay)].returnPlayersToTunnel(1f);
            kickoffDelay = Mathf.Max(tArr, kickoffDelay);

            result.t = kickoffDelay + 0.1f;
            result.engineState = ES_GAME_OVER;
            result.engineStateInfo = new Dictionary<string, object> { { "type", string.Empty } };
            result.teamInPlay = teamInPlay;
            result.action = 0;
            result.playerOnBall = playerOnBall;
        }

        return result;
    }

    /// <summary>
    /// In arena play, a goal in period 1 or the side in play reaching maxGoals ends the match.
    /// After a goal, the side in play is the one the goal branch of processOutOfPlay picked from
    /// the ball's end.
    /// </summary>
    public bool checkMatchIsOver()
    {
        if (isArena)
        {
            if (currentPeriod == 1 || soccerEngine.matchStats.teams[teamInPlay].score == maxGoals)
            {
                triggerPeriodEndState();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Handles dead balls in three stages. A goal sets up a 3.1 second wait with both teams walking
    /// back. After that wait, the side that conceded kicks off unless the match is over. A ball
    /// over a line becomes a corner, goal kick or throw-in for the other side. Any other dead ball
    /// becomes ES_BALL_IN_FLIGHT after 0.1 seconds with a null side in play.
    /// </summary>
    public cPlayResult processOutOfPlay()
    {
        string teamTakingThrowIn = null;

        cPlayResult result = new cPlayResult();
        int engineState = 0;
        string otherTeamInPlay = soccerEngine.otherTeam(teamInPlay);

        cMatchSetup setup = soccerEngine.matchSetup;
        cMatchSetup.cTimings timings = setup.timings;

        float dt = 0f;
        Dictionary<string, object> engineStateInfo = new Dictionary<string, object>() { { "type", string.Empty } };

        int playerOnBall = 1;

        float t = 0.1f;

        float[] arr = new float[1];

        cMatchSetup.cDimensions dim = setup.dimensions;

        Dictionary<string, object> existingInfo = this.engineStateInfo;

        if (this.engineState == ES_GOAL_SCORED)
        {
            ball.player = null;

            // add the deadball state information here
            v3d ballPos = null;
            v3d ballVel = null;
            p3d ballTraj = null;

            seController.ballObj.transform.Find("ParticlesBallTrail").GetComponent<ParticleSystem>().Stop();

            int resetSlot = 1;
            cPlayerID[] deadBallPlayers = null;

            if (existingInfo.ContainsKey("players"))
            {
                deadBallPlayers = (cPlayerID[])existingInfo["players"];
                // The first listed player becomes the holder for the wait state; with no list,
                // slot 1 is used.
                resetSlot = deadBallPlayers[0].playerNum;
            }

            string teamInPlayResetInfo = string.Empty;
            // The side whose attacking direction points toward the ball's end is taken as the
            // scoring side and stays in play through the wait.
            if (ball.getPosition(0).vx * teams["home"].goalDirection > 0)
            {
                teamInPlayResetInfo = "home";
            }
            else
            {
                teamInPlayResetInfo = "away";
            }

            string teamOutOfPlayResetInfo = soccerEngine.otherTeam(teamInPlayResetInfo);

            //stop anyone celebrating for us...
            foreach (cPlayer checkPlayer in teams[teamInPlayResetInfo].players.Values)
            {
                if (checkPlayer != null)
                {
                    soccerEngine.match.seController.MakePlayerCelebrate(checkPlayer, false);
                }
            }

            // Replays the ball's recorded path into the net, so it keeps moving during the wait.
            if (existingInfo.ContainsKey("type") && (string)existingInfo["type"] == "deadBall")
            {
                ballPos = v3d.clone((v3d)existingInfo["pPos"]);
                ballVel = v3d.clone((v3d)existingInfo["pVel"]);
                ballTraj = new p3d(ballPos, ballVel);
                ball.kick(ballTraj, true, false);
            }

            if (existingInfo.ContainsKey("players"))
            {
                engineStateInfo["players"] = existingInfo["players"];
            }

            teams[teamInPlayResetInfo].returnPlayersToKickOffPositions(1, teamOutOfPlayResetInfo, null);
            teams[teamOutOfPlayResetInfo].returnPlayersToKickOffPositions(1, teamOutOfPlayResetInfo, null);

            engineState = ES_AFTER_GOAL_WAIT;
            t = 3.1f;

            result.t = t;
            result.engineState = engineState;
            result.engineStateInfo = engineStateInfo;
            result.teamInPlay = teamInPlayResetInfo;
            result.action = 0;
            result.playerOnBall = resetSlot;

            // Form add-ons after a goal: a scorer on the scoring side gets FORM_ASSIST and the
            // other side's slot 1 gets FORM_SHOT_STOP, while a scorer on the other side gets
            // FORM_SHOT_STOP. The second listed player gets FORM_ASSIST when on the scoring side.
            if (deadBallPlayers != null)
            {
                cTeam resetSlotTeam = teams[deadBallPlayers[0].team];
                if (resetSlotTeam.players.ContainsKey(deadBallPlayers[0].playerNum))
                {
                    cPlayer resetSlotPlayer = teams[deadBallPlayers[0].team].players[deadBallPlayers[0].playerNum];
                    if (teamInPlayResetInfo == deadBallPlayers[0].team)
                    {
                        resetSlotPlayer.updateFormAddons(FORM_ASSIST);
                        cPlayer checkPlayerForShotStop = teams[teamOutOfPlayResetInfo].teamPos[1];
                        checkPlayerForShotStop.updateFormAddons(FORM_SHOT_STOP);
                    }
                    else
                    {
                        resetSlotPlayer.updateFormAddons(FORM_SHOT_STOP);
                    }
                }

                if ((teamInPlayResetInfo == deadBallPlayers[1].team) && resetSlotTeam.players.ContainsKey(deadBallPlayers[1].playerNum))
                {
                    cPlayer assister = teams[teamInPlayResetInfo].players[deadBallPlayers[1].playerNum];
                    assister.updateFormAddons(FORM_ASSIST);
                }
            }
        }
        else if (this.engineState == ES_AFTER_GOAL_WAIT)
        {
            // When the match ends, triggerPeriodEndState has already written the next fields, and
            // the null result makes runState keep them.
            if (checkMatchIsOver())
            {
                return null;
            }

            // The side that conceded takes the kick-off. Its taker is the player, among those
            // eachPlayer returns, whose own-half formation spot is nearest the centre spot.
            cTeam lowerTeam = teams[soccerEngine.otherTeam(teamInPlay)];
            float standstillTime = 0f;
            v3d centreSpot = new v3d(0f, 0f, 0f);
            v2d[] posArr = lowerTeam.formationToOwnHalf(lowerTeam.formationMetres);
            float distance = 1000;
            // find the player closest to centre spot
            cPlayer centreStriker = null;

            List<int> playersToExclude = lowerTeam.eachPlayer(null, false, 1, -1, false, 0);
            for (int s = playersToExclude.Count, i = 0; i < s; ++i)
            {
                cPlayer pl = lowerTeam.players[playersToExclude[i]];
                int teamPos = pl.teamPos;
                v3d pos = new v3d(posArr[teamPos].x, posArr[teamPos].y, 0); // update player
                float dis = v3d.dist(pos, centreSpot);
                if (dis < distance)
                {
                    distance = dis;
                    centreStriker = pl;
                }
            }

            // The taker holds the ball at heights from 0 to 1.2 while jogging onto the centre
            // spot.
            ball.player = centreStriker;
            ball.playerZPos0 = 0f;
            ball.playerZPos1 = 1.2f;

            centreStriker.move(centreSpot, 1, soccerEngine.movement.jogSpeed, 0f, 0f, 1f);
            cRun.stopAtEnd(centreStriker.run, 9);

            // The wait is the longest of the taker's run and both teams' returns, and
            // adjustRunSpeeds stretches the runs to it; the kick-off prepare state itself is only
            // 0.1 seconds long.
            standstillTime = centreStriker.run.stop; 	// time to wait before kickoff
            teams[teamInPlay].returnPlayersToKickOffPositions(-3, otherTeamInPlay, arr);
            standstillTime = Mathf.Max(arr[0], standstillTime);
            teams[otherTeamInPlay].returnPlayersToKickOffPositions(-3, otherTeamInPlay, arr);
            standstillTime = Mathf.Max(arr[0], standstillTime);

            adjustRunSpeeds(standstillTime);

            result.t = 0.1f;
            result.engineState = ES_KICK_OFF_PREPARE;
            result.engineStateInfo = new Dictionary<string, object> { { "type", "kickOffPrepare" }, { "phase", "r" } };
            result.teamInPlay = otherTeamInPlay;
            result.action = 0;
            result.playerOnBall = 1;
        }
        else if (this.engineState == ES_BALL_OUT_OF_PLAY)
        {
            ball.player = null;

            engineState = ES_BALL_IN_FLIGHT;

            // Only a "deadBall" info leads to a restart; any other type leaves the
            // ES_BALL_IN_FLIGHT default.
            if ((string)existingInfo["type"] == "deadBall")
            {
                int[] boundary = (int[])existingInfo["boundaryInfo"];
                if (boundary[0] == 0)
                {
                    string goalOwner = whoseGoal(boundary[1]);
                    // A goal-line exit is a corner when the side in play differs from the owner of
                    // that goal and a goal kick otherwise; in both cases the other side takes it.
                    if (teamInPlay != goalOwner)
                    {	// corner
                        engineState = ES_CORNER_READY;
                        // Restart delays are a fixed base plus a random part of a spread. For
                        // example, a base of 2, a spread of 1 and a draw of 0.4 give 2.4 seconds.
                        dt = soccerEngine.rand.Float() * timings.cornerReturn[1];
                        t = timings.cornerReturn[0] + dt;
                        teamTakingThrowIn = otherTeamInPlay;
                        engineStateInfo = existingInfo;

                        cTeam takingCornerTeam = teams[teamTakingThrowIn];
                        cTeam otherTeam = takingCornerTeam.getOtherTeam();

                        // Both teams form up around the penalty spot at the far end from the
                        // taking side, not around the corner itself.
                        v3d adjustedCornerHit = soccerEngine.places.penaltySpot[1 - takingCornerTeam.dirIndex];

                        takingCornerTeam.getCornerTaker((v3d)existingInfo["pPos"]);

                        cFormationOptions options = new cFormationOptions();
                        options.speed = 4f;
                        takingCornerTeam.formationToBallPos(adjustedCornerHit, teamTakingThrowIn, options);
                        otherTeam.formationToBallPos(adjustedCornerHit, teamTakingThrowIn, options);
                    }
                    else
                    {	// goal kick
                        engineState = ES_GOAL_KICK_READY;
                        dt = soccerEngine.rand.Float() * timings.goalKickReturn[1];
                        t = timings.goalKickReturn[0] + dt;
                        teamTakingThrowIn = otherTeamInPlay;
                        playerOnBall = 1;

                        v3d centreSpot = new v3d(0f, 0f, 0f);
                        cFormationOptions options = new cFormationOptions();
                        options.speed = 4f;
                        options.destOffside = true;
                        // For a goal kick the delay grows to cover the slower team's run back
                        // around the centre spot, and the runs are stretched to match.
                        t = Mathf.Max(t, teams[teamInPlay].formationToBallPos(centreSpot, teamTakingThrowIn, options));
                        t = Mathf.Max(t, teams[otherTeamInPlay].formationToBallPos(centreSpot, teamTakingThrowIn, options));
                        adjustRunSpeeds(t);
                    }

                    bool shotBall = false;
                    // A ball that left wider than half the goal width is kicked as a shot ball
                    // when its recorded path is replayed.
                    if (Mathf.Abs(((v3d)existingInfo["pPos"]).vy) > dim.goal.vy / 2f)
                    {
                        shotBall = true; // ball went over the top or the ball has been shot
                    }

                    ball.kick(new p3d((v3d)existingInfo["pPos"], (v3d)existingInfo["pVel"]), shotBall, true);

                    engineStateInfo = existingInfo;
                    // Adds a random value from rand.Int(2) to the info kept for the restart.
                    engineStateInfo.Add("cornerIdx", soccerEngine.rand.Int(2));
                }
                else if (boundary[0] == 1)
                {	// throw in
                    engineState = ES_THROW_IN_READY;
                    dt = soccerEngine.rand.Float() * timings.throwInReturn[1];
                    t = timings.throwInReturn[0] + dt;
                    teamTakingThrowIn = otherTeamInPlay;

                    v3d throwInPos = (v3d)existingInfo["pPos"];
                    // The taker is the nearest player of the taking side, with a list holding 1
                    // passed as the exclusion list.
                    int[] nearestPlayers = teams[teamTakingThrowIn].getClosestPlayers(throwInPos, new List<int>(new int[] { 1 }), null, null);
                    playerOnBall = nearestPlayers[0];

                    cFormationOptions options = new cFormationOptions();
                    options.speed = 4f;
                    options.pullScale = 1f;
                    t = Mathf.Max(t, teams[teamInPlay].formationToBallPos(throwInPos, teamTakingThrowIn, options));
                    t = Mathf.Max(t, teams[otherTeamInPlay].formationToBallPos(throwInPos, teamTakingThrowIn, options));
                    adjustRunSpeeds(t);

                    engineStateInfo = existingInfo;
                    ball.kick(new p3d((v3d)existingInfo["pPos"], (v3d)existingInfo["pVel"]), false, true);
                }
            }

            result.t = t;
            result.engineState = engineState;
            result.engineStateInfo = engineStateInfo;
            result.teamInPlay = teamTakingThrowIn;
            result.action = 0;
            result.playerOnBall = playerOnBall;
        }

        return result;
    }

    /// <summary>
    /// Turns a loose ball into a play: the ball is re-kicked from its current position and speed,
    /// the first interception is predicted, and both teams move toward where the ball will be at
    /// that time, capped at the same time. The prediction's own side and time become the next
    /// state.
    /// </summary>
    public cPlayResult processFreeBall()
    {
        cPlayResult result = null;

        ball.player = null;

        v3d pos = ball.getPosition(0);
        v3d vel = ball.getVelocity(0);

        ball.kick(new p3d(pos, vel), false, false);

        result = teams["home"].teamPos[1].interceptFreeBallNew(ball.movement, 0.0666666f, string.Empty, true, null, false);

        v3d predictedBallPos = ball.getPosition(result.t);

        cFormationOptions options = new cFormationOptions();
        options.maxTime = result.t;

        teams["home"].formationToBallPos(predictedBallPos, result.teamInPlay, options);
        teams["away"].formationToBallPos(predictedBallPos, result.teamInPlay, options);

        return result;
    }

    /// <summary>
    /// Sends the current holder at a speed of 9 to where the ball will be after remainingTime and
    /// moves both teams toward that spot. It returns ES_BALL_IN_FLIGHT with action 7 after
    /// remainingTime.
    /// </summary>
    public cPlayResult processReceiveBall()
    {
        ball.player = null;
        v3d pos = ball.getPosition(0);
        v3d vel = ball.getVelocity(0);

        ball.kick(new p3d(pos, vel), false, false);

        v3d predictedBallPos = ball.getPosition(remainingTime);
        cPlayer playerTrying = teams[teamInPlay].players[playerOnBall];
        playerTrying.move(predictedBallPos, 2, 9, remainingTime, 0f, 1f); // hard coded sprint speed

        cFormationOptions options = new cFormationOptions();
        options.maxTime = remainingTime;

        teams["home"].formationToBallPos(predictedBallPos, teamInPlay, options);
        teams["away"].formationToBallPos(predictedBallPos, teamInPlay, options);
        return new cPlayResult() { t = remainingTime, engineState = ES_BALL_IN_FLIGHT, engineStateInfo = null, teamInPlay = teamInPlay, action = 7, playerOnBall = playerOnBall };
    }

    /// <summary>
    /// A sliding tackle adds the tackler's velocity times 1.8 to the ball's. For example, a ball at
    /// (2,0) and a tackler at (5,0) give (11,0). Clearing independent stops the next runState from
    /// turning the state into a free ball again.
    /// </summary>
    public cPlayResult processSlidingTackle()
    {
        cPlayResult result = null;

        v3d pos = ball.getPosition(0);
        v3d vel = ball.getVelocity(0);

        cPlayer playerTackling = teams[teamInPlay].players[playerOnBall];
        playerTackling.independent = false;

        v3d predictedPlayerVelocity = playerTackling.getVelocity(0);
        predictedPlayerVelocity = v3d.scale(predictedPlayerVelocity, 1.8f, false);

        vel = v3d.add(vel, predictedPlayerVelocity, false);

        ball.kick(new p3d(pos, vel), false, false);

        result = teams["home"].teamPos[1].interceptFreeBallNew(ball.movement, 0.0666666f, string.Empty, true, null, false);

        v3d predictedBallPos = ball.getPosition(result.t);

        cFormationOptions options = new cFormationOptions();
        options.maxTime = result.t;

        teams["home"].formationToBallPos(predictedBallPos, result.teamInPlay, options);
        teams["away"].formationToBallPos(predictedBallPos, result.teamInPlay, options);

        return result;
    }

    /// <summary>
    /// Bounces the ball off the arena wall by reversing the speed component that points outward:
    /// side walls (boundary[0] 1) flip y and end walls (0) flip x. For example, at y 20 moving with
    /// y speed 3 the speed becomes -3, while a ball already moving back in is left alone. The
    /// vectors are the objects held in the state info, so they are changed in place. With shootout
    /// set, only the ball is re-kicked and null is returned.
    /// </summary>
    public cPlayResult processArenaWall(bool shootout = false)
    {	// instant
        cPlayResult result = null;

        cMatchSetup setup = soccerEngine.matchSetup;
        Dictionary<string, object> engineStateInfo = this.engineStateInfo;

        ball.player = null;

        int[] boundary = (int[])engineStateInfo["boundaryInfo"];
        v3d vel = (v3d)engineStateInfo["pVel"];
        v3d pos = (v3d)engineStateInfo["pPos"];

        if (boundary[0] == 1)
        {           
            if ((pos.vy * vel.vy) > 0)
            {
                vel.vy *= -1f;
            }           
        }
        else if (boundary[0] == 0)
        {
            if ((pos.vx * vel.vx) > 0f)
            {
                vel.vx *= -1f;
            }
        }

        ball.kick(new p3d(pos, vel), false, false);

        if (!shootout)
        {
            result = teams["home"].teamPos[1].interceptFreeBallNew(ball.movement, 0.0666666f, string.Empty, true, null, false);

            v3d predictedBallPos = ball.getPosition(result.t);

            cFormationOptions options = new cFormationOptions();
            options.maxTime = result.t;

            teams["home"].formationToBallPos(predictedBallPos, result.teamInPlay, options);
            teams["away"].formationToBallPos(predictedBallPos, result.teamInPlay, options);
        }

        return result;
    }

    /// <summary>
    /// The previous side's slot 1 player computes the ball's path after the post from the recorded
    /// velocity. The interception predicted on that path sets the next state, and both teams move
    /// toward where the ball is now.
    /// </summary>
    public cPlayResult processHittingPost()
    {	// instant
        Dictionary<string, object> engineStateInfo = this.engineStateInfo;

        v3d velocity = (v3d)engineStateInfo["pVel"];

        cTeam team = teams[prevTeamInPlay];
        cPlayer keeper = team.teamPos[1];

        v3d ballPosition = ball.getPosition(0);

        p3d trajectory = keeper.calcFreeBall(velocity);
        ball.kick(trajectory, false, false);

        cPlayResult result = keeper.interceptFreeBallNew(trajectory, meConst.gTimeStep, string.Empty, true, null, false);

        teams["home"].formationToBallPos(ballPosition, teamInPlay, null);
        teams["away"].formationToBallPos(ballPosition, teamInPlay, null);

        return result;
    }

    /// <summary>
    /// Degrees to radians: 30 gives 0.5235988, the default launch angle of cPlayer.calcKick.
    /// </summary>
    public static float toRad(double degrees)
    {
        return (float)(degrees * System.Math.PI / 180.0);
    }

    public void setController(SeController c)
    {
        seController = c;
    }

    /// <summary>
    /// Moves queued packets into slaveStates in state-count order and stops at the first gap. The
    /// state count itself only changes when generateState decodes a packet, so at most one count
    /// ahead is released per decode. For example, with stateCount 40 and [41,42] queued, 41 moves
    /// and 42 waits until 41 is decoded. skipStates lets one pass ignore gaps and is always lowered
    /// at the end.
    /// </summary>
    public void unlockSlaveStates()
    {
        while (newSlaveStates.Count > 0)
        {
            int state_sc = unsquish(newSlaveStates[0], 4);

            if (clientJoiningLate)
            {	// take over the state count of the first state received
                stateCount = state_sc;
                clientJoiningLate = false;
            }

            if (!skipStates)
            {
                if (state_sc > (stateCount + 1))
                {
                    break;
                }
            }

            updateSlaveStates(newSlaveStates[0]);
            newSlaveStates.RemoveAt(0);
        }

        skipStates = false;
    }

    // receive data on newSlaveStates queue
    public void updateSlave(byte[] state)
    {
        // Inserts the packet into newSlaveStates by its state count in bytes 4 and 5, before any
        // packet with an equal count. For example, counts [5,7,9] with 8 arriving become
        // [5,7,8,9].
        int state_sc = unsquish(state, 4);        // check state index
        int i = 0;

        while (i < newSlaveStates.Count && state_sc > unsquish(newSlaveStates[i], 4))
        {
            i++;
        }

        newSlaveStates.Insert(i, state);    // queue up
    }

    /// <summary>
    /// Queues a released packet and cuts the end of whatever precedes it to the packet's start time
    /// (bytes 0 and 1). A queued packet's end (bytes 2 and 3) is rewritten as hundredths in
    /// big-endian order: 12.34 becomes 1234, stored as 4 and 210. Without queued packets, the
    /// newest history entry's end is moved back instead, so no state runs past the packet.
    /// </summary>
    public void updateSlaveStates(byte[] state)
    {        
        if (!firstStateReceived)
        {
            firstStateReceived = true;
        }

        int lastStateNum = slaveStates.Count - 1;                   // the slaveStates contains the state time this player wants to generate until

        float stateTime = unsquishFloat(state, 0);                  // look at the time of the packet coming in

        if (lastStateNum >= 0)
        {
            if (unsquishFloat(slaveStates[lastStateNum], 2) > stateTime)
            {                       // if whats in the local queue is later than this packet coming in, overwrite the time internally
                int i = (int)(stateTime * 100);
                slaveStates[lastStateNum][2] = (byte)(i / 256);
                slaveStates[lastStateNum][3] = (byte)(i & 255);
            }
        }
        else if (historyLength > 0)
        {
            if (stateHistory[historyLength - 1].nextStateTime > stateTime)
            {
                stateHistory[historyLength - 1].nextStateTime = stateTime;
                if (time > stateTime)
                {
                    print("time>stateTime");
                }
            }
        }
        else
        {
            print("History Length=0: State interrupted");
        }

        slaveStates.Add(state);     // all done, save it as a local slave
    }

    /// <summary>
    /// Has an empty body, so messages passed to it go nowhere.
    /// </summary>
    public void print(string str)
    {
    }

    /// <summary>
    /// Reads a big-endian 16-bit value at the cursor, from 0 to 65535.
    /// </summary>
    public int unsquish()
    {
        int ret = 0;
        ret = squishArray[squishIdx++] * 256;
        ret += squishArray[squishIdx++];

        return ret;
    }

    /// <summary>
    /// The same big-endian read at a given index of another array, leaving the cursor alone.
    /// </summary>
    public int unsquish(byte[] arr, int idx)
    {
        int ret = 0;
        ret = arr[idx++] * 256;
        ret += arr[idx++];

        return ret;
    }

    public int unsquishByte()
    {
        int ret = 0;
        ret = squishArray[squishIdx++];
        return ret;
    }

    /// <summary>
    /// 0 means "home" and any other byte means "away".
    /// </summary>
    public string unsquishHomeAway()
    {
        int hOrA = squishArray[squishIdx++];

        if (hOrA == 0)
        {
            return "home";
        }
        else
        {
            return "away";
        }
    }

    /// <summary>
    /// A 16-bit value in hundredths, covering 0 to 655.35; 1234 reads as 12.34.
    /// </summary>
    public float unsquishFloat()
    {
        return unsquish() * 0.01f;
    }

    public float unsquishFloat(byte[] arr, int idx)
    {
        int i = arr[idx] * 256 + arr[idx + 1];
        return i * 0.01f;
    }

    /// <summary>
    /// One byte in half-metre steps, shifted to cover -64 to 63.5; 128 reads as 0.
    /// </summary>
    public float unsquishCoord()
    {
        return unsquishByte() * 0.5f - 64;
    }

    /// <summary>
    /// Two bytes in hundredths, shifted down by 100, covering -100 to 555.35.
    /// </summary>
    public float oldUnsquishCoord()
    {
        return unsquish() * 0.01f - 100;
    }

    /// <summary>
    /// Reads a section's start time, velocity and acceleration; its position is taken from the run
    /// at that time, so the run must already hold the earlier sections.
    /// </summary>
    public void unsquishSection(cRunSection section, cRun run)
    {
        section.t = unsquishFloat();
        section.pos = cRun.position(run, section.t);
        section.vel = unsquishV2d();
        section.acc = unsquishV2d();
    }

    /// <summary>
    /// Three bytes: a byte of sixteenths, then whole x and whole y, each offset by 128. The high
    /// nibble adds to x and the low nibble to y. For example, 58 (0x3A), 130 and 120 give x = 130 +
    /// 3/16 - 128 = 2.1875 and y = 120 + 10/16 - 128 = -7.375. The range is -128 to about 127.94.
    /// </summary>
    public v3d unsquishV2d()
    {
        // coords have precision of 0.5m
        // vel and cel has precision 0.0625 metres
        int unifier;
        float velX;
        float velY;

        unifier = unsquishByte();

        velX = unsquishByte() + unifier / 16 / 16f;
        velY = unsquishByte() + (unifier & 15) / 16f;

        return new v3d(velX - 128, velY - 128, 0);
    }

    /// <summary>
    /// The x and y of unsquishV2d plus a z read as one unsquishCoord byte.
    /// </summary>
    public v3d unsquishV3d()
    {	// precision = 0.5m
        v3d v = unsquishV2d();
        v.vz = unsquishCoord();
        return v;
    }

    /// <summary>
    /// Reads one player in packet order: shirt number, freshness, ability count with each ability's
    /// recharge (two bytes) and percentage (one byte), section count, stop time, start position,
    /// then each section's time, end position and velocity. The number must already be in
    /// playerCache. After the first section, a section's start point is where the run already
    /// rebuilt is at that section's time.
    /// </summary>
    public void unsquishPlayer(cTeam team, int teamPos)
    {   // unsquish team player information and the recharge state of its abilities
        int d0 = unsquishByte();    // player number      
        cPlayer p = team.playerCache[d0];
        p.onPitch = true;
        p.freshness = unsquishFloat();

        team.players[p.playerNum] = p;
        team.teamPos[teamPos] = p;        // store the player in the correct place
        p.teamPos = teamPos;

        p.playerMoved = false;

        int nAbilities = unsquishByte();
        p.abilitiesRecharge = new float[nAbilities];
        p.abilitiesPercentage = new int[nAbilities];
        for (int i = 0; i < nAbilities; ++i)
        {
            p.abilitiesRecharge[i] = unsquishFloat();
            p.abilitiesPercentage[i] = unsquishByte();
        }

        cRun run = p.run;
        run.numSections = 0;

        int nSec = unsquishByte();      // section count, followed by the stop time
        run.stop = unsquishFloat();

        run.sections = new List<cRunSection>();

        v3d prevPos = unsquishV2d();       // initial position

        for (int i = 0; i < nSec; ++i)
        {
            float t = unsquishFloat();
            if (i > 0)
            {
                prevPos = cRun.position(run, t);
            }

            v3d pos = unsquishV2d();
            v3d vel = unsquishV2d();

            run.sections.Add(new cRunSection(t, prevPos, pos, vel));
            ++run.numSections;
        }

        p.startPosition = p.getPosition(0f);
        p.startVelocity = p.getVelocity(0f);
    }

    // called on CLIENT when server has updated match state
    public void unsquishState(cMatch match, byte[] arr)
    {   // update the current state of the match from the state packet
        // Decodes one packet in fixed order: times and state count, a 16-bit flag word, state and
        // player bytes, both line-ups, ball holder and path, ball effect, then optional blocks
        // that appear only when their flag is set, and finally the visuals. Reading any field in
        // another order would shift every field after it.
        squishArray = arr;
        squishIdx = 0;

        int i;
        int d0;
        int d1;
        string s0;

        cTeam teamHome = match.teams["home"];
        cTeam teamAway = match.teams["away"];

        match.time = unsquishFloat();
        match.nextStateTime = unsquishFloat();
        match.stateCount = unsquish();
        match.prevStateTime = unsquishFloat();
        match.clock = unsquishFloat();

        d0 = unsquish();    // state flags
        // Flag bits: 1 period, 2, 4 and 8 the current, next and previous side in play (set means
        // away), 16 timer reset, 32 and 64 slow tackles, 128 truncate, 256 pass, 1024 and 2048 the
        // two ability reports, 4096 vision, 8192 penalties, 16384 toss. Only periods 0 and 1 can
        // be expressed.
        match.currentPeriod = (d0 & 1) == 0 ? 0 : 1;
        match.teamInPlay = (d0 & 2) == 0 ? "home" : "away";
        match.nextTeamInPlay = (d0 & 4) == 0 ? "home" : "away";
        match.prevTeamInPlay = (d0 & 8) == 0 ? "home" : "away";
        match.resetTimers = (d0 & 16) == 0 ? 0 : 1;
        match.truncate = (d0 & 128) == 0 ? false : true;
        match.passAction = (d0 & 256) == 0 ? false : true;
        match.abilityUsed = (d0 & 1024) == 0 ? false : true;
        match.abilityUsed2 = (d0 & 2048) == 0 ? false : true;
        match.visionRunners = (d0 & 4096) == 0 ? false : true;
        match.penaltyUpdate = (d0 & 8192) == 0 ? false : true;
        match.tossWin = (d0 & 16384) == 0 ? 0 : 1;

        match.engineState = unsquishByte();
        match.nextEngineState = unsquishByte();
        match.prevEngineState = unsquishByte();
        match.playerOnBall = unsquishByte();
        match.nextPlayerOnBall = unsquishByte();
        match.prevPlayerOnBall = unsquishByte();
        match.action = unsquishByte();

        print("action: " + action);

        match.prevAction = unsquishByte();

        // Line-ups are rebuilt from scratch: every cached player is first marked off the pitch,
        // then five per side are read alternately home and away into slots 1 to 5 and marked on.
        teamHome.players = new Dictionary<int, cPlayer>();
        teamHome.teamPos = new Dictionary<int, cPlayer>();
        teamAway.players = new Dictionary<int, cPlayer>();
        teamAway.teamPos = new Dictionary<int, cPlayer>();

        foreach (KeyValuePair<int, cPlayer> kvp in teamHome.playerCache)
        {
            kvp.Value.onPitch = false;
        }

        foreach (KeyValuePair<int, cPlayer> kvp in teamAway.playerCache)
        {
            kvp.Value.onPitch = false;
        }

        for (i = 0; i < 5; ++i)
        {
            unsquishPlayer(teamHome, i + 1);
            unsquishPlayer(teamAway, i + 1);
        }

        cBall ball = match.ball;

        // A zero byte means nobody holds the ball; otherwise it is the holder's number, followed
        // by the holder's side and two height values.
        d1 = unsquishByte();
        if (d1 != 0)
        {

            s0 = unsquishHomeAway();
            ball.player = match.teams[s0].playerCache[d1];

            ball.playerZPos0 = unsquishCoord();
            ball.playerZPos1 = unsquishCoord();
        }
        else
        {
            ball.player = null;
        }

        ball.startPosition = unsquishV3d();
        ball.startVelocity = unsquishV3d();

        ball.movement.numSections = unsquishByte();
        ball.movement.friction = unsquishFloat();
        ball.movement.airFriction = unsquishFloat();

        ball.movement.vInitPosition = ball.startPosition;
        ball.movement.vInitVelocity = ball.startVelocity;

        ball.movement.curveSections = new List<cCurveSection>();

        i = 0;
        for (; i < ball.movement.numSections; ++i)
        {
            cCurveSection s = new cCurveSection(
                    unsquishFloat(),                  // time
                    unsquishV3d(),              // position
                    unsquishV3d(),              // velocity
                    unsquishV3d(),
                    null
                );

            ball.movement.curveSections.Add(s);
        }

        // A zero byte gives -1, meaning no ball effect.
        match.abilityEffect = unsquishByte() - 1;
        if (abilityEffect > -1)
        {
            print("abilityEffect " + abilityEffect);
        }

        // The tackle block is present only in tackling states. Its slow-tackle flags come from
        // bits 32 and 64 of the flag word, not from extra bytes.
        if (engineState == ES_TACKLING)
        {
            engineStateInfo = new Dictionary<string, object>();
            engineStateInfo["defenderNum"] = unsquishByte();
            engineStateInfo["dribbleAttr"] = unsquishFloat();
            engineStateInfo["tackleAttr"] = unsquishFloat();
            engineStateInfo["strength0"] = unsquishFloat();
            engineStateInfo["strength1"] = unsquishFloat();
            engineStateInfo["weight0"] = unsquishFloat();
            engineStateInfo["weight1"] = unsquishFloat();
            engineStateInfo["slowHome"] = ((d0 & 32) == 0 ? false : true);
            engineStateInfo["slowAway"] = ((d0 & 64) == 0 ? false : true);
        }

        if (passAction)
        {
            passOrigin = unsquishV2d();
            passRadius = unsquishFloat();
            passReceiverNum = unsquishByte();
        }

        engineStateInfo["passHappened"] = ((d0 & 256) == 0 ? false : true);

        if (abilityUsed)
        {
            abilityUsedPlayer = unsquishByte();
            abilityUsedTeam = unsquishByte();
            abilityUsedRemaining = unsquishByte();
            abilityUsedSlot = unsquishByte();
        }

        if (abilityUsed2)
        {
            abilityUsedPlayer2 = unsquishByte();
            abilityUsedTeam2 = unsquishByte();
            abilityUsedRemaining2 = unsquishByte();
            abilityUsedSlot2 = unsquishByte();
        }

        if (visionRunners)
        {
            visionReady = true;
            visionTargetHomeAway = unsquishByte();
            visionTargetID1 = unsquishByte();
            visionTargetID2 = unsquishByte();
            visionTarget1 = unsquishV3d();
            visionTarget2 = unsquishV3d();
        }

        // The penalty block is a count, the first-taker byte, then one byte per kick, non-zero
        // meaning scored.
        if (penaltyUpdate)
        {
            penaltiesResults = new List<bool>();
            int score = unsquishByte();
            homeTakingFirstPenalty = unsquishByte() == 0 ? false : true;
            for (int i2 = 0; i2 < score; i2++)
            {
                penaltiesResults.Add(unsquishByte() == 0 ? false : true);
            }
        }

        engineStateInfo["abilityUsed"] = ((d0 & 1024) == 0 ? false : true);
        engineStateInfo["abilityUsed2"] = ((d0 & 2048) == 0 ? false : true);

        // After the visual count, every remaining byte pair of the packet is collected and the
        // visuals are read one after another from that buffer, each starting where the last one
        // ended.
        int visCount = unsquish();
        List<byte> visByte = new List<byte>();
        if (visCount > 0)
        {
            while (squishIdx < squishArray.Length)
            {
                d1 = unsquish();
                visByte.Add((byte)(d1 / 256));
                visByte.Add((byte)(d1 & 255));
            }

            int idx = 0;
            for (i = 0; i < visCount; i++)
            {
                cVisualAbility nextVisual = new cVisualAbility();
                visualAbilities.Add(nextVisual);
                idx = deserialiseVisual(visByte, nextVisual, idx);
            }
        }
    }

    /// <summary>
    /// Reads one visual starting at idx and returns the index just past it. The layout is time in
    /// hundredths (two bytes), ability id, duration in hundredths (two bytes), side, player index,
    /// then two counted player lists and three origin bytes. At most five ids per list are kept,
    /// but every listed byte is consumed so later fields stay aligned.
    /// </summary>
    public int deserialiseVisual(List<byte> visByte, cVisualAbility visual, int idx)
    {
        int d0 = visByte[idx++];
        d0 = d0 * 256 + visByte[idx++];

        visual.time = d0 / 100f;
        visual.abilityID = visByte[idx++];
        int d1 = visByte[idx++];
        d1 = d1 * 256 + visByte[idx++];
        visual.duration = d1 / 100f;

        if (visByte[idx++] == 0)
        {
            visual.homeAway = "home";
        }
        else
        {
            visual.homeAway = "away";
        }

        visual.playerIndex = visByte[idx++];

        int c = visByte[idx++];
        visual.players = new int[5];
        for (int i = 0; i < c; i++)
        {
            int playerIdx = visByte[idx++];
            if (i < visual.players.Length)
            {
                visual.players[i] = playerIdx;
            }
        }

        c = visByte[idx++];
        visual.otherPlayers = new int[5];
        for (int i = 0; i < c; i++)
        {
            int otherPlayerIdx = visByte[idx++];
            if (i < visual.otherPlayers.Length)
            {
                visual.otherPlayers[i] = otherPlayerIdx;
            }
        }

        // Each origin byte is scaled from 0..255 onto a fixed span: x from -2.3 to 2.3, y from
        // -2.5 to 4.0 and z from -2.6 to 1.8. For example, an x byte of 255 gives 2.3.
        visual.originCoords[0] = (visByte[idx++] / 255f) * 4.6f - 2.3f;
        visual.originCoords[1] = (visByte[idx++] / 255f) * 6.5f - 2.5f;
        visual.originCoords[2] = (visByte[idx++] / 255f) * 4.4f - 2.6f;
        return idx;
    }

    /// <summary>
    /// Treats the play as a shot when the next state is a goal, post, save or dead ball, or a
    /// flight to player 1. It also returns true while the current state is a goal, save or post, or
    /// right after a save.
    /// </summary>
    public bool IsShot()
    {
        int ns = nextEngineState;

        if (ns == ES_GOAL_SCORED || ns == ES_BALL_HITS_POST || ns == ES_SAVED || ns == ES_BALL_OUT_OF_PLAY)
        {
            return true;
        }

        switch (ns)
        {
            case ES_BALL_IN_FLIGHT:
                if (nextPlayerOnBall == 1)
                {
                    return true;
                }
                break;
        }

        switch (engineState)
        {
            case ES_GOAL_SCORED:
            case ES_SAVED:
            case ES_BALL_HITS_POST:
                return true;
            default:
                if (prevEngineState == ES_SAVED)
                {
                    return true;
                }

                return false;
        }
    }
}
