/*
 * Grades a tackle into a foul level from 0 to 4. Composure, relative speed and tackling style form
 * a danger score, a random number is raised to 100 / danger, and the result is bucketed against
 * four thresholds.
 */
using SimpleJSON;
using UnityEngine;

public class cReferee
{
    public cReferee()
    {

    }

    public static cFoulResult checkForFoul(cSoccerEngine soccerEngine, cPlayer tackledPlayer, cPlayer interceptPlayer, float time)
    {
        float minSkillDep = 0.5f;
        float maxSkillDep = 1f;

        cMatch match = soccerEngine.match;

        int cardState      = 235;
        int refState       = 0;
        cTeamTactics tt = match.getTeamTactics(match.teamInPlay, true);

        cSquad.cInstructions tactics = tt.inst;

        int tacklingStyle    = tactics.tacklingstyle;

        float velocityDist   = v3d.dist(cRun.vel(interceptPlayer.run, time), cRun.vel(tackledPlayer.run, time));

        float composureAtt   =  0;

        v3d  pos          = interceptPlayer.getPosition(time);
        v3d  ballPos      = match.ball.getPosition(time);

        if (ballPos.vz > 1.2) {
            composureAtt = interceptPlayer.currentAttributes[6];
        } else {
            composureAtt = interceptPlayer.currentAttributes[11];
        }
        // Maps the attribute linearly to 0.5 plus half its value, e.g. 0.4 becomes 0.7.
        composureAtt = minSkillDep + (maxSkillDep - minSkillDep) * composureAtt;

        float[] tackleStyleSeverity = new float[] { 0, 1, 20, 25, 50, 70 };
        float[] chancePerMat        = new float[] { 0.84f, 0.92f, 0.99f, 0.9985f };
        float random = soccerEngine.rand.Float();

        // tacklingStyle indexes a six-entry table, so values outside 0 to 5 throw.
        float danger        = 10 + (1 - composureAtt) * 10 + velocityDist * 0.3f + tackleStyleSeverity[tacklingStyle];

        // A larger danger lowers the exponent and pushes the value toward 1: danger 20 gives
        // random^5, so 0.9 becomes about 0.59.
        float foulValue     = UnityEngine.Mathf.Pow(random, 100 / danger);

        bool inPenaltyBox   = soccerEngine.inPenaltyArea(pos, tackledPlayer.team.goalDirection, 0);

        if (inPenaltyBox) {
            // Raising a value below 1 to the 21st power pulls it toward 0, so tackles in the box
            // land in lower levels.
            foulValue = UnityEngine.Mathf.Pow(foulValue, 21);
        }

        int matNum = 0;

        // Stops at the first threshold the value is below; a value at or above 0.9985 leaves
        // matNum at 4.
        for (matNum = 0; matNum < 4; matNum++) {
            if (foulValue < chancePerMat[matNum]) {
                break;
            }
        }
        int res = matNum;

        // Levels above 1 are capped to 1 for teamPos 1 and again in arena matches.
        if (interceptPlayer.teamPos == 1 && res > 1) {
            res = 1;
        }

        if (match.isArena && res > 1){
            res = 1;
        }

        return new cFoulResult(res, cardState, danger, refState);
    }
}
