/*
 * Owns one match simulation: the constructor wires up the random source, match setup, pitch
 * landmarks, stats, movement and match objects, then sizes both goals. Pitch coordinates put the
 * centre spot at the origin with x running along the length, and the two ends are addressed either
 * as direction -1 and 1 or as array index 0 and 1. Also holds shared enums, a static skill-skew
 * table and small value holders.
 */
using UnityEngine;
using System.Collections.Generic;

public class cSoccerEngine
{
    public GameManager gameManager;

    /// <summary>
    /// The pitch is centred on the origin, so the goal lines sit at x = ±52 and the touchlines at y
    /// = ±39; inPenaltyArea and GetPointOnCircle hardcode 52 rather than reading pitchLength.
    /// </summary>
    public const float pitchLength = 104;
    public const float pitchWidth = 78;

    public enum actions
    {
        PASS = 1,
        DRIBBLE = 2,
        TACKLE = 3,
        INTERCEPT = 4,
        INTERCEPT_DRIBBLE = 5,
        SHOOT = 6,
        NONE = 7,
        CONTROL = 8,
        FOUL = 9,
        FAILED_TACKLE = 10,
        LONG_BALL = 11,
        HOLD_BALL = 12,
        WAIT_BALL = 13,
        CATCH_BALL = 14,
        SPACE_BALL = 15,
        STANDOFF = 16,
        CROSS = 17,
        OFFSIDE = 18,
        OWN_GOAL = 19
    }

    public enum celebTypes
    {
        DEFAULT = 0,
        POOL = 1,
        CONGA = 2,
        BEHINDGOAL = 3,
        BABY = 4,
    }



    public enum kickPlacements
    {
        TO_FEET = 1,
        FRONT_GOAL = 2,
        FRONT_GOALLINE = 3,
        FRONT_DIRECTION = 4,
        FRONT_POINT = 5,
        SHOT = 6
    }

    public enum goalTypes
    {
        OPEN_PLAY = 1,
        PENALTY = 2,
        OWN_GOAL = 300
    }

    public enum runTypes
    {
        SPEED = 1,
        TIME = 2,
        FAST = 3
    }

    public enum shotTypes
    {
        NULL = 0,
        KICK = 1,
        PLACED = 2,
        DRIVE = 3,
        HEADER = 4,
        CHIP = 5,
        VOLLEY = 6,
        FLYING_VOLLEY = 7,
        OVERHEAD_KICK = 8,
        BACKHEEL = 9,
        DIVING_HEADER = 10,
        NONE = 11
    }

    public enum shotAimHeight
    {
        LOW = 0,
        MIDDLE = 1,
        HIGH = 2
    }

    public enum shotAimWidth
    {
        LEFT = 0,
        MIDDLE = 1,
        RIGHT = 2
    }

    public enum specialShotTypes
    {
        NULL = 0,
        OPEN_PLAY = 1,
        FREE_KICK = 2,
        PEN = 3,
        CORNER = 4
    }
    public enum saveMethods
    {
        NULL = 0,
        NO_REACT = 1,
        EASY_MOVE_TO_POSITION = 2,
        DIVE = 3,
        RUN_AND_DIVE = 4,
        NO_REACT_BODY = 5
    }
    public enum chargeTypes
    {
        ABS_POSITION = 1,
        REL_POSITION = 2
    }

    /// <summary>
    /// Keyed by goal direction, -1 and 1; the constructor sets both to the club level from the game
    /// data.
    /// </summary>
    public Dictionary<int, int> managerLevel = new Dictionary<int, int>();

    public cMatch match;
    public cMatchStats matchStats;
    public cReferee referee;
    public cMatchSetup matchSetup ;
    public cMovement movement;
    public cRand rand;

    /// <summary>
    /// Keyed by goal direction -1 or 1 and written by scaleGoalSize.
    /// </summary>
    public Dictionary < int, v3d > goalSize = new Dictionary<int, v3d>();

    public enum formAddonTypes
    {
        GOAL = 1,
        YELLOW_CARD = 2,
        OWN_GOAL = 3,
        RED_CARD = 4
    }

    public enum formPlayerTypes
    {
        keeper = 1,
        defender = 2,
        midfield = 3,
        forward = 4
    }

    public cPlaces places = new cPlaces();

