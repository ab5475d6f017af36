/*
 * Runs one side's decisions in the match engine: it keeps that side's players, turns its formation
 * into pitch spots, and, for the engine state held on the shared cMatch, chooses who runs where
 * and writes the following state into the match's next-state fields. prepareNextState rebuilds the
 * on-pitch rosters from playerCache, and runState dispatches by match.engineState to the kick-off,
 * keeper-kick, free-kick, penalty or open-play routine. Formation spots pass from percentages
 * through formationToMetres and formationCompress into formationToBallPos, and markPlayers and
 * adjustRunSpeeds then reshape those runs. initState must run first, because the constructor
 * leaves the formation data null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class cTeam
{
    //vars
    public bool isBot;
    /// <summary>
    /// Filled by applyInput from the ball holder's pending input: the action type, his player
    /// number, a copy of the input's target location and its target player. applyInput resets
    /// forceAction to 0 at the start of every call, so a value lasts only until the next input
    /// pass.
    /// </summary>
    public int forceAction;    
    public int forceActionPlayer;
    public int forceActionTargetPlayer;
    public v3d forceActionPos;
    /// <summary>
    /// Team power meter. updatePower adds elapsed time to it, at full rate while match.clock is
    /// under 60 and at two thirds of that rate afterwards, and caps it at 10.
    /// </summary>
    public float power = 7; //max 10
    public float powerScale = 2f / 3f;
    public const float WALK_SPEED = 4;
    /// <summary>
    /// Set by removePlayer and stateSubOn when the on-pitch group changes, and cleared by
    /// setFormation after it rebuilds formation and formationMetres.
    /// </summary>
    public bool formationChanged;
    private cSoccerEngine soccerEngine;
    /// <summary>
    /// Key of this side in match.teams, getTeamTactics and matchStats. It is compared with
    /// match.teamInPlay to decide whether this side is the one acting in a dead-ball or open-play
    /// state.
    /// </summary>
    public string homeAway;
    /// <summary>
    /// Sign of the x axis this side attacks along. Shown code multiplies x by it, for example for
    /// the own goal at 52·-goalDirection in markPlayers and standoffDefend, and passes it to
    /// v3d.pitchPos. Change it only through setGoalDirection or changeEnds so that dirIndex stays
    /// matched.
    /// </summary>
    public int goalDirection;
    /// <summary>
    /// Formation spots in metres, indexed by teamPos slot with index 0 left empty, because
    /// formationToMetres shifts every entry up by one. formationToOwnHalf and formationToPos read
    /// from it.
    /// </summary>
    public v2d[] formationMetres;
    /// <summary>
    /// formationMetres squeezed into this side's half by formationToOwnHalf; formationToDefault
    /// refreshes it.
    /// </summary>
    public v2d[] kickOffFormation;
    public cSquad.cInstructions inst;
    public SeFixtureInfo.SeFixtureInfoTeamData teamInfo;
    private cMovement mov;
    public int formationID;
    /// <summary>
    /// Formation in percent of the pitch, indexed from 0. getAvailableDeadBallTaker therefore reads
    /// entry teamPos - 1 from it.
    /// </summary>
    public v2d[] formation;
    public int numStarting;
    public int numSubs;
    public int totalPlayers;
    /// <summary>
    /// Lowest team-relative x that an outfield formation spot may take in formationToBallPos. That
    /// method resets it to minus half the pitch length when it returns, so a value set beforehand
    /// applies to one call only.
    /// </summary>
    public float offsideTrapLine;
    /// <summary>
    /// Match time of the last freshness pass. prepareNextState uses it to run cPlayer.calcFreshness
    /// at most about once per second of match time.
    /// </summary>
    public float lastFreshnessUpdate;
    //player arrays
    public Dictionary<int, cPlayer> playerCache;
    /// <summary>
    /// All three dictionaries hold the same cPlayer objects. playerCache holds every squad member
    /// keyed by player number and is filled once in initState. players holds those on the pitch,
    /// also keyed by player number. teamPos holds the same on-pitch players keyed by formation
    /// slot, where slot 1 is the keeper. loadState and prepareNextState replace players and teamPos
    /// wholesale.
    /// </summary>
    public Dictionary<int, cPlayer> players;
    public Dictionary<int, cPlayer> teamPos;
    //charges
    public int charge;
    /// <summary>
    /// cGameutil.convertGoalDir of goalDirection with 0 and 1 as arguments. formationToPenalty uses
    /// 1 - dirIndex to pick the opposite entry of places.goal. charge above uses -1 for no charge.
    /// </summary>
    public int dirIndex;
    public cSquad squad;
    /// <summary>
    /// When set, longBallScore uses the ghostBall tables, multiplies the winning score by 10 and
    /// uses the ghost error modifiers.
    /// </summary>
    public bool ghostPass;
    //card scales
    public Dictionary<int, float> gkCardScales;
    /// <summary>
    /// Attribute scale tables passed to cPlayer.updateCardAttributes: the keeper slot gets
    /// gkCardScales and everyone else gets ofCardScales. updateCards swaps both for new empty
    /// dictionaries whenever a team card expires.
    /// </summary>
    public Dictionary<int, float> ofCardScales;

    //runtime
    public List<cTeamCard> cardList = new List<cTeamCard>();
    public int managerLevel = 1;

    //variables to control scaling for each pass score when targeting across/behind. e.g 0 means no impact from that pass score
    //short/long
    public float[] ghostBallDist = new float[] { 0, -1, 15, -1, 20, 0, 25, 1, 30, 1, 40, 2, 45, 3 }; // x = ball target dist from kicker, value = how much to scale
    /// <summary>
    /// Each table here is a flat list of (x, value) pairs with x ascending, read through
    /// cGameutil.scoreFromArray. longBallScore uses this pair instead of the longBall pair when
    /// ghostPass is set. The forward table is looked up with the receiver's x minus the kicker's x,
    /// not the receiver's own x.
    /// </summary>
    public float[] ghostBallForward = new float[] { -50, -1, 10, 0, 30, 1, 50, 2, 55, 3 }; // x = x of receiver pos on pitch, value = how much to scale
    //long
    public float[] longBallDist = new float[] { 0, -1, 15, -1, 20, 0, 25, 1, 30, 1.5f, 40, 1, 45, -1 }; // x = ball target dist from kicker, value = how much to scale
    /// <summary>
    /// Used when ghostPass is off. longBallScore weights the distance score by 10 and the forward
    /// score by 30, and the forward score is again keyed by the receiver's x offset from the
    /// kicker.
    /// </summary>
    public float[] longBallForward = new float[] { -50, -1, 10, 0, 30, 1, 50, 1, 55, -1 }; // x = x of receiver pos on pitch, value = how much to scale   
    /// <summary>
    /// Keyed by the kicker's own team-relative x and multiplied by sideWeight (30). The same value
    /// is added to every receiver's score in one longBallScore call.
    /// </summary>
    public float[] longBallAbsPos = new float[] { -53, 1, -25, 1, -20, 0, 53, 0 }; // x = x coord on the pitch
    //both
    public float[] longBallSideBothFlanks = new float[] { 0, 1, 15, 1, 20, 0, 35, 0, 40, 1, 100, 1 };
    /// <summary>
    /// Keyed by the receiver's y. longBallScore picks one of these four tables by the team's
    /// attacking style (2, 3, 4 or 5) and adds the result times 100, but only while the kicker's
    /// team-relative x lies between -37 and 32.
    /// </summary>
    public float[] longBallSideMiddle = new float[] { 0, 0, 15, 0, 20, 1, 35, 1, 40, 0, 100, 0 };
    public float[] longBallSideRightFlank = new float[] { 0, 0, 60, 1, 80, 1, 100, 1 };
    public float[] longBallSideLeftFlank = new float[] { 0, 1, 20, 1, 80, 0, 100, 0 };
    //space
    public float[] spaceBallDiff = new float[] { -60, -10, 60, 10 }; // x = x of long ball kicker (diffs from him and the receiver), value = how much to scale
    /// <summary>
    /// Space-pass tables for spaceBallScore: the x gap from the kicker to the aim point (weight 8),
    /// the distance to that point (weight 1) and the receiver's forward velocity (weight 2).
    /// </summary>
    public float[] spaceBallDist = new float[] { 0, -1, 10, -1, 11, 1, 30, 1, 31, -1, 45, -1 }; // x = ball target dist from kicker, value = how much to scale
    public float[] spaceBallVel = new float[] { -20, -10, 0, -1, 10, 1, 20, 1 }; // x = x component of receiver velocity
    //space flank
    public float[] spaceBallSideBothFlanks = new float[] { 0, 1, 15, 1, 20, 0, 35, 0, 40, 1, 100, 1 };
    /// <summary>
    /// Same shapes as the long-ball side tables. spaceBallScore picks one by attacking style and
    /// weights the result by 10.
    /// </summary>
    public float[] spaceBallSideMiddle = new float[] { 0, 0, 15, 0, 20, 1, 35, 1, 40, 0, 100, 0 };
    public float[] spaceBallSideRightFlank = new float[] { 0, 0, 60, 1, 80, 1, 100, 1 };
    public float[] spaceBallSideLeftFlank = new float[] { 0, 1, 20, 1, 80, 0, 100, 0 };
    /// <summary>
    /// Keyed by the distance from the ball to a player's formation spot. formationToBallPos
    /// multiplies that distance by the value, so 1 keeps the spot where it is and smaller values
    /// draw it toward the ball.
    /// </summary>
    private float[] pullDist = new float[] { 0, 1, 10, 0.75f, 18, 0.5f, 35, 0.7f, 40, 1, 100, 1 };
    //debug
    private int debugAction = 2; //2==walk              

    /// <summary>
    /// Only stores references and defaults; formation and formationMetres stay null and no players
    /// exist until initState runs. soccerEngine.movement must already be set, because mov is copied
    /// from it here.
    /// </summary>
    public cTeam(string homeAway, SeFixtureInfo.SeFixtureInfoTeamData teamInfo, cSquad squad, cSoccerEngine soccerEngine)
    {
        this.soccerEngine = soccerEngine;
        this.mov = this.soccerEngine.movement;
        this.formationMetres = new v2d[11];

        this.teamInfo = teamInfo;
        this.homeAway = homeAway;
        this.formationID = 0;
        this.formation = null;
        this.formationMetres = null;
        // Five starters and two substitutes give totalPlayers 7. That is the default upper key for
        // eachPlayer, so eachPlayer-based loops skip player numbers above it.
        this.numStarting = 5;
        this.numSubs = 2;
        this.totalPlayers = this.numStarting + this.numSubs;
        // Starts at the own-goal end, so the clamp in formationToBallPos has no effect until
        // something raises the line.
        this.offsideTrapLine = -52;
        this.lastFreshnessUpdate = 0;

        this.charge = -1;
        this.playerCache = new Dictionary<int, cPlayer>();
        this.players = new Dictionary<int, cPlayer>();
        this.goalDirection = 1;
        this.teamPos = new Dictionary<int, cPlayer>();
        this.dirIndex = cGameutil.convertGoalDir(this.goalDirection, 0, 1);

        this.squad = squad;
    }

    /// <summary>
    /// Resolves the opposite side through soccerEngine.otherTeam and match.teams. It works only
    /// once the match has both teams registered.
    /// </summary>
    public cTeam getOtherTeam()
    {
        string otherTeam = this.soccerEngine.otherTeam(this.homeAway);
        return this.soccerEngine.match.teams[otherTeam];
    }

    /// <summary>
    /// Builds players for indices 1 to teamInfo.players.Length - 1; index 0 and null entries are
    /// skipped. Every built player goes into playerCache. Only numbers up to numStarting that the
    /// squad reports as available also enter players and teamPos, and both dictionaries are keyed
    /// by that same number at this point.
    /// </summary>
    public void initState(int goalDirection)
    {
        this.setGoalDirection(goalDirection);
        int numPlayers = this.teamInfo.players.Length;

        for (int i = 1; i < numPlayers; ++i)
        {
            if (this.teamInfo.players[i] != null)
            {              
                this.playerCache.Add(i, new cPlayer(this, this.teamInfo, i, this.soccerEngine));
                this.playerCache[i].initState();
                if ((i <= this.numStarting) && this.squad.isAvailable(i))
                {
                    this.players.Add(i, this.playerCache[i]);
                    this.teamPos.Add(i, this.playerCache[i]);
                }
            }
        }
        // Order matters here. initArenaFormation marks who is on the pitch, setFormation builds
        // formation and formationMetres, formationToDefault needs formationMetres, and
        // processKickOff then acts on whatever engine state the match currently holds.
        this.inst = this.squad.getCurrentInst();
        this.initArenaFormation(this.squad.currentInst.formationid);
        this.setFormation(this.squad.currentInst.formationid);
        this.formationToDefault();
        this.processKickOff();
    }

    /// <summary>
    /// Writes into oldState rather than creating a new object, so oldState must not be null. Player
    /// number i goes into slot i - 1 of a new array sized squad.totalPlayers. Numbers without an
    /// on-pitch player leave null slots, which loadState skips, and numbers above
    /// squad.totalPlayers are not saved.
    /// </summary>
    public cTeamState saveState(cTeamState oldState = null)
    {
        int numTotalPlayers = this.squad.totalPlayers;
        cPlayer p = null;
        cTeamState retVal = oldState;
        cPlayerState[] pArray = new cPlayerState[numTotalPlayers];
        cPlayerState[] oldPlayersState = retVal.players;
        for (int i = 1; i <= numTotalPlayers; i++)
        {
            if (this.players.ContainsKey(i))
            {
                p = this.players[i];
                pArray[i - 1] = p.saveState();
            }
        }

        retVal.players = pArray;
        retVal.goalDirection = this.goalDirection;
        retVal.charge = this.charge;
        return retVal;
    }

    /// <summary>
    /// Rebuilds players and teamPos from playerCache, so every saved playerNum must exist there.
    /// Each player's teamPos key is read after his own loadState has run, which gives back the slot
    /// stored in the state. goalDirection then goes through setGoalDirection so that dirIndex
    /// matches.
    /// </summary>
    public void loadState(cTeamState state)
    {
        cPlayerState[] pArray = state.players;
        int teamPos = 0;

        this.players = new Dictionary<int, cPlayer>();
        this.teamPos = new Dictionary<int, cPlayer>();
        foreach (cPlayerState ps in pArray)
        {
            if (ps != null)
            {
                int playerNum = ps.playerNum;
                this.players.Add(playerNum, this.playerCache[playerNum]);
                this.players[playerNum].loadState(ps);

                teamPos = this.players[playerNum].teamPos;
                this.teamPos.Add(teamPos, this.playerCache[playerNum]);
            }
        }
        this.goalDirection = state.goalDirection;
        this.charge = state.charge;
        this.setGoalDirection(this.goalDirection);
    }

    /// <summary>
    /// Freshness is recalculated only once more than a second of match time has passed since the
    /// last pass. With lastFreshnessUpdate at 10.0, a call at 10.5 does nothing, while a call at
    /// 11.2 runs and records 11.2.
    /// </summary>
    public void prepareNextState(float nextStateInterval)
    {
        cMatch match = this.soccerEngine.match;
        if (this.lastFreshnessUpdate < match.time - 1f)
        {
            this.lastFreshnessUpdate = match.time;
            foreach (KeyValuePair<int, cPlayer> kvp in this.players)
            {
                cPlayer p = kvp.Value;
                p.calcFreshness();
            }
        }

        // players and teamPos are rebuilt from the onPitch flags. teamPos slots are numbered 1, 2,
        // 3 and so on in the order playerCache enumerates, and each player learns his new slot
        // through his own prepareNextState. A player taken off since the last state drops out here
        // and the others close up.
        this.players = new Dictionary<int, cPlayer>();
        this.teamPos = new Dictionary<int, cPlayer>();
        int playerNum = 0;
        Dictionary<string, object> stateInfo = match.nextEngineStateInfo;
        int teamPos = 1;
        foreach (KeyValuePair<int, cPlayer> kvp in this.playerCache)
        {
            cPlayer p = kvp.Value;
            if (p.onPitch)
            {                
                playerNum = p.playerNum; 
                this.players[playerNum] = p;
                p.prepareNextState(nextStateInterval, teamPos);
                this.teamPos[teamPos++] = p;
            }
        }

        // A player being sent off is put back into both dictionaries at the slot his number has in
        // squad.currentLineUp, so he is still present for the red-card or sending-off state even
        // if the loop above left him out. If the loop had already given that slot to someone, this
        // assignment replaces them in teamPos.
        switch (match.nextEngineState)
        {
            case engineStates.RED_CARD:
            case engineStates.SENDING_OFF:
                if ((string)stateInfo["team"] == this.homeAway)
                {
                    teamPos = this.squad.currentLineUp[(int)stateInfo["playerNum"]];
                    this.players[(int)stateInfo["playerNum"]] = this.playerCache[(int)stateInfo["playerNum"]];
                    this.players[(int)stateInfo["playerNum"]].prepareNextState(nextStateInterval, teamPos);
                    this.teamPos[teamPos] = this.playerCache[(int)stateInfo["playerNum"]];
                }
                break;
        }
    }

    /// <summary>
    /// Positive when this side leads; both scores come from match.matchStats.
    /// </summary>
    public int getGoalDifference()
    {
        cMatch match = this.soccerEngine.match;
        return match.matchStats.teams[this.homeAway].score - match.matchStats.teams[this.soccerEngine.otherTeam(this.homeAway)].score;
    }

    /// <summary>
    /// Keeps dirIndex derived from goalDirection. Assigning goalDirection directly would leave
    /// dirIndex stale.
    /// </summary>
    public void setGoalDirection(int goalDirection)
    {
        this.goalDirection = goalDirection;
        this.dirIndex = cGameutil.convertGoalDir(this.goalDirection, 0, 1);
    }

    /// <summary>
    /// inst is refreshed on every call, and then the current engine state picks the routine. The
    /// open-play, free-kick, penalty and keeper-kick routines act only for the side in play, while
    /// kick-off preparation moves both sides. States not listed do nothing here.
    /// </summary>
    public void runState()
    {
        this.inst = this.squad.getCurrentInst();
        switch (this.soccerEngine.match.engineState)
        {
            case engineStates.KEEPER_KICK_PAUSE:
            case engineStates.KEEPER_KICK_RUN_UP:
            case engineStates.KEEPER_KICK:
                this.processKeeperKick();
                break;
            case engineStates.KICK_OFF:
            case engineStates.KICK_OFF_PREPARE:
                this.processKickOff();
                break;
            case engineStates.INTERCEPT:
            case engineStates.PLAYER_IN_CONTROL:
            case engineStates.KEEPER_MAKING_SAVE:
                this.processPlayerInControl();
                break;
            case engineStates.FREE_KICK_RUN_UP:
            case engineStates.FREE_KICK:
            case engineStates.FREE_KICK_PREPARE:
            case engineStates.FREE_KICK_PLAYER_SELECT:
            case engineStates.FREE_KICK_BALL_RETURN:
                this.processFreeKick();
                break;
            case engineStates.PENALTY_RUN_DOWN:
            case engineStates.PENALTY_RUN_UP:
            case engineStates.PENALTY:
            case engineStates.PENALTY_PREPARE:
            case engineStates.PENALTY_BALL_RETURN:
                this.processPenalty();
                break;
        }
    }

    /// <summary>
    /// Returns teamPos slots, not player numbers, for players whose ground-plane distance at time 0
    /// is strictly below radius. The ignore list is also matched against slots, and a player
    /// exactly on the circle is left out.
    /// </summary>
    public List<int> getPlayersInCircle(v3d vPos, float radius, List<int> ignore = null)
    {
        List<int> retVal = new List<int>();
        v3d pos = null;
        cPlayer player = null;
        float dist;
        foreach (KeyValuePair<int, cPlayer> pair in this.teamPos)
        {
            player = pair.Value;
            if (ignore != null && (ignore.IndexOf(player.teamPos) != -1))
            {
                continue;
            }
            pos = player.getPosition(0);
            dist = v3d.xyDistanceTo(pos, vPos);
            if ((dist < radius))
            {
                retVal.Add(player.teamPos);
            }
        }
        return retVal;
    }

    /// <summary>
    /// Same test as getPlayersInCircle but returns the cPlayer objects. GetPlayersAffectedByAbility
    /// uses it for area abilities.
    /// </summary>
    public List<cPlayer> GetPlayersInCircle(v3d vPos, float radius, List<int> ignore = null)
    {
        List<cPlayer> retVal = new List<cPlayer>();
        v3d pos = null;
        cPlayer player = null;
        float dist;
        foreach (KeyValuePair<int, cPlayer> pair in this.teamPos)
        {
            player = pair.Value;
            if (ignore != null && (ignore.IndexOf(player.teamPos) != -1))
            {
                continue;
            }
            pos = player.getPosition(0);
            dist = v3d.xyDistanceTo(pos, vPos);
            if ((dist < radius))
            {
                retVal.Add(player);
            }
        }
        return retVal;
    }

    /// <summary>
    /// Negates goalDirection through setGoalDirection, so dirIndex follows.
    /// </summary>
    public void changeEnds()
    {
        this.setGoalDirection(-this.goalDirection);
    }

    /// <summary>
    /// Refreshes kickOffFormation from the current formationMetres, which must already be set.
    /// </summary>
    public void formationToDefault()
    {
        this.kickOffFormation = this.formationToOwnHalf(this.formationMetres);
    }

    //Convert the grid into positions
    public void formationGridToPercentage(cFormationData formationData)
    {
        // Turns grid cells into percent positions; a cell's centre is (index + 0.5) times the cell
        // size. The x index becomes a value inverted from 100, the y index becomes a value shifted
        // down by 28 and floored at 0, and each pair is stored swapped, so adjustedPositions[p].x
        // holds the y-derived value. With 5 columns and 10 rows, cell (0, 2) gives 100 - round(10)
        // = 90 and round(25) - 28 = -3, which is floored to 0.
        float xInc = 100 / formationData.numcols;
        float yInc = 100 / formationData.numrows;

        v2d[] grid = formationData.positions;
        float newY = 0;
        float newX = 0;
        this.formation = new v2d[formationData.positions.Length];

        List<v2d> adjustedPositions = new List<v2d>();
        float minY = -1, maxY = -1, minX = -1, maxX = -1;
        float multiplier = 0f;

        for (int p = 0; p < grid.Length; p++)
        {
            //invert X axis (using row & number of columns)
            newX = 100 - Mathf.Round((grid[p].x + 0.5f) * xInc); //row
            newY = Mathf.Round((grid[p].y + 0.5f) * yInc); //col

            // Offset the y positions up the pitch - trying to reposition the players inside the boundaries of the pitch
            newY = newY - 28f;

            if (newY < 0) newY = 0; //prevent GK going off the bottom of the pitch

            if (newY < minY || minY == -1) minY = newY;
            if (newY > maxY || maxY == -1) maxY = newY;
            if (newX < minX || minX == -1) minX = newX;
            if (newX > maxX || maxX == -1) maxX = newX;

            adjustedPositions.Add(new v2d(newY, newX));

        }
        //scale everything so that team occupies full dimensions
        multiplier = 100f / (maxY - minY);
        // Only the y-derived value is rescaled: it is multiplied by 100 / (maxY - minY) and
        // becomes the first component of formation[p]. When some value was floored to 0, the
        // highest one therefore maps to 100.
        for (int p = 0; p < adjustedPositions.Count; p++)
        {
            this.formation[p] = new v2d((Mathf.Round(adjustedPositions[p].x * multiplier)), adjustedPositions[p].y);
        }
    }

    /// <summary>
    /// Finds which of this side's players reaches a sampled ball path first. ballPoints holds
    /// sampled ball positions and idxList the indices worth testing; first is an index into
    /// idxList, and callers pass idxList.Count - 1 to search the whole list. A negative first
    /// returns an empty result at once. ignorePlayers holds player numbers.
    /// </summary>
    public cInterception checkInterception(v3d[] ballPoints, List<int> idxList, float timeStep, int first,
        float tolerance = 0f, List<int> ignorePlayers = null, float speed = 0)
    {
        if (first < 0)
        {
            return new cInterception(null, -1, 0f);
        }
        List<int> ignore = ignorePlayers;
        cPlayer player = null;
        float bestTime = -100000f;
        // The sorting point is the midpoint between the first tested ball sample and the sample at
        // idxList[first]. Players within 15 m of it (squared distance under 225) are tried before
        // everyone else.
        v3d ptReceiver = v3d.add(ballPoints[idxList[0]], ballPoints[idxList[first]], true);
        ptReceiver = v3d.scale(ptReceiver, 0.5f);

        List<cPlayer> closePlayers = new List<cPlayer>();
        List<cPlayer> distantPlayers = new List<cPlayer>();

        for (int i = 1; i < 12; i++)
        {
            if (!this.teamPos.ContainsKey(i))
            {
                continue;
            }
            cPlayer pl = this.teamPos[i];
            if ((ignore != null) && (ignore.IndexOf(pl.playerNum) != -1))
            {
                continue;
            }
            float distSq = v3d.lengthSquared(v3d.sub(pl.getPosition(0), ptReceiver));
            if (distSq < 15f * 15f)
            {
                closePlayers.Add(pl);
            }
            else
            {
                distantPlayers.Add(pl);
            }
        }

        // Each candidate is searched with the current first. A non-negative answer becomes the new
        // first and makes that candidate the holder, so each later candidate is searched against
        // the index already won, and the last candidate to succeed is returned. Both lists are
        // walked from the end. A speed of 0 means each candidate uses his own maxSpeed.
        int idx = closePlayers.Count - 1;
        float useSpeed = speed;
        for (int i = idx; i >= 0; i--)
        {
            cPlayer candidate = closePlayers[i];
            if (speed == 0)
            {
                useSpeed = candidate.maxSpeed();
            }
            float response = (float)candidate.interceptPointList(idxList, ballPoints,
                first, timeStep, tolerance, useSpeed);
            // Negative answers are reduced to the largest one seen, starting from -100000. That
            // value is returned as the time when nobody intercepts.
            if (response < 0)
            {
                if (response > bestTime)
                {
                    bestTime = response;
                }
                continue;
            }
            first = (int)response;
            player = candidate;
        }

        idx = distantPlayers.Count - 1;
        for (int i = idx; i >= 0; i--)
        {
            cPlayer candidate = distantPlayers[i];
            if (speed == 0)
            {
                useSpeed = candidate.maxSpeed();
            }
            float response = (float)candidate.interceptPointList(idxList, ballPoints,
                first, timeStep, tolerance, useSpeed);
            if (response < 0)
            {
                if (response > bestTime)
                {
                    bestTime = response;
                }
                continue;
            }
            first = (int)response;
            player = candidate;
        }

        if (player != null)
        {
            return new cInterception(player, first, 0f);
        }
        return new cInterception(null, -1, bestTime);
    }

    /// <summary>
    /// Considers only independent players whose indyType is SLIDING. Returns the result with the
    /// smallest t below 100, or null when first is negative or no slider produces a result.
    /// </summary>
    public cPlayResult sliderCheckInterception(v3d[] ballPoints, List<int> idxList, float timeStep, int first,
                                               float tolerance = 0f)
    {
        if (first < 0)
            return null;

        cPlayResult bestResult = null;
        float bestTime = 100;

        foreach (KeyValuePair<int, cPlayer> keyVal in players)
        {
            cPlayer p = keyVal.Value;
            if (!p.independent)
                continue;
            if (p.indyType != indyTypes.SLIDING)
                continue;
            cPlayResult result = p.sliderInterceptPointList(idxList, ballPoints, first, timeStep, tolerance, 0);  // speed is 0 - not used

            if (result == null)
                continue;

            if (result.t < bestTime)
            {
                bestResult = result;
                bestTime = result.t;

                // On each improvement, the opponent nearest the slider at the controller's live
                // time (player number 1 excluded) is sent to the controller's roll animation. More
                // than one opponent can be told to roll in a single call.
                cTeam other = getOtherTeam();
                cPlayer p2 = other.players[other.getClosestPlayers(p.getPosition(soccerEngine.match.seController.GetLiveTime()),
                                                   new List<int> { 1 })[0]];

                soccerEngine.match.seController.MakePlayerRoll(p2);
            }


        }
        return bestResult;
    }

    /// <summary>
    /// Walks slots 2 to 11, so the keeper is never chosen; ignore holds player numbers. Returns the
    /// player with the smallest getInterceptPointTime. When no slot qualifies, or every time is
    /// 10000 or more, it returns a null player with time 10000.
    /// </summary>
    public cClosestPlayer firstToPoint(v3d vPoint, List<int> ignore = null)
    {
        cPlayer player = null;
        //work out number of outfield players available
        float bestTime = 10000;
        for (int i = 2; i < 12; i++)
        {
            if (!this.teamPos.ContainsKey(i))
            {
                continue;
            }
            cPlayer pl = this.teamPos[i];
            if (ignore != null && (ignore.IndexOf(pl.playerNum) != -1))
            {
                continue;
            }

            float interceptTime = pl.getInterceptPointTime(vPoint);
            if (interceptTime < bestTime)
            {
                bestTime = interceptTime;
                player = pl;
            }
        }
        return new cClosestPlayer(player, bestTime);
    }

    /// <summary>
    /// Same minimum search over an explicit list, with the same 10000 starting bound. An empty list
    /// returns a null player.
    /// </summary>
    public cClosestPlayer firstToPointList(v3d vPoint, List<cPlayer> include)
    {
        cPlayer player = null;
        float bestTime = 10000;
        int numPlayers = include.Count;
        for (int i = 0; i < numPlayers; i++)
        {
            cPlayer pl = include[i];
            float interceptTime = pl.getInterceptPointTime(vPoint);
            if (interceptTime < bestTime)
            {
                bestTime = interceptTime;
                player = pl;
            }
        }
        return new cClosestPlayer(player, bestTime);
    }

    /// <summary>
    /// Decides whether this side presses the attacker. If it does, it starts a run at max speed by
    /// the quickest non-independent outfield player to where the attacker will be 1.7 s from now
    /// and returns that player. allOver skips the pressing checks. At least one eligible outfield
    /// player in slots 2 to 11 is needed, because the chosen player's move is called directly.
    /// </summary>
    public cPlayer block(cPlayer attacker, bool allOver = false)
    {
        
        cTeamTactics tactics = this.soccerEngine.match.getTeamTactics(this.homeAway);
        cSquad.cInstructions inst = tactics.inst;
        int pressingID = inst.pressingid;
        //Make sure the AI is in a position to block the ball
        v3d vJustPossiblePos = v3d.pitchPos(attacker.team.goalDirection, attacker.getPosition(0));

        if (!allOver)
        {
            // Style 1 allows blocking only within 25 m of the goal point computed below, measured
            // against the attacker's position in his own frame. Style 2 refuses once that x is
            // below -10.
            if (pressingID == 1)
            {//high
             //don't block if too close to the attacker.goal
                v3d goalPos = v3d.pitchPos(this.goalDirection, this.soccerEngine.places.goal[0], true);
                float dist = v3d.dist(goalPos, vJustPossiblePos);
                if (dist > 25)
                    return null;
            }
            else if (pressingID == 2)//i.e. offside       
            {
                // if attacker is to far forward, don't block
                if (vJustPossiblePos.vx < -10)
                {
                    return null;
                }
            }
        }


        v3d vPos = attacker.getPosition(1.7f);//run through attacker's feet

        //get independent players
        List<int> ignorePlayers = this.getIndependent();
        // Independent players already act on their own, so they are left out of the race.
        // firstToPoint also leaves out the keeper.
        cClosestPlayer first = this.firstToPoint(vPos, ignorePlayers);
        cPlayer temp = first.player;
        temp.move(vPos, 1, temp.maxSpeed(), 0, 0, (1));

        //returning a player with a run set up  
        return temp;
    }

    /// <summary>
    /// A pressing gate like block's, but with the point converted into this side's frame and the
    /// style-2 test mirrored to x above 10. Returns null when this side should not block; otherwise
    /// returns the quickest eligible outfield player and his time without starting a run.
    /// </summary>
    public cClosestPlayer checkBlock(v3d vPoint)
    {
        cTeamTactics tactics = this.soccerEngine.match.getTeamTactics(this.homeAway);
        cSquad.cInstructions inst = tactics.inst;
        int pressingID = inst.pressingid;

        //Make sure the AI is in a position to block the ball
        v3d vJustPossiblePos = v3d.pitchPos(this.goalDirection, vPoint, true);
        if (pressingID == 1)
        {//high
         //don't block if too close to the attacker.goal
            v3d goalPos = v3d.pitchPos(-this.goalDirection, this.soccerEngine.places.goal[0], true);
            float dist = v3d.dist(goalPos, vJustPossiblePos);
            if (dist > 25)
                return null;
        }
        else if (pressingID == 2)//i.e. offside       
        {
            // if attacker is to far forward, don't block
            if (vJustPossiblePos.vx > 10)
            {
                return null;
            }
        }

        //get independent players
        List<int> ignorePlayers = this.getIndependent();
        return this.firstToPoint(vPoint, ignorePlayers);
    }

    /// <summary>
    /// Sends the quickest of the given defenders to a spot 2.5 m from vPoint toward the goal at x =
    /// 52·-goalDirection, which markPlayers also treats as this side's goal. He goes at half his
    /// max speed, with his maxAccel passed to move. Returns null without moving anyone when the
    /// list yields no player.
    /// </summary>
    public cPlayer standoffDefend(v3d vPoint, List<cPlayer> defenders)
    {
        v3d vAttackGoal = new v3d(52 * -this.goalDirection, 0, 0); // hard coded half pitch length
        v3d dirVec = v3d.sub(vAttackGoal, vPoint);
        v3d.setLengthXY(dirVec, 2.5f);
        v3d.add(dirVec, vPoint, false);

        cClosestPlayer first = this.firstToPointList(dirVec, defenders);
        cPlayer temp = first.player;
        if (temp != null)
        {
            temp.move(dirVec, 1, temp.maxSpeed() * 0.5f, 0, temp.maxAccel(), 1);
        }
        return temp;

    }

    /// <summary>
    /// Starts at 0.5 and shifts by 0.25 for tempo 1 (down to 0.25) or tempo 3 (up to 0.75).
    /// processPenalty scales the random run-down pause by this value.
    /// </summary>
    public float getUrgency()
    {
        cMatch match = this.soccerEngine.match;
        float urgency = 0.5f;
        cTeamTactics tactics = this.soccerEngine.match.getTeamTactics(this.homeAway);
        cSquad.cInstructions inst = tactics.inst;
        int tempoID = inst.tempoid;

        if (tempoID == 1)
        {
            urgency -= 0.25f;
        }
        else if (tempoID == 3)
        {
            urgency += 0.25f;
        }

        float timeScale = Mathf.Max(1, ((match.time / 80) * 60));
        int gd = 0;
        if (this.homeAway == "away") gd *= -1;
        if (gd < 0)
        {
            urgency += (timeScale * 0.25f);
        }
        else if (gd > 0)
        {
            urgency -= (timeScale * 0.15f);
        }
        return urgency;
    }

    /// <summary>
    /// Compares each on-pitch player's x, multiplied by the given direction, with xpos using
    /// strictly below. xpos is therefore a line relative to the direction passed in.
    /// </summary>
    public List<cPlayer> GetPlayersBehindLine(float xpos, int goalDirection)
    {
        List<cPlayer> players = new List<cPlayer>();

        foreach (KeyValuePair<int, cPlayer> keyval in this.teamPos)
        {
            cPlayer player = keyval.Value;

            v3d playerPos = player.getPosition(0);
            if (playerPos.vx * goalDirection < xpos)
                players.Add(player);
        }
        return players;
    }

    /// <summary>
    /// Picks the best long-pass receiver for kicker and an error radius for the kick, or returns
    /// null. The kicker's position is first converted into this side's frame, and each receiver is
    /// scored from the piecewise tables.
    /// </summary>
    public Dictionary<string, object> longBallScore(cPlayer kicker, int kickType)
    {
        float distWeight = 10;
        float forwardWeight = 30;
        float sideWeight = 30;
        float underweightShort = 5;
        float underweightNeutral = 10;

        float counterWeight = 100;
        float possessionWeight = 385;
        float crossSweight = 100;

        float basicErrorModifier = 5.9f;
        float counterErrorModifier = 6.9f;

        float basicErrorModifierGhost = 2.9f;
        float counterErrorModifierGhost = 4.9f;

        int teamSize = this.totalPlayers;

        float bestScore = -100000;

        cPlayer bestPlayer = null;
        float bestDist = 0;
        float halfPitchLength = 52;

        int dirIndex = this.goalDirection;
        v3d kickerPos = v3d.pitchPos(dirIndex, kicker.getPosition(0));

        cTeamTactics tactics = this.soccerEngine.match.getTeamTactics(this.homeAway);
        cSquad.cInstructions inst = tactics.inst;
        int tempo = inst.tempoid;
        int mentality = inst.mentality;
        int passingStyle = inst.passingstyleid;
        int attackingStyle = inst.attackingstyle;
        int playmakerOnOff = inst.playmaker;
        int targetManOnOff = inst.targetman;

        // Distance to goal is measured to a point with the kicker's y shrunk to 66%, so wide
        // positions count as closer. A kicker at team-relative (40, 10) gives (12, 6.6), about
        // 13.7 m, which is under 17, so he gets no long ball.
        v3d goalPos = new v3d(halfPitchLength - kickerPos.vx, kickerPos.vy * 0.66f, 0);

        float distFromGoal = v3d.length(goalPos);
        if (distFromGoal < 17)
        {
            return null;
        }

        float absPosScore = cGameutil.scoreFromArray(kickerPos.vx, this.longBallAbsPos) * sideWeight;

        // Slots 1 to 11 are tried, keeper slot included. Only the kicker and players near their
        // own goal are excluded.
        for (int cIdx = 1; cIdx < 12; cIdx++)
        {

            if (!this.teamPos.ContainsKey(cIdx))
            {
                continue;
            }

            cPlayer p = this.teamPos[cIdx];
            if (p == kicker)
            {
                continue;
            }
            v3d vp = v3d.pitchPos(this.goalDirection, p.getPosition(0.7f));

            // Skips receivers whose position 0.7 s ahead is within 17 m of the centre line in y
            // and less than 14 m from their own end line in x.
            if ((Mathf.Abs(vp.vy) < 17) && (halfPitchLength + vp.vx < 14))
            {
                continue;
            }

            v3d vChoosePlayer = v3d.sub(vp, kickerPos);

            float dist = v3d.length(vChoosePlayer);

            float distScore = 0;
            float forwardScore = 0;

            if (this.ghostPass)
            {

                distScore = cGameutil.scoreFromArray(dist, this.ghostBallDist);
                forwardScore = cGameutil.scoreFromArray(vChoosePlayer.vx, this.ghostBallForward);
            }
            else
            {
                distScore = cGameutil.scoreFromArray(dist, this.longBallDist);
                forwardScore = cGameutil.scoreFromArray(vChoosePlayer.vx, this.longBallForward);
            }

            // absPosScore is the same for all receivers, so the ranking comes from the distance
            // and forward tables and, in midfield, the side bonus below.
            float longScore = (distScore * distWeight) + (forwardScore * forwardWeight) + absPosScore;

            //pitch is 104m * 68m
            //flanks are y- 17.2 to 27.2 and y 17.2 to 27.2 (10m wide)

            if (kickerPos.vx > -halfPitchLength + 15 && kickerPos.vx < halfPitchLength - 20)
            {
                float yPos = vp.vy;
                float seeWeight = 0;

                switch (attackingStyle)
                {
                    case 2:// both for middle players
                        seeWeight = cGameutil.scoreFromArray(yPos, this.longBallSideBothFlanks);
                        break;
                    case 3:// left flank
                        seeWeight = cGameutil.scoreFromArray(yPos, this.longBallSideLeftFlank);
                        break;
                    case 4:// right flank
                        seeWeight = cGameutil.scoreFromArray(yPos, this.longBallSideRightFlank);
                        break;
                    case 5:// middle
                        seeWeight = cGameutil.scoreFromArray(yPos, this.longBallSideMiddle);
                        break;
                }
                longScore = longScore + seeWeight * crossSweight;
            }

            // The passing-style factor (5, 10, 100, or 385 for any other style) is the same
            // positive number for every receiver in one call. It changes the size of the returned
            // score but not which receiver wins.
            switch (passingStyle)
            {
                case 1:
                    longScore *= underweightShort;
                    break;
                case 2:
                    longScore *= underweightNeutral;
                    break;
                case 3:
                    longScore *= counterWeight;
                    break;
                default: //4
                    longScore *= possessionWeight;
                    break;
            }

            if (longScore > bestScore)
            {
                bestScore = longScore;
                bestPlayer = p;
                bestDist = dist;

            }
        }
        // The error radius comes from the chosen receiver's attribute, not the kicker's. For a
        // normal long ball the factor runs from 6.9 at attribute 0 down to 5.9 at attribute 1, and
        // the radius is factor × distance × 0.1, so attribute 0.5 at 30 m gives 6.4 × 30 × 0.1 =
        // 19.2. Kick type 2 or a ghost pass uses attribute 23, with the factor running from 4.9
        // down to 2.9 instead.
        if (bestPlayer != null)
        {
            if (this.ghostPass)//Raise chance of it being selected
            {
                bestScore = bestScore * 10;
            }

            float kickError;
            float powerErrorFactor;

            // Add an error to the kick.
            if ((kickType != 2) && !this.ghostPass)
            {
                powerErrorFactor = (counterErrorModifier - ((counterErrorModifier - basicErrorModifier) * bestPlayer.currentAttributes[20]));
                kickError = (powerErrorFactor * bestDist) * .1f;
            }
            else
            {
                powerErrorFactor = (counterErrorModifierGhost - ((counterErrorModifierGhost - basicErrorModifierGhost) * bestPlayer.currentAttributes[23]));
                kickError = (powerErrorFactor * bestDist) * .1f;
            }

            // Callers read the keys "player", "score" and "errorRadius".
            Dictionary<string, object> retVal = new Dictionary<string, object>{
                { "player" ,  bestPlayer},
                { "score" ,  bestScore * 1},
                { "errorRadius" , kickError}    // error radius in centimeteres
            };
            return retVal;
        }

        return null;
    }

    /// <summary>
    /// Unlike longBallScore, this returns every outfield receiver whose score passes threshold,
    /// each with its own aim point and error, rather than only the best one.
    /// </summary>
    public List<Dictionary<string, object>> spaceBallScore(cPlayer kicker, float threshold)
    {
        float difWeight = 8f;
        float distWeight = 1f;
        float velWeight = 2f;
        float sideWeight = 10;
        float underweightLong = 0.2f;
        float underweightNeutral = 0.5f;

        List<Dictionary<string, object>> retVal = new List<Dictionary<string, object>>();

        float halfPitchLength = 52;
        int dirIndex = this.goalDirection;
        v3d kickerPos = v3d.pitchPos(dirIndex, kicker.getPosition(0));

        cTeamTactics tactics = this.soccerEngine.match.getTeamTactics(this.homeAway);
        cSquad.cInstructions inst = tactics.inst;
        int attackingStyle = inst.attackingstyle;

        // Error factor from the kicker's attribute 20, running from 0.5 at 0 down to 0.2 at 1. The
        // stored error is factor × distance to the aim point × 0.1, so 0.2 over 30 m gives 0.6.
        float kickError = underweightNeutral - ((underweightNeutral - underweightLong) * kicker.currentAttributes[20]);

        for (int cPlayerIdx = 2; cPlayerIdx < 12; cPlayerIdx++)
        {

            if (!this.teamPos.ContainsKey(cPlayerIdx))
            {
                continue;
            }
            cPlayer p = this.teamPos[cPlayerIdx];
            if (p == kicker)
            {
                continue;
            }

            v3d receiver = v3d.pitchPos(this.goalDirection, p.getPosition(0.7f));

            //aim ahead of the receiver
            float runLength = 12;
            // The aim point is 12 m ahead of the receiver's spot 0.7 s from now, shortened once he
            // is within 30 m of the end line. At x 37 the run is 12 × 15 / 30 = 6, aiming at 43;
            // at x 52 it is 0.
            if (receiver.vx + 30 > halfPitchLength)
            {
                runLength *= (halfPitchLength - receiver.vx)/30;
            }
            receiver.vx += runLength;

            v3d vChoosePlayer = v3d.sub(receiver, kickerPos);


            float diff = cGameutil.scoreFromArray(vChoosePlayer.vx, this.spaceBallDiff);
            float length = v3d.length(vChoosePlayer);
            float dist = cGameutil.scoreFromArray(length, this.spaceBallDist);

            // Receiver velocity is converted with pitchPos like the positions, so its x component
            // is read in this side's frame, matching the spaceBallVel keys.
            v3d receiverVel = v3d.pitchPos(dirIndex, p.getVelocity(0), true);
            float vel = cGameutil.scoreFromArray(receiverVel.vx, this.spaceBallVel);

            float spaceScore = (diff * difWeight) + (dist * distWeight) + (vel * velWeight);

            //pitch is 104m * 68m
            //flanks are y- 17.2 to 27.2 and y 17.2 to 27.2 (10m wide)
            if (kickerPos.vx > -halfPitchLength + 15 && kickerPos.vx < halfPitchLength - 20)
            {
                float yPos = receiver.vy;
                float seeWeight = 0;

                switch (attackingStyle)
                {
                    case 2:// both for middle players
                        seeWeight = cGameutil.scoreFromArray(yPos, this.spaceBallSideBothFlanks);
                        break;
                    case 3:// left flank
                        seeWeight = cGameutil.scoreFromArray(yPos, this.spaceBallSideLeftFlank);
                        break;
                    case 4:// right flank
                        seeWeight = cGameutil.scoreFromArray(yPos, this.spaceBallSideRightFlank);
                        break;
                    case 5:// middle
                        seeWeight = cGameutil.scoreFromArray(yPos, this.spaceBallSideMiddle);
                        break;
                }
                spaceScore += seeWeight * sideWeight;
            }

            // The 100.5 multiplier applies after the side bonus, so threshold is compared against
            // the scaled score.
            spaceScore = spaceScore * 100.5f;

            if (spaceScore > threshold)
            {

                // target is converted back with pitchPos before it is stored. error uses the
                // kicker-based factor computed above.
                Dictionary<string, object> score = new Dictionary<string, object> {
                    { "score",  spaceScore},
                    { "player", p},
                    { "target", v3d.pitchPos(dirIndex, receiver, true)},
                    { "error" , kickError * length * .1f}
                };
                retVal.Add(score);
            }
        }
        return retVal;
    }

    /// <summary>
    /// Open-play step for the side in play. If the recorded ball holder is not one of this side's
    /// players, the slot-1 player computes a free-ball flight from the ball's current velocity, the
    /// ball is kicked along it, and that player's interceptFreeBallNew decides who reaches it. The
    /// result is marked as action 8, and its holder is looked up in whichever team it names.
    /// </summary>
    public void processPlayerInControl()
    {
        cMatch match = this.soccerEngine.match;
        cPlayResult result = null;
        cPlayer onBall = null;
        if (match.teamInPlay == this.homeAway)
        {
            if (!this.players.ContainsKey(match.playerOnBall))//opposition on the ball
            {
                p3d freeBallFlight = this.teamPos[1].calcFreeBall(match.ball.getVelocity(0));
                soccerEngine.match.ball.kick(freeBallFlight);

                result = this.teamPos[1].interceptFreeBallNew(freeBallFlight, 0.0666666f, string.Empty, true);

                result.action = 8;
                onBall = match.teams[result.teamInPlay].players[result.playerOnBall];
            }
            else
            {
                // When this side holds the ball, a keeper in the save state finishes the save, and
                // anyone else runs orchestrate to choose the next action.
                onBall = this.players[match.playerOnBall];
                if (match.engineState == engineStates.KEEPER_MAKING_SAVE)
                {
                    result = onBall.processKeeperMakingSave(false, 0);
                }
                else
                {
                    result = onBall.orchestrate();
                }
            }
            this.setMatchState(result);

            // A holder who is wide (|y| above 20) and in the forward half of his own frame adds
            // 0.3 to the attacking side's offensiveness in formationToPos.
            float backpassBias = 0;
            v3d ballPos = v3d.pitchPos(onBall.team.goalDirection, onBall.getPosition(0), true);
            if ((Math.Abs(ballPos.vy) > 20) && ballPos.vx > 0)
            {
                backpassBias = 0.3f;
            }

            // Formations are reshaped only for open-play states, using the ball position at the
            // moment the chosen action completes.
            if ((match.engineState == engineStates.PLAYER_IN_CONTROL) || (match.engineState == engineStates.INTERCEPT))
            {
                float time = result.t;

                this.formationsToBallPos(time, match.ball.getPosition(time), result.backpass, backpassBias, 0f);
            }
        }
    }

    /// <summary>
    /// Returns keys of players (player numbers) or, with useTeamPos, of teamPos (slots), from start
    /// to end inclusive, skipping missing keys and keys in ignore. end defaults to totalPlayers, so
    /// higher keys are not visited. reverse walks the same range backwards: with start 1 and end 7
    /// the order is 7, 6, ... 1.
    /// </summary>
    public List<int> eachPlayer(List<int> ignore = null, bool useTeamPos = false, int start = 1, int end = -1, bool reverse = false, int num = 0)
    {
        if (end < 0)
        {
            end = this.totalPlayers;
        }
        int d = 1;
        int retNumPlayers = 0;
        int i = 0;
        int retIdx = 1;
        cPlayer player = null;
        bool earlyExit = false;

        Dictionary<int, cPlayer> usePlayers = this.players;
        List<int> retVal = new List<int>();
        if (useTeamPos)
        {
            usePlayers = this.teamPos;
        }
        for (retIdx = start; retIdx <= end; retIdx += d)
        {
            if (reverse)
            {
                i = start + (end - retIdx);
            }
            else
            {
                i = retIdx;
            }
            if (!usePlayers.ContainsKey(i))
            {
                continue;
            }
            player = usePlayers[i];
            if (ignore != null && (ignore.IndexOf(i) != -1))
            {
                continue;
            }
            // The count check runs before the key is added and stops once the count reaches num,
            // so at most num - 1 keys come back: num 2 returns one key and num 5 returns four. A
            // num of 0 means no limit.
            if (num != 0)
            {
                if ((retNumPlayers = retNumPlayers + 1) >= num)
                {
                    break;
                }
            }
            retVal.Add(i);
            if (earlyExit)
            {
                break;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Copies a play result into the match's next-state fields. nextStateTime is the current match
    /// time plus result.t.
    /// </summary>
    public void setMatchState(cPlayResult result)
    {
        cMatch match = this.soccerEngine.match;
        match.nextEngineState = result.engineState;
        match.nextEngineStateInfo = result.engineStateInfo;
        match.nextStateTime = match.time + result.t;
        match.nextTeamInPlay = result.teamInPlay;
        match.action = result.action;
        match.nextPlayerOnBall = result.playerOnBall;
    }

    /// <summary>
    /// Sends every player to his kick-off spot and returns the numbers of the two players whose
    /// own-half spots are nearest the centre spot. speed 1 to 3 means walk, jog or sprint, and a
    /// negative speed calls move with 3 and speed 50; moveMap has no entry for any other positive
    /// value. retTime, if given, receives totalTime, which the second loop raises to the longest
    /// move time.
    /// </summary>
    public int[] returnPlayersToKickOffPositions(int speed, string teamInPlay, float[] retTime = null)
    {
        this.formationToDefault();
        v2d[] ownHalfFormation = this.formationToOwnHalf(this.formationMetres);

        int playerNum = 0;
        float x = 0;
        float y = 0;
        int teamPos = 0;
        float time = 0f;
        float totalTime = 0f;
        int closestToBallStatic = 0;
        int closestToBallTaken = 0;
        v3d gotoVec = new v3d(0, 0, 0);
        v3d sub = null;
        float ballRad = this.soccerEngine.matchSetup.dimensions.centreCircle;
        v3d resPos = null;
        v2d[] newPositions = new v2d[12];
        int rot;
        float rotAmount = 0;
        // p.lastRot gets 0 for a side with goalDirection 1 and π for a side with -1.
        if (this.goalDirection == -1)
        {
            rotAmount = (float)Math.PI;
        }

        //Get players, teampos and move players to their kickoff spots
        List<int> eachList = eachPlayer();
        int numPlayers = eachList.Count;
        for (rot = 0; rot < numPlayers; rot++)
        {
            cPlayer p = this.players[eachList[rot]];
            teamPos = p.teamPos;
            p.lastRot = rotAmount;
            x = ownHalfFormation[teamPos].x;
            y = ownHalfFormation[teamPos].y;

            // Own-half spots are laid out for a side attacking +x. A side attacking the other way
            // has both coordinates mirrored through the centre spot.
            if (goalDirection < 0)
            {
                v3d vTemp = this.flipCoords(new v3d(x, y, 0), true);
                x = vTemp.vx;
                y = vTemp.vy;
            }

            // When the opponents kick off, anyone whose spot lies inside the centre circle is
            // pushed out to its radius along the line from the centre spot. A spot exactly on the
            // centre has no direction, so it is first nudged 1 m toward this side's own half.
            if ((teamInPlay != this.homeAway))
            {
                sub = v3d.sub(new v3d(x, y, 0), gotoVec);
                totalTime = v3d.length(sub);
                if (totalTime == 0)
                {
                    sub.vx -= this.goalDirection; // put on centre line
                }

                if (totalTime < ballRad)
                {
                    v3d.normalize(sub);
                    v3d.scale(sub, ballRad);
                    resPos = v3d.add(gotoVec, sub, true);
                    x = resPos.vx;
                    y = resPos.vy;
                }
            }
            newPositions[teamPos] = new v2d(x, y);
        }

        // The nearest two are measured on the own-half spots by slot, not on live positions. The
        // unmirrored spots give the same result, because the mirror does not change the distance
        // to the centre spot.
        int[] closestPlayers = this.getClosestPlayers(this.soccerEngine.places.centreSpot, null, null, ownHalfFormation);
        int closestToBallPlayerNum = 0;
        if ((teamInPlay == this.homeAway))
        {
            closestToBallStatic = closestPlayers[0];
            closestToBallTaken = closestPlayers[1];

            int closestToBallStaticTeamPos = this.players[closestToBallStatic].teamPos;
            int closestToBallTakenTeamPos = this.players[closestToBallTaken].teamPos;
            closestToBallPlayerNum = closestToBallStatic;

            if (newPositions[closestToBallStaticTeamPos].y > newPositions[closestToBallTakenTeamPos].y)
            {
                closestToBallPlayerNum = closestToBallTaken;
            }
        }

        //set up the kickoff positions
        eachList = eachPlayer(null, false, 1, -1, false, 0);
        numPlayers = eachList.Count;
        for (rot = 0; rot < numPlayers; rot++)
        {
            cPlayer p = this.players[eachList[rot]];
            playerNum = p.playerNum;
            teamPos = p.teamPos;

            // For the kicking side, the nearest player stands on the centre spot. The second
            // nearest stands 4 m behind it toward his own half and one circle radius out to the
            // side his spot is on. Everyone else is pushed outside the circle.
            if ((teamInPlay == this.homeAway))
            {
                if (playerNum == closestToBallStatic)
                {
                    newPositions[teamPos].x = gotoVec.vx;
                    newPositions[teamPos].y = gotoVec.vy;
                }
                else if (playerNum == closestToBallTaken)
                {
                    float ballYAdjustment = ballRad;
                    if (newPositions[teamPos].y < 0)
                    {
                        ballYAdjustment *= -1;
                    }
                    newPositions[teamPos].x = gotoVec.vx - (4 * goalDirection);
                    newPositions[teamPos].y = gotoVec.vy + ballYAdjustment;
                }
                else
                {
                    sub = v3d.sub(new v3d(newPositions[teamPos].x, newPositions[teamPos].y, 0), gotoVec, true);
                    if ((v3d.length(sub) < ballRad))
                    {
                        v3d.normalize(sub);
                        v3d.scale(sub, ballRad);
                        resPos = v3d.add(gotoVec, sub, true);
                        newPositions[teamPos].x = resPos.vx;
                        newPositions[teamPos].y = resPos.vy;
                    }
                }
            }

            x = newPositions[teamPos].x;
            y = newPositions[teamPos].y;

            // Player numbers 1 to 3, not slots, have their y halved, which pulls them toward the
            // middle.
            if (p.playerNum < 4)
            {
                y *= 0.5f;
            }

            // Players who already have a run keep it, and their times do not count toward the
            // returned time.
            if (!p.hasRun())
            {
                v3d vp = new v3d(x, y, 0);
                float distance = v3d.dist(p.getPosition(0), vp);

                // Within 3 m of the spot, or when speed is 0, the player is moved with 0 as move's
                // second argument and speed 9, and the scene controller, when one exists, is told
                // to spawn him.
                if ((speed == 0) || (distance < 3))
                {
                    time = p.move(vp, 0, 9, 0, 0, 1);


                    if (soccerEngine.match.seController != null)
                    {
                        soccerEngine.match.seController.MakePlayerSpawn(p);
                    }
                }
                else if (speed > 0)
                {
                    Dictionary<int, string> moveMap = new Dictionary<int, string> {
                        { 1, "walk" },
                        { 2, "jog" },
                        { 3, "sprint" }
                    };
                    time = p.move(vp, 1, mov.randSpeed(moveMap[speed]), 0, 0, 1);
                }
                else
                {
                    time = p.move(vp, 3, 50, 0, 100, 1);
                }
                p.runFromFormation = true;
                if (time > totalTime)
                {
                    totalTime = time;
                }
            }
        }
        if (retTime != null)
        {
            // On halftime, player off ball might not be Kickoff player, so kickoff time is stored here.
            retTime[0] = totalTime;
        }

        //returns [0] and [1]player numbers that are closest to the ball
        return closestPlayers;
    }

    /// <summary>
    /// Returns the player numbers of the two players nearest vPos by full 3D distance. Positions
    /// come from posOverrides by player number first, then teamPosOverrides by slot, and otherwise
    /// from the live position offset by the scene controller's time minus match time, which needs
    /// match.seController. With fewer than two candidates, the unfilled entries keep their defaults
    /// of 1 and 2, and a tie keeps the player found first.
    /// </summary>
    public int[] getClosestPlayers(v3d vPos, List<int> playersToIgnore = null, Dictionary<int, v2d> posOverrides = null, v2d[] teamPosOverrides = null)
    {
        int[] closestPlayers = new int[] { 1, 2 };
        float[] closestDists = { Mathf.Infinity, Mathf.Infinity };
        v3d pVec = null;
        v2d pos = null;

        List<int> eachList = eachPlayer(playersToIgnore);
        int numPlayers = eachList.Count;
        for (int i = 0; i < numPlayers; i++)
        {
            cPlayer p = this.players[eachList[i]];
            int pNum = eachList[i];
            if (posOverrides != null && posOverrides.ContainsKey(pNum))
            {
                pos = posOverrides[pNum];
                pVec = new v3d(pos.x, pos.y, 0);

            }
            else if (teamPosOverrides != null)
            {
                pos = teamPosOverrides[p.teamPos];
                pVec = new v3d(pos.x, pos.y, 0);
            }
            else
            {
                cMatch match = this.soccerEngine.match;
                float time = (match.seController.time - match.time);//Average out any inaccuracies due to different frame rates
                pVec = p.getPosition(time);
            }
            v3d sub = v3d.sub(vPos, pVec);
            float dist = v3d.length(sub);
            if (dist < closestDists[0])
            {
                closestDists[1] = closestDists[0];
                closestPlayers[1] = closestPlayers[0];
                closestDists[0] = dist;
                closestPlayers[0] = pNum;
            }
            else if (dist < closestDists[1])
            {
                closestDists[1] = dist;
                closestPlayers[1] = pNum;
            }
        }
        return closestPlayers;
    }

    /// <summary>
    /// Straight-line distance from vPos to the player's current position; playerNum must be on the
    /// pitch.
    /// </summary>
    public float GetPlayerDistance(v3d vPos, int playerNum)
    {
        v3d pVec = null;
        cPlayer p = this.players[playerNum];
        pVec = p.getPosition(0);

        v3d sub = v3d.sub(vPos, pVec);
        return v3d.length(sub);
    }

    /// <summary>
    /// Plain distance between two points; uses no team state.
    /// </summary>
    public float GetPointDistance(v3d vPos, v3d pos)
    {
        var sub = v3d.sub(vPos, pos);
        return v3d.length(sub);
    }

    public v3d GetPlayerPos(int playerNum)
    {
        cPlayer p = this.players[playerNum];
        return p.getPosition(0);
    }

    /// <summary>
    /// Picks the player whose own-half formation spot is nearest the origin, which is used here as
    /// the centre spot. Returns null when nobody is within 1000 m.
    /// </summary>
    public cPlayer getKickoffTaker()
    {
        v2d[] ownHalfFormation = this.formationToOwnHalf(this.formationMetres);
        v3d centerSpot = new v3d(0, 0, 0);

        float closestDist = 1000;
        cPlayer taker = null;
        List<int> eachList = eachPlayer(null, false, 1, -1, false, 0);
        int numPlayers = eachList.Count;
        for (int i = 0; i < numPlayers; i++)
        {
            cPlayer p = this.players[eachList[i]];
            int teamPos = p.teamPos;
            v3d pos = new v3d(ownHalfFormation[teamPos].x, ownHalfFormation[teamPos].y, 0);
            float dist = v3d.dist(pos, centerSpot);
            if (dist < closestDist)
            {
                closestDist = dist;
                taker = p;
            }
        }
        return taker;
    }

    /// <summary>
    /// For each given player, finds the nearest point on the line from vStart to vEnd and compares
    /// the ball's time to get there at the maximum strike speed with the player's time at sprint
    /// speed. Player positions are converted with -goalDirection before the comparison. ratio =
    /// ball time / player time, so above 1 the player arrives first: a point 20 m along at 25 m/s
    /// takes 0.8 s, a player 4 m away at 8 m/s needs 0.5 s, and the ratio is 1.6.
    /// </summary>
    public cInterceptors getInterceptors(v3d vStart, v3d vEnd, List<cPlayer> posArray, float minRatio)
    {
        cMatchSetup matchSetup = this.soccerEngine.matchSetup;
        //defender speed is taken as defender's top speed (sprint) 
        float maxSpeed = matchSetup.kick.strike.max;
        float defenderSpeed = this.soccerEngine.movement.sprintSpeed;
        float dDist = 0;
        v3d vPoint;
        float vDist;
        float vTime;
        float vDefenderTime;
        float vRatio;
        v3d pos;
        List<int> playerNums = new List<int>();
        int numPlayers = posArray.Count;
        float bestRatio = 0;
        int bestIdx = 0;

        for (int i = 0; i < numPlayers; i++)
        {
            cPlayer p = posArray[i];
            pos = v3d.flattenZ(v3d.pitchPos(-this.goalDirection, p.getPosition(0), true), false);

            vPoint = v3d.minPathToLine(pos, vStart, vEnd);

            vDist = v3d.dist(vPoint, pos);
            vTime = v3d.length(v3d.sub(vPoint, vStart));
            vTime /= maxSpeed;
            vDefenderTime = vDist / defenderSpeed;
            vRatio = vTime / vDefenderTime;

            // Slots of every player above minRatio are returned. bestIdx indexes posArray, not a
            // slot, and stays 0 with bestRatio 0 when nobody qualifies. A player standing on the
            // line has time 0 and, for a positive ball time, an infinite ratio.
            if (vRatio > minRatio)
            {
                playerNums.Add(p.teamPos);
                if (vRatio > bestRatio)
                {
                    bestRatio = vRatio;
                    bestIdx = i;
                }
            }
        }
        return new cInterceptors(bestRatio, bestIdx, playerNums);
    }

    /// <summary>
    /// Every on-pitch player jogs to the tunnel spot; returns the longest of their move times.
    /// </summary>
    public float returnPlayersToTunnel(float speed)
    {
        float x = 0;
        float y = 0;
        float playerTime = 0;
        float resTimes = 0;
        v3d vTunnel = v3d.clone(this.soccerEngine.places.tunnel);

        //Get players, teamPos and move players to their returning spots
        List<int> eachList = eachPlayer();
        int numPlayers = eachList.Count;
        for (int i = 0; i < numPlayers; i++)
        {
            cPlayer p = this.players[eachList[i]];
            x = vTunnel.vx;
            y = vTunnel.vy;
            playerTime = p.move(new v3d(x, y, 0), 1, mov.randSpeed("jog"), 0, 0, 1);
            if (playerTime > resTimes)
            {
                resTimes = playerTime;
            }
        }
        return resTimes;
    }

    /// <summary>
    /// Returns [kicker position, ball position] for a penalty. The ball goes on penaltySpot[1] with
    /// x multiplied by the direction; a non-zero direction overrides goalDirection. The kicker
    /// stands back at a random distance between half and all of the gap from the left spot to the
    /// left box edge, turned by a random 5° to 10° (0.0873 to 0.1745 rad): a 5.5 m gap gives
    /// between 2.75 and 5.5 m.
    /// </summary>
    public v3d[] getPenaltyBallAndKickerPos(cPlayer kickTaker, int direction = 0)
    {
        int dirIndex = this.goalDirection;
        if (direction != 0)
        {
            dirIndex = direction;
        }

        cPlaces places = soccerEngine.places;
        v3d ballPos = v3d.clone(places.penaltySpot[1]);
        ballPos.vx *= dirIndex;

        v3d kickerPos = null;
        float leftPenSide = places.penaltyArea[0].bottomRight.vx;
        float leftPenSpot = places.penaltySpot[0].vx;
        float dist = leftPenSide - leftPenSpot;
        float dx = soccerEngine.rand.minMax(dist / 2f, dist);

        float randAngle = soccerEngine.rand.minMax(0.08726647f, 0.17453294f);
        v3d posDiff = new v3d(dx, 0, 0);
        v3d.rotateXY(posDiff, randAngle, false);

        if (dirIndex > 0)
        {
            kickerPos = new v3d(ballPos.vx - posDiff.vx, ballPos.vy + posDiff.vy, 0);
        }
        else
        {
            kickerPos = v3d.add(ballPos, posDiff, true);
        }

        return new v3d[] { kickerPos, ballPos };
    }

    /// <summary>
    /// Goal-kick placement in a dictionary. The kicker's x is stored under the key " xPos" with a
    /// leading space, and readers have to use that exact string. Values start at the negative-x end
    /// on the positive-y side. x values are negated for a side with goalDirection below 0, and y
    /// values are negated when the recorded pPos has negative y. engineStateInfo must hold a v3d
    /// under "pPos".
    /// </summary>
    public Dictionary<string, object> getGoalKickBallAndKickerPos()
    {
        float pitchLen = cSoccerEngine.pitchLength; //should not use constants for general functions!!!
        cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
        float y = ((v3d)soccerEngine.match.engineStateInfo["pPos"]).vy;
        Dictionary<string, object> response = new Dictionary<string, object>{
            { " xPos", 3 - pitchLen/2 },
            { "yPos", dims.goalarea.y/2-1 },
            { "xBallPos", dims.goalarea.x - pitchLen / 2 },
            { "yBallPos", dims.goalarea.y / 2 - 1 }
        };

        if (goalDirection < 0)
        {
            response["xBallPos"] = -(float)response["xBallPos"];
            response[" xPos"] = -(float)response[" xPos"];
        }
        if (y < 0)
        {
            response["yBallPos"] = -(float)response["yBallPos"];
            response["yPos"] = -(float)response["yPos"];
        }
        return response;
    }


    /// <summary>
    /// The taker knocks the ball toward kickPos and chases it. The ball path is sampled for 2 s at
    /// 30 steps per second and pruned, and the taker's interception search at jog speed, with the
    /// last pruned index as first, finds where he meets it; time becomes at least that sample's
    /// index / 30. If he cannot reach it, the target is where the ball will be at 6 s and time is
    /// at least 6. The returned time also covers his jog to the target.
    /// </summary>
    public float kickerIntercept(cPlayer kickTaker, v3d kickPos, float time)
    {
        cMatch match = this.soccerEngine.match;
        p3d strike = kickTaker.calcKick(kickPos, new cRange(5f, 25f), cMatch.toRad(30.0), 0f);
        soccerEngine.match.ball.kick(strike);
        v3d vFinalGuess = null;
        v3d[] ballPoints = strike.genPoints(match.ball, 2.0f, 1f / 30f);

        List<int> processIdxList = p3d.prunePoints(ballPoints, match.ball.posListLength, true);

        float retVal = kickTaker.interceptPointList(processIdxList, ballPoints, processIdxList.Count - 1, 1f / 30f, 0f, cMatchSetup.movements["jog"]);
        if (retVal >= 0)
        {
            int idx = processIdxList[(int)retVal];
            time = Mathf.Max(time, idx / 30f);
            vFinalGuess = match.ball.getPosition(time);
        }
        else
        {
            vFinalGuess = match.ball.getPosition(6);
            time = Mathf.Max(time, 6);
        }
        time = Mathf.Max(time, kickTaker.move(vFinalGuess, 1, cMatchSetup.movements["jog"], 0, 0, 1));
        return time;
    }

    /// <summary>
    /// Chooses who collects a dead ball before a restart. The ball's current position and velocity
    /// are replayed as a kick, its path is sampled for 4 s, and checkInterception at jog speed
    /// finds the first player to reach it; that player is sent there with move's second argument 2
    /// and the meeting time. If nobody can reach it, the player nearest by |dx| + |dy| to where the
    /// ball will be after 8 s goes there. Returns that player's number and the time.
    /// </summary>
    public cDeadballPlayerNum deadballPlayerSelect(cPlayer kickTaker, v3d kickPos, v3d formationPos, string type = "")
    {
        //type = kickoff/freekick/penalty
        cMatch match = this.soccerEngine.match;
        cBall ball = match.ball;
        float walkSpeed = cMatchSetup.movements["jog"];
        v3d ballPos = ball.getPosition(0);
        v3d ballVel = ball.getVelocity(0);
        p3d flight = new p3d(ballPos, ballVel);
        match.ball.kick(flight, true, true);

        int withPlayer = 0;
        float time = 8;
        v3d vFinalGuess = null;
        v3d[] ballPoints = flight.genPoints(ball, 4.0f, 1f / 30f);
        List<int> processIdxList = p3d.prunePoints(ballPoints, ball.posListLength, true);
        cInterception firstInfo = this.checkInterception(ballPoints, processIdxList, 1f / 30f, processIdxList.Count - 1, 0, new List<int>(), walkSpeed);

        if (firstInfo.player != null)
        {        
            withPlayer = firstInfo.player.playerNum;

            int idx = processIdxList[firstInfo.index];
            time = idx * 1f / 30f;
            vFinalGuess = match.ball.getPosition(time);
            cPlayer p = this.players[withPlayer];
            p.move(vFinalGuess, 2, walkSpeed, time, 0, 1);
        }
        else
        {
            vFinalGuess = match.ball.getPosition(time);
            withPlayer = this.getClosePlayer(vFinalGuess, 0);
            cPlayer p = this.players[withPlayer];
            p.move(vFinalGuess, 1, walkSpeed, 0, 9, 1);
        }
        //stop kicker moving somewhere more important
        if (kickTaker.playerNum != withPlayer)
        {
            // A taker who is not the one fetching the ball jogs to kickPos to wait there.
            kickTaker.move(kickPos, 1, walkSpeed, 0, 9, 1);
        }

        // Kick-offs, shoot-outs and throw-ins leave both formations alone. Any other type moves
        // both teams round formationPos with speed option 4, which makes formationToBallPos use
        // its distance-based 4 to 8 m/s rule, and then stretches runs to a common end time; direct
        // and wide kicks also set pullScale to 1.
        if ((type != "kickoff") && (type != "shootout") && (type != "throwin"))
        {
            cFormationOptions opts = new cFormationOptions();
            opts.speed = 4;
            opts.destOffside = true;
            if ((type == "throwin") || (type == "direct") || (type == "wide"))
            {
                opts.pullScale = 1;
            }
            this.scaleFormations(formationPos, this.homeAway, opts, opts, time);
        }
        return new cDeadballPlayerNum(withPlayer, time, 0);
    }

    /// <summary>
    /// Second step of a dead-ball restart. takerNum in engineStateInfo names the taker and
    /// match.playerOnBall the current holder. When they are the same, the taker jogs to kickPos
    /// with the ball attached at heights 0 and 1.2, and state 1 is returned. Otherwise
    /// kickerIntercept is run for the taker toward kickPos and state 0 is returned.
    /// </summary>
    public cDeadballPlayerNum deadballReturn(v3d kickPos, v3d formationPos, string type = "")
    {
        cMatch match = this.soccerEngine.match;
        var info = match.engineStateInfo;
        int takerNum = (int)info["takerNum"];
        cPlayer taker = this.players[takerNum];
        float time = 0.01f;
        int retState = 0;
        cPlayer ball = this.players[match.playerOnBall];
        if ((taker == null) || (ball == null))
        {
            return null;
        }
        if (takerNum == match.playerOnBall)
        {//Taker already has the ball
            ball.move(kickPos, 1, cMatchSetup.movements["jog"], 0, 9, 1);
            time = Mathf.Max(time, ball.run.stop);
            match.ball.player = ball;
            match.ball.playerZPos0 = 0;
            match.ball.playerZPos1 = 1.2f;
            retState = 1;
        }
        else
        {//Need to kick it back
            time = this.kickerIntercept(taker, kickPos, time);
        }

        // Unlike deadballPlayerSelect, this also skips direct and wide kicks; processFreeKick
        // re-forms the teams for those through freekickFormations.
        if ((type != "kickoff") && (type != "shootout") && (type != "direct") && (type != "wide") && (type != "throwin"))
        {
            cFormationOptions formOpts = new cFormationOptions();
            formOpts.speed = 4;
            formOpts.destOffside = true;
            if (type == "throwin")
            {
                formOpts.pullScale = 1;
            }
            this.scaleFormations(formationPos, this.homeAway, formOpts, formOpts, time);
        }
        return new cDeadballPlayerNum((int)info["takerNum"], time, retState);
    }

    /// <summary>
    /// Moves both teams into free-kick shape and returns the longest time, never less than t. For
    /// direct and wide kicks the kicking side gathers round x = 45·goalDirection with full pull.
    /// The waiting side is then placed round the same point, and anyone inside the wall distance of
    /// the kick is pushed out. match.adjustRunSpeeds then stretches the runs so they end together.
    /// </summary>
    public float freekickFormations(string fkType, v3d kickPos, v3d formationPos, float t)
    {
        cMatch match = this.soccerEngine.match;
        cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
        cTeam otherTeam = getOtherTeam();
        //Intercept - move the kicking team into position
        cFormationOptions formOpts1 = new cFormationOptions();
        formOpts1.speed = 4;
        formOpts1.destOffside = true;
        if ((fkType == "direct") || (fkType == "wide"))
        {
            formOpts1.pullScale = 1;
            formationPos = new v3d(45 * goalDirection, 0, 0);
        }
        t = Mathf.Max(this.formationToBallPos(formationPos, this.homeAway, formOpts1), t);

        //Intercept - move the waiting team into formation
        cFormationOptions opts3 = new cFormationOptions();
        opts3.speed = 4;
        t = Mathf.Max(otherTeam.formationToBallPos(formationPos, this.homeAway, opts3), t);
        t = Mathf.Max(otherTeam.fixEncroachment(kickPos, dims.wall, t), t);

        match.adjustRunSpeeds(t);
        return t;
    }

    /// <summary>
    /// Free-kick state machine for the side in play. FREE_KICK takes the kick and returns early.
    /// FREE_KICK_PLAYER_SELECT picks a taker and starts the ball collection, FREE_KICK_BALL_RETURN
    /// brings the ball to the foul spot, FREE_KICK_PREPARE places the ball, taker and wall, and
    /// FREE_KICK_RUN_UP runs the taker in. The numeric retState values are engine state codes
    /// written at the end.
    /// </summary>
    public void processFreeKick()
    {
        cMatch match = this.soccerEngine.match;
        cPlaces places = soccerEngine.places;
        
        cPlayResult cli = null;
        cTeam otherTeam = this.getOtherTeam();
        float time = 0.1f;
        int retState = 0;
        int takerNum = 0;
        int retPlayerOnBall = match.playerOnBall;
        var info = match.engineStateInfo;
        v3d foulPos = null;
        // foulPos is optional in the state info; without it, the current ball holder's position is
        // used.
        if (info.ContainsKey("foulPos"))
        {
            foulPos = (v3d)info["foulPos"];
        }
        float halfPitchLength = 52;

        if (match.teamInPlay == this.homeAway)
        //AI team kicks free kick
        {
            if (foulPos == null)
            {
                foulPos = this.players[retPlayerOnBall].getPosition(0);
            }
            var afterStateInfo = new Dictionary<string, object> {
                {"type", "freeKick"},
                {"foulPos", foulPos}
            };
            // opps is the formation centre, halfway along x between the foul and the opponent's
            // end of the pitch: with goalDirection 1 and a foul at x 20 it is (20 + 52) / 2 = 36.
            v3d opps = v3d.clone(foulPos);
            //keeper encroach into the box fix
            opps.vx = (foulPos.vx * goalDirection + halfPitchLength) * .5f * goalDirection;

            if (match.engineState == engineStates.FREE_KICK)
            {
                retPlayerOnBall = match.playerOnBall;
                var p = this.players[retPlayerOnBall];
                string type = match.getFreeKickType(foulPos, p, goalDirection);
                string type2 = "freeKickIndirect";
                if (type == "direct") type2 = "freeKickDirect";
                else if (type == "wide") type2 = "freeKickWide";

                // Stored wall players are passed to freeKick as players to ignore. The prepare
                // step stores them only when rand.Float() returns more than 0.2.
                Dictionary<string, object> fkCandidate = null;

                if (info.ContainsKey("wallPlayers"))
                {
                    fkCandidate = new Dictionary<string, object> {
                        { "ignorePlayers" , info["wallPlayers"]}
                    };
                }


                cli = p.freeKick(type2, fkCandidate);

                freekickFormations(type, foulPos, opps, time);
                setMatchState(cli);
                return;
            }
            else if (match.engineState == engineStates.FREE_KICK_PLAYER_SELECT)
            {
                // currently we must get the mid to make sure the other team doesn't score from a direct kick - they are freed during this phase
                int ohPos = 4;
                // Slot 4's player is the candidate for a direct kick. Without a slot 4, the player
                // nearest the foul, with player number 1 excluded, is used instead.
                int directKickTaker = 0;
                if (ohPos == 0 || !this.teamPos.ContainsKey(ohPos))
                {
                    int[] closestArray = this.getClosestPlayers(foulPos, new List<int> { 1 });
                    directKickTaker = closestArray[0];
                }
                else
                {
                    directKickTaker = this.teamPos[ohPos].playerNum;
                }
                string fkType = match.getFreeKickType(foulPos, this.players[directKickTaker], goalDirection);
                // A direct kick goes to that candidate, with the formation centre moved to x =
                // 45·goalDirection. A wide kick goes to the corner taker, and an indirect kick
                // within 30 m of the opponent goal centre goes to the slot-1 player. Any case
                // still left at 0 falls back to the nearest player other than number 1.
                if (fkType == "direct")
                {
                    takerNum = directKickTaker;
                    opps = new v3d(45 * goalDirection, 0, 0);
                }
                else if (fkType == "wide")
                {
                    takerNum = this.getCornerTaker(foulPos);
                }
                else
                { //indirect
                    float dist = v3d.dist(foulPos, new v3d(halfPitchLength * -goalDirection, 0, 0));
                    if (dist < 30)
                    {
                        // indirect near the goal
                        takerNum = this.teamPos[1].playerNum;
                    }
                }
                if (takerNum == 0)
                {
                    int[] closestArray = this.getClosestPlayers(foulPos, new List<int> { 1 });
                    takerNum = closestArray[0];
                }

                cPlayer p = this.players[takerNum];

                afterStateInfo["takerNum"] = takerNum;
                afterStateInfo["fkType"] = fkType;

                // The chosen taker and free-kick type travel in the state info to the following
                // states, which read "takerNum" and "fkType" back.
                cDeadballPlayerNum deadballInfo = this.deadballPlayerSelect(p, foulPos, opps, fkType);
                retState = 206;
                time = deadballInfo.time;
                retPlayerOnBall = deadballInfo.playerNum;
            }

            else if (match.engineState == engineStates.FREE_KICK_BALL_RETURN)
            {
                // deadballReturn gives state 0 when the ball had to be kicked back, which leads to
                // 206 again, and 1 when the taker already holds it, which leads to 105. A null
                // result leads to 205 with player 1 on the ball.
                string fkType = (string)info["fkType"];
                cDeadballPlayerNum deadballInfo = this.deadballReturn(foulPos, opps, fkType);
                if (deadballInfo != null)
                {
                    if (deadballInfo.state == 0)
                    {
                        retState = 206;
                    }
                    else
                    {
                        retState = 105;
                    }
                    time = deadballInfo.time;
                    retPlayerOnBall = deadballInfo.playerNum;
                }
                else
                {
                    retState = 205;
                    time = 0.1f;
                    retPlayerOnBall = 1;
                }
                afterStateInfo = info;
                freekickFormations(fkType, foulPos, opps, time);
            }
            else
            {
                string fkType2 = (string)info["fkType"];
                float timeTaken;
                retPlayerOnBall = (int)info["takerNum"];
                var takerPlayer = this.players[retPlayerOnBall];
                afterStateInfo = info;

                if (match.engineState == engineStates.FREE_KICK_PREPARE)
                {
                    // The ball is detached and set still on the ground at the foul spot. The taker
                    // then runs to the kicking spot at sprintRange[0].
                    match.ball.player = null;
                    match.ball.kick(new p3d(new v3d(foulPos.vx, foulPos.vy, 0), new v3d(0, 0, 0)));

                    v3d kickerPos = match.getKickerPos(foulPos, goalDirection, takerPlayer, 2);
                    time = Mathf.Max(time, takerPlayer.move(kickerPos, 1, mov.sprintRange[0]));

                    //direct free/indirect free
                    if (fkType2 == "direct")
                    {
                        // The wall has 2, or 5 when the foul's team-relative x lies between box -
                        // 10 and box + 20, where box is the negated x of penaltyArea[0]'s
                        // bottom-right corner. buildWall passes this number to eachPlayer, so at
                        // most one fewer player actually joins.
                        int numInWall = 2;


                        v3d vCheckGoalPos = v3d.pitchPos(goalDirection, foulPos, true);
                        float box = -(places.penaltyArea[0].bottomRight.vx);

                        if (vCheckGoalPos.vx > (box - 10) && vCheckGoalPos.vx < (box + 20))
                        {
                            numInWall = 5;
                        }
                        List<int> playersInWall = new List<int>();
                        float wallTime = otherTeam.buildWall(foulPos, numInWall, playersInWall);
                        time = Mathf.Max(wallTime, time);
                        if (soccerEngine.rand.Float() > 0.2f)
                        {
                            afterStateInfo["wallPlayers"] = playersInWall;
                        }
                    }

                    time = freekickFormations(fkType2, foulPos, opps, time);
                    retState = 165;
                }
                else if (match.engineState == engineStates.FREE_KICK_RUN_UP)
                {
                    // The taker jogs onto the ball, every player of this side is told to stand
                    // still, and both teams are then re-formed; scaleFormations stretches the
                    // resulting runs again.
                    time = takerPlayer.move(foulPos, 1, mov.randSpeed("jog"), 0, 0, 1);

                    List<int> idxList = this.eachPlayer();
                    int len = idxList.Count;
                    for (int i = 0; i < len; i++)
                    {
                        cPlayer pl = this.players[idxList[i]];
                        pl.standStill();
                    }
                    freekickFormations(fkType2, foulPos, opps, time);

                    retState = 120;

                    cFormationOptions opts = new cFormationOptions();
                    opts.speed = 4;
                    opts.destOffside = true;
                    timeTaken = scaleFormations(opps, this.homeAway, opts, opts, time);
                }
                retPlayerOnBall = (int)info["takerNum"];
            }
            // Shared tail for every state except FREE_KICK: this side stays in play and action is
            // reset to 0.
            match.nextEngineState = retState;
            match.nextStateTime = match.time + time;
            match.nextTeamInPlay = match.teamInPlay;
            match.action = 0;
            match.nextPlayerOnBall = retPlayerOnBall;
            match.nextEngineStateInfo = afterStateInfo;
        }
    }

    /// <summary>
    /// Sets up positions around a penalty. The opposing keeper jogs to the goal entry chosen by 1 -
    /// dirIndex, both teams form round the ball spot, and each team's fixEncroachment with type
    /// "pen" clears the boxes and the wall distance; this side excludes the taker and the player on
    /// the ball. Returns the longest time, at least 0.01.
    /// </summary>
    public float formationToPenalty(cPlayer kickTaker, int playerOnBall)
    {
        cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
        int dir = 1 - this.dirIndex;
        v3d goal = soccerEngine.places.goal[dir];
        cTeam otherTeam = getOtherTeam();
        cPlayer keeper = otherTeam.teamPos[1];
        float time = 0.01f;

        List<int> exclude = new List<int> { kickTaker.playerNum, playerOnBall };

        var ballAndKickerPos = getPenaltyBallAndKickerPos(kickTaker);
        var ballPos = ballAndKickerPos[1];

        time = Mathf.Max(keeper.move(goal, 1, cMatchSetup.movements["jog"]), time);
        time = Mathf.Max(this.formationToBallPos(ballPos, this.homeAway), time);
        time = Mathf.Max(this.fixEncroachment(ballPos, dims.wall, time, "pen", exclude), time);
        time = Mathf.Max(otherTeam.formationToBallPos(ballPos, this.homeAway), time);
        time = Mathf.Max(otherTeam.fixEncroachment(ballPos, dims.wall, time, "pen"), time);

        return time;
    }

    /// <summary>
    /// Finds the on-pitch player nearest to vPos at time t by |dx| + |dy|, not straight-line
    /// distance: from (10, 5), a player at (7, 9) scores 7. Returns 0 when no player is considered;
    /// ignore holds player numbers.
    /// </summary>
    public int getClosePlayer(v3d vPos, float t, List<int> ignore = null)
    {
        int selPlayer = 0;
        float dist;
        float best = float.PositiveInfinity;
        v3d pos;
        List<int> eachList = eachPlayer(ignore, false, 1, -1, false, 0);
        int numPlayers = eachList.Count;

        for (int i = 0; i < numPlayers; i++)
        {
            cPlayer p = this.players[eachList[i]];
            pos = p.getPosition(t);
            dist = Mathf.Abs(vPos.vx - pos.vx) + Mathf.Abs(vPos.vy - pos.vy);
            if (dist < best)
            {
                best = dist;
                selPlayer = p.playerNum;
            }
        }
        return selPlayer;
    }

    /// <summary>
    /// Same search, but returns the player and his |dx| + |dy| distance, or null and infinity when
    /// nobody is considered.
    /// </summary>
    public cNearest getClosePlayer2(v3d vPos, float t, List<int> ignore = null)
    {
        cPlayer retVal = null;
        float dist;
        float best = float.PositiveInfinity;
        v3d pos;
        List<int> eachList = eachPlayer(ignore, false, 1, -1, false, 0);
        int numPlayers = eachList.Count;

        for (int i = 0; i < numPlayers; i++)
        {
            cPlayer p = this.players[eachList[i]];
            pos = p.getPosition(t);
            dist = Mathf.Abs(vPos.vx - pos.vx) + Mathf.Abs(vPos.vy - pos.vy);
            if (dist < best)
            {
                best = dist;
                retVal = p;
            }
        }
        return new cNearest(retVal, best);
    }

    /// <summary>
    /// Penalty state machine for the side in play. The taker comes from the state info when
    /// present, otherwise from the best available penalty taker. Index 1 of
    /// getPenaltyBallAndKickerPos, stored here in kickerPos, is the ball position.
    /// </summary>
    public void processPenalty()
    {
        cMatch match = this.soccerEngine.match;
        float time = 0;
        Dictionary<string, object> afterStateInfo = match.engineStateInfo;
        var info = afterStateInfo;
        int retPlayerOnBall = 0;
        v3d kickerPos = null;
        cPlayer taker = null;
        cPlayResult cli;
        v3d vPos;
        int retState = 0;
        cPlayer keeper;

        if (info.ContainsKey("takerNum"))
        {
            retPlayerOnBall = (int)info["takerNum"];
        }
        //engineState = 106. PENALTY
        if (match.teamInPlay == this.homeAway)
        {
            int npob = retPlayerOnBall;
            if (retPlayerOnBall > 0)//Player already set (AI or input)
            {
                taker = this.players[retPlayerOnBall];
            }
            else
            {
                retPlayerOnBall = this.getAvailablePenaltyTaker();
                taker = this.players[retPlayerOnBall];

            }

            var outPenaltyArray = this.getPenaltyBallAndKickerPos(taker);
            kickerPos = outPenaltyArray[1];
            // PENALTY takes the shot and returns at once. Each team forms round where the ball
            // will be when the shot's time ends, and the side in play next lists the next holder
            // in playersToIgnore.
            if (match.engineState == engineStates.PENALTY)
            {
                var specialParams = new Dictionary<string, object> {
                    { "specialType", cSoccerEngine.specialShotTypes.PEN }
                };
                cli = taker.shoot(specialParams);
                this.setMatchState(cli);
                cFormationOptions formOpts = new cFormationOptions();
                formOpts.playersToIgnore = new List<int> { match.nextPlayerOnBall };
                match.teams[match.nextTeamInPlay].formationToBallPos(match.ball.getPosition(cli.t), this.homeAway, formOpts);
                match.teams[this.soccerEngine.otherTeam(match.nextTeamInPlay)].formationToBallPos(match.ball.getPosition(cli.t), this.homeAway);
                return;
            }
            else if (match.engineState == engineStates.PENALTY_PREPARE)
            {
                // Prepare step: the collector is chosen, and the ball spot is stored as kickPos
                // along with the taker's number; the next state is 112.
                cDeadballPlayerNum deadballInfo = this.deadballPlayerSelect(taker, kickerPos, kickerPos);
                time = deadballInfo.time;
                npob = deadballInfo.playerNum;
                afterStateInfo = new Dictionary<string, object> {
                    {"type", "pen"},
                    {"kickPos", kickerPos },
                    {"takerNum", retPlayerOnBall }
                };
                retState = 112;
            }
            //deadball return from wall
            else if (match.engineState == engineStates.PENALTY_BALL_RETURN)
            {
                // Next state is 112 again when the ball was kicked back and 163 when the taker
                // already has it.
                cDeadballPlayerNum deadballInfo = this.deadballReturn(kickerPos, kickerPos);
                if (deadballInfo.state == 0)
                {
                    retState = 112;
                }
                else
                {
                    retState = 163;
                }
                time = deadballInfo.time;
                npob = deadballInfo.playerNum;
                afterStateInfo = match.engineStateInfo;
            }
            else if (match.engineState == engineStates.PENALTY_RUN_DOWN)
            {
                // Run-down: the ball is detached and placed on the spot, and the taker walks to
                // his kicking position. The pause lasts 2 s plus a random share of 3 s scaled by
                // getUrgency: at urgency 0.5, a draw of 0.4 gives 2.6 s.
                match.ball.player = null;
                match.ball.move(kickerPos);
                kickerPos = match.getKickerPos(kickerPos, goalDirection, taker, 5);
                taker.move(kickerPos, 1, mov.walkSpeed, 0, 0, 1);
                time = 2.0f + 3 * soccerEngine.rand.Float() * getUrgency();
                retState = 164;
            }
            else if (match.engineState == engineStates.PENALTY_RUN_UP)
            {
                // Run-up: the taker sprints from rest to the ball, the opposing keeper sprints
                // back to his start position, and both teams re-form round the ball.
                kickerPos = (v3d)afterStateInfo["kickPos"];
                taker.startVelocity = new v3d(0, 0, 0);
                time = taker.move(kickerPos, 1, mov.randSpeed("sprint"), 0, 0, 1);
                retState = 121;

                //move opposition keeper back on the goal line
                keeper = this.getOtherTeam().teamPos[1];
                keeper.startVelocity = new v3d(0, 0, 0);
                keeper.move(keeper.startPosition, 1, mov.randSpeed("sprint"), 0, 0, 1);

                //move other players back into a formation
                formationToBallPos(kickerPos, homeAway);
                getOtherTeam().formationToBallPos(kickerPos, homeAway);
            }

            // formationToPenalty runs after every step except PENALTY. If its moves finish before
            // this step's time, all formation runs are stretched to end together with it.
            float tAI = formationToPenalty(taker, npob);

            if (tAI < time)
            {
                //stretched penalty - players move back at uniform speed on timing of the longest time
                match.adjustRunSpeeds(time);
            }

            match.nextEngineState = retState;
            match.nextStateTime = match.time + time;
            match.nextTeamInPlay = match.teamInPlay;
            match.action = 0;
            match.nextPlayerOnBall = npob;
            match.nextEngineStateInfo = afterStateInfo;
        }
    }

    /// <summary>
    /// Moves this side's players out of a restricted zone round a dead ball and returns the longest
    /// resulting move time, or 0 if nobody moves. This side's keeper is appended to ignore, which
    /// changes the caller's list when one is passed. Positions are tested as they will be at
    /// testTime.
    /// </summary>
    public float fixEncroachment(v3d vBallPos, float minDist, float testTime, string type = "", List<int> ignore = null)
    {
        cPlaces places = soccerEngine.places;
        v3d vCheck = null;
        v3d vPrev = null;
        v3d dirVec = null;
        float time = 0;
        float retTime = 0;
        //draw a circle around the ball which is inaccessable to the non-kicking team
        bool bPen = false;
        bool hasMoved = false;

        if (ignore == null)
        {
            ignore = new List<int>();
        }
        ignore.Add(this.teamPos[1].playerNum);

        if (type == "pen")
        {
            bPen = true;
        }

        List<int> eachList = eachPlayer(ignore, false, 1, -1, false, 0);
        int numPlayers = eachList.Count;
        for (int i = 0; i < numPlayers; i++)
        {
            cPlayer p = this.players[eachList[i]];
            hasMoved = false;
            vCheck = p.getPosition(testTime);

            // For penalties, anyone inside either box is first moved 0.5 m outside its edge line.
            // Inside means x beyond the edge toward that goal and |y| below the box corner's y;
            // penaltyArea[0]'s bottom-right x is the left edge and its negation the right edge.
            if (bPen)
            {
                //move all the players outside the box
                cRect vBox = places.penaltyArea[0];
                float vBoxLeft = vBox.bottomRight.vx;
                if (vCheck.vx < vBoxLeft)
                {
                    if (Mathf.Abs(vCheck.vy) < vBox.bottomRight.vy)
                    {
                        vCheck.vx = vBoxLeft + 0.5f;
                        hasMoved = true;
                    }
                }
                else if (vCheck.vx > -vBoxLeft)
                {
                    if (Mathf.Abs(vCheck.vy) < vBox.bottomRight.vy)
                    {
                        vCheck.vx = -vBoxLeft - 0.5f;
                        hasMoved = true;
                    }
                }
            }

            // Anyone still closer than minDist less 0.1 is placed on the circle of radius minDist
            // round the ball, in his current direction from it: with the ball at (0, 0), minDist 9
            // and a player at (3, 4), he goes to (5.4, 7.2). If that spot lies beyond the corner's
            // x or y, that component of the offset is mirrored to the other side of the ball.
            if (p.team.tooCloseToDeadBall(minDist, vBallPos, vCheck))
            {
                dirVec = v3d.sub(vCheck, vBallPos);
                //force them to move outside of min safe distance
                vPrev = v3d.clone(dirVec);
                v3d.normalize(vPrev);
                v3d.scale(vPrev, minDist);
                vCheck = v3d.add(vBallPos, vPrev, true);

                //try not to run across the pitch
                if (Mathf.Abs(vCheck.vx) > places.corner.vx)
                {
                    vPrev.vx *= -1;
                }
                if (Mathf.Abs(vCheck.vy) > places.corner.vy)
                {
                    vPrev.vy *= -1;
                }
                vCheck = v3d.add(vBallPos, vPrev, true);
                hasMoved = true;
            }
            // A moved player loses his current run and jogs to the new spot.
            if (hasMoved)
            {
                p.removeRun();
                time = p.move(vCheck, 1, mov.randSpeed("jog"), 0, 0, 1);
                if (time > retTime)
                {
                    retTime = time;
                }
            }
        }
        return retTime;
    }

    /// <summary>
    /// Builds this side's wall against a free kick at vKickPos. The line starts dims.wall from the
    /// ball toward the near post that getFreeKickNearPost picks with the other team's direction and
    /// a 1 m offset. It then runs at right angles, with players 0.75 m apart. Numbers of players
    /// who joined are appended to wallPlayers, and the longest move time is returned.
    /// </summary>
    public float buildWall(v3d vKickPos, int numPlayersInWall,List<int> wallPlayers)
    {
        float pitchLen = cSoccerEngine.pitchLength; //hard coded pitch size
        float halfPitchLen = pitchLen / 2 + 0.5f;
        cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
        cPlaces places = soccerEngine.places;
        cTeam otherTeam = getOtherTeam();
        int otherGoalDirection = otherTeam.goalDirection;

        v3d goalPost = getFreeKickNearPost(vKickPos, 1, otherGoalDirection); 

        v3d dirVec = v3d.sub(goalPost, vKickPos);
        float wallGap = dims.wall;
        v3d vSpace = v3d.clone(dirVec);
        v3d.normalize(vSpace);
        v3d.scale(vSpace, wallGap);
        float angle = (float)(Math.PI / 2);
        
        // The turn is -90° instead of +90° depending on the kick's y compared with half the centre
        // spot's y, combined with the other team's direction.
        if (otherGoalDirection < 0 && vKickPos.vy > places.centreSpot.vy / 2 ||
            otherGoalDirection > 0 && vKickPos.vy <= places.centreSpot.vy / 2)
        {
            // free kick near far post, reverse the angle so that the wall is built out of the way
            angle = -angle;
        }

        v3d vOut = v3d.rotateXY(vSpace, angle, true);
        v3d.normalize(vOut);
        v3d vWall = v3d.add(vKickPos, vSpace, true);
        float moveSpacing = 0.75f;
        int i = 0;
        v3d vSpread = null;
        v3d vGoal = null;
        float res = 0;
        float maxtime = 0;
        float xMin = -10000;
        cPlayer wall = null;
        // The player furthest forward in this side's direction is made to stand still and is left
        // out of the wall list, together with key 1.
        foreach (KeyValuePair<int, cPlayer> entry in this.players)
        {
            cPlayer p = entry.Value;
            float xPos = (p.getPosition(0).vx * this.goalDirection);
            if (xPos > xMin)
            {
                wall = p;
                xMin = xPos;
            }
        }
        wall.standStill(); // make the wall stand still
        List<int> ignorePlayers = new List<int> { 1, wall.teamPos };

        // Players are taken from the high end of the number range first. eachPlayer's num limit
        // yields at most numPlayersInWall - 1 of them.
        List<int> listOfPlayers = this.eachPlayer(ignorePlayers, false, 1, -1, true, numPlayersInWall); // start at wall end of list

        int len = listOfPlayers.Count;
        for (int idx = 0; idx < len; idx++)
        {
            cPlayer p = this.players[listOfPlayers[idx]];
            // The first wall player stands exactly on vWall. A spot whose |x| is not below half
            // the pitch length plus 0.5 m is skipped and not recorded, but it still advances the
            // spacing.
            vSpread = v3d.scale(vOut, i * moveSpacing, true);
            vGoal = v3d.add(vWall, vSpread, true);
            if (Mathf.Abs(vGoal.vx) < halfPitchLen)
            {  // don't put them over the halfway line
                res = p.move(vGoal, 1, mov.randSpeed("jog"));
                wallPlayers.Add(p.playerNum);
                if (res > maxtime)
                {
                    maxtime = res;
                }
            }
            i++;
        }
        return maxtime;
    }

    /// <summary>
    /// Returns the on-pitch player with the highest currentAttributes[24]; with &gt;=, a tie goes
    /// to the later player in enumeration order. At least one player must be on the pitch.
    /// </summary>
    public int getBestPenaltyTaker(int idx)
    {
        cPlayer bestPlayer = null;
        float bestKick = 0;

        foreach (KeyValuePair<int, cPlayer> entry in this.players)
        {
            cPlayer p = entry.Value;
            if (p.currentAttributes[24] >= bestKick)
            {
                bestPlayer = p;
                bestKick = p.currentAttributes[24];
            }
        }
        return bestPlayer.playerNum;
    }

    public int getAvailablePenaltyTaker()
    {
        int retNum = 0;
        retNum = this.getBestPenaltyTaker(0);
        return retNum;
    }

    /// <summary>
    /// The post index is the shot direction, with -1 mapped to 0. A ball with y above the centre
    /// spot's y uses backPost and adds offset to y; otherwise frontPost is used with offset
    /// negated.
    /// </summary>
    public v3d getFreeKickNearPost(v3d vBallPos, float offset, int shotDirection)
    {
        cPlaces places = soccerEngine.places;
        v3d goalPost = null;
        int nearPostIdx = shotDirection;
        if (nearPostIdx < 0)
        {
            nearPostIdx = 0;
        }
        goalPost = v3d.clone(places.frontPost[nearPostIdx]);
        if (vBallPos.vy > places.centreSpot.vy)
        {
            goalPost = v3d.clone(places.backPost[nearPostIdx]);
        }
        else
        {
            offset = -offset; // change sign for other side of pitch
        }

        goalPost.vy += offset;
        return goalPost;
    }

    /// <summary>
    /// Returns requestedPlayerNum when he is on the pitch. Otherwise the kick position is mirrored
    /// for a side attacking -x, and players numbered from 2 up to totalPlayers are compared by
    /// their percent formation spot turned into metres, with x across the width and y along the
    /// length: (50, 100) maps to (0, pitchLength / 2). ignoreNum is skipped, and 0 is returned when
    /// nobody qualifies.
    /// </summary>
    public int getAvailableDeadBallTaker(int requestedPlayerNum, v3d kickPos, int ignoreNum)
    {
        float pitchLength = cSoccerEngine.pitchLength; //hard coded pitch size - should use pitch properties to get size
        float pitchWidth = cSoccerEngine.pitchWidth;
        float closestDist = float.PositiveInfinity;
        int bestNum = 0;
        int teamPos;

        if (requestedPlayerNum > 0 && this.players.ContainsKey(requestedPlayerNum))
        {
            bestNum = requestedPlayerNum;
        }
        else
        {//if player not selected choose the one best placed on formation.
            if (goalDirection < 0)
            {
                kickPos = flipCoords(kickPos, true);
            }
            List<int> eachList = eachPlayer(null, false, 2, -1, false, 0);
            int numPlayers = eachList.Count;
            for (int i = 0; i < numPlayers; i++)
            {
                cPlayer p = this.players[eachList[i]];
                teamPos = p.teamPos;
                v2d posVec = formation[teamPos - 1];
                v3d vPos = new v3d((posVec.x - 50) / 100 * pitchWidth, (posVec.y - 50) / 100 * pitchLength, 0);

                v3d vDiff = v3d.sub(vPos, kickPos);
                float len = v3d.length(vDiff);

                if (len < closestDist && p.playerNum !=ignoreNum)
                {
                    bestNum = p.playerNum;
                    closestDist = len;
                }
            }
        }
        return bestNum;
    }


    /// <summary>
    /// Slot 4's player is the preferred taker. Without a slot 4, the formation-based search picks
    /// one.
    /// </summary>
    public int getCornerTaker(v3d cornerPos)
    {
        int preChosen = 0;
        int ignoreNum = 0;
        int key = 4;
        if (this.teamPos.ContainsKey(key))
        {
            preChosen = this.teamPos[key].playerNum;
        }
        return this.getAvailableDeadBallTaker(preChosen, cornerPos, ignoreNum);
    }

    /// <summary>
    /// Returns "high" when the cross y exceeds half of farCornerY and "low" otherwise.
    /// </summary>
    public string getCornerYHighLow(v3d crossPos, float farCornerY)
    {
        string highLow = "low";

        if (crossPos.vy > farCornerY / 2)
        {
            highLow = "high";
        }
        return highLow;
    }

    /// <summary>
    /// The 0.1 margin lets a player placed exactly at minDist pass: with minDist 9 the test is
    /// against 8.9, so a player at 8.95 m is not too close. Squared distances avoid a square root.
    /// </summary>
    public bool tooCloseToDeadBall(float minDist, v3d ballPos, v3d playerPos)
    {
        float margin = 0.1f; //to help rounding issues
        minDist -= margin;
        if (v3d.distSquared(playerPos, ballPos) < (minDist * minDist))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeper restart for the side in play, over three engine states. In the pause the keeper ranks
    /// short and long options, walks 5 m toward the chosen target over 2 s, and hands over to state
    /// 162 with the target and receiver in the state info. In the run-up he steps 5 m toward it
    /// again at sprint speed and hands over to state 12. In the kick state he kicks long.
    /// </summary>
    public void processKeeperKick()
    {
        cMatch match = this.soccerEngine.match;
        float t = 39;
        float time = 0.01f;
        cPlayer keeper = this.teamPos[1];//should be player 1
        int kgd = keeper.team.goalDirection;
        cTeamTactics tactics = this.soccerEngine.match.getTeamTactics(match.teamInPlay);
        cSquad.cInstructions inst = tactics.inst;
        int attackingStyle = inst.attackingstyle;
        v3d goalKickPos = null;
        var callInfo = match.engineStateInfo;

        if (match.teamInPlay == this.homeAway)
        {
            //just made the save
            if (match.engineState == engineStates.KEEPER_KICK_PAUSE)
            {
                var pool = new List<cDecisionScore>();
                var counts = new float[1];

                // get player ordering for long ball play - plus choosing who to aim for

                keeper.getBestPassScore(pool, counts);
                keeper.getLongBallScore(pool, 1, counts);

                match.ball.player = keeper;
                match.ball.playerZPos0 = match.ball.playerZPos1;
                cPlayer receiver = null;
                goalKickPos = new v3d(0, 0, 0);
                // With no options, the target stays at x 0 with a random y within ±0.8 × 39 =
                // ±31.2.
                if (pool.Count > 0)
                {

                    int idx = 0;
                    // The first pool entry is used unless the pool holds exactly two entries and
                    // the second scores higher.
                    if (pool.Count == 2 && pool[1].score > pool[0].score)
                    {
                        idx = 1;
                    }

                    goalKickPos = (v3d)pool[idx].options["passPos"];
                    receiver = (cPlayer)pool[idx].options["kickReceiver"];
                }
                else
                {
                    //no passes available.
                    goalKickPos.vy = (soccerEngine.rand.Float() - 0.5f) * t * 1.6f;
                }
                var info = new Dictionary<string, object> {
                    {"type", "keeperKick"},
                    {"targetPos", goalKickPos },
                    {"receiver", receiver }
                };

                // walkPos is the keeper's position in his own frame, moved 5 m toward the target
                // and kept inside his penalty area with margin argument 9, then converted back
                // with pitchPos for the move.
                v3d walkPos = v3d.pitchPos(kgd, keeper.getPosition(0));
                v3d gPos = v3d.sub(goalKickPos, walkPos);
                gPos = v3d.scale(v3d.normalize(gPos), 5);
                v3d.add(walkPos, gPos, false);

                keeper.clampToPenaltyArea(walkPos, 9);
                keeper.removeRun();

                float walkTime = 2; // the minimum time in state 12 to prevent time lapse effects
                time = walkTime;
                keeper.move(v3d.pitchPos(kgd, walkPos), 2, soccerEngine.movement.walkSpeed, time);
                match.nextEngineState = 162;
                match.nextStateTime = match.time + time;
                match.nextTeamInPlay = match.teamInPlay;
                match.action = 0;
                match.nextPlayerOnBall = keeper.playerNum;
                match.nextEngineStateInfo = info;
            }
            else if (match.engineState == engineStates.KEEPER_KICK_RUN_UP)
            {//keeper has walked up a bit, start preparing for making the kick
                // Ball carry height drops to 0.5 for the run-up. The 5 m step is recomputed from
                // the keeper's new position, with a clamp margin of 0.5.
                match.ball.playerZPos1 = 0.5f;
                goalKickPos = (v3d)callInfo["targetPos"];
                v3d walkPos = v3d.pitchPos(kgd, keeper.getPosition(0));
                v3d gPos = v3d.sub(goalKickPos, walkPos);
                gPos = v3d.scale(v3d.normalize(gPos), 5);
                v3d.add(walkPos, gPos, false);

                keeper.clampToPenaltyArea(walkPos, 0.5f);
                keeper.removeRun();
                time = keeper.move(v3d.pitchPos(kgd, walkPos), 1, soccerEngine.movement.sprintSpeed);

                match.nextEngineState = 12;
                match.nextStateTime = match.time + time;
                match.nextTeamInPlay = match.teamInPlay;
                match.action = 0;
                match.nextPlayerOnBall = keeper.playerNum;
                match.nextEngineStateInfo = callInfo;
            }
            else if (match.engineState == engineStates.KEEPER_KICK)
            { // now tune up and make the pass
                // Without a stored receiver, the player nearest the target by |dx| + |dy|, with
                // number 1 excluded, is used. The kick aims at the receiver's current position
                // with an angle argument of 0.157 rad (9°).
                cPlayer receiver = (cPlayer)callInfo["receiver"];
                if (receiver == null)
                {
                    goalKickPos = (v3d)callInfo["targetPos"];
                    int selPlayer = this.getClosePlayer(goalKickPos, 0, new List<int> { 1 });
                    receiver = this.players[selPlayer];
                }
                goalKickPos = receiver.getPosition(0);
                var cli2 = keeper.longKick(goalKickPos, 0.15707964f, 0, "both", new List<cPlayer> { keeper });
                time = cli2.t;
                match.nextEngineState = cli2.engineState;
                match.nextEngineStateInfo = cli2.engineStateInfo;
                match.nextStateTime = match.time + time;
                match.nextTeamInPlay = cli2.teamInPlay;
                match.action = cli2.action;
                match.nextPlayerOnBall = cli2.playerOnBall;
            }
            // formationsToBallPos picks the attacking and defending teams itself from
            // match.nextTeamInPlay, so calling it on the home team moves both; the ball point
            // passed is the origin.
            match.teams["home"].formationsToBallPos(time, new v3d(0, 0, 0));
        }

    }

    /// <summary>
    /// Kick-off handling across two engine states. KICK_OFF_PREPARE returns players to their
    /// kick-off spots, and the kicking side also puts the ball on the centre spot and sends its
    /// nearest player there. In KICK_OFF the kicking side resets every player of both teams to a
    /// standing run and moves to state 1 after 0.1 s.
    /// </summary>
    public void processKickOff()
    {
        cMatch match = this.soccerEngine.match;
        cBall ball = match.ball;
        v3d vCentreSpot = new v3d(0, 0, 0);
        int retPobIdx = 0;
        float time = 3;
        cPlayer temp;
        Dictionary<string, object> koObj = new Dictionary<string, object> {
            {"type", "kickOff"}
        };

        //engineState = 101
        if (match.engineState == engineStates.KICK_OFF_PREPARE)
        {
            // -1 makes returnPlayersToKickOffPositions call move with 3 and speed 50. At the start
            // of a half, 0 places players through the spawn path instead; players within 3 m take
            // that path either way.
            int phase = -1;
            
            if (match.halfStart)
            {
                phase = 0;//standing still
            }

            int[] closestArr = this.returnPlayersToKickOffPositions(phase, match.teamInPlay);
            int playerIdx = closestArr[0];
            retPobIdx = closestArr[1];

            if (match.teamInPlay == this.homeAway)
            {
                // Time is the taker's sprint to the spot, at least 3 s. Outside the subFudge case,
                // the second-nearest player is recorded as the receiver.
                time = Mathf.Max(this.players[playerIdx].move(vCentreSpot, 1, mov.randSpeed("sprint")), 3);
                ball.player = null;
                ball.move(vCentreSpot);//puts the ball on the spot, off players shoe for kicking

                // With "subFudge" in the state info, the prepare state repeats (101) after 1 s,
                // and "subFudgeCount" and "phase" must both be present. The count is carried
                // forward plus one unless halfTimeTactics is set, and that flag is then cleared.
                if (match.engineStateInfo.ContainsKey("subFudge"))
                {
                    int subFudgeCount = (int)match.engineStateInfo["subFudgeCount"];
                    match.nextEngineState = 101;
                    koObj["type"] = "kickOffPrepare";
                    koObj["phase"] = match.engineStateInfo["phase"];
                    if (!match.halfTimeTactics)
                    {
                        koObj["subFudge"] = true;
                        koObj["subFudgeCount"] = subFudgeCount + 1;
                    }
                    time = 1;
                    match.halfTimeTactics = false;
                }
                else
                {
                    match.nextEngineState = 122; //second kickOff (prepare) state
                    koObj["taker"] = playerIdx;
                    koObj["receiver"] = retPobIdx;
                }
                match.nextStateTime = match.time + time;

                match.nextTeamInPlay = match.teamInPlay;
                match.action = 0;
                match.nextPlayerOnBall = playerIdx;
                match.nextEngineStateInfo = koObj;
                
            }
        }
        //engineState = 122
        else if (match.engineState == engineStates.KICK_OFF)
        {
            if (match.teamInPlay == this.homeAway) //second time in kickOff state
            {
                // things must  be 'started' again - reset all velocities here
                cTeam other = getOtherTeam();
                // Both teams' runs are replaced with a zero-length run at each player's start
                // position and zero velocity, so the first open-play state starts from rest.
                foreach (KeyValuePair<int, cPlayer> entry in this.players)
                {
                    temp = entry.Value;
                    temp.startVelocity = new v3d(0, 0, 0);
                    temp.run = new cRun(temp.startPosition, new v3d(0, 0, 0), 0, null);
                }
                foreach (KeyValuePair<int, cPlayer> entry in other.players)
                {
                    temp = entry.Value;
                    temp.startVelocity = new v3d(0, 0, 0);
                    temp.run = new cRun(temp.startPosition, new v3d(0, 0, 0), 0, null);
                }

                match.nextEngineState = 1;
                time = 0.1f;
                match.nextStateTime = match.time + time;
                match.nextTeamInPlay = this.homeAway;
                match.nextPlayerOnBall = match.playerOnBall;
            }
        }
    }

    /// <summary>
    /// Mirrors a point through the centre spot by negating x and y and keeping z; a new v3d is
    /// returned in either case.
    /// </summary>
    public v3d flipCoords(v3d coord, bool returnVector)
    {
        if (returnVector)
        {
            return new v3d(-coord.vx, -coord.vy, coord.vz);
        }
        else
        {
            return new v3d(-coord.vx, -coord.vy, coord.vz);
        }
    }

    //Arena Mode
    public v2d[] arenaFormation(int formationID)
    {
        int[] posMax = new int[4] { 1, 2, 2, 2 };
        float[] xOffs = new float[4] { 0f, 0f, 50f, 100f };

        float[] gaps = new float[6] { 0f, 60f, 33f, 33f, 33f, 33f };

        int[] mapping = new int[5] { 0, 1, 1, 3, 3 };
        int[] posCount = new int[5] { 0, 0, 0, 0, 0 };
        foreach (KeyValuePair<int, cPlayer> kvp in this.playerCache)
        {
            cPlayer p = kvp.Value;
            if (p.onPitch)
            {
                int pos = mapping[p.teamPos - 1];
                if (posCount[pos] >= posMax[pos])
                {
                    switch (pos)
                    {
                        case 3:
                            if (posCount[2] < posMax[2])
                                pos = 2;
                            else
                                pos = 1;
                            break;
                        case 2:
                            if (posCount[1] < posCount[3])
                                pos = 1;
                            else
                                pos = 3;
                            break;
                        case 1:
                            if (posCount[2] < posMax[2])
                                pos = 2;
                            else
                                pos = 3;
                            break;
                        case 0:
                            break;
                    }
                }
                posCount[pos]++;
            }
        }

        var formation = new v2d[this.totalPlayers];
        int formationCount = 0;
        for (int i = 0; i < 4; ++i)
        {
            if (posCount[i] > 0)
            {
                float divide = gaps[posCount[i] - 1];
                float x = xOffs[i];
                float tot = divide * (posCount[i] - 1);
                for (int j = 0; j < posCount[i]; j++)
                {
                    formation[formationCount++] = new v2d(x, j * divide - tot / 2f + 50);
                }
            }
        }
        return formation;
    }

    /// <summary>
    /// Marks cached players whose teamPos is up to squad.numStart as on the pitch, and sets posType
    /// 1 on the rest.
    /// </summary>
    public void initArenaFormation(int formationID)
    {      
        formationdata fd = new formationdata();        
        int[][] actualFormation = fd.arenaFormations[formationID];
        foreach (KeyValuePair<int, cPlayer> kvp in this.playerCache)
        {
            cPlayer p = kvp.Value;
            if (p.teamPos <= this.squad.numStart)
            {
                p.onPitch = true;
            }
            else
            {
                p.posType = 1;
            }
        }
    }

    /// <summary>
    /// In arena matches the formation comes from arenaFormation. formationMetres is then rebuilt
    /// from formation, any charge is cleared and formationChanged is reset.
    /// </summary>
    public void setFormation(int formationID)
    {
        this.formationID = formationID;
        cFormationData formationData = null;
        if (this.soccerEngine.match.isArena)
        {
            this.formation = this.arenaFormation(this.formationID);
        }
        else
        {
            formationdata fd = new formationdata();
            this.formationGridToPercentage(formationData);
        }
        this.formationMetres = this.formationToMetres(this.formation);
        this.clearCharge();
        this.formationChanged = false;
    }

    /// <summary>
    /// Produces formation spots in metres round a ball position. offensiveness starts at 0.6, moves
    /// by 0.2 for each mentality step from 3 and adds biasMod: mentality 5 gives 1.0 and mentality
    /// 1 gives 0.2. Mentality is read from the tactics of the team in play, and offensiveness
    /// becomes the bias for formationCompress.
    /// </summary>
    public v2d[] formationToPos(v3d vPos, string teamInPlay = "", float biasMod = 0)
    {

        cMatch match = this.soccerEngine.match;
        float pitchLength = cSoccerEngine.pitchLength;
        float pitchWidth = cSoccerEngine.pitchWidth;
        float halfLength = pitchLength / 2;
        float halfHeight = pitchWidth / 2;
        cMatchSetup.cDimensions dims = this.soccerEngine.matchSetup.dimensions;
        float box = dims.penaltyarea.x;
        float outsideBoxFudge = 4;
        float bigBoy = 0;

        cTeamTactics tactics = this.soccerEngine.match.getTeamTactics(match.teamInPlay);
        cSquad.cInstructions inst = tactics.inst;
        int mentality = inst.mentality;
        float offensiveness = 0.6f;
        float xMax = 25;
        float xMin = 5;

        offensiveness += (mentality - 3f) * 0.2f;
        offensiveness += biasMod;

        if (teamInPlay == string.Empty)
        {
            teamInPlay = match.teamInPlay;
        }
        bool attack = teamInPlay == this.homeAway;
        // The ball is shifted so the pitch corner becomes the origin, with x running from 0 to
        // pitchLength and y from 0 to pitchWidth.
        v3d vp = v3d.flattenZ(vPos, true);
        vp.vx += halfLength;
        vp.vy += halfHeight;

        // Attacking: the front edge is 25 m beyond the ball, capped at the pitch length, and the
        // back edge is half the ball's x, capped at 53. Defending: the front edge is 5 m beyond
        // the ball, raised to halfHeight with offensiveness forced to 0.1 when it falls below
        // that, and the back edge is 0.4 × ball x + 2. In both cases the front edge is at least
        // halfLength, so defending with the ball at x 20 gives a front of halfLength and a back of
        // 10.
        if (attack)
        {
            bigBoy = vp.vx + xMax;
            if (bigBoy > pitchLength)
            {
                bigBoy = pitchLength;
            }
            box = vp.vx * .5f;
            if (box > 53f)
            {
                box = 53f;
            }
        }
        else
        {
            bigBoy = vp.vx + xMin;
            if (bigBoy < halfHeight)
            {
                offensiveness = 0.1f;
                bigBoy = halfHeight;
            }
            box = vp.vx * 0.4f + 2;
        }
        if (bigBoy < halfLength)
        {
            bigBoy = halfLength;
        }
        // The sideways band follows the ball by at most 2 m. The ball's offset from the centre
        // line is clamped to ±2, and the band runs from that offset + 2 to offset + pitchWidth -
        // 2.
        float wingerTrapFudge = 2;
        float distFromCentre = vp.vy - halfHeight;
        if (distFromCentre < -wingerTrapFudge)
        {
            distFromCentre = -wingerTrapFudge;
        }
        else if (distFromCentre > wingerTrapFudge)
        {
            distFromCentre = wingerTrapFudge;
        }
        float windVBottom = distFromCentre + wingerTrapFudge;
        float windVTop = distFromCentre + pitchWidth - wingerTrapFudge;
        return this.formationCompress(this.formationMetres, box, bigBoy, windVBottom, windVTop, attack, teamInPlay, offensiveness);
    }

    /// <summary>
    /// Picks a marker. It skips slot 1, frozen players and players whose run was not started by the
    /// formation code. Slots above 3 get 2 s added, so slots 2 and 3 win close races: 3.5 s for
    /// slot 2 beats 2.0 + 2 = 4.0 s for slot 5. Returns the player, with the adjusted time in the
    /// dist field.
    /// </summary>
    public cNearest firstToMark(v3d vPoint)
    {
        cPlayer player = null;
        //work out number of outfield players available
        float bestTime = 10000;
        float interceptTime;
        foreach (KeyValuePair<int, cPlayer> kvp in this.teamPos)
        {
            cPlayer p = kvp.Value;
            if (p.teamPos == 1)
            {
                continue;
            }
            if (p.frozen)
            {
                continue;
            }
            if (p.hasRun())
            {
                if (!p.runFromFormation)
                {
                    continue;
                }
            }
            interceptTime = p.getInterceptPointTime(vPoint);
            if (p.teamPos > 3)
            {
                interceptTime += 2f;
            }
            if (interceptTime < bestTime)
            {
                bestTime = interceptTime;
                player = p;
            }
        }
        return new cNearest(player, bestTime);
    }

    /// <summary>
    /// Assigns markers from this side to opponents in its own half, starting with those nearest
    /// this side's goal. The opponents' slot 1 is skipped, and so is their ball holder when they
    /// are in play.
    /// </summary>
    public void markPlayers(float time)
    {
        float sprintScale = 0.8f;
        v3d vGoal = new v3d(52 * -this.goalDirection, 0, 0);
        cPlayer p = null;
        float defMin = 0;

        cMatch match = this.soccerEngine.match;
        v3d vPos;
        float time1 = 0.5f;

        string otherIdx = this.soccerEngine.otherTeam(this.homeAway);
        cTeam otherTeam = match.teams[otherIdx];
        //sort opposition players by distance to the goal.
        List<cDistSort> distArray = new List<cDistSort>();
        foreach (var obj in otherTeam.players)
        {
            p = obj.Value;
            if (p.teamPos > 1)
            {
                if (p.playerNum != match.playerOnBall || otherTeam.homeAway != match.teamInPlay)
                {
                    float dist = v3d.dist(vGoal, p.getPosition(time1));
                    distArray.Add(new cDistSort(p, dist));
                }
            }
        }
        distArray.Sort((x, y) => x.dist.CompareTo(y.dist));
        for (var idx = 0; idx < distArray.Count; idx++)
        {
            p = distArray[idx].player;
            if (p != null)
            {
                // Positions are taken 0.5 s ahead. Anyone at or beyond halfway in this side's
                // direction (x·goalDirection ≥ 0) is not marked.
                vPos = p.getPosition(time1);
                //try not to mark anyone beyond the defensive ranges.
                if (vPos.vx * goalDirection >= defMin)
                {
                    continue;
                }

                cNearest interceptInfo = this.firstToMark(vPos);
                cPlayer defender = interceptInfo.player;
                // sort out run destination for the marker
                if (defender != null)
                {
                    // The marker aims 5 m goal-side of where the opponent will be after the
                    // marker's adjusted time. His speed is max speed scaled by 0.8 + 0.2 ×
                    // attribute 10, so attribute 0.5 gives 90%. A run shorter than 0.5 s is
                    // stretched by 0.5 / its time so that it lasts 0.5 s.
                    vPos = p.getPosition(interceptInfo.dist);
                    v3d dirVec = v3d.sub(vGoal, vPos);
                    dirVec = v3d.normalize(dirVec);
                    v3d.scale(dirVec, 5);
                    vPos = v3d.add(vPos, dirVec, false);
                    float sprintSpeed = defender.maxSpeed();

                    sprintSpeed *= sprintScale + defender.currentAttributes[10] * (1 - sprintScale); // makes marking sprint less than maxSpeed for poor sprinters

                    defender.removeRun();
                    float res = defender.move(vPos, 1, sprintSpeed);
                    if (res < time1)
                    {
                        cRun.scale(defender.run, time1 / res);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Brings players without a run to a stop. Each carries on along his velocity for speed² / 6
    /// metres, the distance a constant 3 m/s² deceleration needs, plus randDist; 6 m/s gives 6 m.
    /// The end point is clamped by clampToPitch with -2. ignore holds player numbers. Returns the
    /// longest move time, at least 0.1.
    /// </summary>
    public float standstill(List<int> playersToIgnore = null, float randDist = 0)
    {
        float a = 0;
        float time = 0.1f;
        int totalPlayers = this.totalPlayers;
        cPlayer player = null;
        foreach (KeyValuePair<int, cPlayer> kvp in this.teamPos)
        {
            player = kvp.Value;
            if (playersToIgnore != null && (playersToIgnore.IndexOf(player.playerNum) != -1))
            {
                continue;
            }
            if (!player.hasRun())
            {
                v3d vel = player.getVelocity(0);
                float speed = v3d.length(vel);
                float len = speed * speed / 6 + randDist;
                v3d dest = v3d.add(player.getPosition(0), v3d.scale(vel, len / speed), false);
                player.clampToPitch(dest, -2);
                a = player.move(dest, 1, 0, 0, 0, 1);
                player.runFromFormation = true;
                if (a > time)
                {
                    time = a;
                }
            }
        }
        return time;
    }

    /// <summary>
    /// Re-forms both teams for open play after an action lasting time seconds. The side in play
    /// next takes its attacking shape with attackBiasMod, the other side marks, the other side
    /// takes its defending shape with defenceBiasMod, and then the attacking side marks.
    /// formationToBallPos skips players who already have a run, so markers keep their marking runs,
    /// while firstToMark accepts formation runs and can redirect players just placed.
    /// </summary>
    public void formationsToBallPos(float time, v3d ballPos, bool backpass = false, float attackBiasMod = 0, float defenceBiasMod = 0)
    {
        cMatch match = this.soccerEngine.match;
        cTeam brain = match.teams[match.nextTeamInPlay];
        cTeam otherTeam = match.teams[soccerEngine.otherTeam(brain.homeAway)];

        cFormationOptions oppOptions = new cFormationOptions();
        oppOptions.maxTime = time;
        oppOptions.biasMod = attackBiasMod;
        oppOptions.destOffside = true;
        brain.formationToBallPos(ballPos, this.homeAway, oppOptions);
        otherTeam.markPlayers(time);

        cFormationOptions defOptions = new cFormationOptions();
        defOptions.maxTime = time;
        defOptions.biasMod = defenceBiasMod;
        defOptions.destOffside = true;
        otherTeam.formationToBallPos(ballPos, this.homeAway, defOptions);
        brain.markPlayers(time);
        brain.updateWorkdone(time);
        otherTeam.updateWorkdone(time);
    }

    /// <summary>
    /// Passes time to each on-pitch player's updateWorkdone for slots 1 to 11.
    /// </summary>
    public void updateWorkdone(float time)
    {
        cPlayer p = null;
        for (int i = 1; i < 12; i++)
        {
            if (this.teamPos.ContainsKey(i))
            {
                p = this.teamPos[i];
                p.updateWorkdone(time);
            }
        }
    }



    /// <summary>
    /// Moves this side's players who have no run, are not independent and are not in
    /// options.playersToIgnore (matched by slot) to formation spots for the ball, and returns the
    /// longest move time, at least 0.1. The ball is flattened and converted into this side's frame,
    /// and spots are converted back with pitchPos before each move.
    /// </summary>
    public float formationToBallPos(v3d vBallLocation, string teamInPlay, cFormationOptions options = null)
    {
        if (options == null)
        {
            options = new cFormationOptions();
        }
        cMatch match = this.soccerEngine.match;
        int dirIndex = this.goalDirection;
        float pitchLength = cSoccerEngine.pitchLength;
        float pitchWidth = cSoccerEngine.pitchWidth; //metres in coods
        float halfLength = pitchLength / 2;
        float halfWidth = pitchWidth / 2;
        cMatchSetup.cDimensions dims = this.soccerEngine.matchSetup.dimensions;
        float penArea = dims.penaltyarea.x;
        float minTime = 0.1f;
        float a = 0.1f;
        int key = 0;
        bool moveChosen = false;
        v3d vDest = new v3d(0, 0, 0);
        float xMax = halfLength;
        v3d vBall = v3d.flattenZ(vBallLocation, true);
        v3d vWorldBall = v3d.pitchPos(dirIndex, vBall, true);
        float maxTime = options.maxTime;
        // Ball position as fractions: x runs from 0 at this side's end line to 1 at the other, and
        // y is a share of the pitch width centred on 0.
        float xBallPos = (vWorldBall.vx + halfLength) / pitchLength;
        float yBallPos = vWorldBall.vy / pitchWidth;
        v2d[] toPos = this.formationToPos(vWorldBall, teamInPlay, options.biasMod);

        int totalPlayers = this.totalPlayers;

        cPlayer p = null;
        foreach (KeyValuePair<int, cPlayer> kvp in this.teamPos)
        {
            p = kvp.Value;
            int iplayernum = p.teamPos;
            float speed = options.speed;
            if (p.independent)
            {
                continue;
            }
            if ((options.playersToIgnore != null) && (options.playersToIgnore.IndexOf(iplayernum) != -1))
            {
                continue;
            }

            if (!p.hasRun())
            {
                key = p.teamPos;
                if (key == 1)
                { //goalkeeper

                    // check for potential save
                    bool saveCalc = false;
                    // The keeper takes a save position within 25 m of his end line and otherwise
                    // follows the ball across his area.
                    float distFromGoal = vWorldBall.vx + halfLength;
                    float absYBall = Mathf.Abs(vWorldBall.vy);
                    float yGoal = soccerEngine.goalSize[dirIndex].vy + 0.5f; //add margin for error

                    if (distFromGoal < 25)
                    {//save calculations only within 25m from the goal.
                        // When the ball is wider than the post plus 0.5 m and its angle from the
                        // goal centre, times 0.85, exceeds 0.96 rad (55°), the keeper stands level
                        // with the post on the ball's side, on the line from the goal centre to
                        // the ball. With the post 4 m from centre and the ball 5 m out and 20 m
                        // wide, that is 5 × 4 / 20 = 1 m off his line.
                        float ballGradient = Mathf.Atan2(absYBall, distFromGoal) * 0.85f;//multiplier to skew the gradient

                        //If the ball is wide on either side of the goal
                        //keep the keeper sideways on to only have to run one way (sideways).
                        if (absYBall > yGoal && ballGradient > 0.95993114f)
                        {
                            vDest.vy = yGoal;
                            if (vWorldBall.vy < 0)
                            {
                                vDest.vy *= -1;
                            }
                            vDest.vx = (distFromGoal * yGoal) / absYBall - halfLength;
                        }
                        else
                        {
                            // Otherwise he stands 6 m from a point 2 m behind the goal line, along
                            // the direction to the ball as seen from 4 m behind it. For a ball
                            // straight ahead that puts him 4 m off his line.
                            vDest = new v3d(distFromGoal + 4, vWorldBall.vy, 0);
                            v3d.normalize(vDest);
                            v3d.scale(vDest, 6);
                            vDest.vx -= halfLength + 2;
                        }
                        saveCalc = true;
                        v3d vKPos = p.getPosition(0);
                        vKPos.vx += dirIndex * halfLength;
                        // A keeper already within 7 m of his own goal's centre point gets speed 8
                        // for this run.
                        if (v3d.lengthSquared(vKPos) < 49)
                        {
                            speed = 8f; //fast moving AI already in position for addional actions
                        }
                    }
                    if (!saveCalc)
                    {
                        // Away from goal, x is the ball's length fraction times the penalty-area
                        // depth, capped at the penalty-spot distance, and y is the ball's width
                        // share times the goal size. A ball at halfway gives half the area depth.
                        vDest.vx = xBallPos * penArea;
                        if (vDest.vx > dims.penaltyspot)
                        {
                            vDest.vx = dims.penaltyspot;
                        }
                        vDest.vx -= halfLength;
                        vDest.vy = yBallPos * soccerEngine.goalSize[dirIndex].vy;
                    }
                }
                else if (iplayernum > 1)
                {
                    //use position data to get defensive position
                    vDest.vx = toPos[key].x;
                    vDest.vy = toPos[key].y;
                    // Outfield spots get random noise of ±3 m in x and ±2 m in y when jiggleDist
                    // is 0 or the ball is within jiggleDist of the spot.
                    if (options.jiggleDist == 0 || v3d.dist(vWorldBall, vDest) < options.jiggleDist)
                    {
                        vDest.vx += soccerEngine.rand.minMax(-3f, 3f);
                        vDest.vy += soccerEngine.rand.minMax(-2f, 2f);
                    }
                    moveChosen = this.getChargePos(p, vDest);
                    if (!moveChosen)
                    {
                        //spread out players if balls on a side
                        if (vWorldBall.vx < 0)
                        {
                            // With the ball in this side's half, y is scaled by the spot's
                            // distance from its own end line plus 5, divided by half the length. A
                            // spot 12 m from the end line keeps about a third of its y (17/52),
                            // and one at halfway keeps about 110% (57/52).
                            vDest.vy *= (vDest.vx + halfLength + 5) / halfLength;
                        }
                        //pull formation towards the ball.
                        v3d pullDir = v3d.sub(vDest, vWorldBall, false);
                        float len = v3d.length(pullDir);
                        float pullLen = cGameutil.scoreFromArray(len, this.pullDist);
                        pullLen = ((pullLen - 1) * options.pullScale) + 1;
                        v3d.setLengthXY(pullDir, len * pullLen);
                        vDest = v3d.add(pullDir, vWorldBall, false);
                        if (vDest.vx < offsideTrapLine)
                        {
                            vDest.vx = offsideTrapLine;
                        }
                    }
                }
                if (vDest.vx > xMax)
                {
                    vDest.vx = xMax;
                }
                if (vDest.vx < -halfLength)
                {
                    vDest.vx = -halfLength;
                }
                if (vDest.vy < 2 - halfWidth)
                {
                    vDest.vy = 2 - halfWidth;
                }
                else if (vDest.vy > halfWidth - 2)
                {
                    vDest.vy = halfWidth - 2;
                }

                vDest = v3d.pitchPos(dirIndex, vDest);
                if (speed == 0)
                {
                    float minSpeed = 2;
                    speed = p.maxSpeed();
                    //slow down if the ball is far away.
                    v3d dir = v3d.sub(vBall, vDest);
                    dir.vx *= (0.5f);
                    float len = v3d.length(dir);
                    if (len > 25)
                    {
                        speed = Mathf.Max(minSpeed, speed - ((len - 25) / 15) * (speed - minSpeed));
                    }
                }
                else
                {
                    float distMin = 15;
                    float distMax = 65;
                    float speedMin = 4;
                    float speedMax = 8;
                    float distNow = v3d.dist(p.getPosition(0), vDest);
                    float scale = (distNow - distMin) / (distMax - distMin);
                    speed = speedMin + (scale * (speedMax - speedMin));
                    speed = Mathf.Max(speedMin, Mathf.Min(speedMax, speed));
                }
                a = p.move(vDest, 1, speed);
                if (maxTime > 0)
                {
                    if (a > 0)
                    {
                        if (a < maxTime)
                        {
                            if (p.run.stop > 0.0001f)
                            {
                                cRun.scale(p.run, maxTime / p.run.stop);
                            }
                        }
                    }
                }
                p.runFromFormation = true;
                if (a > minTime)
                {
                    minTime = a;
                }
            }
        }

        this.offsideTrapLine = -halfLength;
        return minTime;
    }

    public bool getChargePos(cPlayer player, v3d newPos)
    {
        return false;
    }

    public void checkCharge()
    {
    }

    public void clearCharge()
    {
        this.charge = -1;
    }

    public float scaleFormations(v3d pos, string teamInPlay, cFormationOptions options1, cFormationOptions options2, float maxTime)
    {
        float retVal = this.formationToBallPos(pos, teamInPlay, options1);
        maxTime = Mathf.Max(maxTime, retVal);
        retVal = this.getOtherTeam().formationToBallPos(pos, teamInPlay, options2);
        maxTime = Mathf.Max(maxTime, retVal);
        this.soccerEngine.match.adjustRunSpeeds(maxTime);
        return maxTime;
    }

    public void adjustRunSpeeds(float timeTaken)
    {
        int totalPlayers = this.totalPlayers;
        cPlayer p = null;
        foreach (KeyValuePair<int, cPlayer> kvp in this.teamPos)
        {
            p = kvp.Value;
            if (!(p.runFromFormation && p.run.stop < timeTaken))
            {
                continue;
            }
            float pStop = p.run.stop;
            if (pStop == 0)
            {
                pStop = 0.1f;
            }
            cRun.scale(p.run, timeTaken / pStop);
        }
    }

    public v2d[] formationToOwnHalf(v2d[] formation)
    {
        cMatch match = this.soccerEngine.match;
        float pitchLength = cSoccerEngine.pitchLength;
        float pitchWidth = cSoccerEngine.pitchWidth;
        cMatchSetup.cDimensions dims = this.soccerEngine.matchSetup.dimensions;
        float box = dims.penaltyarea.x + 4;
        float halfLength = pitchLength / 2;
        int bottom = 2;
        float top = pitchWidth - 2;

        if (match.isArena)
        {
            box -= 8;
        }
        return this.formationCompress(formation, box, halfLength, bottom, top);
    }

    public v2d convertCoord(v2d coord, string from, string to)
    {
        if (from == "percent" && to == "metres")
        {
            return new v2d(coord.x / 100 * 104, coord.y / 100 * 78);
        }
        return null;
    }

    public v2d[] formationToMetres(v2d[] formation)
    {
        v2d[] output = new v2d[12];

        int len = formation.Length;
        for (int i = 0; i < len; i++)
        {
            if (formation[i] != null)
            {
                output[i + 1] = this.convertCoord(formation[i], "percent", "metres");
            }
        }
        return output;
    }

    public v2d[] formationCompress(v2d[] formation, float fromX, float toX, float fromY, float toY, bool thisTeamAttacking = false, string teamInPlay = "", float bias = 0.5f)
    {
        cTeamTactics tactics = this.soccerEngine.match.getTeamTactics(this.homeAway);
        cSquad.cInstructions inst = tactics.inst;
        int mentality = inst.mentality;

        float width = cSoccerEngine.pitchLength;
        float height = cSoccerEngine.pitchWidth;
        float widthHalf = width / 2;
        float heightHalf = height / 2;
        float dx = toX - fromX;
        float dy = toY - fromY;

        float scaleY = dy / height;
        float comp = bias;
        comp = fromX + (comp * dx);
        v2d[] ret = new v2d[formation.Length];
        foreach (KeyValuePair<int, cPlayer> kvp in this.teamPos)
        {
            cPlayer p = kvp.Value;
            int playerNo = p.teamPos;
            if (formation[playerNo] != null)
            {
                if (playerNo != 1)
                {
                    float defence = 1;
                    float mentalityMod = 0;
                    switch (mentality)
                    {
                        case 1:
                            mentalityMod = -0.075f;
                            break;
                        case 2:
                            mentalityMod = -0.05f;
                            break;
                        case 3:
                            mentalityMod = 0;
                            break;
                        case 4:
                            mentalityMod = 0.025f;
                            break;
                        case 5:
                            mentalityMod = 0.05f;
                            break;
                    }

                    if (thisTeamAttacking)
                    {
                        if (formation[playerNo].x < 20) defence += 2.5f / 100;
                        else if (formation[playerNo].x < 40) defence += 10f / 100; // bump up defenders
                        else if (formation[playerNo].x < 80) defence += 15f / 100; // bump up defenders even more

                        if (formation[playerNo].y > 50 || formation[playerNo].y < 28)
                        {
                            if (formation[playerNo].x < 40)
                            {
                                defence += 5f / 100; // bump up defenders even more
                            }
                            else if (formation[playerNo].x < 80)
                            {
                                defence += 15f / 100; // bump up defenders even more
                            }
                        }
                    }
                    defence += mentalityMod;
                    float ratio = formation[playerNo].x / width;
                    float ant = 1 - ratio;//ant = opposite side
                    ret[playerNo] = new v2d(
                        ant * ant * fromX + 2 * ant * ratio * comp + ratio * ratio * toX - widthHalf,
                        formation[playerNo].y * scaleY + fromY - heightHalf
                    );
                }
                else
                {
                    ret[playerNo] = new v2d(
                        formation[playerNo].x - widthHalf,
                        formation[playerNo].y - heightHalf
                    );
                }
            }
        }
        return ret;
    }

    public bool removePlayer(int playerIdx)
    {
        bool retVal = false;
        int numOnPitch = 0;
        foreach (KeyValuePair<int, cPlayer> kvp in this.playerCache)
        {
            cPlayer p = kvp.Value;
            if (p.onPitch)
            {
                numOnPitch++;
            }
        }
        if (numOnPitch > 3)
        {
            this.players[playerIdx].onPitch = false;
            this.formationChanged = true;
            retVal = true;
        }
        return retVal;
    }

    public void subOn(int playerOn, int playerOff)
    {
        cMatch match = this.soccerEngine.match;
        match.subStates.Add(new cSubState(this.homeAway, playerOn, playerOff));
    }


    //playerOn is ACTUAL number
    public void stateSubOn(int playerOn, int playerOff)
    {
        cPlayer p = null;
        v3d vPos = new v3d(0, 0, 0);
        if (playerOff > 0)
        {
            vPos = this.playerCache[playerOff].getPosition(0);
            this.playerCache[playerOff].onPitch = false;
        }
        if (this.playerCache.ContainsKey(playerOn))
        {
            p = this.playerCache[playerOn];
            if (!p.onPitch)
            {
                p.freshness = 1.0f - p.workDone;
                p.onPitch = true;
                p.startPosition = vPos;
                p.run = new cRun(p.startPosition, new v3d(0, 0, 0), 0, null);
                p.justSubbed = true;
                p.startVelocity = new v3d(0, 0, 0);
                p.playerInput = null;
                p.cardList = new List<cTeamCard>();
                for (int i = 0; i < 11; ++i)
                {
                    p.cards[i].reset();
                }

                for (int i = 0; i < 29; ++i)
                {
                    p.currentAttributes[i] = p.fAttributes[i]; // bring back to base level in case ability is active on him 
                }

                this.formationChanged = true;
                p.updateCardAttributes(this.ofCardScales);
            }
        }
    }

    public void playAbility(AbilityState ability, ConfigPowerCardData abilityData)
    {
        cMatch match = this.soccerEngine.match;

        // Add the transitional pause.
        match.stateHistory[match.historyLength - 1].interruptState = true;

        match.abilityStates.Add(new cAbilityState(this.homeAway, ability, abilityData));
    }

    private float convertPercentToFactor(float percentage)
    {
        return 1f + (percentage / 100f);
    }

    public void showAbilityVisuals(cVisualAbility serial)
    {
        cMatch match = soccerEngine.match;
        float dur = serial.duration;

        if (serial.abilityID < 100)
        {
            int teamIndex = 0;
            if (homeAway == "away") teamIndex = 1;

            GameManager gameManager =
                            GameObject.Find("GameManager").GetComponent<GameManager>();
            ConfigPowerCardData[] abilityConfigData = gameManager.configData.configPowerCards;
            match.seController.GetDetailsController(serial.playerIndex, teamIndex).showAbilityToast(abilityConfigData[serial.abilityID].abilityName);
        }

        cPlayer p = players[serial.playerIndex];

        //if player didn't target anyone
        if (serial.otherPlayers.Length == 0)
        {
            serial.otherPlayers = new int[1];
            serial.otherPlayers[0] = 2;
        }

        cPlayer p2;
        if (getOtherTeam().players.ContainsKey(serial.otherPlayers[0]))
        {
            p2 = getOtherTeam().players[serial.otherPlayers[0]];
        }
        else
        {
            p2 = getOtherTeam().players[1]; // if unavailable, use the goalie
        }

        cTeam team = match.teams[soccerEngine.otherTeam(homeAway)];

        switch (serial.abilityID)
        {
            //BUFFS

            //Regen Visuals
            case 18:
                match.pitchEffects.AddPlayerEffect(p, 11, dur);
                break;
            case 26:
                match.pitchEffects.AddPlayerEffect(p, 11, dur);
                break;
            case 29:
                match.pitchEffects.AddPlayerEffect(p, 11, dur);
                break;

            //Speed Visuals
            case 24:
                match.pitchEffects.AddPlayerEffect(p, 14, dur);
                break;
            case 6:
                match.pitchEffects.AddPlayerEffect(p, 14, dur);
                break;
            case 5:
                match.pitchEffects.AddPlayerEffect(p, 14, dur);
                break;

            //Shielded Visuals
            case 15:
                match.pitchEffects.AddPlayerEffect(p, 16, dur);
                break;
            case 8:
                match.pitchEffects.AddPlayerEffect(p, 16, dur);
                break;
            case 12:
                match.pitchEffects.AddPlayerEffect(p, 16, dur);
                break;

            //Skilled Visuals
            case 3:
                match.pitchEffects.AddPlayerEffect(p, 25, dur);
                break;
            case 9:
                match.pitchEffects.AddPlayerEffect(p, 25, dur);
                break;
            case 11:
                match.pitchEffects.AddPlayerEffect(p, 25, dur);
                break;

            //Big One
            case 10:
            case 22:
            case 23:
                break;

            //Magician visuals
            case 13:
                match.pitchEffects.AddPlayerEffect(p, 19, dur);
                break;
            case 7:
                match.pitchEffects.AddPlayerEffect(p, 19, dur);
                break;
            case 0:
                match.pitchEffects.AddPlayerEffect(p, 19, dur);
                break;

            //Sweeper Visuals
            case 42:
                match.pitchEffects.AddPlayerEffect(p, 29, dur);
                break;
            case 43:
                match.pitchEffects.AddPlayerEffect(p, 29, dur);
                break;
            case 44:
                match.pitchEffects.AddPlayerEffect(p, 29, dur);
                break;

            //Rugged Visuals
            case 16:
                match.pitchEffects.AddPlayerEffect(p, 26, dur);
                break;
            case 2:
                match.pitchEffects.AddPlayerEffect(p, 26, dur);
                break;
            case 21:
                match.pitchEffects.AddPlayerEffect(p, 26, dur);
                break;

            // TACKLE / SLIDE
            case 101:
                match.seController.MakePlayerSlideTackle(p);
                break;

            // KEEPER ANIM
            case 103:
                if (serial.otherPlayers[0] == 1)
                {
                    match.seController.queuedKeeperAnim =
                            new SeController.KeeperAnimation(p, false);
                }
                else
                {
                    match.seController.queuedKeeperAnim =
                            new SeController.KeeperAnimation(p, true);
                }

                break;


            // KEEPER ANIM DECLINING
            case 104:
                if (serial.otherPlayers[0] == 1)
                {
                    match.seController.queuedKeeperAnim =
                            new SeController.KeeperAnimation(p, false);
                }
                else
                {
                    match.seController.queuedKeeperAnim =
                            new SeController.KeeperAnimation(p, true);
                }

                break;


            // PLAYER TACKLED
            case 112:

                match.seController.queuedKeeperAnim =
                        new SeController.KeeperAnimation(p, false);
                break;

            // KEEPER TACKLED
            case 113:

                match.seController.queuedKeeperAnim =
                        new SeController.KeeperAnimation(p, false);
                break;

            // OPPONENT TACKLED SUCCESSFULLY
            case 114:

                match.seController.queuedKeeperAnim =
                        new SeController.KeeperAnimation(p, true, false);

                break;

            // OPPONENT TACKLED IN WRONG POSITION
            case 115:

                match.seController.queuedKeeperAnim =
                        new SeController.KeeperAnimation(p, true, false);

                break;



            // SHOOTING ANIM
            case 106:

                match.seController.MakePlayerShoot(p);

                break;

            // PASSING ANIM
            case 107:

                match.seController.MakePlayerPass(p);

                break;

            // GOALKICK ANIM - uses the 'LOB' animation
            case 108:

                match.seController.MakePlayerLob(p);
                break;

            // CELEBRATE SCORE ANIM
            case 105:

                match.seController.MakePlayerCelebrate(p, false);

                break;


            // CELEBRATE DECLINING
            case 116:

                match.seController.MakePlayerCelebrate(p, true);

                break;

            // SKILL MOVE ANIM
            case 109:

                match.seController.MakePlayerDribble(p);

                break;

            // STRIKE ANIM DECLINING
            case 111:
                match.seController.HideShotPauseVisuals();
                break;

            // BACKGROUND VISUALS (USUALLY PITCHEFFECT BASED)

            //SPOTLIGHT Visuals
            case 36:
                match.pitchEffects.AddPlayerEffect(p, 27, dur);
                break;
            case 37:
                match.pitchEffects.AddPlayerEffect(p, 27, dur);
                break;
            case 38:
                match.pitchEffects.AddPlayerEffect(p, 27, dur);
                break;

            //GOAL LIGHTNING
            case 33:
                match.pitchEffects.AddPlayerEffect(p, 28, dur);
                break;
            case 34:
                match.pitchEffects.AddPlayerEffect(p, 28, dur);
                break;
            case 35:
                match.pitchEffects.AddPlayerEffect(p, 28, dur);
                break;

            // BASIC BALL
            case 1:
            case 4:
            case 14:
            case 19:
            case 20:
            case 25:

            // SLOW,JUMP IN R/RTV (RUNNERS)
            case 30:
            case 31:
            case 32:
                if (match.seController.inPlayback)
                {
                    match.pitchEffects.AddBallEffect(serial.abilityID);
                }
                break;

            case 200:

                p.currentObject.transform.GetChild(0).GetComponent<Animator>().SetTrigger("WinTackle");

                break;

            case 201:

                p.currentObject.transform.GetChild(0).GetComponent<Animator>().SetTrigger("LoseTackle");

                break;   
            default:
                break;
        }
        Debug.Log("Activated ability: " + AbilityCatalogue.GetConstantName(serial.abilityID)+ "  t: " 
                    + serial.time + "  player = " + serial.playerIndex);
    }

    private PlayersAffected GetPlayersAffectedByAbility(AbilityState ability, ConfigPowerCardData abilityData,
                                                            float radius, cMatch match, cTeam otherTeam)
    {
        PlayersAffected retVal = new PlayersAffected();

        List<cPlayer> players = null;
        List<cPlayer> otherPlayers = null;
        List<cPlayer> originPlayer = null;

        switch (abilityData.abilityDeployment)
        {
            case 1: // HITMAN / PULSE BASED
                players = new List<cPlayer>();
                otherPlayers = new List<cPlayer>();
                originPlayer = new List<cPlayer>();

                // go through the team looking for the activating player
                foreach (KeyValuePair<int, cPlayer> kvp in this.teamPos)
                {
                    cPlayer p = kvp.Value;
                    if (p.playerNum == ability.playerID)
                    {
                        players.Add(p);
                        originPlayer.Add(p);
                    }
                }

                // only adding one targeted player for the pulse
                List<int> enemies = otherTeam.getPlayersInCircle(originPlayer[0].getPosition(match.seController.GetLiveTime()), abilityData.powerCardRadius[0]);
                if (enemies.Count > 0)
                {
                    int[] closestPlayer = otherTeam.getClosestPlayers(originPlayer[0].getPosition(match.seController.GetLiveTime()), new List<int>());
                    otherPlayers.Add(otherTeam.players[closestPlayer[0]]);
                }
                break;

            case 2: // small area circle around this

                players = new List<cPlayer>();
                otherPlayers = new List<cPlayer>();
                originPlayer = new List<cPlayer>();

                v3d vPlayerPos = new v3d(0, 0, 0);

                v3d worldPos = match.seController.worldToPitch(new Vector3(ability.playedAtX, ability.playedAtY, ability.playedAtZ));

                originPlayer = null;
                players = GetPlayersInCircle(worldPos, radius);
                otherPlayers = otherTeam.GetPlayersInCircle(worldPos, radius);
                break;

            case 3: // SHARE ALL ACROSS TEAM - used by MARKED MAN ABILITY

                players = new List<cPlayer>();
                otherPlayers = new List<cPlayer>();
                originPlayer = new List<cPlayer>();

                // go through the team looking for the activating player
                foreach (KeyValuePair<int, cPlayer> kvp in this.teamPos)
                {
                    cPlayer p = kvp.Value;
                    if (p.playerNum == ability.playerID)
                    {
                        players.Add(p);
                        originPlayer.Add(p);
                    }
                }

                //for re-watch the ability target might no longer be inside the circle, share the ability amongst all targets.
                foreach (KeyValuePair<int, cPlayer> kvp in otherTeam.teamPos)
                {
                    otherPlayers.Add(kvp.Value);
                }
                break;

        }

        retVal.players = players;
        retVal.otherPlayers = otherPlayers;
        retVal.originPlayer = originPlayer;
        return retVal;
    }

    public void updateCards(float dt)
    {
        cMatch match = this.soccerEngine.match;
        int i = 0;
        List<cTeamCard> removed = new List<cTeamCard>();
        while (i < this.cardList.Count)
        {
            cTeamCard card = this.cardList[i];
            card.data[2] -= dt;
            if (card.data[2] <= 0)
            {
                removed.Add(this.cardList[i]);
                this.cardList.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        foreach (KeyValuePair<int, cPlayer> kvp in this.players)
        {
            cPlayer p = kvp.Value;
            p.updateCards(dt);
        }

        if (removed.Count != 0)
        {
            this.gkCardScales = new Dictionary<int, float>();
            this.ofCardScales = new Dictionary<int, float>();
            this.updateCardAttributes(removed);
        }
    }

    public void updateCardAttributes(List<cTeamCard> removed = null)
    {
        foreach (KeyValuePair<int, cPlayer> kvp in this.players)
        {
            cPlayer p = kvp.Value;
            if (p.teamPos == 1)
            {
                p.updateCardAttributes(this.gkCardScales);
            }
            else
            {
                p.updateCardAttributes(this.ofCardScales);
            }
        }
    }


    public void updatePower(float dt)
    {
        cMatch match = this.soccerEngine.match;
        foreach (KeyValuePair<int, cPlayer> kvp in this.playerCache)
        {
            cPlayer p = kvp.Value;
            p.workDone -= dt / p.rechargeSpeed;
            if (p.workDone < 0)
            {
                p.workDone = 0;
            }
        }
        float powerScale = 2f / 3f;
        if (match.clock < 60)
        {
            powerScale = 1f;
        }
        this.power += dt * powerScale;
        if (this.power > 10)
        {
            this.power = 10;
        }
    }

    public List<int> getIndependent(bool useTeamPos = false)
    {
        List<int> retVal = new List<int>();
        foreach (KeyValuePair<int, cPlayer> kvp in this.teamPos)
        {
            cPlayer p = kvp.Value;
            if (p.independent)
            {
                if (useTeamPos)
                {
                    retVal.Add(p.teamPos);
                }
                else
                {
                    retVal.Add(p.playerNum);
                }
            }
        }
        return retVal;
    }

    public void applyInput()
    {

        cMatch match = this.soccerEngine.match;
        v3d ballPos = match.ball.getPosition(0);
        this.forceAction = 0;
        debugAction--;

        cPlayer closePlayer = this.players[this.getClosePlayer(ballPos, 0)];

        foreach (var keyVal in this.players)
        {
            cPlayer p = keyVal.Value;
            if (match.engineState >= 100 || match.engineState == 2)
            {
                p.playerInput = null;
                p.clearIndependent();
                continue;
            }
            else if (p.playerInput != null)
            {
                match.print("BUTTON: " + this.homeAway + " " + p.playerNum + " " + p.playerInput.actionType);
                cPlayerInput pi = p.playerInput;
                v3d target = pi.targetLocation;
                float distBall = v3d.dist(ballPos, p.startPosition);
                float distTarg = v3d.dist(target, p.startPosition);
                if (pi.actionType == 2 && (distTarg < 8 || (distBall < 12 && match.teamInPlay != this.homeAway)))
                {
                    p.playerInput = null;
                    continue;
                }
                if (pi.actionType == 2 && p.teamPos == 1)
                {//cant run out of their own penalty area
                    cRect penArea = this.soccerEngine.places.penaltyArea[1];
                    if (pi.targetLocation.vx > -this.goalDirection * penArea.topLeft.vx - 6)
                    {
                        pi.targetLocation.vx = -this.goalDirection * penArea.topLeft.vx - 6;
                    }
                    if (pi.targetLocation.vy < penArea.topLeft.vy)
                    {
                        pi.targetLocation.vy = penArea.topLeft.vy;
                    }
                    else if (pi.targetLocation.vy > penArea.bottomRight.vy)
                    {
                        pi.targetLocation.vy = penArea.bottomRight.vy;
                    }
                }
                if (p.playerNum == match.playerOnBall && match.teamInPlay == this.homeAway)
                {
                    this.forceAction = pi.actionType;
                    this.forceActionPlayer = p.playerNum;
                    this.forceActionPos = v3d.clone(target);
                    this.forceActionTargetPlayer = pi.targetPlayerID;
                    if (this.forceAction != 2 || distTarg < 5)
                    {
                        p.playerInput = null;
                    }
                }
                else if (pi.actionType == 6)
                {//tackle
                    if (match.teamInPlay != this.homeAway && match.playerOnBall > 1 && !p.independent && p.teamPos > 1)
                    {
                        //get the ball's position 0.2s from now and hit it towards there.
                        v3d defTrg = match.teams[match.teamInPlay].players[match.playerOnBall].getPosition(0.2f);
                        match.print("TACKLE: " + match.teamInPlay + " " + match.playerOnBall + " " + defTrg.vx + ", " + defTrg.vy);
                        v3d defPos = p.getPosition(0);
                        defTrg = v3d.sub(defTrg, defPos, false);
                        float defTrgLen = v3d.length(defTrg);
                        //lets slide anyway
                        if (defTrgLen > 9) defTrgLen = 9;
                        defTrg = v3d.scale(v3d.normalize(defTrg), defTrgLen);
                        defTrg = v3d.add(defTrg, defPos, false);
                        p.move(defTrg, 1, 20, 0, 0, 10);

                        if (p.run.sections[p.run.numSections - 1].t > p.run.stop)
                        {
                            defTrgLen *= 1;
                        }
                        cRun.AddStop(p.run, 30f);
                        v3d pos = p.getPosition(p.run.stop);
                        cRun.addSection(p.run, p.run.stop, pos, new v3d(0, 0, 0));
                        p.run.stop += 0.5f;

                        p.setIndependent(indyTypes.SLIDING);
                        p.currentAction = 3;
                    }
                    p.playerInput = null;
                }
                else if (pi.actionType == 2)
                {
                    float speed = p.maxSpeed();
                    speed *= 1.25f;
                    p.move(target, 1, speed, 0, 0, 2);
                }
                else
                {
                    p.playerInput = null;
                    continue;
                }
            }
        }
    }

    
    private class PlayersAffected
    {
        public List<cPlayer> players;
        public List<cPlayer> otherPlayers;
        public List<cPlayer> originPlayer;
    }

    public class cDistSort
    {
        public cPlayer player;
        public float dist;

        public cDistSort(cPlayer player, float dist)
        {
            this.player = player;
            this.dist = dist;
        }
    }
}