    /// <summary>
    /// Order matters: matchSetup must exist before createPlaces reads its dimensions, and places
    /// must be built before scaleGoalSize overwrites the post positions.
    /// </summary>
    public cSoccerEngine(int seed, GameManager gm, int tutorialIdx = 0)
    {
        gameManager = gm;
        rand = new cRand(seed);
        matchSetup = new cMatchSetup();

        createPlaces();

        movement = new cMovement(this);

        // create match stats
        matchStats = new cMatchStats();
        matchStats.init(this);

        movement = new cMovement(this);

        match = new cMatch();
        match.init(matchSetup, tutorialIdx, this);

        managerLevel[1]  = gm.gameData.clubData.level;
        managerLevel[-1] = gm.gameData.clubData.level;

        scaleGoalSize(1, 1);
        scaleGoalSize(-1, 1);
    }

    /// <summary>
    /// Sets the goal size for one end and moves that end's posts to y = -7.4 × scale and +7.4 ×
    /// scale, replacing the post positions createPlaces took from the setup dimensions. goalIdx
    /// maps direction -1 to index 0 and 1 to index 1.
    /// </summary>
    public void scaleGoalSize(int goalDir, float scale = 1)
    {
        ManagerLevelData levelData = gameManager.configData.configManagerLevel;
        goalSize[goalDir] = new v3d(0, 7.4f *scale, 2.5f);

        int goalIdx = (goalDir + 1) / 2;
        places.frontPost[goalIdx].vy = -goalSize[goalDir].vy;
        places.backPost[goalIdx].vy  =  goalSize[goalDir].vy;
    }

    /// <summary>
    /// Any value other than home, including null, yields home.
    /// </summary>
    public string otherTeam(string homeAway){
        if(homeAway == "home"){
            return "away";
        }
        return "home";
    }

    /// <summary>
    /// Tests whether a point lies in an ellipse centred on the goal-line centre at x = 52 ×
    /// goalDirection. The lateral offset is shrunk by 0.88 and the radius, penaltyAreaRadius minus
    /// delta, by 0.95, so the region reaches about 1.08 radii sideways but 0.95 radii lengthways. A
    /// positive delta shrinks the area, and a point exactly on the boundary counts as inside.
    /// </summary>
    public bool inPenaltyArea(v3d point, int goalDirection, float delta = 0)
    {
        cMatchSetup.cDimensions dims = matchSetup.dimensions;
        var penaltyDist = 52;
        var diameter = dims.penaltyAreaRadius - delta;
        var place = new v3d(penaltyDist*goalDirection, 0, 0);  // centre of the one we're checking
        v3d diff = v3d.sub(point, place, true);
        diff.vy *= 0.88f;
        diameter *= 0.95f;

        if (v3d.length(diff) > diameter)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns a point on roughly the ellipse inPenaltyArea tests, but only around the positive end
    /// at x = 52: x is scaled by 0.95 and y by 1.08, close to 0.95 / 0.88. The angle is in radians;
    /// 0 points past the goal line and π points back toward the centre spot.
    /// </summary>
    public v3d GetPointOnCircle(float delta, float angle)
    {
        float penaltyDist = 52;
        v3d penaltyPlace = new v3d(penaltyDist, 0, 0);
        cMatchSetup.cDimensions dims = matchSetup.dimensions;
        float diameter = dims.penaltyAreaRadius - delta;
        float x = penaltyPlace.vx + diameter * Mathf.Cos(angle) * 0.95f;
        float y = penaltyPlace.vy + diameter * Mathf.Sin(angle) * 1.08f;
        return new v3d(x, y, penaltyPlace.vz);
    }

    /// <summary>
    /// Builds fixed landmarks from the pitch constants and setup dimensions; the two-element end
    /// arrays hold the x = -52 end at index 0 and the x = 52 end at index 1.
    /// </summary>
    public void createPlaces()
    {
        float l = pitchLength;
        float w = pitchWidth;

        cMatchSetup.cDimensions dims = matchSetup.dimensions;

        float halfLength = l / 2;
        float halfWidth = w / 2;

        places.topCorner      = new v3d[]{new v3d(-halfLength, -halfWidth, 0), new v3d(halfLength, -halfWidth, 0)};
        places.bottomCorner   = new v3d[]{new v3d(-halfLength, halfWidth, 0), new v3d(halfLength, halfWidth, 0)};
        places.corner         = new v3d(halfLength, halfWidth, 0);
        places.centreSpot     = new v3d(0, 0, 0);
        places.goal           = new v3d[]{new v3d(-halfLength, 0, 0), new v3d(halfLength, 0, 0)};
        // penaltyspot and penaltyarea.x are distances measured in from the goal line;
        // penaltyarea.y is a full width centred on y = 0.
        places.penaltySpot    = new v3d[]{new v3d(dims.penaltyspot - halfLength, 0, 0), new v3d(halfLength - dims.penaltyspot, 0, 0)};
        places.penaltyArea    = new cRect[] { new cRect(new v3d(-halfLength, -dims.penaltyarea.y/2, 0), new v3d(dims.penaltyarea.x - halfLength, dims.penaltyarea.y / 2, 0)),
                                              new cRect(new v3d(halfLength - dims.penaltyarea.x, -dims.penaltyarea.y / 2, 0), new v3d(halfLength, dims.penaltyarea.y / 2, 0)) };
        // Front posts sit at negative y and back posts at positive y, half the setup goal width
        // out; scaleGoalSize later replaces these y values.
        places.frontPost      = new v3d[]{new v3d(-halfLength, -dims.goal.vy/2, 0), new v3d(halfLength, -dims.goal.vy / 2, 0)};
        places.backPost       = new v3d[]{new v3d(-halfLength, dims.goal.vy/2, 0), new v3d(halfLength, dims.goal.vy / 2, 0)};
        places.tunnel         = new v3d(0, 0,  0);
        places.subEntrance    = new v3d[]{new v3d(0, -halfWidth, 0), new v3d(0, -halfWidth, 0)};
        // Bench spots sit 7 either side of halfway and 5 beyond the y = -39 touchline, beside the
        // single substitution entrance point.
        places.bench          = new v3d[]{new v3d(-7, -halfWidth - 5, 0), new v3d(7, -halfWidth - 5, 0)};
    }

    /// <summary>
    /// Static and shared by all engines; each of the 31 entries is 1.5.
    /// </summary>
    public static Dictionary<string, float> skillSkews = new Dictionary<string, float>() {
        {"aerialAbility", 1.5f},
        {"aggression", 1.5f},
        {"composure", 1.5f},
        {"concentration", 1.5f},
        {"control", 1.5f},
        {"corners", 1.5f},
        {"creativity", 1.5f},
        {"crossing", 1.5f},
        {"dribbling", 1.5f},
        {"finishing", 1.5f},
        {"flair", 1.5f},
        {"freekicks", 1.5f},
        {"leadership", 1.5f},
        {"longPassing", 1.5f},
        {"longshots", 1.5f},
        {"marking", 1.5f},
        {"movement", 1.5f},
        {"pace", 1.5f},
        {"passing", 1.5f},
        {"penalties", 1.5f},
        {"positioning", 1.5f},
        {"stamina", 1.5f},
        {"strength", 1.5f},
        {"tackling", 1.5f},
        {"workrate", 1.5f},
        {"commandOfArea", 1.5f},
        {"distribution", 1.5f},
        {"handling", 1.5f},
        {"oneOnOnes", 1.5f},
        {"savingPenalties", 1.5f},
        {"shotStopping", 1.5f}
    };

}

/// <summary>
/// Pairs a player with a distance.
/// </summary>
public class cNearest
{
    public cPlayer player;
    public float dist;
    public cNearest(cPlayer player, float dist)
    {
        this.player = player;
        this.dist = dist;
    }
}

/// <summary>
/// Pairs a squad number with a time and a state that defaults to 0.
/// </summary>
public class cDeadballPlayerNum
{
    public int playerNum;
    public float time;
    public int state;
    public cDeadballPlayerNum(int playerNum, float time, int state = 0)
    {
        this.playerNum = playerNum;
        this.time = time;
        this.state = state;
    }
}

/// <summary>
/// Holds a best ratio, its index and a list of team positions.
/// </summary>
public class cInterceptors
{
    public float bestRatio;
    public int bestRatioIndex;
    public List<int> teamPosList;
    public cInterceptors(float bestRatio, int bestRatioIndex, List<int> teamPosList)
    {
        this.bestRatio = bestRatio;
        this.bestRatioIndex = bestRatioIndex;
        this.teamPosList = teamPosList;
    }
}

public class cClosestPlayer
{
    public cPlayer player;
    public float time;
    public cClosestPlayer(cPlayer player, float time)
    {
        this.player = player;
        this.time = time;
    }
}

/// <summary>
/// Pairs a player with an index and a space value that defaults to 0.
/// </summary>
public class cInterception
{
    public cPlayer player;
    public int index;
    public float space;
    public cInterception(cPlayer player, int index, float space = 0f)
    {
        this.player = player;
        this.index = index;
        this.space = space;
    }
}

/// <summary>
/// Bundles one input: action type, target location, acting and target player IDs, and power.
/// </summary>
public class cPlayerInput
{
    public int actionType;
    public v3d targetLocation;
    public int playerID;
    public int targetPlayerID;
    public int power;
    public cPlayerInput(int actionType, v3d targetLocation, int playerID, int targetPlayerID, int power)
    {
        this.actionType = actionType;
        this.targetLocation = targetLocation;
        this.playerID = playerID;
        this.targetPlayerID = targetPlayerID;
        this.power = power;
    }
}
