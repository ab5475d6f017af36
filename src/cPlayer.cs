/*
 * Simulates one footballer in a match engine: setup skills become 0–1 attributes, adjusted by
 * cards, form and freshness, and movement is a cRun sampled by time. Each turn orchestrate settles
 * any pending foul, then selectAction collects scored candidate actions and picks one with
 * concentration-based noise, and orchestrate passes the chosen dictionary to the method that
 * performs it. Those methods kick match.ball as a p3d projectile, sample its path, ask the other
 * cTeam for interceptions, force runs on the players involved and return a cPlayResult.
 * prepareNextState rebases runs each interval, and setRun accepts only one run per interval until
 * removeRun.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;

using JSONObject = System.Collections.Generic.Dictionary<string, object>;
/// <summary>
/// Coordinates used throughout: the pitch spans x in ±52 and y in ±39, z is height, and
/// team.goalDirection is +1 or -1 for the x direction a team attacks. v3d.pitchPos with that
/// direction turns world positions into team space, where the attacked goal line sits at +52. A
/// teamPos of 1 is treated as the goalkeeper everywhere in this class.
/// </summary>
public class cPlayer
{
    /// <summary>
    /// Copied into and back out of cPlayerState by saveState and loadState along with the rest of
    /// the turn state.
    /// </summary>
    public cPlayerInput playerInput;

    /// <summary>
    /// Set by setFrozen and cleared by decFrozen or clearIndependent. frozenRefCount counts
    /// overlapping freezes, so the flag drops only when each one has been released, for example
    /// when timed cards with ID 8 or 12 run out in updateCards.
    /// </summary>
    public bool frozen;
    public int frozenRefCount;

    /// <summary>
    /// Marks a player whose movement is not planned by the normal turn logic. indyType says whether
    /// he is FROZEN (held in place by prepareNextState) or SLIDING (his run is chopped forward each
    /// interval). Independent players are left out of interceptFreeBallNew and excluded through
    /// team.getIndependent in interception checks. On bot teams, selectAction has them play the
    /// ball on at its current velocity.
    /// </summary>
    public bool independent;
    public indyTypes indyType;

    /// <summary>
    /// Timed cards on this player. updateCards counts down each card's data[2] and, when it reaches
    /// zero, removes the card and undoes its effect on the matching cards[] slot.
    /// </summary>
    public List<cTeamCard> cardList = new List<cTeamCard>();

    /// <summary>
    /// Reference-counted like frozen, through setNotackle and decNotackle. While set it doubles
    /// dribble speed and stops selectAction scoring passes, long balls, standoffs and space balls.
    /// In dribble and pass tackles a roll only happens when both players share the same notackle
    /// value.
    /// </summary>
    public bool notackle;
    public int notackleRefCount;

    public bool onPitch;
    /// <summary>
    /// Accumulated exertion. calcFreshness caps it at 1 and sets freshness to 1 minus it, so 0.25
    /// here gives freshness 0.75 and a reported fitness of 75.
    /// </summary>
    public float workDone;

    public SeFixtureInfo.SeFixtureInfoTeamData teamInfo;
    public cTeam team;

    /// <summary>
    /// playerNum identifies the player in his team. teamPos is his formation slot; it starts equal
    /// to playerNum and is reassigned by prepareNextState and setTeamPos.
    /// </summary>
    public int playerNum;
    public int teamPos;

    /// <summary>
    /// initState sets this to formationPosition minus 1; a value of 0 or less selects the
    /// goalkeeper attribute layout.
    /// </summary>
    public int posType = 1;

    public float deadTime;

    /// <summary>
    /// run is the current movement plan. oldRun is the plan it replaced in setRun, kept so
    /// removeRun can undo one replacement.
    /// </summary>
    public cRun run;
    public cRun oldRun;
    public bool runFromFormation;

    /// <summary>
    /// Position and velocity at the start of the current interval. move, standStill and
    /// getRotationToFaceGoal plan from these rather than from the run.
    /// </summary>
    public v3d startPosition;

    public v3d startVelocity;

    /// <summary>
    /// Last facing angle in radians, kept while the player is stationary so his facing does not
    /// snap to angle 0.
    /// </summary>
    public float lastRot;

    /// <summary>
    /// True once a run has been accepted this interval. setRun and move do nothing while it is set,
    /// so the first action to move a player wins until removeRun or the next interval clears it.
    /// </summary>
    public bool playerMoved;

    /// <summary>
    /// Copied from cMatchSetup.movements. walkRange and jogRange are the speed gaps walk-to-jog and
    /// jog-to-sprint.
    /// </summary>
    public float walkSpeed;
    public float jogSpeed;
    public float sprintSpeed;

    public float walkRange;
    public float jogRange;
    /// <summary>
    /// Match time when initState ran; getForm measures how far observed form has ramped in from
    /// here.
    /// </summary>
    public float startTime;
    /// <summary>
    /// Bonus or penalty added to the form average by updateFormAddons before getForm clamps the
    /// result to 3–10.
    /// </summary>
    public float formAddons;
    /// <summary>
    /// Set by move when a requested speed exceeds maxSpeed, to five times the ratio; asking for 1.2
    /// times top speed gives 6.
    /// </summary>
    public float effort;
    /// <summary>
    /// Action code chosen by the last orchestrate call, stored as a float.
    /// </summary>
    public float currentAction;

    /// <summary>
    /// One recharge timer and one percentage slot; UpdateAbilityRecharge counts the timer down to
    /// zero.
    /// </summary>
    public float[] abilitiesRecharge = new float[1];
    public int[] abilitiesPercentage = new int[1];

    /// <summary>
    /// Raw skill values for this player from teamInfo.players[playerNum]; initState passes each
    /// through skillSkew.
    /// </summary>
    public SeFixtureInfo.SePlayerInfo playerSetup;

    public bool justSubbed;

    public cSoccerEngine soccerEngine;

    public UnityEngine.GameObject currentObject;

    /// <summary>
    /// Form counters start at 1.5 successes out of 2.5 tries, a ratio of 0.6 that getForm scales to
    /// the neutral form of 6, so early results move form gradually.
    /// </summary>
    public float formSuccess = 1.5f;
    public float formTries = 2.5f;

    /// <summary>
    /// Base attributes from initState; currentAttributes holds them after card scaling and is what
    /// play reads.
    /// </summary>
    /// <summary>
    /// Names for indexes of fAttributes read outside the engine. Shooting accuracy is the
    /// finishing attribute (index 15); above 0.5 it widens the swingometer's inner sweet spot.
    /// </summary>
    public enum enumPlayerFlatAttributes
    {
        PLAYER_SHOOT_ACCURACY_50_PC_BONUS = 15
    }

    /// <summary>
    /// Both arrays hold 29 slots. initState fills 0–9 from general skills and either 10–27 from
    /// outfield skills or 10–16 from keeper skills; any slot not filled keeps 0.2, so index 15
    /// means finishing for outfielders but positioning for keepers.
    /// </summary>
    public float[] fAttributes = new float[29];
    public float[] currentAttributes = new float[29];

    /// <summary>
    /// 1 means fully fresh; recomputed from workDone by calcFreshness.
    /// </summary>
    public float freshness = 1.0f;
    public const float passPercentage = 1.0f;

    /// <summary>
    /// Eleven card modifier slots, each with a scale and an add value. Slots 0 and 9 scale
    /// acceleration and top speed, 8 dribbling, 5 pass speed and accuracy, 4 and 7 shot speed near
    /// and far from goal, 6 shot error, and a nonzero add on slot 3 fixes the shot score.
    /// updateCards calls remove on a slot when its timed card expires.
    /// </summary>
    public cCard[] cards = new cCard[11];

    /// <summary>
    /// Attribute index to multiplier from the last updateCardAttributes call.
    /// </summary>
    public Dictionary<int, float> cardScales;

    public string foot = "b";

    public float rechargeSpeed = 20.0f;

    /// <summary>
    /// Distance table for short passing, as flat (distance, score) pairs read by
    /// cGameutil.scoreFromArray with the pass length: -1 at 0 m, 0 at 3 m, 1 at 10 and 15 m, and
    /// back to 0 at 25 m.
    /// </summary>
    public float[] passDistShort = new float[]
    {
        0.0f, -1.0f,
        3.0f, 0.0f,
        10.0f, 1.0f,
        15.0f, 1.0f,
        25.0f, 0.0f,
        100.0f, 0
    };

    /// <summary>
    /// Mixed-passing distance table: the score of 1 holds from 10 to 20 m and is 0 again at 30 m.
    /// </summary>
    public float[] passDistMixed = new float[]
    {
        0.0f, -1.0f,
        3.0f, 0.0f,
        10.0f, 1.0f,
        20.0f, 1.0f,
        30.0f, 0.0f,
        100.0f, 0
    };

    /// <summary>
    /// Direct-passing distance table, also used for style 4 and unknown styles: 0 at 5 m, 1 from 15
    /// to 40 m, 0 at 100 m.
    /// </summary>
    public float[] passDistDirect = new float[]
    {
        0.0f, -1.0f,
        5.0f, 0.0f,
        15.0f, 1.0f,
        40.0f, 1.0f,
        100.0f, 0
    };

    /// <summary>
    /// Side tables are read with sideVec, the receiver's y in team space mapped from -39..39 to
    /// 0..1, and weighted by 30 in getBestPassScore. This one scores 1 at both touchlines and 0
    /// through the middle band 0.35–0.65.
    /// </summary>
    public float[] passSideBothFlanks = new float[]
    {
        0, 1, // start with fixed value
        0.25f, 0.5f,
        0.35f, 0.0f,
        0.65f, 0f,
        0.75f, 0.5f,
        100f, 1
    };

    /// <summary>
    /// Mirror of the both-flanks table: 1 through the central band 0.35–0.65 and 0 near either
    /// touchline.
    /// </summary>
    public float[] passSideMiddle = new float[]
    {
        0, 0,
        0.25f, 0f,
        0.35f, 1f,
        0.65f, 1f,
        0.75f, 0f,
        100f, 0f
    };

    /// <summary>
    /// Scores 0 for receivers with sideVec below 0.6 and 1 from 0.7 upward, favouring the high-y
    /// side in team space.
    /// </summary>
    public float[] passSideRightFlank = new float[]
    {
        0, 0f, // start with fixed value
        0.6f, 0f,
        0.7f, 1f,
        100f, 1f
    };

    /// <summary>
    /// Scores 1 for sideVec up to 0.3 and 0 from 0.4, favouring the low-y side in team space.
    /// </summary>
    public float[] passSideLeftFlank = new float[]
    {
        0, 1f, // start with fixed value
        0.3f, 1f,
        0.4f, 0f,
        100f, 0f
    };

    /// <summary>
    /// Progress tables are read with sidePos, the ball's x in team space mapped from -52..52 to
    /// 0..1, and multiplied by how far upfield or downfield the receiver is. Here, at sidePos 0.25
    /// and beyond, each metre gained forward adds 1 to the short-passing score, and 2 at sidePos 0.
    /// </summary>
    public float[] upfieldShort = new float[]
    {
        0.0f, 2f,
        0.25f, 1f,
        1f, 1f
    };

    /// <summary>
    /// Applied as minus distVec times the table value with distVec negative, so at sidePos 0 each
    /// metre back costs 2, between 0.35 and 0.8 going back costs nothing, and at 1 each metre back
    /// costs 1.
    /// </summary>
    public float[] downfieldShort = new float[]
    {
        0.0f, -2f,
        0.35f, 0f,
        0.8f, 0f,
        1f, -1f
    };

    /// <summary>
    /// Same values as upfieldShort, used for mixed passing.
    /// </summary>
    public float[] upfieldMixed = new float[]
    {
        0.0f, 2f,
        0.25f, 1f,
        1f, 1f
    };

    /// <summary>
    /// Backward-pass multiplier for mixed passing: at sidePos 0.2 each metre back adds 1, while
    /// from 0.8 on each metre back costs 2.
    /// </summary>
    public float[] downfieldMixed = new float[]
    {
        0.0f, -0.5f,
        0.2f, 1f,
        0.35f, 0f,
        0.8f, -2f,
        1f, -2f
    };

    /// <summary>
    /// Distance table for getBackPassScore: -1 at 0 m, 0 at 5 m, 1 from 10 m out.
    /// </summary>
    private float[] backpassDist = new float[]
    {
        0, -1,
        5, 0,
        10, 1,
        100, 1
    };

    private List<float> shotDist = new List<float>
    {
        0.0f, 1f,
        18f, 0.2f,
        28f, 0f
    };

    /// <summary>
    /// Reports whether a run was accepted this interval.
    /// </summary>
    public bool hasRun()
    {
        return playerMoved;
    }

    /// <summary>
    /// Binds the player to his team slot and engine, starts him with an empty run at the origin and
    /// full freshness, and gives every card slot a fresh cCard so later scale lookups find a card.
    /// Attributes stay at their defaults until initState runs.
    /// </summary>
    public cPlayer(cTeam team, SeFixtureInfo.SeFixtureInfoTeamData teamInfo, int playerNum, cSoccerEngine soccerEngine)
    {
        this.soccerEngine = soccerEngine;

        freshness = 1.0f;
        workDone = 0.0f;
        this.teamInfo = teamInfo;
        playerSetup = teamInfo.players[playerNum];
        this.team = team;
        this.playerNum = playerNum;
        teamPos = playerNum;
        deadTime = 0.0f;
        run = new cRun(new v3d(0.0f, 0.0f, 0.0f), new v3d(0.0f, 0.0f, 0.0f), 0.0f, null);
        oldRun = null;
        runFromFormation = false;
        startPosition = new v3d(0.0f, 0.0f, 0.0f);

        playerMoved = false;

        walkSpeed = cMatchSetup.movements["walk"];
        jogSpeed = cMatchSetup.movements["jog"];
        sprintSpeed = cMatchSetup.movements["sprint"];
        // Speed gaps between gaits; walk 2 and jog 5 would give a walkRange of 3.
        walkRange = jogSpeed - walkSpeed;
        jogRange = sprintSpeed - jogSpeed;
        startTime = 0.0f;

        this.formSuccess = 1.5f;
        this.formTries = 2.5f;
        this.formAddons = 0.0f;
        this.effort = 0.0f;

        for (int ctr = 0; ctr < 11; ++ctr)
            cards[ctr] = new cCard();
    }

    /// <summary>
    /// Resets the player for a new start: a zero run at the origin, startTime taken from the match
    /// clock, and both attribute arrays rebuilt from playerSetup. currentAttributes is overwritten
    /// with unscaled values, so card scaling from updateCardAttributes has to be applied again
    /// afterwards.
    /// </summary>
    public void initState()
    {
        run = new cRun(new v3d(0.0f, 0.0f, 0.0f), new v3d(0.0f, 0.0f, 0.0f), 0.0f, null);
        startPosition = new v3d(0.0f, 0.0f, 0.0f);
        startVelocity = new v3d(0.0f, 0.0f, 0.0f);
        playerMoved = false;
        startTime = soccerEngine.match.time;

        // formationPosition 1 gives 0 and the keeper branch below; any higher position uses the
        // outfield layout.
        posType = playerSetup.formationPosition - 1;

        // Default for every slot, left in place for indexes the chosen branch does not fill, such
        // as 17–27 for keepers and 28 for everyone.
        for (int ctr = 0; ctr < 29; ctr++)
            fAttributes[ctr] = 0.2f;
        // base
        freshness = 1.0f;

        fAttributes[0] = skillSkew(playerSetup.aggression);
        fAttributes[1] = skillSkew(playerSetup.composure);
        fAttributes[2] = skillSkew(playerSetup.concentration);
        fAttributes[3] = skillSkew(playerSetup.determination);
        fAttributes[4] = skillSkew(playerSetup.pace);
        fAttributes[5] = skillSkew(playerSetup.strength);
        fAttributes[6] = skillSkew(playerSetup.aerialAbility);
        fAttributes[7] = skillSkew(playerSetup.flair);
        fAttributes[8] = skillSkew(playerSetup.leadership);
        fAttributes[9] = skillSkew(playerSetup.longThrows);

        // Outfield layout for indexes 10–27; the keeper branch reuses 10–16 for its own skills, so
        // the same index means a different skill depending on posType.
        if (posType > 0)
        {
            fAttributes[10] = skillSkew(playerSetup.marking);
            fAttributes[11] = skillSkew(playerSetup.tackling);
            fAttributes[12] = skillSkew(playerSetup.positioning);

            fAttributes[13] = skillSkew(playerSetup.creativity);
            fAttributes[14] = skillSkew(playerSetup.movement);
            // shooting
            fAttributes[15] = skillSkew(playerSetup.finishing);
            fAttributes[16] = skillSkew(playerSetup.dribbling);
            fAttributes[17] = skillSkew(playerSetup.longshots);
            // technique
            fAttributes[18] = skillSkew(playerSetup.crossing);
            fAttributes[19] = skillSkew(playerSetup.control);
            fAttributes[20] = skillSkew(playerSetup.longPassing);
            fAttributes[21] = skillSkew(playerSetup.passing);
            // set pieces
            fAttributes[22] = skillSkew(playerSetup.corners);
            fAttributes[23] = skillSkew(playerSetup.freekicks);
            fAttributes[24] = skillSkew(playerSetup.penalties);
            // health
            fAttributes[25] = skillSkew(playerSetup.stamina);
            // extra
            fAttributes[26] = skillSkew(playerSetup.volleying);
            fAttributes[27] = skillSkew(playerSetup.workrate);
        }
        else
        {
            fAttributes[10] = skillSkew(playerSetup.commandOfArea);
            fAttributes[11] = skillSkew(playerSetup.distribution);
            fAttributes[12] = skillSkew(playerSetup.handling);
            fAttributes[13] = skillSkew(playerSetup.oneOnOnes);
            fAttributes[14] = skillSkew(playerSetup.shotStopping);
            fAttributes[15] = skillSkew(playerSetup.positioning);
            fAttributes[16] = skillSkew(playerSetup.savingPenalties);
        }

        // Play values start equal to the base values.
        for (int ctr = 0; ctr < 29; ctr++)
            currentAttributes[ctr] = fAttributes[ctr];
    }

    /// <summary>
    /// Maps a raw skill onto a 0–1 curve: scale by 0.05 then raise to 1.5, so 20 becomes 1.0, 10
    /// about 0.354 and 5 about 0.125, pushing mid-range skills down.
    /// </summary>
    public float skillSkew(float attr)
    {
        return Mathf.Pow(attr * 0.05f, 1.5f);
    }

    /// <summary>
    /// Counts every timed card down by dt and retires those that reach zero, undoing each card's
    /// effect by its ID. Most IDs clear one or two cards[] slots, IDs 8 and 12 release a freeze
    /// through decFrozen, and unlisted IDs are only removed from the list.
    /// </summary>
    public void updateCards(float dt)
    {
        cMatch match = soccerEngine.match;

        int ctr = 0;
        List<cTeamCard> removed = new List<cTeamCard>();

        // The index advances only when the card stays, because RemoveAt shifts the next card into
        // the current index; with three cards where the first expires, index 0 is checked twice.
        while (ctr < cardList.Count)
        {
            cTeamCard card = cardList[ctr];

            // data[2] holds the remaining time; with 1.0 left and dt 0.25 a card expires on its
            // fourth call.
            card.data[2] -= dt;

            if ((card.data[2]) <= 0.0f)
            {
                // IDs 1, 14, 19, 4, 25 and 20 clear the near-goal shot speed slot 4; 22, 10 and 23
                // the pass slot 5; 24, 6 and 5 the dribbling slot 8; 13, 7, 0, 3, 9 and 11 slots 0
                // and 10; 15 slot 9; 26 and 18 slot 0.
                if (card.ID == 1)
                {
                    cards[4].remove();
                }
                else if (card.ID == 14)
                {
                    cards[4].remove();
                }
                else if (card.ID == 19)
                {
                    cards[4].remove();
                }
                else if (card.ID == 4)
                {
                    cards[4].remove();
                }
                else if (card.ID == 25)
                {
                    cards[4].remove();
                }
                else if (card.ID == 20)
                {
                    cards[4].remove();
                }

                else if (card.ID == 22)
                {
                    cards[5].remove();
                }
                else if (card.ID == 10)
                {
                    cards[5].remove();
                }
                else if (card.ID == 23)
                {
                    cards[5].remove();
                }

                else if (card.ID == 24)
                {
                    cards[8].remove();
                }
                else if (card.ID == 6)
                {
                    cards[8].remove();
                }
                else if (card.ID == 5)
                {
                    cards[8].remove();
                }

                else if (card.ID == 13)
                {
                    cards[0].remove();
                    cards[10].remove();
                }
                else if (card.ID == 7)
                {
                    cards[0].remove();
                    cards[10].remove();
                }
                else if (card.ID == 0)
                {
                    cards[0].remove();
                    cards[10].remove();
                }

                else if (card.ID == 15)
                {
                    cards[9].remove();
                }

                else if (card.ID == 8)
                {
                    decFrozen();
                }
                else if (card.ID == 12)
                {
                    decFrozen();
                }

                else if (card.ID == 3)
                {
                    cards[0].remove();
                    cards[10].remove();
                }

                else if (card.ID == 9)
                {
                    cards[0].remove();
                    cards[10].remove();
                }
                else if (card.ID == 11)
                {
                    cards[0].remove();
                    cards[10].remove();
                }

                else if (card.ID == 26)
                {
                    cards[0].remove();
                }

                else if (card.ID == 18)
                {
                    cards[0].remove();
                }

                removed.Add(cardList[ctr]);
                cardList.RemoveAt(ctr);

            }
            else
            {
                ctr++;
            }
        }
    }

    /// <summary>
    /// Rebuilds cardScales from teamChanges and recomputes each listed attribute from its unscaled
    /// base, so applying 1.2 twice gives base times 1.2, not 1.44. Indexes not in teamChanges keep
    /// whatever currentAttributes already holds, a null teamChanges changes nothing, and a key
    /// outside 0–28 throws IndexOutOfRangeException.
    /// </summary>
    public void updateCardAttributes(Dictionary<int, float> teamChanges, List<cTeamCard> removed = null)
    {
        string playerType = "outfield";
        if (this.teamPos == 1)
            playerType = "gk";

        cardScales = new Dictionary<int, float>();
        if (teamChanges != null)
        {
            foreach (KeyValuePair<int, float> item in teamChanges)
                cardScales[item.Key] = item.Value;
        }

        foreach (KeyValuePair<int, float> item in cardScales)
        {
            int index = item.Key;
            currentAttributes[index] = fAttributes[index] * cardScales[index];
        }
    }

    /// <summary>
    /// Classifies the player for form tracking: 1 for teamPos 1, otherwise by the x of his slot in
    /// team.formationMetres, 2 below 20, 3 below 80 and 4 from 80 up; a slot at x 50 gives 3.
    /// </summary>
    public int getPlayerType()
    {
        float pos = team.formationMetres[teamPos].x;
        int type = 4;

        if (teamPos == 1)
            type = 1;
        else if (pos < 20.0f)
            type = 2;
        else if (pos < 80.0f)
            type = 3;

        return type;
    }

    /// <summary>
    /// Turns the success ratio into a 3–10 form score. The ratio is scaled to 0–10 and blended in
    /// from the neutral 6 as play goes on: the ramp is (time - startTime) × 0.02 / 60, reaching 1
    /// after 3000 time units. Example: 3.5 successes in 4.5 tries gives 7.78; halfway up the ramp
    /// that is 6 + 1.78 × 0.5 = 6.89, then formAddons is added and the sum clamped to 3–10.
    /// </summary>
    public float getForm(float time)
    {
        float formAvg = 6.0f;

        if (formTries > 0.0f)
        {
            float formRatio = (formSuccess / formTries) * 10.0f;
            float formRamp = Mathf.Min((time - startTime) * 0.02f / 60.0f, 1.0f);
            formAvg = 6.0f + (formRatio - 6.0f) * formRamp;
        }

        formAvg = Mathf.Max((Mathf.Min(formAvg + formAddons, 10.0f)), 3.0f);
        
        return formAvg;
    }

    /// <summary>
    /// Counts an attempt only when type equals getPlayerType, so callers tag events by role: keeper
    /// catches and deflections use 1, tacklers 2, passes 3 and shots 4, and a defender's shot
    /// leaves his form untouched.
    /// </summary>
    public void updateForm(int type, bool success)
    {
        int playerType = getPlayerType();
        if (playerType == type)
        {
            formTries += 1.0f;
            if (success)
                formSuccess += 1.0f;
        }
    }

    public int getPlayerNum()
    {
        return playerNum;
    }

    /// <summary>
    /// Adjusts formAddons by event: type 1 adds 1 every time, while types 2, 3 and 4 subtract 1, 1
    /// and 2 only when rand.Float() exceeds 0.8, 0.5 and 0.9 respectively; other types change
    /// nothing.
    /// </summary>
    public void updateFormAddons(int type)
    {
        if (type == 1)
        {
            formAddons += 1.0f; // goals 
        }
        else if (type == 2)
        {
            if (soccerEngine.rand.Float() > 0.8f)
                formAddons -= 1.0f; // missed goals and shots 
        }
        else if (type == 3)
        {
            if (soccerEngine.rand.Float() > 0.5f)
                formAddons -= 1.0f; // misplaced passes and tackles  
        }
        else if (type == 4)
        {
            if (soccerEngine.rand.Float() > 0.9f)
                formAddons -= 2.0f; // backpasses that go to opposing player
        }
    }

    /// <summary>
    /// Finds the first sampled ball point the player can reach in time. It walks idxList[0..first],
    /// treating each entry as an index into posList at time index × timeStep, and returns the
    /// position in idxList of the first reachable sample, or the negated ground distance to the
    /// last sample checked when none is reachable. perfectPass feeds a non-negative result straight
    /// back into idxList, so it is a list position, not a sample index.
    /// </summary>
    public float interceptPointList(List<int> idxList, v3d[] posList, int first, float timeStep, float tolerance, float speed = 0.0f)
    {
        // Reach is judged from the player's position and velocity at interval time 0, with speed
        // capped at speed or, when 0 is passed, at maxSpeed.
        float accel = maxAccel();

        v3d myStart = getPosition(0.0f);
        v3d myVel = cRun.vel(run, 0.0f);

        float dist0 = 0.0f;

        float speedVal = speed;

        if(speedVal == 0.0f)
            speedVal = maxSpeed();

        for (int ctr = 0; ctr <= first; ++ctr)
        {
            int idx = idxList[ctr];
            v3d myVec = v3d.sub(posList[idx], myStart, true);
            myVec.vz = 0.0f;
            dist0 = v3d.length(myVec);

            // Standing exactly on the sample counts as reaching it at once.
            if (dist0 == 0.0f)
                return ctr;

            float time = idx * timeStep;

            // Quick reject: even full speed for the whole time cannot cover the gap.
            if (speedVal * time >= dist0)
            {
                float backDist;
                float frontDist = 0.0f;

                // dotVal is the part of the current velocity pointing at the sample, capped at top
                // speed; the player accelerates at accel up to top speed and then holds it.
                // Example: dotVal 3, top speed 9, accel 8 and time 1 give decelTime 0.75 and
                // frontDist 2.25 + 2.25 + 2.25 = 6.75 m.
                float dotVal = v3d.dot(myVec, myVel) / dist0; 
                if (dotVal > speedVal)
                    dotVal = speedVal;

                float decelTime = (speedVal - dotVal) / accel;
                if (decelTime >= time)
                {
                    frontDist = dotVal * time + 0.5f * accel * time * time;
                }
                else
                {
                    frontDist = dotVal * decelTime + 0.5f * accel * decelTime * decelTime +
                                        (time - decelTime) * (dotVal + accel * decelTime);
                }

                // tolerance grows with the sample index, so later samples are judged more
                // generously; 0.1 adds 2 m at index 20.
                if ((frontDist + tolerance * idx) > dist0)
                {
                    // When the player is moving away (negative dotVal), backDist is his signed
                    // travel along the line after braking and running back, otherwise 0; the
                    // sample is accepted when dist0 exceeds it.
                    if (dotVal < 0.0f)
                    {
                        decelTime = (speedVal + dotVal) / accel;
                        if (decelTime >= time)
                        {
                            backDist = dotVal * time - 0.5f * accel * time * time;
                        }
                        else
                        {
                            backDist = dotVal * decelTime - 0.5f * accel * decelTime * decelTime +
                                                (time - decelTime) * (dotVal - accel * decelTime);
                        }
                    }
                    else
                        backDist = 0.0f;

                    if (dist0 > backDist)
                        return ctr;
                }
            }
        }

        return -dist0;
    }

    /// <summary>
    /// Checks whether the player's already planned run, not his possible reach, passes within
    /// tolerance of any sample in idxList[0..first]. The first hit gives this player the ball at
    /// that sample's time with engine state 16 and action 4; null means the run never came close
    /// enough.
    /// </summary>
    public cPlayResult sliderInterceptPointList(List<int> idxList, v3d[] posList, int first, float timeStep, float tolerance, float speed = 0.0f)
    {
        for (int ctr = 0; ctr <= first; ++ctr)
        {
            int idx = idxList[ctr];
            float time = idx * timeStep;
            v3d myPos = getPosition(time);

            float dist0 = v3d.dist(myPos, posList[idx]);

            if (dist0 < tolerance)
            {   // Game over. givePlayerBall
                return new cPlayResult() { t = time, engineState = 16, engineStateInfo = null, teamInPlay = team.homeAway, action = 4, playerOnBall = playerNum };
            }
        }

        return null;
    }

    /// <summary>
    /// Single-point yes/no reach test used by interceptPointGen and interceptPointGenSingle: the
    /// point must be within top speed × t and within the distance the player can cover along the
    /// line plus tolerance. When he is already moving toward it, backDist is where braking and
    /// reversing would leave him, and the point is accepted only if it is no nearer than that minus
    /// tolerance.
    /// </summary>
    public bool interceptPoint(v3d ballPos, float t, float tolerance)
    {
        float accel = maxAccel();
        float speed = maxSpeed();

        v3d myPos = getPosition(0.0f);
        v3d myVel = run.vel(0.0f);

        v3d myVec = v3d.sub(ballPos, myPos, true);
        myVec.vz = 0.0f;

        float dist0 = v3d.length(myVec);
        if (dist0 == 0.0f)
            return true;

        if (speed * t >= dist0)
        {
            float backDist;
            float frontDist = 0.0f;

            float dotVal = v3d.dot(myVec, myVel) / dist0;
            if (dotVal > speed)
                dotVal = speed;

            float decelTime = (speed - dotVal) / accel;
            if (decelTime >= t)
            {
                frontDist = dotVal * t + 0.5f * accel * t * t;
            }
            else
            {
                frontDist = dotVal * decelTime + 0.5f * accel * decelTime * decelTime + (t - decelTime) * (dotVal + accel * decelTime);
            }

            if ((frontDist + tolerance) > dist0)
            {
                if (dotVal > 0.0f)
                {
                    decelTime = (speed + dotVal) / accel;
                    if (decelTime >= t)
                    {
                        backDist = dotVal * t - 0.5f * accel * t * t;
                    }
                    else
                    {
                        backDist = dotVal * decelTime - 0.5f * accel * decelTime * decelTime + (t - decelTime) * (dotVal - accel * decelTime);
                    }
                }
                else
                    backDist = 0.0f;

                if ((backDist - tolerance) < dist0)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Dive variant used by shoot to choose a save point: it has no top-speed precheck and returns
    /// a number instead of a bool. Inside the reach band it returns (dist0 minus the middle of
    /// frontDist and backDist) / t, the offset from the band's centre per second; 0 means already
    /// on the point and -1 means out of reach. shoot keeps the smallest non-negative value.
    /// </summary>
    public float interceptPointDive(v3d ballPos, float t, float tolerance)
    {
        float accel = maxAccel();
        float speed = maxSpeed();

        v3d myPos = getPosition(0.0f);
        v3d myVel = run.vel(0.0f);

        v3d myVec = v3d.sub(ballPos, myPos, true);
        myVec.vz = 0.0f;

        float dist0 = v3d.length(myVec);
        if (dist0 == 0.0f)
            return 0.0f;

        float backDist;
        float frontDist = 0.0f;

        float dotVal = v3d.dot(myVec, myVel) / dist0;
        if (dotVal > speed)
            dotVal = speed;

        float decelTime = (speed - dotVal) / accel;
        if (decelTime >= t)
        {
            frontDist = dotVal * t + 0.5f * accel * t * t;
        }
        else
        {
            frontDist = dotVal * decelTime + 0.5f * accel * decelTime * decelTime + (t - decelTime) * (dotVal + accel * decelTime);
        }

        if ((frontDist + tolerance) > dist0)
        {
            decelTime = (speed + dotVal) / accel;
            if (decelTime >= t)
            {
                backDist = dotVal * t - 0.5f * accel * t * t;
            }
            else
            {
                backDist = dotVal * decelTime - 0.5f * accel * decelTime * decelTime + (t - decelTime) * (dotVal - accel * decelTime);
            }
            
            if ((backDist - tolerance) < dist0)
                return (dist0 - (frontDist + backDist) / 2.0f) / t;
        }

        return -1.0f;
    }

    /// <summary>
    /// Traces a free ball step by step and finds who gets it first among players. Each step writes
    /// the projectile's position into match.ball.posList, and samples below 2.5 m are added to
    /// idxList and tested with interceptPoint. The first player able to reach becomes player0,
    /// replaced by a nearer teammate able to reach at that step; the nearest opponent reaching at
    /// that step becomes player1, and tracing continues while player0 can still reach later
    /// samples. The result carries both players, the first and last sample indexes, or a collision
    /// when the ball goes out untouched.
    /// </summary>
    public cInterceptPointGenResult interceptPointGen(p3d projectile, List<cPlayer> players, float timeStep, float tolerance, string pruneUp = "")
    {
        cMatch match = soccerEngine.match;
        int[] idxList = new int[6000];
        int idxCount = 0;

        // init vars
        v3d ballPos = v3d.clone(projectile.vInitPosition);
        // ballPoints is the ball's own position buffer, so each trace overwrites the previous one
        // and callers read their results before the next trace.
        v3d[] ballPoints = match.ball.posList;
        v3d.copy(ballPos, ballPoints[0]);

        cInterceptPointGenResult result = new cInterceptPointGenResult();

        cPlayer interceptPlayer0 = null;
        int index0 = 0;
        cPlayer interceptPlayer1 = null;
        bool keepGoing = false;
        int numPlayers = players.Count;

        // Pitch half-size and the highest point a player can play; a ball starting outside the
        // pitch sets startBall so its first sample skips the boundary test.
        float maxX = 52.0f;
        float maxY = 39.0f;
        float floor = 2.5f;

        bool startBall = false;

        if (Mathf.Abs(ballPos.vx) > maxX ||
            Mathf.Abs(ballPos.vy) > maxY)
        {
            startBall = true;
        }

        int idx = 1;
        float time = timeStep;

        while (true)
        {
            keepGoing = false;

            ballPos = projectile.position(time);

            // Gives up after sample 598 with no player and no collision.
            if (idx > 598)
            {
                result.player0 = null;
                result.collInfo = null;
                result.idxList = idxList;
                result.ballPoints = ballPoints;
                return result;
            }

            v3d.copy(ballPos, ballPoints[idx]);

            // A pruneUp team name is kept only while the ball rises; once vertical velocity is
            // zero or negative it is cleared and that team may play the ball again. A pruneUp of
            // "both" matches no team but, below, skips every low sample while the ball rises.
            if (pruneUp != string.Empty)
            {
                v3d ballVel = projectile.velocity(time);
                if (ballVel.vz <= 0.0f)
                    pruneUp = string.Empty;
            }

            // Any active forcefield forces the collision test at every step, not only outside the
            // pitch.
            bool outside = Mathf.Abs(ballPos.vx) > maxX ||
                Mathf.Abs(ballPos.vy) > maxY ||
                match.forcefields.Count > 0;

            if (outside)
            {
                // The collision test runs on the segment from the previous sample to this one,
                // starting at time - timeStep.
                if (!startBall)
                {
                    // if we're not in the pitch, check for post collisions, etc, and return early
                    v3d[] thePts = new v3d[] { ballPoints[idx - 1], ballPos };
                    cCollisionInfo collInfo = p3d.collidePoints(thePts, match.ball, 2, soccerEngine, true, timeStep, time - timeStep);

                    if (collInfo != null)
                    {
                        // If someone already reached the ball before it went out, that
                        // interception is returned instead of the collision.
                        if (interceptPlayer0 != null)
                        {
                            result.player0 = interceptPlayer0;
                            result.player1 = interceptPlayer1;
                            result.index0 = index0;
                            result.index1 = idx;
                            result.idxList = idxList;
                            result.ballPoints = ballPoints;
                        }
                        else
                        {
                            result.player0 = null;
                            result.collInfo = collInfo;
                            result.idxList = idxList;
                            result.ballPoints = ballPoints;
                        }

                        return result;
                    }
                }
            }

            // Only the first sample is exempt from the boundary test.
            startBall = false;

            if (ballPos.vz < floor &&
                pruneUp != "both")
            {
                // add to the index list
                idxList[idxCount++] = idx;

                // loop through the players - if player0 isn't set, check if it can be set, otherwise check for player1
                for (int ctr = 0; ctr < numPlayers; ctr++)
                {
                    cPlayer thePlayer = players[ctr];

                    // Once player0 is chosen his teammates are skipped; later samples only check
                    // whether player0 still reaches and whether an opponent can.
                    if ((interceptPlayer0 != null) && 
					    (thePlayer != interceptPlayer0) && 
					    (interceptPlayer0.team == thePlayer.team))
                        continue;

                    if ((thePlayer.team.homeAway == pruneUp))
                        continue;

                    // tolerance × idx widens the test for later samples; interceptFreeBallNew
                    // passes 0, so there it has no effect.
                    if (thePlayer.interceptPoint(ballPos, time, tolerance * idx))
                    {
                        // A keeper only counts where soccerEngine.inPenaltyArea accepts the point
                        // for the direction opposite to his team's attack.
                        if ((thePlayer.teamPos == 1) && // keeper
                            (!soccerEngine.inPenaltyArea(ballPos, -thePlayer.team.goalDirection, 0.0f)))
                            continue;

                        if (interceptPlayer0 == null)
                        {
                            index0 = idx;
                            keepGoing = true;

                            interceptPlayer0 = thePlayer;

                            // Distance from each candidate's current position decides who among
                            // those able to reach is nearest; the keeper gets 3 m off his
                            // distance, so a keeper 8 m away beats a defender 6 m away.
                            float bestPlayerDist = v3d.dist(ballPos, thePlayer.getPosition(0.0f));
						
                            if(thePlayer.teamPos == 1) 
                                bestPlayerDist -= 3.0f;

                            float bestOpponentDist = 10000.0f;

                            // scan the rest of the players, update the teammate 
                            for (int ctr2 = ctr + 1; ctr2 < numPlayers; ctr2++)
                            {
                                // Only players after ctr in the list are compared, since earlier
                                // ones already failed the reach test at this sample.
                                cPlayer otherPlayer = players[ctr2];
                                float playerDist = v3d.dist(ballPos, otherPlayer.getPosition(0.0f));

                                if (interceptPlayer0.team == otherPlayer.team)
                                {
                                    if (playerDist < bestPlayerDist)
                                        if (otherPlayer.interceptPoint(ballPos, time, tolerance * idx))
                                        {
                                            bestPlayerDist = playerDist;
                                            interceptPlayer0 = otherPlayer;
                                        }
                                }
                                else
                                {
                                    if (playerDist < bestOpponentDist)
                                        if (otherPlayer.interceptPoint(ballPos, time, tolerance * idx))
                                        {
                                            bestOpponentDist = playerDist;
                                            interceptPlayer1 = otherPlayer;
                                        }
                                }
                            }

                            // An opponent reaching at the same sample as player0 ends the search
                            // for this sample.
                            if (interceptPlayer1 != null) // we already have both a teammate and an opponent
                                break;
                        }
                        else if (thePlayer == interceptPlayer0)
                        {
                            // player0 still able to reach at this later sample keeps the trace
                            // going, so index1 ends as his last reachable sample.
                            keepGoing = true;
                        }
                        else
                        {
                            // An opponent reaching at a later sample than index0 is recorded and
                            // the loop stops; the exit test below then drops him because idx is
                            // past index0.
                            interceptPlayer1 = thePlayer;
                            break;
                        }
                    }
                }
            }

            // Returns when an opponent is found, when player0 could not reach this sample or it
            // was above the floor (keepGoing false), or after 400 samples, in which case index1 is
            // reset to index0.
            if ((interceptPlayer1 != null) ||
                ((interceptPlayer0 != null) && (!keepGoing || (idx > 400))))
            {
                //  make sure we're not returning interceptPlayer1 incorrectly here, as right at the start we may not have set index0 yet
                if (idx > index0)
                    interceptPlayer1 = null;

                if (idx > 400)
                    idx = index0;

                result.player0 = interceptPlayer0;
                result.player1 = interceptPlayer1;
                result.index0 = index0;
                result.index1 = idx;
                result.idxList = idxList;
                result.ballPoints = ballPoints;

                return result;
            }

            time += timeStep;
            idx++;
        }
    }

    /// <summary>
    /// Single-player trace used to test passes. It samples the projectile into match.ball.posList
    /// until this player can reach a sample below 2.5 m ("hit" true), the ball leaves the pitch
    /// unless it started outside, or 598 samples pass, and returns hit, the low-sample indexes and
    /// the buffer. With pruneUp true, samples are skipped while the ball still rises; the default
    /// tolerance of 0 keeps tolerance × idx from widening the test.
    /// </summary>
    public JSONObject interceptPointGenSingle(p3d projectile, float timeStep, float tolerance = 0.0f, bool pruneUp = false)
    {
        List<int> idxList = new List<int>();
        // init vars
        v3d ballPos = v3d.clone(projectile.vInitPosition);
        v3d[] ballPoints = soccerEngine.match.ball.posList;
        v3d.copy(ballPos, ballPoints[0]);

        float maxX = 52.0f;
        float maxY = 39.0f;
        float floor = 2.5f;

        bool startBall = false;

        if (Mathf.Abs(ballPos.vx) > maxX ||
            Mathf.Abs(ballPos.vy) > maxY)
        {
            startBall = true;
        }

        int idx = 1;
        float time = timeStep;

        while (true)
        {
            ballPos = projectile.position(time);

            if (idx > 598)
                return new JSONObject() { { "hit", false }, { "idxList", idxList }, { "ballPoints", ballPoints } };

            v3d.copy(ballPos, ballPoints[idx]);

            if (pruneUp)
            {
                v3d ballVel = projectile.velocity(time);
                if (ballVel.vz <= 0.0f)
                    pruneUp = false;
            }

            bool outside = Mathf.Abs(ballPos.vx) > maxX ||
                Mathf.Abs(ballPos.vy) > maxY;

            if (outside)
            {
                if (!startBall)
                {
                    return new JSONObject() { { "hit", false }, { "idxList", idxList }, { "ballPoints", ballPoints } };
                }
            }
            else
            {
                startBall = false;
            }

            if (ballPos.vz < floor && !pruneUp)
            {
                // add to the index list
                idxList.Add(idx);

                if (interceptPoint(ballPos, time, tolerance * idx))
                    return new JSONObject() { { "hit", true }, { "idxList", idxList }, { "ballPoints", ballPoints } };
            }

            time += timeStep;
            idx++;
        }
    }

    /// <summary>
    /// Estimates how long the player needs to reach vPoint from his state at interval 0. The trip
    /// is a speed-change phase, reaching top speed or braking down to it, then a cruise at top
    /// speed; distToBrake holds the phase duration in seconds. Example with speed 0 toward the
    /// point, top speed 9 and accel 8: the phase lasts 1.125 s over 5.06 m, so 20 m takes 1.125 +
    /// 14.94 / 9 ≈ 2.79 s, while 4 m is reached within the phase in sqrt(2 × 8 × 4) / 8 = 1 s.
    /// </summary>
    public float getInterceptPointTime(v3d vPoint)
    {
        v3d dirVec;
        float speed;
        float distToPoint;
        float distToBrake;

        // Calc variables
        float accel = maxAccel();
        float maxSpeed2 = maxSpeed();

        // Calc vector and distance to point
        dirVec = v3d.sub(vPoint, getPosition(0.0f), true);
        distToPoint = v3d.length(dirVec);

        if (distToPoint == 0.0f)
            return 0;

        // Normalize vector
        v3d.scale(dirVec, 1.0f / distToPoint, false);

        // Calc current speed in correct direction
        speed = v3d.dot(getVelocity(0.0f), dirVec);

        // Calc distance to decelerate or to build up speed
        distToBrake = (maxSpeed2 - speed) / accel;

        // Already above top speed along the line: the duration is made positive and the
        // acceleration negative, so the phase brakes down to top speed.
        if (distToBrake < 0)
        {
            distToBrake *= -1;
            accel *= -1;
        }

        float maxDist = distToBrake * speed + 0.5f * accel * distToBrake * distToBrake;

        float resultTime = 0.0f;
        if (maxDist < distToPoint)
        {   // start with accel or braking
            resultTime = distToBrake + (distToPoint - maxDist) / maxSpeed2;
        }
        else
        {   // start with coasting or turning
            resultTime = (-speed + Mathf.Sqrt(speed * speed + 2.0f * accel * distToPoint)) / accel;
        }

        return resultTime;
    }

    /// <summary>
    /// Predicts where this player will be when a pass from ballPos arrives. Three fixed-point
    /// rounds alternate between his planned position at tOffset and the ball's flight time to it:
    /// kick speed grows linearly from minSpeed at 0 m to maxSpeed at 60 m, as in calcKick, and with
    /// drag k = 0.06 / ball mass the time to cover d at speed v is -ln(1 - d·k / v) / k. Example: k
    /// 0.1, v 20 and d 30 give guess 0.85 and about 1.63 s.
    /// </summary>
    public v3d receiveBall(v3d ballPos, float minSpeed, float maxSpeed, float[] retTime = null)
    {
        float tOffset = 0.0f;
        v3d result = null;
        float playerSpeed;
        float distance;

        for (int score = 0; score < 3; score++)
        {   // Iterate a few times to find the intercept time
            result = cRun.position(this.run, tOffset);
            v3d v = v3d.sub(ballPos, result, true);
            distance = v3d.getLengthXY(v);

            playerSpeed = minSpeed + (distance / 60.0f) * (maxSpeed - minSpeed);
            float drag = 0.06f;
            float k = drag / soccerEngine.match.ball.movement.mass; // Drag

            // Time for ball to travel 'distance' at 'playerSpeed'
            float guess = 1.0f - distance * k / playerSpeed;

            // Clamp to 0.1 - possible divide by 0 below
            if (guess <= 0.1f)
                guess = 0.1f;

            // With the guess floored at 0.1, flight time is capped at about 2.30 / k.
            tOffset = -Mathf.Log(guess) / k;
        }
        // retTime receives the flight time from the last round, computed from the position that is
        // returned.
        if (retTime != null)
            retTime[0] = tOffset;

        return result;
    }

    /// <summary>
    /// Clamps pos in place to the pitch rectangle x ±52, y ±39; z is untouched.
    /// </summary>
    public void clampToPitch(v3d pos, float delta = 0.0f)
    {
        float fullX = 52.0f;
        float fullY = 39.0f;

        if (pos.vx < -fullX)
            pos.vx = -fullX;
        else if (pos.vx > fullX)
            pos.vx = fullX;

        if (pos.vy < -fullY)
            pos.vy = -fullY;
        else if (pos.vy > fullY)
            pos.vy = fullY;
    }

    /// <summary>
    /// Maps an attribute index back to its playerSetup field name. The shared table is checked
    /// first, then the outfield or keeper table, so index 0 always gives aggression and index 15
    /// gives finishing or positioning by isKeeper; indexes in no table, such as 3, 9, 26 and 28,
    /// give an empty string.
    /// </summary>
    public string indexToName(int index, bool isKeeper)
    {
        Dictionary<int, string> outfieldNames = new Dictionary<int, string>
        {
            {0, "aggression"},{1, "composure" }, {2, "concentration" },
            {4, "pace"}, {5, "strength"}, {6, "aerialAbility"},
            {8, "leadership"}
        };

        Dictionary<int, string> fieldNames = new Dictionary<int, string>
        {
            {0, "aggression"},{7, "flair" },
            {10, "marking"},{11, "tackling" }, {12, "positioning"},
            {13, "creativity"}, {14, "movement"}, {15, "finishing"}, {16, "dribbling"}, {17, "longshots" },
            {18, "crossing"},{19, "control" }, {20, "longPassing"},{21, "passing" },
            {22, "corners"}, {23, "freekicks"}, {24, "penalties"},
            {25, "stamina"},
            {27, "workrate"}
        };

        Dictionary<int, string> keeperNames = new Dictionary<int, string>
        {
            {10, "commandOfArea"},{11, "distribution"}, {12, "handling"},
            {13, "oneOnOnes"}, {14, "shotStopping"},  {15, "positioning"},
            {16, "savingPenalties"}
        };

        if (outfieldNames.ContainsKey(index))
            return outfieldNames[index];
        else
        {
            Dictionary<int, string> thisDict = fieldNames;
            if (isKeeper)
                thisDict = keeperNames;

            if (thisDict.ContainsKey(index))
                return thisDict[index];
        }

        return (string.Empty);
    }

    /// <summary>
    /// Raises attr to the power skew; with attributes in 0–1 a skew above 1 lowers mid values, e.g.
    /// 0.5 with skew 2 gives 0.25.
    /// </summary>
    public float skewAttribute(float attr, float skew)
    {
        return Mathf.Pow(attr, skew);
    }

    /// <summary>
    /// Derives freshness from workDone, keeps the keeper at full freshness by zeroing his workDone,
    /// and reports fitness on a 0–100 scale to matchStats for his team and number. workDone above 1
    /// is capped, so freshness stays within 0–1.
    /// </summary>
    public void calcFreshness()
    {
        if (teamPos == 1)
            workDone = 0.0f;

        if (workDone > 1.0f)
            workDone = 1.0f;

        freshness = 1.0f - workDone;

        if (freshness < 0.0f)
            freshness = 0.0f;

        freshness = Mathf.Clamp(freshness, 0, 1);

        soccerEngine.matchStats.updateFitness(team.homeAway, playerNum, getFitness());
    }

    public void updateWorkdone(float timeTaken)
    {
        float skewedStamina = 1.0f - 0.7f * currentAttributes[25];
        float skewedStaminaToTime = 90.0f;
        effort = 0.0f;
    }

    public float getFitness()
    {
        return freshness * 100.0f;
    }

    /// <summary>
    /// Acceleration from pace and strength: pace moves the base from 7 toward 8.5 (half the 7–10
    /// span), strength adds up to 0.5, and card slots 0 and 9 scale the total. Pace and strength of
    /// 0.354 give 7 + 0.53 + 0.18 ≈ 7.71.
    /// </summary>
    public float maxAccel()
    {
        float totalModScale = 0.5f;

        float accelMin = 7.0f;
        float accelMax = 10.0f;
        float paceAccel = accelMin + (accelMax - accelMin) * currentAttributes[4] * totalModScale;

        float accelMod = currentAttributes[5] * (1.0f - totalModScale);

        return (paceAccel + accelMod) * cards[0].scale * cards[9].scale;
    }

    /// <summary>
    /// Top speed rises linearly with pace from 7.2 to 10.4, then card slots 0 and 9 scale it; pace
    /// 0.354 gives about 8.33.
    /// </summary>
    public float maxSpeed()
    {
        float speedMin = 7.2000003f;
        float speedMax = 10.400001f;

        float speedFinal = speedMin + (speedMax - speedMin) * currentAttributes[4];

        return speedFinal * cards[0].scale * cards[9].scale;
    }

    /// <summary>
    /// Dribbling pace is 80% to 90% of maxSpeed depending on dribbling (index 16), then scaled by
    /// card slots 0 and 8; maxSpeed 8.33 with dribbling 0.5 gives 8.33 × 0.85 ≈ 7.08 before that
    /// scaling.
    /// </summary>
    public float dribbleSpeed()
    {
        float speedMin = 0.8f;
        float speedMax = 0.9f;

        float speedFinal = maxSpeed() * (speedMin + (speedMax - speedMin) * currentAttributes[16]);

        return speedFinal * cards[0].scale * cards[8].scale;
    }

    /// <summary>
    /// How far each touch pushes the ball: 2 m at dribbling 0, shrinking by 1.5 × dribbling × card
    /// slot 8, floored at 0.5; dribbling 0.5 with a neutral card gives 1.25 m.
    /// </summary>
    public float dribbleKickLength()
    {
        float strideMin = 0.5f;
        float strideMax = 2.0f;

        float mod = cards[8].scale;

        float strideFinal = strideMax - (strideMax - strideMin) * currentAttributes[16] * mod;

        if(strideFinal < strideMin)
            strideFinal = strideMin;

        return strideFinal;
    }

    /// <summary>
    /// Scatter radius for a dribble touch: 3 m shrinking by 1.8 × dribbling × card slot 8, floored
    /// at 0; dribbling 0.5 gives 2.1 m.
    /// </summary>
    public float dribbleError()
    {
        float errorMin = 1.2f;
        float errorMax = 3.0f;

        float mod = cards[8].scale;

        float errorFinal = errorMax - (errorMax - errorMin) * currentAttributes[16] * mod;

        if (errorFinal < 0.0f)
            errorFinal = 0.0f;

        return errorFinal;
    }

    /// <summary>
    /// Snapshots turn state into a cPlayerState, reusing oldState when given so its run object is
    /// filled in place. It stores currentAttributes, the card-scaled values, so loadState restores
    /// those directly.
    /// </summary>
    public cPlayerState saveState(cPlayerState oldState = null)
    {
        cPlayerState state = oldState;

        if (state == null)
            state = new cPlayerState();

        state.playerNum = playerNum;
        state.teamPos = teamPos;

        if (oldState != null)
            state.run = cRun.copy(run, state.run);
        else
            state.run = cRun.copy(run, null);

        state.deadTime = deadTime;
        state.startTime = startTime;
        state.formSuccess = formSuccess;
        state.formTries = formTries;
        state.formAddons = formAddons;
        state.workDone = workDone;

        for (int ctr = 0; ctr < 29; ctr++)
            state.attributes[ctr] = currentAttributes[ctr];

        state.playerInput = playerInput;

        return state;
    }

    /// <summary>
    /// Restores a snapshot: the run is copied so the state object is not shared, startPosition and
    /// startVelocity are rebuilt from the run at time 0, and playerMoved is cleared so the next
    /// interval can accept a new run.
    /// </summary>
    public void loadState(cPlayerState state)
    {
        playerNum = state.playerNum;
        teamPos = state.teamPos;

        run = cRun.copy(state.run, null);
        startPosition = cRun.position(run, 0.0f);
        startVelocity = run.vel(0.0f);

        deadTime = state.deadTime;
        playerMoved = false;

        startTime = state.startTime;
        formSuccess = state.formSuccess;
        formTries = state.formTries;
        formAddons = state.formAddons;

        workDone = state.workDone;

        for (int ctr = 0; ctr < 29; ctr++)
            currentAttributes[ctr] = state.attributes[ctr];

        playerInput = state.playerInput;
    }

    /// <summary>
    /// Rebases the player on the next interval, sampling startPosition and startVelocity from the
    /// current run at nextStateInterval. A FROZEN player then gets a stationary run there with
    /// playerMoved left true, so setRun ignores new runs; a SLIDING player keeps his run, chopped
    /// forward by cRun.chop. Everyone else gets a fresh run seeded with the sampled position and
    /// velocity, and teamPos is updated last.
    /// </summary>
    public void prepareNextState(float nextStateInterval, int teamPos)
    {
        startPosition = cRun.position(run, nextStateInterval);
        playerMoved = false;
        startVelocity = cRun.vel(run, nextStateInterval);

        if (independent)
        {
            if (indyType == indyTypes.FROZEN)
            {
                startVelocity = new v3d(0.0f, 0.0f, 0.0f);
                run = new cRun(startPosition, startVelocity, 0.0f, null);
                playerMoved = true;
            }
            else if (indyType == indyTypes.SLIDING)
            {
                // When the chop fails the player loses independence and falls through to the
                // normal rebasing below in the same call.
                bool OK = cRun.chop(run, nextStateInterval);
                if (!OK)
                    independent = false;

                playerMoved = true;
            }
        }
        
        if (!independent)
        {
            startVelocity = cRun.vel(run, nextStateInterval);
            run = new cRun(startPosition, startVelocity, 0.0f, null);
        }

        this.teamPos = teamPos;
    }

    public v3d getPosition(float interval)
    {
        return cRun.position(run, interval);
    }

    public v3d getStartPosition()
    {
        return startPosition;
    }

    public v3d getVelocity(float interval)
    {
        return cRun.vel(run, interval);
    }

    public void setStartPosition(v3d vStart)
    {
        startPosition = vStart;
    }

    public void setTeamPos(int teamPos)
    {
        this.teamPos = teamPos;
    }

    /// <summary>
    /// Accepts a run only if none was accepted this interval; the replaced run goes to oldRun so
    /// removeRun can restore it.
    /// </summary>
    public void setRun(cRun run)
    {
        if (!playerMoved)
        {
            oldRun = this.run;
            this.run = run;
            playerMoved = true;
            runFromFormation = false;
        }
    }

    /// <summary>
    /// Undoes the last setRun by reinstating oldRun and clearing playerMoved, which lets a forced
    /// run replace a planned one; interceptors, receivers and divers are cleared this way before
    /// being moved. Without an oldRun nothing changes.
    /// </summary>
    public void removeRun()
    {
        if (oldRun != null)
        {
            this.run = oldRun;
            playerMoved = false;
            runFromFormation = false;
        }
    }

    /// <summary>
    /// Plans a move from startPosition to v on the ground and returns its duration, or 0 when a run
    /// was already accepted this interval. transition 0 teleports, overwriting startPosition in
    /// place with a stationary run; 1 moves at exactSpeed with acceleration maxAccel × accelMul; 3
    /// uses acceleration 100; any other value (callers pass 2) arrives after time, with exactSpeed
    /// then read from the final velocity. Asking for more than maxSpeed sets effort to 5 × the
    /// ratio, except transition 3, which zeroes exactSpeed first. A zero duration becomes 0.1.
    /// </summary>
    public float move(v3d v, int transition = 0, float exactSpeed = 9.0f, float time = 0.0f, float stopAtEnd = 0.0f, float accelMul = 1.0f)
    {
        v3d start = startPosition;
        v3d end = v3d.flattenZ(v, true);

        float duration = time;

        cRun newRun = null;

        if (independent)
        {
            independent = true;
        }

        if (!playerMoved)
        {
            if (transition > 0)
            {
                if (transition == 1)
                {
                    newRun = cMovement.moveBySpeed(start, end, exactSpeed, startVelocity, maxAccel() * accelMul);
                }
                else if (transition == 3)
                { // run at full speed
                    newRun = cMovement.moveBySpeed(start, end, exactSpeed, startVelocity, 100.0f);
                    exactSpeed = 0.0f;
                }
                else
                {
                    newRun = cMovement.moveByTime(start, end, time, startVelocity, maxAccel() * accelMul);

                    exactSpeed = v3d.length(newRun.sections[newRun.numSections - 1].vel);
                }
				
				float mSpeed = maxSpeed();
				if(exactSpeed > mSpeed)
				{
					effort = (exactSpeed / mSpeed) * 5.0f;
				}
            }
            else
            {
                v3d.set(startPosition, v.vx, v.vy, 0.0f);
                newRun = new cRun(startPosition, new v3d(0.0f, 0.0f, 0.0f), 0.0f, null);
            }
			
            setRun(newRun);

            // A positive stopAtEnd is passed to cRun.stopAtEnd on the accepted run.
            if (stopAtEnd > 0.0f)
                cRun.stopAtEnd(run, stopAtEnd);

            duration = newRun.stop;

            if (duration == 0.0f)
                duration = 0.1f;

            return duration;
        }
        return (0.0f);
    }

    /// <summary>
    /// Moves at exactSpeed and, if that finishes before minTime, stretches the run with cRun.scale
    /// by minTime / duration; a 1.2 s run with minTime 2 is scaled by about 1.67 and reports 2. A 0
    /// from move, meaning already moved, is passed on unchanged.
    /// </summary>
    public float moveScaled(v3d v, float exactSpeed, float minTime)
    {
        float duration = move(v, 1, exactSpeed);

        if (duration > 0.0f && duration < minTime)
        {
            cRun.scale(run, minTime / duration);
            duration = minTime;
        }

        return duration;
    }

    /// <summary>
    /// Stop time of the current run, or 0 without a run.
    /// </summary>
    public float getRunEndTime()
    {
        float time = 0.0f;

        if (run != null)
            time = run.stop;

        return time;
    }

    /// <summary>
    /// Sets a 0.1 s standing run at startPosition through setRun, so it is ignored if the player
    /// already moved this interval; returns 0.1 either way.
    /// </summary>
    public float standStill()
    {
        float duration = 0.1f;

        cRun newRun = cMovement.standStill(startPosition, duration);

        setRun(newRun);

        return duration;
    }

    /// <summary>
    /// Sends the player at jog speed, or 12 when match prediction is on, toward the tunnel or the
    /// bench or substitute entrance on his team's side chosen by dirIndex, and returns the run time
    /// from move.
    /// </summary>
    public float leavePitch(string type)
    {
        float time = 0.0f;

        v3d place = null;

        int dirIdx = team.dirIndex;
        float speed = jogSpeed;

        if (soccerEngine.match.predOn)
        {
            speed = 12.0f;
        }

        if (type == "tunnel")
            place = soccerEngine.places.tunnel;
        else if (type == "bench")
            place = soccerEngine.places.bench[dirIdx];
        else if (type == "subEntrance")
            place = soccerEngine.places.subEntrance[dirIdx];

        time = move(place, 1, speed);

        return time;
    }

    /// <summary>
    /// Strict test against x ±52 and y ±39; a point exactly on a line counts as off the pitch.
    /// </summary>
    public bool isOnPitch(v3d pos)
    {
        float dimX = 52.0f;
        float dimY = 39.0f;

        return (pos.vx > -dimX && pos.vy > -dimY && pos.vx < dimX && pos.vy < dimY);
    }

    /// <summary>
    /// Sets a walking run from the bench to the substitute entrance on the team's side and returns
    /// its duration; the run starts at the bench, not at startPosition.
    /// </summary>
    public float subApproachPitch()
    {
        v3d[] banks = soccerEngine.places.bench;
        v3d[] entrance = soccerEngine.places.subEntrance;
        v3d a = null;
        v3d b = null;

        int dirIdx = team.dirIndex;

        a = entrance[dirIdx];
        b = banks[dirIdx];

        cRun runToKick = cMovement.createRunFromTo(b, a, cMatchSetup.movements["walk"]);
        setRun(runToKick);

        return runToKick.stop;
    }

    public float ratePlayerForRole(string role)
    {
        float result = 0.5f;

        switch (role)
        {
            case "aerial":
                break;
            case "pacePullAway":
                break;
            case "winGroundChallenge":
                break;
            case "resistGroundChallenge":
                break;
        }

        return result;
    }

    /// <summary>
    /// Copies the given run before setting it, so the caller's run object is not shared with this
    /// player.
    /// </summary>
    public void followMovement(cRun run)
    {
        cRun newRun = cRun.copy(run, null);
        setRun(newRun);
    }

    /// <summary>
    /// Takes a set piece. Indirect free kicks and kick-offs use selectAction(2), which weighs only
    /// back passes, passes and long balls; a chosen pass or long ball is played, and anything else
    /// becomes a ground pass to the nearest teammate at place speed, or touch speed for a kick-off.
    /// Wide free kicks cross when crossBall finds a target, otherwise the same short pass. Direct
    /// free kicks shoot with special type 2. Any other type returns null.
    /// </summary>
    public cPlayResult freeKick(string type, JSONObject options = null)
    {
        cPlayResult result = null;

        if (options == null)
            options = new JSONObject();

        List<int> ignore = null;
        if (options.ContainsKey("ignorePlayers"))
            ignore = (List<int>)options["ignorePlayers"];

        JSONObject playerAction;
        if (type == "freeKickIndirect" || type == "kickoff")
        {
            playerAction = selectAction(2, ignore);
            playerAction.Add("freeKick", true);
            if ((int)playerAction["action"] == 1)
            {
                result = pass(playerAction);
            }
            else if ((int)playerAction["action"] == 11)
            {
                result = longBall(playerAction);
            }
            else
            {
                v3d pos = getPosition(0.0f);
                int playerNum = team.getClosePlayer(pos, 0.0f, new List<int>() { this.playerNum });
                cPlayer freeKickPlayer = team.players[playerNum];

                cRange placeRange = soccerEngine.matchSetup.kick.place;
                if (type == "kickoff")
                    placeRange = soccerEngine.matchSetup.kick.touch;

                playerAction = new JSONObject() { { "action", 1 }, { "kickReceiver", freeKickPlayer }, { "kickType", placeRange }, { "alongGround", true }, { "success", true } };
                result = pass(playerAction);
            }
        }
        else if (type == "freeKickWide")
        {
            playerAction = crossBall();
            if (playerAction != null)
            {
                playerAction.Add("freeKick", true);
                result = longBall(playerAction);
            }
            else
            {
                v3d pos = getPosition(0.0f);
                int playerNum = team.getClosePlayer(pos, 0.0f, new List<int>() { this.playerNum });
                cPlayer freeKickPlayer = team.players[playerNum];
                playerAction = new JSONObject() { { "action", 1 }, { "kickReceiver", freeKickPlayer }, { "kickType", soccerEngine.matchSetup.kick.place }, { "alongGround", true }, { "success", true } };
                result = pass(playerAction);
            }
        }

        else if (type == "freeKickDirect")
        {
            JSONObject shootOptions = new JSONObject { { "specialType", 2 }, { "ignorePlayers", ignore } };
            result = shoot(shootOptions);
        }

        return result;
    }

    /// <summary>
    /// Vector from the ball to the centre of the goal this team attacks, at x = 52 × goalDirection.
    /// </summary>
    public v3d getVecToGoal()
    {
        cMatch match = soccerEngine.match;

        int dir = team.goalDirection;

        float dimX = 52.0f;

        v3d theirGoal = new v3d(dimX * dir, 0.0f, 0.0f);
        v3d ballPos = soccerEngine.match.ball.getPosition(0.0f);

        return v3d.sub(theirGoal, ballPos, true);
    }

    /// <summary>
    /// Chooses this player's next action as a dictionary whose "action" code orchestrate dispatches
    /// on. Forced team actions come first, then teams that are not bots, independent players and
    /// first-touch control. Otherwise the scorers add candidates to decisionScores and update
    /// highScore[0], the running best, which some scorers read to skip themselves. Each positive
    /// score gets up to 3 × (1 - concentration) of random bonus and the largest wins; with no
    /// positive score the player dribbles toward findBestDribble.
    /// </summary>
    public JSONObject selectAction(int specialShotType, List<int> ignore = null)
    {
        cMatch match = soccerEngine.match;

        v3d vToTheirGoal = getVecToGoal();
        v3d ballPos = match.ball.getPosition(0.0f);

        bool isSpecialSituation = false;

        // create a container for all the score/action 
        List<cDecisionScore> decisionScores = new List<cDecisionScore>();
        float[] highScore = new float[1];

        // Forced actions apply only to the team's chosen player and, except a run still under way,
        // clear team.forceAction so they happen once.
        if (team.forceAction > 0 && team.forceActionPlayer == playerNum)
        {
            if (team.forceAction == 2) // run somewhere
            {
                v3d vecToPos = v3d.sub(team.forceActionPos, getPosition(0.0f), false);
                // A forced run ends within 5 m of the target; until then the player dribbles
                // toward it.
                if (v3d.length(vecToPos) < 5.0f)
                {
                    match.print("RUN ARRIVED");
                    team.forceAction = 0;
                }
                else
                {
                    v3d.normalize(vecToPos, false);
                    match.print("RUN TO " + vecToPos);
                    return new JSONObject() { { "action", 2 }, { "direction",  vecToPos } };
                }
            }
            else if (team.forceAction == 5) // shoot
            {
                team.forceAction = 0;
                v3d pos = getPosition(0.0f);
                // A forced shot is taken only in the attacking half; otherwise the ball is cleared
                // by long ball to x = 27 × goalDirection with radius 7.
                if((pos.vx * team.goalDirection) > 0.0f)
                {
                    match.print("SHOT");
                    return new JSONObject() { { "action", 6 } };
                }
                else
                {
                    match.print("CLEAR");
                    return new JSONObject() { { "action", 11 }, { "passPos", new v3d(team.goalDirection * 27, 0, 0) }, { "angle", -1f }, { "radius", 7f } };
                }
            }
            else if (team.forceAction == 4)
            {   // quick pass
                team.forceAction = 0;
                // A quick pass accepts any score from -1000 within 100 m and is sent lofted; when
                // none is found the search runs again and normal selection follows.
                getBestPassScore(decisionScores, highScore, -1000.0f, 100.0f);
                if (decisionScores.Count > 0 && decisionScores[0].options != null)
                {
                    match.print("QUICK PASS to " + ((cPlayer)decisionScores[0].options["kickReceiver"]).playerNum);
                    decisionScores[0].options["alongGround"] = false;
                    return decisionScores[0].options;
                }
                else
                {
                    getBestPassScore(decisionScores, highScore, -1000.0f, 100.0f);
                    match.print("MISSED PASS");
                }
            }
            else if (team.forceAction == 1)  // pass to position
            {
                // forceActionTargetPlayer 0 means a long kick 65% of the way toward
                // forceActionPos, so a point 30 m away gives a target 19.5 m out.
                if (team.forceActionTargetPlayer == 0) // long kick
                {
                    team.forceAction = 0;
                    v3d pos0 = getPosition(0.0f);
                    v3d vec0 = v3d.sub(team.forceActionPos, pos0, true);
                    v3d.scale(vec0, 0.65f, false);
                    v3d.add(vec0, pos0, false);
                    match.print("PASS to " + vec0.vx + " " + vec0.vy);
                    return new JSONObject() { { "action", 11 }, { "passPos", vec0 }, { "angle", -1f }, { "radius", 0f } };
                }
                else // pass to player
                {
                    team.forceAction = 0;
                    if (team.players.ContainsKey(team.forceActionTargetPlayer))
                    {
                        cRange placeRange = soccerEngine.matchSetup.kick.place;
                        // A named receiver gets a pass to his receiveBall point at place speed; a
                        // number missing from team.players falls through to normal selection.
                        cPlayer receiver = team.players[team.forceActionTargetPlayer];
                        v3d passPos = receiver.receiveBall(getPosition(0.0f), placeRange.min, placeRange.max);
                        match.print("PASS to " + team.forceActionTargetPlayer);
                        return new JSONObject() { { "action", 1 }, { "kickReceiver", receiver }, { "passPos", passPos }, { "kickType", placeRange }, { "success", true } };
                    }
                }
            }
        }

        // Teams that are not bots: outfield players dribble toward findBestDribble, and the keeper
        // either catches (action 14) when nearly still or waits for the ball (action 13) where his
        // braking would stop him.
        if (!team.isBot)
        {
            if (teamPos != 1)
            {
                v3d humanDribble = findBestDribble();
                return new JSONObject() { { "action", 2 }, { "direction", humanDribble } };
            }

            // ballVel is the keeper's own velocity; braking at maxAccel from speed v takes v / a
            // and covers v² / 2a, so 6 m/s at 8 m/s² stops after 0.75 s and 2.25 m.
            v3d ballVel = getVelocity(0f);
            float accel = maxAccel();

            float dist = v3d.length(ballVel);

            if (dist < 0.2f)
                return new JSONObject() { { "action", 14 } };

            float time = dist / accel;
            float distTravelled = time * dist - 0.5f * accel * time * time;

            v3d dest = getPosition(0f);
            if (dist > 0f)
            {
                dest = v3d.add(dest, v3d.scale(ballVel, distTravelled / dist, false), true);
            }

            return new JSONObject() { { "action", 13 }, { "pos", dest }, { "time", 0.5f }, { "block", null } };
        }

        // Independent players play the ball on at its current velocity (action 8, control).
        if (independent)
            return new JSONObject() { { "action", 8 }, { "velocity", match.ball.getVelocity(0.0f) } };

        // Outside free kicks, outfield players first check whether the ball escapes their first
        // touch; a non-null result is returned at once.
        if (specialShotType != 2 && teamPos != 1)
        {
            JSONObject ballControlAction = checkBallControl();
            if (ballControlAction != null)
                return ballControlAction;
        }
        // Free kicks (special type 2) weigh only back passes, passes and long balls; ghostPass
        // limits the choice to passes and long balls.
        if (specialShotType == 2)
        {
            getBackPassScore(decisionScores, highScore);
            getBestPassScore(decisionScores, highScore, 0f, 2500.0f);
            getLongBallScore(decisionScores, specialShotType, highScore);
        }
        else if (team.ghostPass == true)
        {
            getBestPassScore(decisionScores, highScore, 0f, 2500.0f);
            getLongBallScore(decisionScores, specialShotType, highScore);
        }
        else if (!isSpecialSituation)
        {

            // A successful hold-ball candidate ends scoring early with its fixed score of 200000.
            bool holdBallDone = getHoldBallScore(decisionScores, highScore);
            if (!holdBallDone)
            {

                bool isWithinShootingRange = inShootingRange(ballPos, vToTheirGoal);

                if (!notackle)
                {
                    getBestPassScore(decisionScores, highScore, 0f, 2500.0f);
                    getLongBallScore(decisionScores, specialShotType, highScore);
                }

                // Shots are scored unless the dribble scorer found open space and the goal is 30 m
                // or more from the ball.
                bool dribbleScoreZero = getDribbleScore(decisionScores, isWithinShootingRange, vToTheirGoal, highScore);
                if (!dribbleScoreZero || v3d.length(vToTheirGoal) < 30.0f)
                    getShotScore(decisionScores, isWithinShootingRange, specialShotType, highScore);

                if (!notackle)
                    getStandoffScore(decisionScores, highScore);

                if (teamPos == 1)
                    getCatchBallScore(decisionScores);

                // Sorted low to high here, so decisionScores[0] is the weakest candidate; space
                // balls are tried unless that entry is a shot.
                decisionScores.Sort(
                    delegate (cDecisionScore x, cDecisionScore y)
                    {
                        return x.score.CompareTo(y.score);
                    }
                );

                if (decisionScores.Count > 0)
                {
                    if ((int)decisionScores[0].options["action"] != 6 &&
                        !notackle)
                        getSpaceBallScore(decisionScores, highScore);
                }
                // Back passes are scored outside arena matches unless the weakest candidate is a
                // hold ball.
                if (!soccerEngine.match.isArena)
                {
                    if (decisionScores.Count == 0 || (int)decisionScores[0].options["action"] != 12)
                        getBackPassScore(decisionScores, highScore);
                }
            }
        }

        float action_highScore = 0.0f;
        int action_highScoreIdx = -1;
        if (decisionScores.Count > 0)
        {
            decisionScores.Sort(
                delegate (cDecisionScore x, cDecisionScore y)
                {
                    return y.score.CompareTo(x.score);
                }
            );

            float tmin = 0.0f;
            float tmax = 3.0f;
            // Concentration (index 2) narrows the random bonus: 0.354 gives a range of about 1.94,
            // which only separates candidates that close since scores run into the thousands.
            float tRange = tmax - (tmax - tmin) * currentAttributes[2];

            for (int ctr = 0, choiceCount = decisionScores.Count; ctr < choiceCount; ctr++)
            {
                float x = decisionScores[ctr].score;
                if (x > 0.0f)
                {
                    x += (soccerEngine.rand.Float() * tRange);

                    if (x > action_highScore)
                    {
                        action_highScore = x;
                        action_highScoreIdx = ctr;
                    }
                }
            }
        }

        // orchestrate and freeKick add keys such as pruneUp or freeKick to the dictionary returned
        // here.
        if (action_highScore > 0.0f)
        {
            JSONObject jo = decisionScores[action_highScoreIdx].options;
            if (jo != null)
                return jo;
        }
        else
        {
            v3d bestDribble = findBestDribble();
            return new JSONObject() { { "action", 2 }, { "direction", bestDribble } };
        }
        return null;
    }

    /// <summary>
    /// Finds a dribble direction through opponents ahead. In team space the base direction is
    /// straight up the pitch, or at the goal centre within 12 m of the goal line. Players of the
    /// team not in play within 15 m, or 5 m within 18 m of the goal line, who are level or ahead in
    /// the forward half-plane are sorted by their angle from the left perpendicular. The widest
    /// gap, counting both edges, is split down the middle when it is at least 60°; otherwise the
    /// player turns to the perpendicular on the wider edge. The result goes back to world space.
    /// </summary>
    public v3d findBestDribble()
    {
        cMatch match = soccerEngine.match;
        float pitchX = cSoccerEngine.pitchLength;
        float pitchZ = 104.0f;
        float dimX = pitchX / 2;
        float dimZ = pitchZ / 2;
        // work in terms of team's goal direction (i.e. 1 for left to right, -1 for right to left)
        int dir = team.goalDirection;

        // transform position into team's pitch coordinates
        v3d position = v3d.pitchPos(dir, getPosition(0f), false);

        // parameter related to size of player radius
        float dribbleScanRadius = 15.0f;
        float minAngle = 30.0f * 3.1415927f / 180.0f;

        if ((dimX - position.vx) < (2.0f * 9.0f))
            dribbleScanRadius = 5.0f;

        // base direction is always towards their goal
        v3d baseVec = new v3d(1.0f, 0.0f, 0.0f);
        v3d dirvec = baseVec;
        v3d baseVec90minus = v3d.rotateXY(baseVec, 0.5f * (float)Math.PI, true);
        v3d baseVec90plus = v3d.rotateXY(baseVec, -0.5f * (float)Math.PI, true);
        if (position.vx > (dimX - 12.0f))
        {   // close to goal: aim at the centre of the goal
            dirvec = v3d.normalize(v3d.sub(new v3d(dimX, 0.0f, 0.0f), position, false), false);
        }

        // get closest players within the radius
        cTeam ourTeam = match.teams[soccerEngine.otherTeam(match.teamInPlay)];
        List<cPlayer> players = ourTeam.GetPlayersInCircle(getPosition(0f), dribbleScanRadius, null);

        List<cOpponent> opps = new List<cOpponent>();
        for (int ctr = 0, count = players.Count; ctr < count; ctr++)
        {
            v3d oppNPos = v3d.pitchPos(dir, players[ctr].getPosition(0f), false);
            if (oppNPos.vx >= position.vx)
            {
                v3d vTemp = v3d.sub(position, oppNPos, true); // this group has to be ahead of us

                // check if player lies within cone to dribble forwards.
                if ((v3d.xyDirectionTo(baseVec90minus, vTemp) >= 0.0f) && (v3d.xyDirectionTo(baseVec90plus, vTemp) <= 0.0f))
                    opps.Add(new cOpponent(vTemp, v3d.angleTo(baseVec90minus, vTemp), players[ctr].playerNum));
            }
        }
        if (opps.Count > 0)
        {   // screen ok, now find closest player angle
            float maxVal = 0.0f;
            float maxValAngle = 0.0f;

            float frontGap = 0.0f;

            opps.Sort(
                    delegate (cOpponent x, cOpponent y)
                    {
                        return x.angle.CompareTo(y.angle);
                    }
                );

            float myAngle = 0f;
            float angleLine = opps[0].angle;

            // first check angle between leftmost player vector and baseVec90.. calc gaps here
            for (int idx = 0; idx < opps.Count; idx++)
            {
                myAngle = opps[idx].angle - frontGap;
                if (myAngle > maxVal)
                {
                    maxVal = myAngle;
                    maxValAngle = frontGap;
                }
                frontGap = opps[idx].angle;
            }

            // then check the angle between rightmost player and baseVec90plus - gap
            myAngle = v3d.angleTo(opps[opps.Count - 1].pos, baseVec90plus);
            float finalGap = myAngle;
            if (myAngle > maxVal)
            {
                maxVal = myAngle;
                maxValAngle = opps[opps.Count - 1].angle;
            }

            if (maxVal >= 2.0f * minAngle) // this is the perfect case
            {
                float dVecAngle = maxValAngle + maxVal * 0.5f;

                dirvec = v3d.rotateXY(baseVec90minus, 2.0f * (float)Math.PI - dVecAngle, true);
                dirvec.vy = -dirvec.vy;
            }
            else // otherwise just go for the straight line among the guys
            {
                if (finalGap > angleLine)
                    dirvec = baseVec90plus;
                else
                    dirvec = baseVec90minus;

                dirvec.vy *= -1;
            }
        }
        dirvec = v3d.pitchPos(dir, dirvec, false);

        return dirvec;
    }

    /// <summary>
    /// Finds the direction of the largest open gap around the player for a controlling touch. In
    /// team space each player of the team not in play within 11 m, or 5 m near the goal line, gives
    /// an angle in 0..2π; sorted angles give gaps, the last wrapping past 2π, and the direction is
    /// the middle of the widest. Example: angles 1 and 4 give gaps 1, 3 and 2π - 4 + 1 ≈ 3.28, so
    /// the wrap wins and the direction is 4 + 1.64 ≈ 5.64 rad. With nobody near it points at the
    /// goal centre.
    /// </summary>
    public v3d findBestControl()
    {
        cMatch match = soccerEngine.match;
        float pitchX = cSoccerEngine.pitchLength;
        float dim = pitchX / 2.0f;
        int dir = team.goalDirection;
        v3d position = v3d.pitchPos(dir, getPosition(0f), false);

        float dribbleScanRadius = 11.0f;
        if ((dim - position.vx) < (2.0f * 9.0f))
            dribbleScanRadius = 5.0f;

        v3d dirvec = v3d.normalize(v3d.sub(new v3d(dim, 0.0f, 0.0f), position, false), false);

        cTeam ourTeam = match.teams[soccerEngine.otherTeam(match.teamInPlay)];

        List<cPlayer> players = ourTeam.GetPlayersInCircle(getPosition(0f), dribbleScanRadius, null);

        List<float> angles = new List<float>();
        for (int ctr = 0, count = players.Count; ctr < count; ctr++)
        {
            v3d oppNPos = v3d.pitchPos(dir, players[ctr].getPosition(0f), false);
            v3d difVec = v3d.sub(position, oppNPos, true);

            angles.Add((float)Math.Atan2(difVec.vy, difVec.vx) + Mathf.PI);
        }

        if (angles.Count > 0)
        {
            float maxVal = 0.0f;
            float maxValAngle = 0.0f;

            float frontGap = 0.0f;

            angles.Sort(
                delegate (float x, float y)
                {
                    return x.CompareTo(y);
                }
            );

            float myAngle = 0f;
            float angleLine = angles[0];

            // first check angle between leftmost player vector and baseVec90.. calc gaps here
            for (int idx = 0; idx < angles.Count; idx++)
            {
                myAngle = angles[idx] - frontGap;
                if (myAngle > maxVal)
                {
                    maxVal = myAngle;
                    maxValAngle = frontGap;
                }
                frontGap = angles[idx];
            }
            myAngle = 2.0f * Mathf.PI - angles[angles.Count - 1] + angleLine;
            if (myAngle > maxVal)
            {
                maxVal = myAngle;
                maxValAngle = angles[angles.Count - 1];
            }

            float dVecAngle = maxValAngle + maxVal * 0.5f;

            dirvec = new v3d((float)Mathf.Cos(dVecAngle), Mathf.Sin(dVecAngle), 0.0f);
        }

        dirvec = v3d.pitchPos(dir, dirvec, false);

        return dirvec;
    }

    public float getMaxPassSpeed()
    {
        return soccerEngine.matchSetup.kick.place.max;
    }

    /// <summary>
    /// Builds a ball projectile from the current ball position toward vPoint on the ground, first
    /// releasing a held ball at the holder's position. Speed is interpolated over distance, min at
    /// 0 m to max at 60 m, so 30 m with a 10–30 range gives 20. The flat velocity is tilted by
    /// launchAngle through v3d.rotateZ, friction and air friction are applied only when positive,
    /// and sections are precalculated before return.
    /// </summary>
    public p3d calcKick(v3d vPoint, cRange speedRange, float launchAngle = 0.5235988f, float friction = 0.0f, float airFriction = 0.0f)
    {
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;

        if (ball.player != null)
        {
            ball.move(ball.player.getPosition(0.0f));
            ball.player = null;
        }

        v3d bPos = ball.getPosition(0.0f);

        // A target on the ball itself is nudged by 1 cm in x and y so the direction can be
        // normalised.
        if ((Mathf.Abs(vPoint.vx - bPos.vx) < 0.001f) && (Mathf.Abs(vPoint.vy - bPos.vy) < 0.001f))
        {
            vPoint.vx += 0.01f;
            vPoint.vy += 0.01f;
        }

        v3d target = new v3d(vPoint.vx, vPoint.vy, 0.0f);

        v3d p = v3d.clone(ball.getPosition(0.0f));
        v3d v = v3d.sub(target, p, true);
        v.vz = 0.0f;

        float pitchDist = v3d.length(v);

        float pitchSpeed = speedRange.min + (pitchDist / 60.0f) * (speedRange.max - speedRange.min);

        v3d.normalize(v, false);
        v3d.scale(v, pitchSpeed, false);

        if (launchAngle > 0.0f)
            v3d.rotateZ(v, launchAngle, false);

        p3d projectile = new p3d(p, v);

        if (friction > 0.0f)
            projectile.setFriction(friction);

        if (airFriction > 0.0f)
            projectile.setAirFriction(airFriction);

        projectile.preCalcSections(soccerEngine, false, false);

        return (projectile);
    }

    /// <summary>
    /// Finds a launch velocity that lands the ball on end at the given elevation. Drag-free range R
    /// = v² sin2θ / g gives v = sqrt(4.905 R / (sinθ cosθ)); the vertical part v sinθ sets flight
    /// time 2vz / g, and the horizontal speed is raised so that under air friction 0.25, v_h (1 -
    /// e^(-0.25t)) / 0.25 still equals R. Example: 30 m at 30° gives v ≈ 18.4, vz ≈ 9.2, t ≈ 1.88 s
    /// and a horizontal speed of about 20 m/s.
    /// </summary>
    public p3d calcKickFromAngle(float angle, v3d start, v3d end)
    {
        float HEIGHT_CONST = 4.905f;

        v3d vDiff = v3d.sub(end, start, true);
        vDiff.vz = 0.0f;

        float pitchDist = v3d.length(vDiff);

        float sinVal = Mathf.Sin(angle);
        float cosVal = Mathf.Cos(angle);

        float speedVal = Mathf.Sqrt(HEIGHT_CONST * pitchDist / (sinVal * cosVal));

        float kickSpeed = speedVal * sinVal;

        float time = (kickSpeed * 2.0f) / 9.81f;

        float aFriction = 0.25f;
        float scaledPitchDist = 1.0f - Mathf.Pow(Mathf.Exp(1.0f), -aFriction * time);
        scaledPitchDist = scaledPitchDist / aFriction;

        float factor = pitchDist / scaledPitchDist;

        v3d velocity = v3d.scale(vDiff, factor / pitchDist, true);

        velocity.vz = kickSpeed;

        return (calcFreeBall(velocity));
    }

    /// <summary>
    /// Starts a free ball from the current ball position with the given velocity and releases any
    /// holder.
    /// </summary>
    public p3d calcFreeBall(v3d velocity)
    {
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;

        v3d pos0 = v3d.clone(ball.getPosition(0.0f));

        p3d proj = new p3d(pos0, velocity);
        proj.preCalcSections(soccerEngine, false, false);

        ball.player = null;

        return proj;
    }

    /// <summary>
    /// Scores a pass to each teammate in range and adds the best, scaled by 200, as a pass action.
    /// A receiver's score is a distance score from the style's table plus forward progress weighted
    /// by a progress table, plus 30 × the attacking-style side score while the ball is between 15 m
    /// from its own line and 20 m from the goal line in team space. Only receivers reaching the
    /// running bar passScore are simulated: an interceptable path loses 500, far from goal opponent
    /// space is subtracted, and that value becomes the new bar, so the last receiver reaching the
    /// bar wins.
    /// </summary>
    public void getBestPassScore(List<cDecisionScore> decisionScores, float[] highScore, float passScore = 0.0f, float maxPassDist = 2500.0f)
    {
        float UP_SCORE_SHORT = 10;
        float DOWN_SCORE_SHORT = -10;
        float UP_SCORE_DIRECT = 10;
        float DOWN_SCORE_DIRECT = -10;
        float DIST_SCORE = 1.0f;
        float SIDE_SCORE = 30;
        float decideTolerance = 0.25f;
        // create local variables
        cMatch match = soccerEngine.match;
        cTeam thisTeam = team;
        cTeam otherTeam = thisTeam.getOtherTeam();
        v3d ballPos = getPosition(0.0f);
        float passTemp = 0.0f;

        // init vars for later analysis
        cPlayer highScorePlayer = null;
        v3d highScoreReceivePos = null;

        // get constraint ranges from static 
        cRange passRange = soccerEngine.matchSetup.kick.place;

        cTeamTactics tactics = soccerEngine.match.getTeamTactics(team.homeAway);
        cSquad.cInstructions instructions = tactics.inst;
        int passingStyle = instructions.passingstyleid;
        int attackingStyle = instructions.attackingstyle;

        float pitchDimX = 52f;
        float pitchDimY = 39f;

        int dir = team.goalDirection;
        // convert ball position into pitch space
        v3d ballPos_pSpace = v3d.pitchPos(dir, ballPos, true);
        // sidePos is the ball's progress up the pitch in team space, 0 at its own goal line and 1
        // at the other; world x 0 gives 0.5.
        float sidePos = (ballPos_pSpace.vx + pitchDimX) / (pitchDimX * 2.0f);

        // Independent teammates are left out of the candidate search.
        List<int> ignore = thisTeam.getIndependent(true);

        List<cPlayer> players = thisTeam.GetPlayersInCircle(ballPos, maxPassDist, ignore);
        int playerCount = players.Count;

        float time = 0.0666666f;

        bool shotAlways = false;
        int goalDifference = team.getGoalDifference();
        // When well ahead (goal difference above 4, or above 1 once match.time passes 5100),
        // forward progress is ignored outside the deep zone, so passes are rated on distance and
        // side alone.
        if (goalDifference > 4 || (match.time > 5100 && goalDifference > 1))
        {
            shotAlways = true;
        }

        v3d recPos = null;

        for (int ctr = 0; ctr < playerCount; ctr++)
        {
            cPlayer thePlayer = players[ctr];

            if (thePlayer == null || thePlayer.playerNum == playerNum)
                continue;

            recPos = thePlayer.receiveBall(ballPos, passRange.min, passRange.max);

            passTemp = 0.0f;

            float dist = v3d.dist(recPos, ballPos);

            v3d recPos_pSpace = v3d.pitchPos(dir, recPos, true);

            float thisScore0 = 0;
            float thisScore1 = 0;
            float distVec = recPos_pSpace.vx - ballPos_pSpace.vx;
            if (shotAlways && ballPos_pSpace.vx > -25.0f)
            {
                distVec = 0.0f;
            }

            // Example for short passing: a receiver 10 m away and 5 m further upfield with sidePos
            // 0.25 scores 1 + 5 × 1 = 6 before side and interception terms, while a 5 m backward
            // pass at sidePos 0 scores its distance value minus 10.
            switch (passingStyle)
            {
                case 1: // short passing
                    thisScore0 = cGameutil.scoreFromArray(dist, passDistShort);
                    if (distVec > 0.0f)
                        thisScore0 += distVec * cGameutil.scoreFromArray(sidePos, upfieldShort);
                    else
                        thisScore0 -= distVec * cGameutil.scoreFromArray(sidePos, downfieldShort);
                    break;
                case 2: // mixed passing
                    thisScore0 = cGameutil.scoreFromArray(dist, passDistMixed);
                    if (distVec > 0.0f)
                        thisScore0 += distVec * cGameutil.scoreFromArray(sidePos, upfieldMixed);
                    else
                        thisScore0 -= distVec * cGameutil.scoreFromArray(sidePos, downfieldMixed);
                    break;
                // Direct passing, and style 4 or unknown styles below, use the direct distance
                // table with a flat gain of 10 per metre forward and a loss of 10 per metre back.
                case 3: // direct passing
                    thisScore0 = cGameutil.scoreFromArray(dist, passDistDirect);
                    if (distVec > 0.0f)
                        thisScore0 += distVec * UP_SCORE_DIRECT;
                    else
                        thisScore0 -= distVec * DOWN_SCORE_DIRECT;
                    break;
                case 4:
                default:
                    thisScore0 = cGameutil.scoreFromArray(dist, passDistDirect);
                    if (distVec > 0.0f)
                        thisScore0 += distVec * UP_SCORE_SHORT;
                    else
                        thisScore0 -= distVec * DOWN_SCORE_SHORT;
                    break;
            }

            passTemp += thisScore0 * DIST_SCORE;

            if (ballPos_pSpace.vx > (-pitchDimX + 15.0f) && ballPos_pSpace.vx < (pitchDimX - 20.0f))
            {
                // sideVec is the receiver's width position in team space, 0 at y -39 and 1 at y
                // 39.
                float sideVec = (recPos_pSpace.vy + pitchDimY) / (pitchDimY * 2.0f);
                switch (attackingStyle)
                {
                    case 2: // both flanks
                        thisScore1 = cGameutil.scoreFromArray(sideVec, passSideBothFlanks);
                        break;
                    case 3: // left flank
                        thisScore1 = cGameutil.scoreFromArray(sideVec, passSideLeftFlank);
                        break;
                    case 4: // right flank
                        thisScore1 = cGameutil.scoreFromArray(sideVec, passSideRightFlank);
                        break;
                    case 5: // middle
                        thisScore1 = cGameutil.scoreFromArray(sideVec, passSideMiddle);
                        break;
                    case 1:
                    default: // balanced
                        thisScore1 = 0;
                        break;
                }

                passTemp += thisScore1 * SIDE_SCORE;
            }

            if (passTemp >= passScore)
            {
                // Ground pass at place speed with friction 0.2, traced at 1/15 s steps until the
                // receiver reaches it; opponents are then tested along the same samples with
                // tolerance 0.15.
                p3d newProj = calcKick(recPos, passRange, 0.0f, 0.2f, 0.0f);
                List<int> idxList;
                v3d[] posList;

                JSONObject getInt = thePlayer.interceptPointGenSingle(newProj, time);
                posList = (v3d[])getInt["ballPoints"];
                idxList = (List<int>)getInt["idxList"];

                int last = idxList.Count - 1;

                cInterception interceptTest = otherTeam.checkInterception(posList, idxList, time, last, 0.15f, null);
                if (interceptTest.index >= 0)
                    passTemp -= 500.0f;

                // A quarter of the space value from checkInterception is subtracted while the
                // ball's world x is more than 25 m below 52.
                if ((pitchDimX - ballPos.vx) > 25.0f)
                {
                    passTemp -= interceptTest.space * decideTolerance;
                }

                passScore = passTemp;
                highScorePlayer = thePlayer;
                highScoreReceivePos = recPos;
            }
        }

        if (highScorePlayer != null)
        {
            JSONObject passAction = new JSONObject() { { "action", 1 }, { "kickReceiver", highScorePlayer }, { "passPos", highScoreReceivePos }, { "kickType", passRange }, { "alongGround", true }, { "success", true } };
            // A pass with score 6 ranks at 1200 against the fixed scores of other actions.
            decisionScores.Add(new cDecisionScore(passScore * 200.0f, passAction));
            highScore[0] = passScore * 200.0f;
        }
    }

    public void getBackPassScore(List<cDecisionScore> decisionScores, float[] highScore)
    {
        float DIST_SCORE = 1f;
        float dist = 40.0f;

        // create local variables
        cMatch match = soccerEngine.match;
        cTeam otherTeam = team.getOtherTeam();

        v3d ballPos = getPosition(0.0f);
        float bestScore = 0.0f;
        float passTemp = 0.0f;

        // init vars for later analysis
        cPlayer highScorePlayer = null;
        v3d highScoreReceivePos = null;

        cMatchSetup.cKick ss_kick = soccerEngine.matchSetup.kick;

        cRange passRange = ss_kick.place;

        int dir = team.goalDirection;
        // convert ball position into pitch space
        v3d ballPos_pSpace = v3d.pitchPos(dir, ballPos, true);

        float time = 0.0666666f;

        if (ballPos_pSpace.vx > -3.0f || ballPos_pSpace.vx < -30.0f)
            return;

        cTeam oppTeam = match.teams[soccerEngine.otherTeam(match.teamInPlay)];
        List<cPlayer> oppTeamAttackers = oppTeam.GetPlayersBehindLine(ballPos_pSpace.vx - 7f, dir);

        if (oppTeamAttackers.Count > 2)
            return;

        oppTeamAttackers = oppTeam.GetPlayersBehindLine(-25.0f, dir);
        if (oppTeamAttackers.Count > 0)
            return;

        List<cPlayer> players = team.GetPlayersInCircle(ballPos, dist, null);

        for (int ctr = 0, count = players.Count; ctr < count; ctr++)
        {
            cPlayer thePlayer = players[ctr];

            if (thePlayer == null || thePlayer.playerNum == playerNum)
                continue;

            v3d recPos = thePlayer.receiveBall(ballPos, passRange.min, passRange.max);

            p3d newProj = calcKick(recPos, passRange, 0.0f, 0.2f, 0.0f);
            List<int> idxList;
            v3d[] posList;

            JSONObject getInt = thePlayer.interceptPointGenSingle(newProj, time);
            posList = (v3d[])getInt["ballPoints"];
            idxList = (List<int>)getInt["idxList"];

            int last = idxList.Count - 1;

            cInterception interceptTest = otherTeam.checkInterception(posList, idxList, time, last, 0.05f);
            if (interceptTest.index >= 0)
                continue;

            passTemp = 0f;

            float distScore = 0;
            float dist2 = v3d.dist(recPos, ballPos);

            distScore = cGameutil.scoreFromArray(dist2, backpassDist);

            passTemp += distScore * DIST_SCORE + soccerEngine.rand.Float() * 0.1f;

            // A keeper at 10 m scores about 0.5 against 1 for an outfielder at the same distance.
            if (thePlayer.teamPos == 1)
                passTemp *= 0.5f;

            if (passTemp >= bestScore)
            {
                bestScore = passTemp;
                highScorePlayer = thePlayer;
                highScoreReceivePos = recPos;
            }
        }

        if (highScorePlayer != null)
        {
            JSONObject backAction = new JSONObject() { { "action", 1 }, { "kickReceiver", highScorePlayer }, { "passPos", highScoreReceivePos }, { "kickType", ss_kick.place }, { "alongGround", true }, { "success", true }, { "backpass", true } };
            // A best score of 1 gives 2300; a lead above 4 multiplies it by 5, and once match.time
            // passes 5100 a lead doubles it and a deficit cuts it to a tenth.
            passTemp = bestScore * 2300.0f;
            int goalDifference = team.getGoalDifference();
            if (goalDifference > 4)
            {
                passTemp *= 5.0f;
            }
            if (match.time > 5100)
            {
                if (goalDifference > 0)
                {
                    passTemp *= 2f;
                }
                else if (goalDifference < 0)
                {
                    passTemp *= .1f;
                }
            }
            decisionScores.Add(new cDecisionScore(passTemp, backAction));

            if (passTemp >= highScore[0])
                highScore[0] = passTemp;
        }
    }

    /// <summary>
    /// Finds the nearest teammate within 25 m who can reach a lobbed ball with no opponent
    /// interception, returning him with his receive point. Elevation rises with distance, (d - 15)
    /// / 40 × 30° clamped to 15°–30°: 35 m gives 15° and 45 m gives 22.5°. Whatever the outcome,
    /// ball.player becomes this player with both holding heights at 1.2; null is returned when no
    /// teammate qualifies.
    /// </summary>
    public JSONObject getBestThrowScore()
    {
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;
        cMatchSetup.cKick ss_kick = soccerEngine.matchSetup.kick;

        float CHECK_RADIUS_BEST_THROW = 25.0f;
        float MAX_THROW_WORK = 1000;
        cTeam thisTeam = team;
        cTeam otherTeam = thisTeam.getOtherTeam();

        v3d ballPos = getPosition(0.0f);
        cPlayer bestPlayer = null;
        v3d highScoreReceivePos = null;


        cRange placeRange = ss_kick.place;

        float work = MAX_THROW_WORK;

        List<cPlayer> players = thisTeam.GetPlayersInCircle(ballPos, CHECK_RADIUS_BEST_THROW, null);

        for (int ctr = 0, count = players.Count; ctr < count; ctr++)
        {
            cPlayer thePlayer = players[ctr];

            if (thePlayer == null || thePlayer.playerNum == playerNum)
                continue;

            v3d recPos = thePlayer.receiveBall(ballPos, placeRange.min, placeRange.max);

            float distToTargetPlayer = v3d.dist(ballPos, recPos);
            float angle = (distToTargetPlayer - 15.0f) / 40.0f * 3.1415927f / 6.0f;

            if (angle < v3d.degToRad(15.0f))
                angle = v3d.degToRad(15.0f);
            else if (angle > 0.5235988f)
                angle = 0.5235988f;

            p3d newProj = calcKickFromAngle(angle, ballPos, recPos);

            JSONObject getInt = thePlayer.interceptPointGenSingle(newProj, meConst.gTimeStep);
            if ((bool)getInt["hit"])
            {
                v3d[] posList = (v3d[])getInt["ballPoints"];
                List<int> idxList = (List<int>)getInt["idxList"];
                int last = idxList.Count - 1;

                cInterception interceptTest = otherTeam.checkInterception(posList, idxList, meConst.gTimeStep, last, 0.05f, null);
                if (interceptTest.index < 0)
                {
                    if (distToTargetPlayer < work)
                    {
                        work = distToTargetPlayer;
                        bestPlayer = thePlayer;
                        highScoreReceivePos = recPos;
                    }
                }
            }
        }

        ball.player = this;
        ball.playerZPos0 = 1.2f;
        ball.playerZPos1 = 1.2f;

        if (bestPlayer != null)
        {
            return new JSONObject() { { "player", bestPlayer }, { " pos", highScoreReceivePos } };
        }

        return null;
    }

    /// <summary>
    /// Picks a cross target among teammates in a box from 20 m out to the goal line and 15 m either
    /// side of the centre in team space: the one whose position in 0.5 s is nearest the point 6 m
    /// out in front of goal. The target is pushed 4 m further along the ball-to-receiver line, then
    /// up to 12 m goalward, less within 20 m of the line, so a receiver at x 40 gets 7.2 m. The
    /// scatter radius is (8 - 5 × crossing) × distance × 0.1; crossing 0.5 over 30 m gives 16.5 m.
    /// Returns null without candidates.
    /// </summary>
    public JSONObject crossBall()
    {
        float minDist = 3.0f;
        float maxDist = 8.0f;

        cTeam thisTeam = team;
        int dir = team.goalDirection;

        float pitchDimX = 52.0f;

        v3d ballPos = getPosition(0.0f);
        v3d ballPos_pSpace = v3d.pitchPos(dir, ballPos, true);

        List<cPlayer> players = new List<cPlayer>();

        float topX = pitchDimX;
        float botX = pitchDimX - 20.0f;
        float leftY = -15.0f;
        float rightY = 15.0f;

        foreach (KeyValuePair<int, cPlayer> thePlayerData in thisTeam.players)
        {
            cPlayer thePlayer = thePlayerData.Value;
            v3d recPos = v3d.pitchPos(dir, thePlayer.getPosition(0.0f), true);
            if (recPos.vx > botX && recPos.vx < topX &&
                    recPos.vy > leftY && recPos.vy < rightY)
            {
                players.Add(thePlayer);
            }
        }

        int cnt = players.Count;

        if (cnt > 0)
        {
            v3d penaltyBall = new v3d(pitchDimX - 6.0f, 0.0f, 0.0f);
            float minVec = 100000.0f;

            v3d bestVec = new v3d(0.0f, 0.0f, 0.0f);

            for (int ctr = 0; ctr < cnt; ctr++)
            {
                cPlayer thePlayer = players[ctr];

                v3d recPos = v3d.pitchPos(dir, thePlayer.getPosition(0.5f), false);
                float dval = v3d.distSquared(recPos, penaltyBall);
                if (dval < minVec)
                {
                    minVec = dval;
                    bestVec = recPos;
                }
            }

            float distToGoal = v3d.dist(ballPos_pSpace, bestVec);

            float bestAccuracy = (maxDist - (maxDist - minDist) * currentAttributes[18]) * distToGoal * .1f;

            v3d dirVec = v3d.normalize(v3d.sub(bestVec, ballPos_pSpace, true), false);
            bestVec = v3d.add(bestVec, v3d.scale(dirVec, 4.0f, false), false);

            float bump = 12.0f;
            float checkPos = bestVec.vx;
            if ((checkPos + 20.0f) > pitchDimX)
                bump *= ((pitchDimX - checkPos) / 20.0f);
            bestVec.vx += bump;

            // Returned as a long ball (action 11) with subAction 17, which longBall copies into
            // the result's action.
            return new JSONObject() { { "action", 11 }, { "passPos", v3d.pitchPos(dir, bestVec, false) }, { "radius", bestAccuracy }, { "subAction", 17 } };
        }
        return null;
    }

    /// <summary>
    /// Adds a clearance toward x up to 10 m ahead in world x and y ±50, beyond the touchline on the
    /// ball's side, with a fixed score of 10000.
    /// </summary>
    public void kickIntoTouch(List<cDecisionScore> decisionScores)
    {
        v3d ballPos = getPosition(0.0f);
        v3d passPos = new v3d(ballPos.vx + soccerEngine.rand.Float() * 10.0f, 50.0f, 0.0f);
        if (ballPos.vy < 0.0f)
            passPos.vy = -passPos.vy;

        JSONObject passAction = new JSONObject() { { "action", 11 }, { "passPos", passPos }, { "radius", 0 } };
        decisionScores.Add(new cDecisionScore(10000.0f, passAction));
    }

    /// <summary>
    /// Adds a cross or long-ball candidate. Near either corner of the attacking end (team-space x
    /// beyond half the pitch length minus 30 and |y| beyond half the width minus 20), a found cross
    /// gets the fixed score 10095 and ends the method. Otherwise team.longBallScore picks a
    /// receiver; the ball is aimed at his position 0.6 s ahead, led further toward goal when 5–50 m
    /// from the x = pitchLength line, and limited to 55 m.
    /// </summary>
    public void getLongBallScore(List<cDecisionScore> decisionScores, int shotType, float[] highScore)
    {
        cTeam thisTeam = team;
        cMatch match = soccerEngine.match;
        cTeamTactics tactics = soccerEngine.match.getTeamTactics(team.homeAway);
        cSquad.cInstructions instructions = tactics.inst;
        int passingStyle = instructions.passingstyleid;

        int dir = team.goalDirection;

        float pitchDimX = cSoccerEngine.pitchLength;
        float pitchDimY = cSoccerEngine.pitchWidth;

        v3d ballPos = getPosition(0f);
        v3d ballPos_pSpace = v3d.pitchPos(dir, ballPos, true);

        if (ballPos_pSpace.vx > (pitchDimX / 2.0f - 30.0f) && Mathf.Abs(ballPos.vy) > (pitchDimY / 2.0f - 20.0f))
        {   // near the endline to either the far or near corners - check for a cross ball
            JSONObject crossBallAction = crossBall();
            if (crossBallAction != null)
            {
                decisionScores.Add(new cDecisionScore(10095.0f, crossBallAction));

                if (10095.0f >= highScore[0])
                    highScore[0] = 10095.0f;
                return;
            }
        }
        JSONObject checkForLongball = team.longBallScore(this, shotType);
        if (checkForLongball != null)
        {
            cPlayer longBallReceiver = (cPlayer)checkForLongball["player"];
            v3d longBallPos = longBallReceiver.getPosition(0.6f);
            v3d vec = v3d.sub(longBallPos, ballPos, true);
            longBallPos = v3d.add(ballPos, vec, true);
            // Lead of 0.75 m per metre beyond 5, at most 10: checkX 12 gives 5.25 m and checkX 30
            // gives 10 m.
            float checkX = pitchDimX - (longBallPos.vx * dir);
            if (checkX < 50 && checkX > 5)
            {
                float setVal = (checkX - 5) * 0.75f;
                if (setVal > 10)
                    setVal = 10;
                longBallPos.vx += (setVal * dir);
            }

            JSONObject longBallAction = new JSONObject() { { "action", 11 }, { "passPos", longBallPos }, { "kickReceiver", longBallReceiver }, { "radius", (float)checkForLongball["errorRadius"] }, { "distLimit", 55f } };
            float longBallPassScore = (float)checkForLongball["score"];
            decisionScores.Add(new cDecisionScore(longBallPassScore, longBallAction));

            if (longBallPassScore >= highScore[0])
                highScore[0] = longBallPassScore;
        }
    }

    /// <summary>
    /// Tries through balls into space. A roll below creativity (index 13) is needed at all;
    /// team.spaceBallScore then lists targets, and each one whose score beats the current bar,
    /// whose named player can reach the lofted ball and whose path no opponent intercepts is added
    /// as action 15 and raises the bar, so later targets must beat it.
    /// </summary>
    public void getSpaceBallScore(List<cDecisionScore> decisionScores, float[] highScore)
    {
        // create local variables
        float threshold = highScore[0];
        cTeam ourTeam = team;
        float bestError = 0.0666666f;
        float dodginess = currentAttributes[13];

        if (soccerEngine.rand.Float() < dodginess)
        {
            List<Dictionary<string, object>> spaceAttacks = team.spaceBallScore(this, threshold);
            for (int ctr = 0, cnt = spaceAttacks.Count; ctr < cnt; ctr++)
            {
                if ((float)spaceAttacks[ctr]["score"] > threshold)
                {
                    v3d vTarget = (v3d)spaceAttacks[ctr]["target"];

                    cTeam oppTeam = ourTeam.getOtherTeam();
                    cRange placeRange = soccerEngine.matchSetup.kick.place;
                    p3d proj = calcKick(vTarget, placeRange, 0.5235988f, 0.0f, 0.0f);
                    JSONObject getInt = ((cPlayer)spaceAttacks[ctr]["player"]).interceptPointGenSingle(proj, bestError);
                    if ((bool)getInt["hit"])
                    {
                        v3d[] posList = (v3d[])getInt["ballPoints"];
                        List<int> idxList = (List<int>)getInt["idxList"];
                        int last = idxList.Count - 1;

                        cInterception interceptTest = oppTeam.checkInterception(posList, idxList, bestError, last, 0.05f);
                        if (interceptTest.index < 0)
                        {
                            threshold = (float)spaceAttacks[ctr]["score"];
                            JSONObject spaceBallAction = new JSONObject() { { "action", 15 }, { "passPos", vTarget }, { "radius", spaceAttacks[ctr]["error"] } };
                            float spaceBallScore = (float)spaceAttacks[ctr]["score"];
                            decisionScores.Add(new cDecisionScore(spaceBallScore, spaceBallAction));

                            if (spaceBallScore >= highScore[0])
                                highScore[0] = spaceBallScore;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a hold-the-ball candidate at the fixed score 200000 and reports whether it did. It is
    /// skipped when that score is already beaten, the ball is in the air, the last action was a
    /// hold, standoff or dribble (12, 16, 2), the player is beyond 35 m from halfway in team space,
    /// a roll exceeds the tempo threshold (0.9, or 0.1 for low tempo), his stopping point is off
    /// the pitch, or an opponent reported by checkBlock reaches that point within 0.25 s of him.
    /// </summary>
    public bool getHoldBallScore(List<cDecisionScore> decisionScores, float[] highScore)
    {
        cTeamTactics tactics = soccerEngine.match.getTeamTactics(team.homeAway);
        cSquad.cInstructions instructions = tactics.inst;
        int tempoid = instructions.tempoid;

        int dir = team.goalDirection;
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;

        v3d ballPos = ball.getPosition(0.0f);
        float score = 10.0f;

        if (score * 20000.0f < highScore[0])
            return false;

        if (ballPos.vz > 0.0f)
            return false;

        v3d ballPos0 = v3d.pitchPos(dir, getPosition(0.0f), false);

        if (soccerEngine.match.prevAction == 12 || soccerEngine.match.prevAction == 16 || soccerEngine.match.prevAction == 2)
            return false;

        if (ballPos0.vx < -35.0f || ballPos0.vx > 35.0f)
            return false;

        float rndThreshold = 0.9f;
        switch (tempoid)
        {
            case (1): // high tempo
                rndThreshold = 0.9f;
                break;
            case (2): // mixed
                break;
            case (3): // low tempo
                rndThreshold = 0.1f;
                break;
        }

        if (soccerEngine.rand.Float() > rndThreshold)
            return false;

        v3d velocity = getVelocity(0f);
        float accel = maxAccel();
        float dist = v3d.length(velocity);

        float time = dist / accel;
        // Braking at maxAccel from speed v ends v / a seconds later and v² / 2a metres along the
        // current heading.
        float distTravelled = time * dist - 0.5f * accel * time * time;

        v3d dest = getPosition(0f);

        if (dist > 0f)
        {
            dest = v3d.add(dest, v3d.scale(velocity, distTravelled / dist, false), true);
        }

        if (!isOnPitch(dest))
            return false;

        // check for blocking defender (within 0.25s)
        cClosestPlayer blockPlayer = team.getOtherTeam().checkBlock(dest);
        if (blockPlayer != null && blockPlayer.time < time + 0.25f)
            return false;

        JSONObject holdBallAction = new JSONObject() { { "action", 12 }, { "pos", dest }, { "time", time }, { "block", blockPlayer } };

        score *= 20000.0f;
        decisionScores.Add(new cDecisionScore(score, holdBallAction));

        if (score >= highScore[0])
            highScore[0] = score;

        return true;
    }

    /// <summary>
    /// Adds a standoff candidate at 15000. Besides the airborne, previous-action (hold or
    /// standoff), tempo (0.4, 0.7 for high, 0.1 for low) and stopping-point checks, it needs the
    /// player between -15 m and 28 m in team space, no opponent within 2.5 m, and at least one
    /// opponent within 4.5 m of the point 4.5 m toward goal; those opponents are passed on as
    /// defenders.
    /// </summary>
    public void getStandoffScore(List<cDecisionScore> decisionScores, float[] highScore)
    {
        cTeamTactics tactics = soccerEngine.match.getTeamTactics(team.homeAway);
        cSquad.cInstructions instructions = tactics.inst;
        int tempoid = instructions.tempoid;

        float pitchX = 52.0f;

        int dir = team.goalDirection;
        cMatch match = soccerEngine.match;
        cTeam oppTeam = match.teams[soccerEngine.otherTeam(match.teamInPlay)];
        cBall ball = match.ball;

        v3d ballPos = ball.getPosition(0.0f);
        float score = 10.0f;

        if (score * 1500.0f < highScore[0])
            return;

        if (ballPos.vz > 0.0f)
            return;
        if (soccerEngine.match.prevAction == 12 || soccerEngine.match.prevAction == 16)
            return;

        float rndThreshold = 0.4f;
        switch (tempoid)
        {
            case 1: // high tempo
                rndThreshold = 0.7f;
                break;
            case (2): // mixed
                break;
            case (3): // low tempo
                rndThreshold = 0.1f;
                break;
        }

        if (soccerEngine.rand.Float() > rndThreshold)
            return;

        v3d ballPos0 = v3d.pitchPos(dir, getPosition(0.0f), false);

        if (ballPos0.vx < -15.0f || ballPos0.vx > (pitchX - 24.0f))
            return;

        v3d velocity = getVelocity(0f);
        float accel = maxAccel();
        float dist = v3d.length(velocity);

        float time = dist / accel;
        float distTravelled = time * dist - 0.5f * accel * time * time;

        v3d dest = getPosition(0f);

        if (dist > 0f)
        {
            dest = v3d.add(dest, v3d.scale(velocity, distTravelled / dist, false), true);
        }

        if (!isOnPitch(dest))
            return;

        v3d goal = new v3d(pitchX * dir, 0.0f, 0.0f);

        // get all defenders
        List<cPlayer> defenders = oppTeam.GetPlayersInCircle(getPosition(0f), 2.5f, null);
        if (defenders.Count > 0)
            return;

        v3d ballVec = v3d.sub(goal, ballPos0, true);
        v3d.setLengthXY(ballVec, 4.5f, false);
        v3d.add(ballVec, ballPos0, false);

        defenders = oppTeam.GetPlayersInCircle(ballVec, 4.5f, null);
        if (defenders.Count == 0)
            return;

        JSONObject standOffAction = new JSONObject() { { "action", 16 }, { "pos", dest }, { "time", time }, { "defenders", defenders } };

        score *= 1500.0f;
        decisionScores.Add(new cDecisionScore(score, standOffAction));

        if (score >= highScore[0])
            highScore[0] = score;
    }

    /// <summary>
    /// Adds a catch candidate for the keeper when the ball, in team space, lies inside the penalty
    /// area dimensions less a 5 m margin; it is skipped right after his own team played unless the
    /// previous ball player was number 1. The candidate's score is 0 × 1000000.
    /// </summary>
    public void getCatchBallScore(List<cDecisionScore> decisionScores)
    {
        //  don't allow a keeper to immediately be ordered to pick up the ball if he just put it out deliberately
        cMatch match = soccerEngine.match;

        if (match.prevTeamInPlay == team.homeAway && match.prevPlayerOnBall != 1)
            return;

        int dir = team.goalDirection;
        cMatchSetup.cDimensions dimensions = soccerEngine.matchSetup.dimensions;
        v3d ballPos = getPosition(0f);

        float pitchX = 52.0f;

        v3d ballPos0 = v3d.pitchPos(dir, ballPos, false);
        float radiusX = dimensions.penaltyarea.x - pitchX - 5.0f;
        float radiusY = dimensions.penaltyarea.y / 2.0f - 5.0f;

        if (ballPos0.vx > radiusX || Mathf.Abs(ballPos0.vy) > radiusY)
            return;

        float factor = 1000000.0f;
        JSONObject catchAction = new JSONObject() { { "action", 14 } };
        decisionScores.Add(new cDecisionScore(0.0f * factor, catchAction));
    }

    /// <summary>
    /// Turns a collision into dead-ball engine state and info. Boundary type 2 gives state 2, types
    /// 0 and 1 give 14 in arena matches and 100 otherwise, another boundary type leaves 0, and a
    /// non-boundary collision gives 3. The info records velocity, position, boundary data, post
    /// index, the keeper of the team whose goal is on the ball's side, and the players involved:
    /// those already in the engine info during a save or post hit, otherwise the current and
    /// previous ball players.
    /// </summary>
    public JSONObject createDeadBallEngineStateInfo(cCollisionInfo collInfo)
    {
        int state = 0;
        JSONObject info = new JSONObject();
        cMatch match = soccerEngine.match;

        if (collInfo.hitBoundary)
        {
            if (collInfo.boundaryInfo[0] == 2) // goal scored
            {
                state = 2;
            }
            else if (collInfo.boundaryInfo[0] == 0 || collInfo.boundaryInfo[0] == 1)
            {
                if (match.isArena) // out of bounds
                    state = 14;
                else
                    state = 100; // out of bounds
            }
        }
        else
        {
            state = 3;
        }

        v3d scorePos = v3d.clone(collInfo.pPos);
        info.Add("type", "deadBall");
        info.Add("pVel", collInfo.pVel);
        info.Add("pPos", scorePos);
        info.Add("boundaryInfo", collInfo.boundaryInfo);
        info.Add("post", collInfo.postIndex);

        // The goal on the side home attacks belongs to away, so a ball there names away's keeper.
        string goalTeam = "home";
        if (scorePos.vx * match.teams["home"].goalDirection > 0.0f)
        {
            goalTeam = "away";
        }
        info.Add("keeper", match.teams[goalTeam].teamPos[1].playerNum);

        if (match.engineStateInfo != null &&
            match.engineStateInfo.ContainsKey("players") &&
            (match.engineState == engineStates.KEEPER_MAKING_SAVE || match.engineState == engineStates.HITTING_POST))
        {
            info.Add("players", match.engineStateInfo["players"]);
        }
        else
        {
            cPlayerID[] thePlayers = new cPlayerID[] { new cPlayerID(match.playerOnBall, match.teamInPlay), new cPlayerID(match.prevPlayerOnBall, match.prevTeamInPlay) };
            info.Add("players", thePlayers);
        }

        return new JSONObject() { { "engineState", state }, { "engineStateInfo", info } };
    }

    /// <summary>
    /// Moves both teams' formations toward pos through formationToBallPos and returns the larger of
    /// their results, at least 0.1.
    /// </summary>
    public float formationsToPos(v3d pos, string teamInPlay, cFormationOptions options)
    {
        cMatch match = soccerEngine.match;
        float res = 0.1f;
        res = Mathf.Max(res, match.teams[teamInPlay].formationToBallPos(pos, teamInPlay, options));
        res = Mathf.Max(res, match.teams[soccerEngine.otherTeam(teamInPlay)].formationToBallPos(pos, teamInPlay, options));
        return res;
    }

    /// <summary>
    /// Clamps point in place: x only from above, to the penalty area's x less 52 and delta, and y
    /// to ± half the area width less delta.
    /// </summary>
    public v3d clampToPenaltyArea(v3d point, float delta)
    {
        cMatchSetup.cDimensions dimensions = soccerEngine.matchSetup.dimensions;

        float dimX = 52.0f;

        float pitchX = dimensions.penaltyarea.x - dimX - delta;
        float pitchY = dimensions.penaltyarea.y / 2.0f - delta;

        if (point.vx > pitchX)
            point.vx = pitchX;
        if (point.vy > pitchY)
            point.vy = pitchY;
        else if (point.vy < -pitchY)
            point.vy = -pitchY;

        return point;
    }

    /// <summary>
    /// Keeper catch: ball.player becomes the keeper, with holding heights from the ball's current
    /// height and 1.2, and he walks to a spot 2 m ahead in team space, clamped inside the penalty
    /// area with a 1 m margin. The ball's path up to his arrival is sampled, at most 600 samples
    /// and stopping once off the pitch, and tested for collisions; a hit cancels the run, releases
    /// the ball and deflects it instead. Otherwise his form gains a success and the result holds
    /// state 160 and action 0 at his arrival time.
    /// </summary>
    public cPlayResult keeperCatchBall(int goalDir = 0)
    {
        float dimX = 52.0f;
        float dimY = 39.0f;

        cPlayResult result = new cPlayResult();
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;
        int dir = goalDir;
        if (goalDir == 0)
            dir = team.goalDirection;

        // caught ball event
        int action = 0;
        int engineState = 160;
        JSONObject engineStateInfo = new JSONObject();
        string teamInPlay = team.homeAway;

        ball.player = this;
        ball.playerZPos0 = ball.getPosition(0.0f).vz;
        ball.playerZPos1 = 1.2f;

        v3d ballPos = v3d.pitchPos(dir, getPosition(0.0f), false);

        ballPos.vx += 2.0f;

        clampToPenaltyArea(ballPos, 1.0f);

        float speed = soccerEngine.movement.walkSpeed;
        float time = move(v3d.pitchPos(dir, ballPos, false), 1, speed);

        // check if the keeper will run into some posts or something before he catches the ball
        float timeStep = meConst.gTimeStep;
        v3d[] retPos = new v3d[600];
        retPos[0] = ball.getPosition(0.0f);
        int idx = 1;

        for (float fTime = timeStep; idx < 600 && fTime <= time; fTime += timeStep)
        {
            v3d pos = ball.getPosition(fTime);
            retPos[idx++] = pos;

            if ((Mathf.Abs(pos.vx) > dimX) || (Mathf.Abs(pos.vy) > dimY))
            {
                break;
            }
        }

        cCollisionInfo retCollInfo = p3d.collidePoints(retPos, ball, idx, soccerEngine, false, meConst.gTimeStep, 0.0f);
        if (retCollInfo != null)
        {
            removeRun();
            ball.player = null;
            result = keeperDeflectBall(0.1f);
        }
        else // good, so the keeper will catch the ball
        {
            updateForm(1, true);

            result.t = time;
            result.engineState = engineState;
            result.engineStateInfo = engineStateInfo;
            result.teamInPlay = teamInPlay;
            result.action = action;
            result.playerOnBall = playerNum;
        }

        return result;
    }

    /// <summary>
    /// Parries the ball. In team space, with the ball's velocity relative to the keeper, a
    /// deflection normal points back along the shot with random wobble up to 0.7; the relative
    /// velocity is reflected about it with factor 1 + dropControl, where dropControl is half of
    /// controlTotal capped at 0.2, and 1.2 times the keeper's sideways motion is added. The result
    /// is scaled by 0.4, turned so its x points along the keeper's attacking direction, kicked, and
    /// played on through interceptFreeBallNew; his form records a failure.
    /// </summary>
    public cPlayResult keeperDeflectBall(float controlTotal, int goalDir = 0)
    {
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;
        int dir = goalDir;
        if (goalDir == 0)
            dir = team.goalDirection;
        
        v3d ballVel = v3d.pitchPos(dir, ball.getVelocity(0f), false);
        v3d myVel = v3d.pitchPos(dir, this.getVelocity(0.0f), false);
        v3d velRelative = v3d.sub(ballVel, myVel, true);

        float dropControl = controlTotal * 0.5f;
        if (dropControl > 0.2f)
            dropControl = 0.2f;

        // start with a vector opposite the shot with random deviation
        v3d vDeflect = new v3d(-velRelative.vx, -velRelative.vy, 0.0f);
        v3d.normalize(vDeflect, false);
        v3d.add(vDeflect, soccerEngine.rand.randXY(soccerEngine.rand.Float() * 0.7f), false);
        v3d.normalize(vDeflect, false);

        // DEFLECT GROUND TO GROUND
        float mul = v3d.dot(vDeflect, velRelative);
        v3d vec = v3d.scale(vDeflect, -mul * (1.0f + dropControl), false);
        v3d.add(vec, ballVel, false);

        // DEFLECT
        v3d vDir = v3d.normalize(ballVel, true);
        float mul2 = v3d.dot(vDir, myVel);
        v3d vVec = v3d.sub(myVel, v3d.scale(vDir, mul2, false), true);
        v3d.add(vec, v3d.scale(vVec, 1.2f, false), false);

        vec = v3d.scale(vec, 0.4f, false);
        vec = v3d.pitchPos(dir, vec, false);
        if ((vec.vx * dir) < 0.0f)
            vec.vx = -vec.vx;

        p3d deflectProj = calcFreeBall(vec);

        ball.kick(deflectProj);

        cPlayResult action = interceptFreeBallNew(deflectProj);

        updateForm(1, false);
        return (action);
    }

    /// <summary>
    /// Settles a save when the keeper's team is in play or in a shootout, otherwise returns null.
    /// The control value is relative speed / 30 capped at 1, times 1.5 minus the time since the
    /// kick capped at 0.5, times 0.8 + 1.5 × (1 - handling), minus 0.6 and up to 1.5 more at
    /// random; at or below 0 he catches, above he deflects. Example: 30 m/s, 0.5 s and handling 0.5
    /// give 1.55, so he catches on a roll of about 0.633 or more.
    /// </summary>
    public cPlayResult processKeeperMakingSave(bool shootout, int goalDir = 0)
    {
        float skewValue = 1.5f;

        cMatch match = soccerEngine.match;
        cBall ball = match.ball;
        JSONObject shotInfo = match.engineStateInfo;

        int save = 0;
        if (shotInfo.ContainsKey("saveMethod"))
            save = (int)shotInfo["saveMethod"];

        int dir = goalDir;
        if (goalDir == 0)
            dir = team.goalDirection;
        
        cPlayResult result = null;

        if(match.teamInPlay == team.homeAway || shootout)
        {
            // decide whether to save it or not
            v3d ballVel = v3d.pitchPos(dir, ball.getVelocity(0.0f), false);
            v3d myVel = v3d.pitchPos(dir, getVelocity(0.0f), false);
            v3d velRelative = v3d.sub(ballVel, myVel, true);

            float ballSpeed = v3d.length(velRelative) / 30.0f;
            if (ballSpeed > 1.0f)
                ballSpeed = 1.0f;
            // lower (worse) control means grabbing it less often
            float handlingControl = 1.0f - currentAttributes[12];

            float ballStart = match.time - ball.getStartTime();
            if (ballStart > 0.5f)
                ballStart = 0.5f;
            float controlTotal = ballSpeed * (1.5f - ballStart);
            controlTotal *= (0.8f + handlingControl * skewValue);
            controlTotal -= soccerEngine.rand.Float() * 1.5f + 0.6f;

            if (controlTotal <= 0.0f)
            {
                result = keeperCatchBall(dir);
            }
            else
            {
                result = keeperDeflectBall(controlTotal, dir);
            }

            // saveMethod 3, set by shoot for a dive save, also stops the keeper's start velocity.
            if (save == 3)
            {
                startVelocity = new v3d(0.0f, 0.0f, 0.0f);
            }

            if (!shootout)
            {
                cFormationOptions formationResult = new cFormationOptions();
                formationResult.maxTime = result.t;
                formationsToPos(ball.getPosition(result.t), result.teamInPlay, formationResult);
            }

            if (result.engineStateInfo == null)
                result.engineStateInfo = new JSONObject();
            JSONObject info = result.engineStateInfo;
            if (info.ContainsKey("shotInfo"))
                info["shotInfo"] = match.engineStateInfo["shotInfo"];
            result.engineStateInfo = info;

            // Records the keeper's number in the shot info taken from match.engineStateInfo.
            shotInfo.Add("keeper", match.teams[team.homeAway].teamPos[1].playerNum);

            return result;
        }
        return null;
    }

    /// <summary>
    /// Reshapes the keeper's run into a dive. A normal run toward target at top speed is built,
    /// then from 0.25 s before time it is cut and given a section whose acceleration reaches the
    /// speed that covers the remaining distance in 0.25 s: 2d / 0.25 minus current speed along the
    /// line, clamped to 0..3 × top speed, with acceleration capped at 100. A final section
    /// decelerates at 10/3 of his speed so he stops 0.3 s later. Example: 2 m left at 1 m/s asks
    /// for 15 m/s.
    /// </summary>
    public void keeperDive(cPlayer keeper, v3d target, float time)
    {
        float MIN_ACCEL = 50.0f;
        float MAX_ACCEL = 100.0f;
        float MAX_SPEED_DIVE = 3.0f;
        float DEFLECT_PER = 0.25f;

        target.vz = 0.0f;

        float[] attr = keeper.getCurrentAttributes();
        float reaction = 1.0f;

        float accel = MIN_ACCEL + (MAX_ACCEL - MIN_ACCEL) * reaction;
        float maxSpeed = this.maxSpeed();
        float rMaxSpeed = maxSpeed * MAX_SPEED_DIVE;

        keeper.removeRun();
        keeper.move(target, 1, maxSpeed);
        cRun diveRun = keeper.run;

        v3d newEndVel = null;
        float startTime = Mathf.Max(0.01f, time - DEFLECT_PER);
        float endTime = startTime + DEFLECT_PER;

        diveRun.stop = 10f;

        v3d pos0 = keeper.getPosition(startTime);
        v3d vel0 = cRun.vel(diveRun, startTime);

        v3d dirVec = v3d.sub(target, pos0, true);
        float dist = v3d.length(dirVec);
        if (dist > 0.0f)
        {
            float dVal = v3d.dot(dirVec, vel0) / dist;
            float speedVal = (2.0f * dist) / DEFLECT_PER - dVal;
            if (speedVal < 0.0f)
                speedVal = 0.0f;
            if (speedVal > rMaxSpeed)
                speedVal = rMaxSpeed;

            v3d pathVel = v3d.scale(dirVec, speedVal / dist, false);
            newEndVel = v3d.sub(pathVel, vel0, true);
            newEndVel = v3d.scale(newEndVel, 1.0f / DEFLECT_PER, false);

            float scalar = v3d.length(newEndVel);
            if (scalar > accel)
                newEndVel = v3d.scale(newEndVel, accel / scalar, false);

            // Drops every section starting after the dive start so the new section takes over from
            // there.
            for(;diveRun.sections[diveRun.numSections - 1].t > startTime;)
            {
                --diveRun.numSections;
                diveRun.sections.RemoveAt(diveRun.sections.Count - 1);
            }

            cRun.addSection(diveRun, startTime, pos0, vel0, newEndVel);
            diveRun.stop = 10f;
        }
        else
        {
            endTime = diveRun.stop;
        }

        v3d pos1 = keeper.getPosition(endTime);
        v3d vel1 = cRun.vel(diveRun, endTime);

        v3d startDeccelVel = v3d.scale(vel1, -10.0f / 3.0f, true);

        cRun.addSection(diveRun, endTime, pos1, vel1, startDeccelVel);
        diveRun.stop = endTime + 0.3f;
    }

    /// <summary>
    /// Estimates a shot's value without taking it: it aims as shoot would, traces a flat kick at
    /// the chosen speed for 6 s and asks the opponents, except their keeper, whether they can
    /// block. Unblocked, the score is 100 up to maxShotDist from the goal point in places.goal and
    /// falls linearly to 0 at 15 m beyond, so 5 m beyond gives about 66.7; blocked gives 0.
    /// selectShotAim also calls remove on card slots 4 or 7 and 6 here.
    /// </summary>
    public float checkShoot(int specialType)
    {
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;
        v3d ballPos = ball.getPosition(0.0f);
        v3d ballVel = ball.getVelocity(0.0f);
        cPlaces places = soccerEngine.places;

        float res = 0.0f;

        string oppTeamName = soccerEngine.otherTeam(team.homeAway); // other team name
        cTeam opponent = soccerEngine.match.teams[oppTeamName];
        v3d goal = places.goal[opponent.dirIndex];

        v3d vToGoal = v3d.sub(goal, ballPos, true);
        float distToGoal = v3d.length(vToGoal);

        int shotType = selectShotType();

        cShotAimRes aim = selectShotAim(ballPos, ballVel, team.goalDirection, vToGoal, distToGoal, shotType, specialType);
        v3d pos = aim.aimPos;

        float fspeed = aim.speed;
        p3d projectile = calcKick(pos, new cRange(fspeed, fspeed), 0.0f, 0.2f, 0.0f);

        float timeStep = 0.0666666f;
        v3d[] posn2 = projectile.genPoints(ball, 6.0f, timeStep, false);
        List<int> idxList = p3d.prunePoints(posn2, ball.posListLength, false);

        float tol = 0.15f;
        if (match.isArena)
            tol = 0.01f;
        cInterception interceptTest = opponent.checkInterception(posn2, idxList, timeStep, idxList.Count - 1, tol, new List<int> { opponent.teamPos[1].playerNum });
        if (interceptTest.index < 0)
        {
            // score based on distance from the goal
            res = 1.0f - Mathf.Max(0.0f, Mathf.Min(1.0f, (distToGoal - cMatchSetup.aiDefines["maxShotDist"]) / 15.0f));
            res *= 100.0f;
        }

        return res;
    }

    /// <summary>
    /// Speed from positions 0.1 s apart, as a finite difference scaled by 10.
    /// </summary>
    public float getSpeed(float time)
    {
        v3d dif = v3d.sub(getPosition(time), getPosition(time + 0.1f), false);
        dif = v3d.scale(dif, 10.0f, false);
        return v3d.length(dif);
    }

    /// <summary>
    /// Chooses the facing angle: toward the goal for the ball carrier under 3D shooting below
    /// engine state 240, or when forced; toward the ball while preparing a kick-off; by velocity
    /// for a keeper whose startPosition x is below 35 once the state is 240 or more; toward the
    /// ball for a keeper in states other than 240–242 and 245–246, and for anyone in state 242; by
    /// velocity otherwise. flip adds π.
    /// </summary>
    public float getRotation(float time, bool flip = false, bool overrideToFaceGoal = false)
    {
        cMatch match = soccerEngine.match;
        float rot = 0f;

        if (match.engineState < 240 &&
            ((match.seController.shooting3D &&
            playerNum == match.playerOnBall && team.homeAway == match.teamInPlay) ||
            overrideToFaceGoal))
        {
            rot = getRotationToFaceGoal(flip);
        }
        else if (match.engineState == engineStates.KICK_OFF_PREPARE)
        {
            rot = getRotationToFaceBall(time, flip);
        }
        else if (teamPos == 1 && match.engineState >= 240 && startPosition.vx < 35.0f)
        {
            rot = getRotationFromVel(time, flip);
        }
        else if (teamPos == 1 && match.engineState != 245 && match.engineState != 240 && match.engineState != 241 && 
            match.engineState != 246 && match.engineState != 242)
        {
            rot = getRotationToFaceBall(time, flip);
        }
        else if (match.engineState == 242)  // Goal scored
        {
            rot = getRotationToFaceBall(time, flip);
        }
        else
        {
            rot = getRotationFromVel(time, flip);
        }

        return rot;
    }

    /// <summary>
    /// Heading from velocity with atan2; a stationary player keeps lastRot.
    /// </summary>
    public float getRotationFromVel(float time, bool flip = false)
    {
        float rotOffset = 0f;
        if (flip)
        {
            rotOffset = Mathf.PI;
        }

        v3d velocity = getVelocity(time);

        if (velocity.vx != 0f || velocity.vy != 0f)
        {
            lastRot =  Mathf.Atan2(velocity.vy, velocity.vx);
        }

        return lastRot + rotOffset;
    }


    /// <summary>
    /// Faces the ball at the given time, or follows velocity while holding it; the angle is stored
    /// in lastRot.
    /// </summary>
    public float getRotationToFaceBall(float time, bool flip = false)
    {
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;

        if (ball.player == this)
            return getRotationFromVel(time, flip);

        float rotOffset = 0f;
        if (flip)
        {
            rotOffset = Mathf.PI;
        }

        v3d playerPos = getPosition(time);
        v3d ballPos = ball.getPosition(time);
        playerPos = v3d.sub(ballPos, playerPos, false);
        lastRot =  Mathf.Atan2(playerPos.vy, playerPos.vx);

        return lastRot + rotOffset;
    }

    /// <summary>
    /// Faces the attacked goal centre from startPosition, so the angle does not change within the
    /// interval.
    /// </summary>
    public float getRotationToFaceGoal(bool flip = false)
    {
        cMatch match = soccerEngine.match;
        float rotOffset = 0f;
        if (flip)
        {
            rotOffset = Mathf.PI;
        }

        v3d goal = new v3d(52.0f * team.goalDirection, 0f, 0f);
        v3d dif = v3d.sub(goal, startPosition, false);
        float angle = Mathf.Atan2(dif.vy, dif.vx);

        return angle + rotOffset;
    }

    /// <summary>
    /// Takes a shot. The aim comes from selectShotAim, the elevation from the aim height clamped to
    /// 0.01–0.55 rad, and the kicked ball is traced for 6 s; a goal boundary as first collision
    /// makes it on target. An opponent able to intercept blocks it, giving state 62 for the keeper
    /// or a tackle (13) for anyone else, and is forced to the point. An unblocked shot into the
    /// goal frame lets the keeper try a dive save, with a wrong-way chance on penalties; otherwise
    /// a collision gives a dead-ball state, and no collision plays the ball on as a free ball.
    /// </summary>
    public cPlayResult shoot(JSONObject options)
    {
        float GK_DEFLECT_MIN = 0.1f;
        float GK_DEFLECT_MAX = 0.7f;
        float DEFLECT_RISE_SPEED = 1.0f;
        float DECEL_HEIGHT = 4.0f;

        cPlayResult result = new cPlayResult();

        int dir = team.goalDirection;

        if (options.ContainsKey("goalDirection"))
            dir = (int)options["goalDirection"];

        cMatch match = soccerEngine.match;
        cBall ball = match.ball;

        v3d ballPos = ball.getPosition(0f);
        v3d ballVel = ball.getVelocity(0.0f);

        JSONObject resultStateInfo = new JSONObject() { { "type", "shot" } };
        JSONObject shotStateInfo = new JSONObject() { { "type", "shot" } };

        cPlaces places = soccerEngine.places;
        cMatchSetup.cDimensions dimensions = soccerEngine.matchSetup.dimensions;

        bool onTarget = false;
        bool countAsShot = true;

        string oppTeamName = soccerEngine.otherTeam(team.homeAway); // other team name
        cTeam opponent = soccerEngine.match.teams[oppTeamName];
        cPlayer keeper = opponent.teamPos[1];

        float[] attr = keeper.getCurrentAttributes();

        int checkEngine = 6;
        int shooter = 0;
        JSONObject checkBlocksInfoObj = null;
        float blockTime = 0f;

        // Open play unless a special type was given; options is also filled with the shot context.
        if (!options.ContainsKey("specialType"))
            options.Add("specialType", cSoccerEngine.specialShotTypes.OPEN_PLAY);

        int specialType = (int)options["specialType"];
        float fullX = 52.0f;
        v3d vFull = new v3d(fullX * dir, 0.0f, 0.0f);

        v3d vToGoal = v3d.sub(vFull, ballPos, true);

        float distToGoal = v3d.length(vToGoal);

        List<int> ignore = new List<int>();
        if (options.ContainsKey("ignorePlayers"))
            ignore = (List<int>)options["ignorePlayers"];

        options.Add("ballPos", ballPos);
        options.Add("ballVel", ballVel);
        options.Add("direction", team.goalDirection);
        options.Add("vToGoal", vToGoal);
        options.Add("distToGoal", distToGoal);

        int shotType = selectShotType();
        options.Add("shotType", shotType);

        cShotAimRes aim = selectShotAim(ballPos, ballVel, team.goalDirection, vToGoal, distToGoal, shotType, specialType);
        v3d pos = aim.pos;
        float fspeed = aim.speed;
        shotType = aim.shotType;

        shotStateInfo["aimPos"] = aim.aimPos;
        shotStateInfo["shotType"] = shotType;
        match.engineStateInfo = shotStateInfo;

        // calc angle
        v3d pitch = v3d.sub(pos, ballPos, true);

        // Elevation from aim height over ground distance; 1 m up over 20 m gives 0.05 rad.
        float angle = Mathf.Atan2(pitch.vz, Mathf.Sqrt((pitch.vx * pitch.vx) + (pitch.vy * pitch.vy)));
        if (angle > 0.55f)
            angle = 0.55f;
        if (angle <= 0.0f)
            angle = 0.01f;

        string predType = "team";

        p3d projectile = calcKick(pos, new cRange(fspeed, fspeed), angle, 0.2f, 0.0f);

        match.ball.kick(projectile);

        float timeStep = meConst.gTimeStep;
        v3d[] posArray = projectile.genPoints(ball, 6, timeStep, false);
        cCollisionInfo collInfo = p3d.collidePoints(posArray, ball, ball.posListLength, soccerEngine, true, timeStep, 0f);
        // On target means the first collision of the trace is a goal boundary (type 2).
        if (collInfo != null && collInfo.hitBoundary && collInfo.boundaryInfo[0] == 2)
        {
            onTarget = true;
        }

        checkEngine = 1;
        shooter = playerNum;

        string teamID = team.homeAway;

        updateForm(4, onTarget);
        if (onTarget)
        {
            updateForm(4, true);
        }
        else
        {
            // Off-target shots still trigger the keeper's dive animation.
            match.seController.MakePlayerDive(keeper);
       }

        List<int> idxList = p3d.prunePoints(posArray, ball.posListLength, false);

        cInterception interceptTest = null;

        // Opponents other than independent ones are tested with zero tolerance; only an
        // interception after the first sample counts as a block below.
        if (predType == "team")
        {
            ignore = opponent.getIndependent(false);
            interceptTest = opponent.checkInterception(posArray, idxList, timeStep, idxList.Count - 1, 0.0f, ignore);
        }
        else if (predType == "keeper")
        {
            float res = keeper.interceptPointList(idxList, posArray, idxList.Count - 1, timeStep, 0.1f, keeper.maxSpeed());
            if (res >= 0.0f)
            {
                interceptTest = new cInterception(keeper, (int)res);
            }

            match.seController.MakePlayerCatch(keeper);
        }

        if (interceptTest.index > 0 && predType != string.Empty)
        {
            cPlayer interceptPlayer = interceptTest.player;
            int idx = idxList[interceptTest.index];
            // A block within the first 5 samples, or within 9 when the shooter is more than 23 m
            // from the goal line, is not counted as a shot.
            if (idx < 5 || (fullX - ballPos.vx * dir > 23.0f && idx < 9))
            {
                countAsShot = false;
            }
            blockTime = idx * timeStep;
            interceptPlayer.removeRun();
            interceptPlayer.move(posArray[idx], 2, interceptPlayer.maxSpeed(), blockTime, 0.0f);

            shooter = interceptPlayer.playerNum;
            teamID = opponent.homeAway;

            if (interceptPlayer == keeper)
            {
                checkEngine = 62;

                var pInfoArr = new cPlayerID[] { new cPlayerID(match.playerOnBall, match.teamInPlay), new cPlayerID(match.prevPlayerOnBall, match.prevTeamInPlay) };
                resultStateInfo.Add("players", pInfoArr);
            }
            else
            {
                checkEngine = 13;
                resultStateInfo["type"] = "tackle";
                resultStateInfo["interceptVel"] = new v3d(0.0f, 0.0f, 0.0f);
                resultStateInfo["interceptDist"] = 10;
            }
        }
        else
        {
            if (collInfo != null)
            {
                float postZ = dimensions.goal.vz;
                v3d pPos = collInfo.pPos;

                int idx = 0;

                // Which end's posts to test follows the sign of the collision x.
                if (pPos.vx > 0)
                    idx = 1;

                v3d front = places.frontPost[idx];
                v3d back = places.backPost[idx];

                float ballRadius = 0.5f;

                // Tests the collision point's (y, z) against a rectangle spanning the posts
                // narrowed by 0.5 on each side and from the ground to bar height plus 0.5.
                bool between = cGameutil.inVerticalRectX(new v3d(pPos.vy, 0.0f, pPos.vz), new cRect(new v3d(back.vy + ballRadius, 0.0f, postZ + ballRadius), new v3d(front.vy - ballRadius, 0.0f, 0.0f)));

                if (between)
                {
                    float best = 10000.0f;
                    int bestIdx = -1;
                    idx = ball.posListLength - 1;

                    // Penalties dive to the second-to-last sample of the ball buffer; other shots
                    // scan samples below 3 m for the one the keeper reaches with the smallest
                    // interceptPointDive value, using tolerance 6.
                    if ((int)options["specialType"] == 3)
                    {
                        bestIdx = idx - 1;
                    }
                    else
                    {
                        idx = idxList[idxList.Count - 1];

                        for (int ctr = 1; ctr < idx; ctr++)
                        {
                            float time = ctr * timeStep;
                            if (posArray[ctr].vz < 3.0f)
                            { // see if he can dive to the ball and time it
                                float thisTime = keeper.interceptPointDive(posArray[ctr], time, 3 * 2.0f);
                                if (thisTime >= 0.0f && thisTime < best)
                                {
                                    best = thisTime;
                                    bestIdx = ctr;
                                }
                            }
                        }
                    }

                    if (bestIdx >= 0)
                    {
                        v3d diveTarget = v3d.clone(posArray[bestIdx]);

                        if ((int)options["specialType"] == 3)
                        {
                            diveTarget.vx = fullX * dir;
                        }

                        if ((int)options["specialType"] == 3)
                        {
                            float keeperAttr = attr[16];

                            // Wrong-way chance on a penalty: ((penalties - saving penalties + 1) /
                            // 2) mapped into 0.1–0.7, so equal skills of 0.5 give 0.4; a wrong-way
                            // dive mirrors the target's y.
                            float keeperFactor = ((currentAttributes[24] - keeperAttr + 1.0f) * 0.5f);
                            keeperFactor = (keeperFactor * (GK_DEFLECT_MAX - GK_DEFLECT_MIN) + GK_DEFLECT_MIN);
                            if ((keeperFactor) > soccerEngine.rand.Float())
                            {
                                diveTarget.vy = diveTarget.vy * -1.0f;
                                resultStateInfo["wrongWay"] = true;
                            }
                            diveTarget.vy += DEFLECT_RISE_SPEED + (DECEL_HEIGHT - DEFLECT_RISE_SPEED) * (1.0f - keeperAttr);
                        }

                        blockTime = bestIdx * timeStep;
                        keeper.keeperDive(keeper, diveTarget, blockTime);
                        if (dir == -1)
                        {
                            if (diveTarget.vy > keeper.getPosition(blockTime).vy) // rotate toward side he's going to
                            {
                                match.seController.MakePlayerDive(keeper);
                            }
                            else
                            {
                                match.seController.MakePlayerDive(keeper);
                            }
                        }
                        else
                        {
                            if (diveTarget.vy < keeper.getPosition(blockTime).vy) // rotate toward side he's going to
                            {
                                match.seController.MakePlayerDive(keeper);
                            }
                            else
                            {
                                match.seController.MakePlayerDive(keeper);
                            }
                        }

                        float minDistX = 0.7f;
                        float maxDistX = 1.9f;
                        v3d a1 = keeper.getPosition(blockTime);
                        v3d b1 = v3d.clone(posArray[bestIdx]);
                        v3d.sub(a1, b1, false);
                        a1.vz = 0.0f;
                        float colliderRadialSize = v3d.length(a1);
                        float thisRadius = minDistX + (maxDistX - minDistX) * keeper.currentAttributes[15];
                        if (colliderRadialSize <= thisRadius)
                        {
                            shooter = keeper.playerNum;
                            teamID = opponent.homeAway;
                            checkEngine = 62;
                            var pInfoArr = new cPlayerID[] { new cPlayerID(match.playerOnBall, match.teamInPlay), new cPlayerID(match.prevPlayerOnBall, match.prevTeamInPlay) };
                            resultStateInfo.Add("players", pInfoArr);
                            resultStateInfo.Add("saveMethod", 3);
                        }
                    }
                }
            }

            if (!resultStateInfo.ContainsKey("saveMethod") ||
                (resultStateInfo.ContainsKey("saveMethod") && (int)resultStateInfo["saveMethod"] != 3))
            {
                if (collInfo != null)
                {
                    blockTime = collInfo.t;
                    checkBlocksInfoObj = createDeadBallEngineStateInfo(collInfo);
                    checkEngine = (int)checkBlocksInfoObj["engineState"];

                    if (((fullX - ballPos.vx * dir) > 22.0f) && (Mathf.Abs(collInfo.pPos.vy) > 8.0f))
                    {
                        countAsShot = false;
                    }

                    resultStateInfo = (JSONObject)checkBlocksInfoObj["engineStateInfo"];
                }
                else
                {
                    result = interceptFreeBallNew(projectile);
                    result.engineStateInfo.Add("shotOnTarget", onTarget);
                    result.engineStateInfo.Add("countAsShot", countAsShot);
                    return (result);
                }
            }
        }


        resultStateInfo.Add("shotOnTarget", onTarget);
        resultStateInfo.Add("countAsShot", countAsShot);

        result.t = blockTime;
        result.engineState = checkEngine;
        result.engineStateInfo = resultStateInfo;
        result.teamInPlay = teamID;
        result.action = 6;
        result.playerOnBall = shooter;
        return (result);
    }

    public void addAbilityEffect(int cardType)
    {
        cMatch match = soccerEngine.match;

        if (cards[cardType].add != 0.0f)
        {
            if (match.engineStateInfo == null)
            {
                match.engineStateInfo = new JSONObject();
                match.engineStateInfo.Add("type", "effect");
            }
            match.engineStateInfo.Add("abilityEffect", (int)cards[cardType].add - 1);
        }
    }

    public cPlayResult dribble(JSONObject info)
    {
        cPlayResult result = new cPlayResult();

        int action = (int)info["action"];

        v3d direction = (v3d)info["direction"];
        cMatch match = soccerEngine.match;
        cTeam oppTeam = team.getOtherTeam();

        float pitchX = cSoccerEngine.pitchLength;
        float pitchY = cSoccerEngine.pitchWidth;
        float fullX = pitchX / 2.0f;
        float fullY = pitchY / 2.0f;

        cBall ball = match.ball;
        int dir = team.goalDirection;

        float timeStep = 0.0666666f;

        JSONObject engInfo = null;
        if (direction == null)
        {
            direction = new v3d(1f, 0f, 0f);
            v3d posS = v3d.pitchPos(dir, getPosition(0f), false);
            if ((posS.vx) > (fullY - 15.0f))
            {   // add a little "hang back"
                direction = v3d.normalize(v3d.sub(new v3d(fullX, 0f, 0f), posS, false), false);
            }
            direction = v3d.pitchPos(dir, direction, false);
        }

        int engineState = 1;
        v3d startVel = cRun.vel(run, 0.0f);

        float skewTest = v3d.dot(startVel, direction);
        v3d fullDistance = null;
        float distErr = 0.0f;

        if (skewTest < 0.0f)// moving away from the dribble direction
        { // combine direction with current velocity, then push the ball a little
            v3d norm = v3d.normalize(startVel, false);
            v3d toPass = v3d.add(norm, direction, false);
            direction = v3d.normalize(toPass, true);
            fullDistance = v3d.scale(direction, 0.5f, true);
            distErr = 0.5f;
        }
        else
        {
            float fullLength = skewTest + dribbleKickLength();
            fullDistance = v3d.scale(direction, fullLength, true);
            distErr = Mathf.Min(fullLength, dribbleError());
        }

        v3d.add(fullDistance, getPosition(0.0f), false);

        clampToPitch(fullDistance, 1.5f);

        v3d dripDist = soccerEngine.rand.randXY(soccerEngine.rand.Float() * distErr);
        v3d.add(fullDistance, dripDist, false);

        float speed = dribbleSpeed();

        // 25% faster dribbling
        speed *= 1.25f;
        if (notackle)
        {
            speed *= 2.0f;
        }

        move(fullDistance, 1, speed, 0f, 0f, 2.0f);

        v3d ballPos = ball.getPosition(0.0f);

        float drag = 0.5f;
        float heightFactor = 0.0f;
        if (ballPos.vz > 0.05f)
        {
            drag = 0.1f;
            heightFactor = 0.03926991f;
        }

        float k = drag / match.ball.movement.mass;
        float scaledPitchDist = (1.0f - Mathf.Pow(Mathf.Exp(1.0f), -k * run.stop)) / k;

        v3d vTest = v3d.sub(fullDistance, ballPos, true);
        vTest.vz = 0.0f;
        float pitchDist = v3d.length(vTest);

        float decimalActual = pitchDist / scaledPitchDist;

        if (decimalActual < 0.1f)
            decimalActual = 0.1f;

        p3d projectile = calcKick(fullDistance, new cRange(decimalActual, decimalActual), heightFactor, drag, drag);

        float intTime = run.stop;

        int shooter = playerNum;
        string intType = team.homeAway;
        ball.kick(projectile);

        // now check if someone intercepts

        // construct trace
        v3d[] posList = projectile.genPoints(ball, intTime, timeStep, false);

        // convert posList to indexList
        List<int> idxList = p3d.prunePoints(posList, ball.posListLength, false);

        // check for indy players
        List<int> ignore = oppTeam.getIndependent(false);

        cPlayResult slideTackleResult = oppTeam.sliderCheckInterception(posList, idxList, timeStep, idxList.Count - 1, 3f);

        // use idxList to check interception
        cInterception interceptTest = oppTeam.checkInterception(posList, idxList, timeStep, idxList.Count - 1, 0.05f, ignore);
        if (slideTackleResult != null)
        {
            if (interceptTest.index == -1 || slideTackleResult.t<= idxList[interceptTest.index] * timeStep)
            {
                return slideTackleResult;
            }
        }
        // if collision, set up tackle event
        cPlayer tackledPlayer = null;

        bool breakItUp = false;

        if (interceptTest.index >= 0)
        {
            int interceptIdx = idxList[interceptTest.index];
            v3d interceptPos = posList[interceptIdx];
            tackledPlayer = interceptTest.player;
            intTime = interceptIdx * timeStep;
            tackledPlayer.move(interceptPos, 2, tackledPlayer.maxSpeed(), intTime, 0f, 1f);

            v3d currentPos = getPosition(intTime);
            
            float rad = v3d.dist(interceptPos, currentPos);

            bool tackleIt = true;
            if (rad < 2.0f)
            {
                if (!(notackle ^ tackledPlayer.notackle))
                {
                    float[] tackleAttrMax = new float[6] { 0f, -0.13f, -0.07f, 0f, 0.07f, 0.13f };

                    cTeamTactics tactics = soccerEngine.match.getTeamTactics(team.homeAway);
                    cSquad.cInstructions instructions = tactics.inst;
                    int tacklingStyle = instructions.tacklingstyle;
                    float theirMax = tackleAttrMax[tacklingStyle];

                    tactics = soccerEngine.match.getTeamTactics(tackledPlayer.team.homeAway);
                    instructions = tactics.inst;
                    tacklingStyle = instructions.tacklingstyle;
                    float ourMax = tackleAttrMax[tacklingStyle];

                    theirMax += currentAttributes[16];
                    if (tackledPlayer.teamPos != 1)
                        ourMax += tackledPlayer.currentAttributes[11];
                    else
                    {
                        ourMax = (0.2f + tackledPlayer.currentAttributes[13]);
                        theirMax *= (0.2f); // always avoid if keeper
                    }

                    float max = ourMax - theirMax;

                    max = (max + 1.0f) * 0.5f; // 0..1
                    max = Mathf.Pow(max, 0.5f * 0.25f); // final scaled value

                    // now roll for breaking it up
                    float rndVal = soccerEngine.rand.Float();
                    max = Mathf.Pow(max, 0.5f);
                    if (rndVal > max)
                    {
                        tackleIt = false;
                    }
                }
                else if (tackledPlayer.notackle)
                {
                    tackleIt = true;
                }
            }

            if (tackleIt || breakItUp)
            {
                match.print("DRIBBLE TACKLED " + team.homeAway);
                shooter = tackledPlayer.playerNum;
                intType = oppTeam.homeAway;
                engineState = 13;
                action = 4;

                engInfo = new JSONObject();
                engInfo.Add("type", "tackle");
                engInfo.Add("interceptVel", new v3d(0.0f, 0.0f, 0.0f));
                engInfo.Add("interceptDist", 10);
                engInfo.Add("checkFoul", true);
                engInfo.Add("foulTackler", tackledPlayer.playerNum);
                engInfo.Add("foulTackled", playerNum);
                engInfo.Add("fouledTeam", team.homeAway);
            }
        }
        else
        {
            // no interception, so check for ball out /score / opponent block 
            cTeam otherTeam = team.getOtherTeam();
            List<int> foundPlayers = otherTeam.getPlayersInCircle(fullDistance, 3.0f, ignore);
            if (foundPlayers.Count > 0)
                tackledPlayer = otherTeam.teamPos[foundPlayers[0]];

            otherTeam.block(this);

            if (!isOnPitch(fullDistance))
            {
                cCollisionInfo collInfo = p3d.collidePoints(posList, ball, ball.posListLength, soccerEngine, true, timeStep, 0.0f);

                if (collInfo != null)
                {
                    JSONObject bPInfo = createDeadBallEngineStateInfo(collInfo);
                    engineState = (int)bPInfo["engineState"];
                    engInfo = (JSONObject)bPInfo["engineStateInfo"];
                    intTime = collInfo.t;
                }
            }
        }

        // set up play result
        if (tackledPlayer != null)
            tackledPlayer.updateForm(2, engineState == 13);

        result.t = intTime;
        result.engineState = engineState;
        result.engineStateInfo = engInfo;
        result.teamInPlay = intType;
        result.action = action;
        result.playerOnBall = shooter;
        return result;
    }

    public JSONObject checkBallControl()
    {
        float dirZMod = 0.5f;

        cMatch match = soccerEngine.match;
        cBall ball = match.ball;
        v3d controlVel = null;
        int dir = team.goalDirection;

        float pitchDimX = 52.0f;
        float pitchDimY = 39.0f;

        v3d theirGoal = new v3d(pitchDimX * -dir, 0.0f, 0.0f);

        v3d ballPos = ball.getPosition(0.0f);

        JSONObject playerAction = null;

        if (match.prevAction != 6 && match.prevAction != 11 && match.prevAction != 4 && match.prevAction != 1)
        {
            return null;
        }

        JSONObject info = match.engineStateInfo;
        if (info != null && info.ContainsKey("checkFoul"))
        {
            string checkTeam = (string)info["fouledTeam"];
            int checkPlayerNum = (int)info["foulTackled"];
            cPlayer checkPlayer = match.teams[checkTeam].players[checkPlayerNum];
            if (checkPlayer != null)
            {
                float foulDist = v3d.dist(getPosition(0f), checkPlayer.getPosition(0f));
                if (foulDist < 2f)
                {
                    controlVel = soccerEngine.rand.randXY(8.0f + soccerEngine.rand.Float() * 15.0f);
                    controlVel.vz = soccerEngine.rand.Float() * 8.0f;
                    if ((pitchDimX - ballPos.vx * -dir) < 10.0f)
                    {
                        if ((controlVel.vx * -dir) > 0.0f)
                        {
                            controlVel.vx *= -1.0f;
                        }
                    }
                    playerAction = new JSONObject() { { "action", 8 }, { "velocity", controlVel } };
                }
            }

            return null;
        }

        float distToGoal = v3d.dist(ballPos, theirGoal);
        if (distToGoal < 16.0f)
        {
            // check if they're a shooter
            if (Mathf.Pow(currentAttributes[1], 0.5f) > soccerEngine.rand.Float())
            {
                return null;
            }
        }

        v3d ballVel = ball.getVelocity(0.0f);
        v3d playerVel = getVelocity(0.0f);
        v3d rVel = v3d.sub(ballVel, playerVel, true);
        float dist = v3d.length(rVel);
        float controlTotal = dist / 20.0f;

        if (controlTotal > 1.0f)
            controlTotal = 1.0f;

        float ctrlDiv = 1.0f - currentAttributes[19];
        float bct = match.time - ball.getStartTime();


        if (match.prevAction == 1)
        {
            bct = 1.0f; // pass aiming, encourage pass
        }
        if (bct > 1.0f)
            bct = 1.0f;

        if (ballPos.vz < 0.9f) // ball is low
        {
            float dty = controlTotal * (1.5f - bct) * (1.0f + ctrlDiv * dirZMod);
            dty -= 0.7f;
            if (dty <= 0.0f)
                return null;
            else
            {
                if (dty > 0.5f)
                    dty = 0.5f;
            }

            float dt = dty;
            if (dty < 0.3f && ((pitchDimY - Mathf.Abs(ballPos.vy)) > 10.0f))
            {   // away from the sidelines - push the ball into space
                controlVel = findBestControl();
                v3d.add(controlVel, soccerEngine.rand.randXY(soccerEngine.rand.Float() * dty), false);
                controlVel = v3d.scale(controlVel, -dist * dt * 3.0f, false);
                v3d.add(controlVel, playerVel, false);
            }
            else
            {
                v3d testControlVel = new v3d(-rVel.vx, -rVel.vy, 0.0f);
                v3d.normalize(testControlVel, false);
                float dotVal = v3d.dot(testControlVel, rVel);
                controlVel = v3d.scale(testControlVel, -dotVal * dt, false);
                v3d.add(controlVel, playerVel, false);
            }
        }
        else // ball in the air
        {
            if (teamPos == 1) return null;
            float dty = controlTotal * (2.0f - bct) * (1.0f + ctrlDiv * dirZMod);
            dty -= 0.7f;

            dty = (dty > 1.0f) ? 1.0f : dty;
            dty = (dty < 0.0f) ? 0f : dty;

            float dt = 0.5f + dty * 0.4f;
            if (dt > 0.5f)
                dt = 0.5f;

            if (dty < 0.3f && ((pitchDimY - Mathf.Abs(ballPos.vy)) > 10.0f))
            { // nice
                controlVel = findBestControl();
                v3d.add(controlVel, soccerEngine.rand.randXY(soccerEngine.rand.Float() * dty), false);
                controlVel = v3d.scale(controlVel, -dist * dt, false);
                v3d.add(controlVel, playerVel, false);
            }
            else // bad
            {
                v3d testControlVel = new v3d(-rVel.vx, -rVel.vy, 0.0f);
                v3d.normalize(testControlVel, false);
                v3d.add(testControlVel, soccerEngine.rand.randXY(soccerEngine.rand.Float() * 0.5f), false);
                v3d.normalize(testControlVel, false);
                float dotVal = v3d.dot(testControlVel, rVel);
                controlVel = v3d.scale(testControlVel, -dotVal * dt, false);
                v3d.add(controlVel, playerVel, false);
            }
        }
        if (distToGoal < 25.0f)
        { // near own goal - keep the ball away from the goal mouth
            v3d center = new v3d(-pitchDimX * dir, (-dir) * 4.5f, 0f);
            v3d rad = v3d.sub(center, ballPos, true);
            if (((controlVel.vx * rad.vy) - (controlVel.vy * rad.vx)) > 0f)
            {
                center.vy *= -1f;
                rad = v3d.sub(center, ballPos, true);
                if (((controlVel.vx * rad.vy) - (controlVel.vy * rad.vx)) < 0f)
                    controlVel.vx *= -1f;
            }
        }
        playerAction = new JSONObject() { { "action", 8 }, { "velocity", controlVel } };

        return playerAction;
    }

    public cPlayResult control(JSONObject info)
    {
        p3d projectile = calcFreeBall((v3d)info["velocity"]);

        soccerEngine.match.ball.kick(projectile);

        cPlayResult result = interceptFreeBallNew(projectile, 0.0666666f);
        result.action = 8;

        cTeam otherTeam = team.getOtherTeam();
        otherTeam.block(this);

        return (result);
    }

    public cPlayResult waitControl(JSONObject info)
    {
        p3d projectile = calcFreeBall((v3d)info["velocity"]);

        soccerEngine.match.ball.kick(projectile);

        cPlayResult result = interceptFreeBallNew(projectile, 0.0666666f);
        result.action = 8;

        return (result);
    }

    public cPlayResult holdBall(JSONObject info)
    {
        cPlayResult result = new cPlayResult();
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;

        v3d pos = (v3d)info["pos"];
        float duration = (float)info["time"];
        cClosestPlayer blockPlayer = (cClosestPlayer)info["block"];
        move(pos, 1, 0.0f);

        v3d ballPos = ball.getPosition(0.0f);

        float thisDamp = 0.8f;
        float timeStep = 0.0666666f;

        if (duration < 0.1f) duration = 0.1f;
        float k = thisDamp / ball.movement.mass;
        float scaledPitchDist = (1.0f - Mathf.Pow(Mathf.Exp(1.0f), -k * duration)) / k;

        v3d vTest = v3d.sub(pos, ballPos, true);
        float pitchDist = v3d.length(vTest);

        float decimalActual = pitchDist / scaledPitchDist;

        if (decimalActual < 0.1f)
            decimalActual = 0.1f;

        p3d projectile = calcKick(pos, new cRange(decimalActual, decimalActual), 0.0f, thisDamp, thisDamp);
        ball.kick(projectile);

        float ballSpeed = v3d.length(ball.getVelocity(duration));

        if (ballSpeed < 1.0f)
            duration = duration + 0.5f + soccerEngine.rand.Float();

        if (blockPlayer != null)
        {
            cPlayer thePlayer = blockPlayer.player;

            thePlayer.move(pos, 1, thePlayer.maxSpeed());
            if (thePlayer != null)
            {
                if (duration > (thePlayer.run.stop - 0.2f))
                {
                    duration = thePlayer.run.stop - 0.2f;
                }
                if (duration < 0.1f)
                {
                    duration = 0.1f;
                }
            }
        }
        
        v3d[] posList = projectile.genPoints(ball, duration, timeStep, false);
        cCollisionInfo collInfo = p3d.collidePoints(posList, ball, ball.posListLength, soccerEngine, true, timeStep, 0);

        if (collInfo != null)
        {
            JSONObject engInfo = createDeadBallEngineStateInfo(collInfo);

            result.t = collInfo.t;
            result.engineState = (int)engInfo["engineState"];
            result.engineStateInfo = (JSONObject)engInfo["engineStateInfo"];
            result.teamInPlay = team.homeAway;
            result.action = 12;
            result.playerOnBall = playerNum;

            return result;
        }

        result.t = duration;
        result.engineState = 1;
        result.engineStateInfo = null;
        result.teamInPlay = team.homeAway;
        result.action = 12;
        result.playerOnBall = playerNum;
        return result;
    }

    public cPlayResult waitBall(JSONObject info)
    {
        cPlayResult result = new cPlayResult();
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;

        v3d pos = (v3d)info["pos"];
        float duration = (float)info["time"];
        cClosestPlayer blockPlayer = (cClosestPlayer)info["block"];
        move(pos, 1, 0.0f);

        v3d ballPos = ball.getPosition(0.0f);

        float thisDamp = 0.8f;
        float timeStep = 0.0666666f;

        if (duration < 0.1f) duration = 0.1f;
        float k = thisDamp / ball.movement.mass;
        float scaledPitchDist = (1.0f - Mathf.Pow(Mathf.Exp(1.0f), -k * duration)) / k;

        v3d vTest = v3d.sub(pos, ballPos, true);
        float pitchDist = v3d.length(vTest);

        float decimalActual = pitchDist / scaledPitchDist;

        if (decimalActual < 0.1f)
            decimalActual = 0.1f;

        p3d projectile = calcKick(pos, new cRange(decimalActual, decimalActual), 0.0f, thisDamp, thisDamp);
        ball.kick(projectile);

        float ballSpeed = v3d.length(ball.getVelocity(duration));
      
        v3d[] posList = projectile.genPoints(ball, duration, timeStep, false);
        cCollisionInfo collInfo = p3d.collidePoints(posList, ball, ball.posListLength, soccerEngine, true, timeStep, 0);

        if (collInfo != null)
        {
            JSONObject engInfo = createDeadBallEngineStateInfo(collInfo);

            result.t = collInfo.t;
            result.engineState = (int)engInfo["engineState"];
            result.engineStateInfo = (JSONObject)engInfo["engineStateInfo"];
            result.teamInPlay = team.homeAway;
            result.action = 13;
            result.playerOnBall = playerNum;

            return result;
        }

        result.t = duration;
        result.engineState = 1;
        result.engineStateInfo = null;
        result.teamInPlay = team.homeAway;
        result.action = 13;
        result.playerOnBall = playerNum;
        return result;
    }

    public cPlayResult pass(JSONObject info)
    {
        cPlayer kickReceiver = (cPlayer)info["kickReceiver"];

        cRange kickType = null;
        if (info.ContainsKey("kickType"))
            kickType = (cRange)info["kickType"];

        bool kickGround = false;
        if (info.ContainsKey("alongGround"))
            kickGround = (bool)info["alongGround"];

        float minVelocity = 0.0f;
        if (info.ContainsKey("minVelocity"))
            minVelocity = (float)info["minVelocity"];

        bool backpass = false;
        if (info.ContainsKey("backpass"))
            backpass = (bool)info["backpass"];

        cMatch match = soccerEngine.match;
        cMatchSetup.cKick ss_kick = soccerEngine.matchSetup.kick;
        string teamInPlay;

        v3d pos0 = match.ball.getPosition(0.0f);
        p3d projectile = null;
        cPlayResult sendCheckResult = null;
        float cTimeKick = 0.0f;
        float maxSpeed = 0.0f;

        if (kickType != null)
        {
            if (minVelocity < kickType.min)
                minVelocity = kickType.min;

            cTimeKick = minVelocity;
            maxSpeed = kickType.max;
        }
        else
        {
            cTimeKick = ss_kick.strike.min + 4.0f;
            maxSpeed = ss_kick.strike.max - 2.0f;
        }

        cTimeKick *= cards[5].scale;
        maxSpeed *= cards[5].scale;

        float[] timeRef = new float[1];
        v3d pos1 = kickReceiver.receiveBall(pos0, cTimeKick, maxSpeed, timeRef);

        clampToPitch(pos1, 0.1f);

        v3d pitch0Vec = v3d.sub(pos1, pos0, true);
        float pitchDist = v3d.length(pitch0Vec);

        pitch0Vec = v3d.sub(pos1, pos0, true);
        pitchDist = v3d.length(pitch0Vec);
        float passInterceptDist = 20f;

        float angle = 0.0f;
        if (!kickGround)
        {
            if (pitchDist > 40.0f)
            {
                pos1.vz = soccerEngine.rand.Float() * 1.0f; // normal
            }
            else if (pitchDist > 30.0f)
            {
                pos1.vz = soccerEngine.rand.Float() * 0.4f;
            }
            else if (pitchDist > passInterceptDist)
            {
                pos1.vz = soccerEngine.rand.Float() * 0.2f;
            }
        
            angle = (pitchDist - 15.0f) / 60.0f * 3.1415927f / 6.0f;

            if (angle < v3d.degToRad(10.0f))
                angle = v3d.degToRad(10.0f);
            else if (angle > 0.5235988f)
                angle = 0.5235988f;

            angle *= 0.25f;
        }
        // CREATE PROJECTILE
        cRange pitchRange = new cRange(cTimeKick, maxSpeed);
        if (cards[5].scale > 1.0f)
        {
            angle *= 0.5f;
        }

        if (pitchRange.max > 50.0f || pitchRange.min > 50.0f ||
            pitchRange.min > pitchRange.max)
        {
            pitchRange.max *= 1.0f;
        }

        if (kickType != null)
        {
            if (kickGround)
            {
                projectile = calcKick(pos1, pitchRange, 0.0f, 0.2f);
            }
            else
            {
                projectile = calcKick(pos1, pitchRange, angle);
            }
        }
        else
        {
            projectile = calcKick(pos1, pitchRange, 0.0f);
        }
        match.ball.kick(projectile);
        if (v3d.length(match.ball.getVelocity(0.0f)) > 50.0f)
        {

            pitchRange.max *= 1.0f;
        }
        teamInPlay = team.homeAway;
        sendCheckResult = perfectPass(projectile, kickReceiver, timeRef[0], pos1);

        // update form for player attempting pass
        bool isSuccess = false;
        if (sendCheckResult.action == 1 && sendCheckResult.teamInPlay == team.homeAway)
            isSuccess = true;

        updateForm(3, isSuccess);
        if (isSuccess && backpass)
        {
            sendCheckResult.backpass = true;
        }

        return sendCheckResult;
    }

    public cPlayResult perfectPass(p3d projectile, cPlayer kickReceiver, float time, v3d receiverPosition)
    {
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;
        float timeStep = meConst.gTimeStep;

        v3d[] posList = projectile.genPoints(ball, time, timeStep, false);

        List<int> idxList = p3d.prunePoints(posList, ball.posListLength, false);
        int idx;
        cTeam oppTeam = match.teams[soccerEngine.otherTeam(team.homeAway)];

        float maxSpeed = kickReceiver.maxSpeed();
        float result = kickReceiver.interceptPointList(idxList, posList, idxList.Count - 1, timeStep, 0.0f, maxSpeed);
   
        if (result > -1.0f)
        {
            idx = idxList[(int)result];
            time = idx * timeStep;

            if (time == 0.0f)
                time = timeStep;

            receiverPosition = posList[idx];
        }
        else
        {
            idx = (int)(time / timeStep);
        }
        kickReceiver.removeRun();
        kickReceiver.move(receiverPosition, 2, maxSpeed, time, 0.0f);

        float intTime = time;
        int shooter = kickReceiver.playerNum;
        string intType = team.homeAway;
        int engineState = 1;
        int action = 1;
        JSONObject engInfo = null;

        List<int> ignore = oppTeam.getIndependent(false);
        cInterception interceptTest = oppTeam.checkInterception(posList, idxList, timeStep, (int)result, 0.05f, ignore);
        cPlayer tackled = null;
        bool tackle = true;

        if (interceptTest.index >= 0)
        {
            idx = idxList[interceptTest.index];
            v3d interceptPos = posList[idx];
            tackled = interceptTest.player;
            intTime = idx * timeStep;
            tackled.move(interceptPos, 2, tackled.maxSpeed(), intTime, 0.0f);

            v3d intP = getPosition(intTime);
            
            float rad = v3d.dist(interceptPos, intP);
		
            if (rad < 2.0f)
            {
                if (!(notackle ^ tackled.notackle))
                {
                    float[] tackleAttrMax = new float[6] { 0f, -0.13f, -0.07f, 0f, 0.07f, 0.13f };
               
                    cTeamTactics tactics = soccerEngine.match.getTeamTactics(team.homeAway);
                    cSquad.cInstructions instructions = tactics.inst;
                    int tacklingStyle = instructions.tacklingstyle;
                    float theirMax = tackleAttrMax[tacklingStyle];

                    tactics = soccerEngine.match.getTeamTactics(tackled.team.homeAway);
                    instructions = tactics.inst;
                    tacklingStyle = instructions.tacklingstyle;
                    float ourMax = tackleAttrMax[tacklingStyle];

                    theirMax += currentAttributes[16];
                    if (tackled.teamPos != 1)
                        ourMax += tackled.currentAttributes[11];
                    else
                    {
                        ourMax = (0.2f + tackled.currentAttributes[13]);
                        theirMax *= (0.2f); // always avoid if keeper
                    }

                    float max = ourMax - theirMax;

                    max = (max + 1.0f) * 0.5f; // 0..1
                    max = Mathf.Pow(max, 0.5f * 0.25f); // final scaled value

                    float rndVal = soccerEngine.rand.Float();
                    max = Mathf.Pow(max, 0.5f);
                    if (rndVal > max)
                    {
                        tackle = false;
                    }
                }
                else if (tackled.notackle)
                {
                    tackle = true;
                }
            }

            if (tackle)
            {
                match.print("NEW TACKLED " + team.homeAway);
                shooter = tackled.playerNum;
                intType = oppTeam.homeAway;
                engineState = 13;
                action = 4;

                engInfo = new JSONObject();
                engInfo.Add("type", "tackle");
                engInfo.Add("interceptVel", new v3d(0.0f, 0.0f, 0.0f));
                engInfo.Add("interceptDist", 10);
                engInfo.Add("checkFoul", true);
                engInfo.Add("foulTackler", tackled.playerNum);
                engInfo.Add("foulTackled", playerNum);
                engInfo.Add("fouledTeam", team.homeAway);
            }
        }
        return new cPlayResult() { t = intTime, engineState = engineState, engineStateInfo = engInfo, teamInPlay = intType, action = action, playerOnBall = shooter };
    }

    public cPlayResult interceptFreeBallNew(p3d projectile, float timeStep = meConst.gTimeStep, string pruneUp = "", bool challenge = true, List<cPlayer> ignore = null, bool throwin = false)
    {
        float ATTACKER_SKEW = 1.0f;
        float DEFENDER_SKEW = 0.25f;

        cPlayResult result = new cPlayResult();
        cMatch match = soccerEngine.match;
        float pitchDimX = 52.0f;
        float pitchDimY = 39.0f;

        int action = 1;

        v3d forceBallPos = null;

        cTeam club1 = team;
        cTeam club2 = club1.getOtherTeam();

        List<cPlayer> players = new List<cPlayer>();

        for (int ctr = 1; ctr < 12; ctr++)
        {
            if (club1.teamPos.ContainsKey(ctr))
            {
                cPlayer player = club1.teamPos[ctr];
                if (!player.independent)
                {
                    if (ignore == null || player != ignore[0])
                    {
                        players.Add(player);
                    }
                }
            }

            if (club2.teamPos.ContainsKey(ctr))
            {
                cPlayer player = club2.teamPos[ctr];
                if (!player.independent)
                {
                    if (ignore == null || player != ignore[0])
                    {
                        players.Add(player);
                    }
                }
            }
        }

        cInterceptPointGenResult ipResult = interceptPointGen(projectile, players, timeStep, 0f, pruneUp);
        if (ipResult.player0 != null)
        {
            cPlayer players0 = ipResult.player0;
            cPlayer players1 = ipResult.player1;
            int index0 = ipResult.index0;
            v3d ip = ipResult.ballPoints[index0];

            if (players1 != null)
            {
                if (players0.teamPos != 1 || !(players0.notackle ^ players1.notackle))
                {
                    float[] tackleAttrMax = new float[6] { 0f, -0.13f, -0.07f, 0f, 0.07f, 0.13f };
                    cTeamTactics tactics = soccerEngine.match.getTeamTactics(team.homeAway);
                    cSquad.cInstructions instructions = tactics.inst;
                    int tacklingStyle = instructions.tacklingstyle;
                    float theirMax = tackleAttrMax[tacklingStyle];

                    tactics = soccerEngine.match.getTeamTactics(players0.team.homeAway);
                    instructions = tactics.inst;
                    tacklingStyle = instructions.tacklingstyle;
                    float ourMax = tackleAttrMax[tacklingStyle];

                    bool keeperSkew = false;
                    bool clearanceSkew = false;
                    if (players0.teamPos != 1)
                    {
                        v3d goal = new v3d(pitchDimX * -players0.team.goalDirection, 0.0f, 0.0f);
                        if (v3d.dist(ip, goal) < 10f)
                        {
                            clearanceSkew = true;
                        }
                        if (ip.vz > 1.2f)
                        {
                            ourMax += players0.currentAttributes[6];
                        }
                        else
                            ourMax += players0.currentAttributes[11];
                    }
                    else
                    {
                        ourMax = (0.2f + players0.currentAttributes[13]);
                        keeperSkew = true;
                    }

                    if (players1.teamPos != 1)
                    {
                        v3d goal = new v3d(pitchDimX * -players1.team.goalDirection, 0.0f, 0.0f);
                        if (v3d.dist(ip, goal) < 10f)
                        {
                            float defenderSkillSkew = ATTACKER_SKEW + (DEFENDER_SKEW - ATTACKER_SKEW) * Mathf.Pow(players1.currentAttributes[11], 2.0f);
                            ourMax *= defenderSkillSkew;
                        }
                        if (ip.vz > 1.2)
                        {
                            theirMax += players1.currentAttributes[6];
                        }
                        else
                            theirMax += players1.currentAttributes[11];
                    }
                    else
                    {
                        theirMax = (0.2f + players1.currentAttributes[13]);
                        ourMax *= (0.005f); // always gets away if keeper claims first
                    }

                    if (keeperSkew)
                        theirMax *= (0.005f);

                    if (clearanceSkew)
                    {
                        float defenderSkillSkew = ATTACKER_SKEW + (DEFENDER_SKEW - ATTACKER_SKEW) * Mathf.Pow(players0.currentAttributes[11], 2.0f);
                        theirMax *= defenderSkillSkew;
                    }

                    float max = ourMax - theirMax;
                    max = (max + 1.0f) * 0.5f; // 0..1
                    max = Mathf.Pow(max, 0.5f * 0.25f); // final scaled value
                    if (soccerEngine.rand.Float() < max || players1.teamPos == 1)
                    {
                        players1 = players0;
                        players0 = ipResult.player1;
                    }
                }
                else if (players1.notackle)
                {
                    players1 = ipResult.player0;
                    players0 = ipResult.player1;
                }

            }
            else if (throwin || players0.team.goalDirection * projectile.vInitVelocity.vx > 0)
            {
                int lowIdx = Mathf.Max(index0, ipResult.index1 - 1);
                forceBallPos = ipResult.ballPoints[lowIdx];
                if (Mathf.Abs(forceBallPos.vx) > pitchDimX - 1 ||
                    Mathf.Abs(forceBallPos.vy) > pitchDimY - 1)
                {
                    lowIdx--;
                }
                index0 = Mathf.Max(index0, lowIdx);
            }

            JSONObject checkFoul = new JSONObject { { "type", "tackle" }, { "interceptVel", new v3d(0.0f, 0.0f, 0.0f) }, { "interceptDist", 10 } };

            ip = ipResult.ballPoints[index0];
            float intTime = index0 * timeStep;

            players0.removeRun();
            players0.move(ip, 2, players0.maxSpeed(), intTime, 0.0f);

            string intType = players0.team.homeAway;
            if (challenge && players1 != null)
            {
                players1.removeRun();
                players1.move(ip, 2, players1.maxSpeed(), intTime, 0.0f);
            }
            if (intType != team.homeAway)
            {
                action = 4;
                if (players1 != null)
                {
                    checkFoul.Add("checkFoul", true);
                    checkFoul.Add("foulTackler", players0.playerNum);
                    checkFoul.Add("foulTackled", players1.playerNum);
                    checkFoul.Add("fouledTeam", players1.team.homeAway);
                }
            }

            result.t = intTime;
            result.engineState = 1;
            result.engineStateInfo = checkFoul;
            result.teamInPlay = intType;
            result.action = action;
            result.playerOnBall = players0.playerNum;
        }
        else if (ipResult.collInfo != null)
        {
            cCollisionInfo collInfo = ipResult.collInfo;
            JSONObject engInfo = createDeadBallEngineStateInfo(collInfo);

            if (collInfo.hitBoundary && collInfo.boundaryInfo[0] == 2 &&
                teamPos != 1 && team.goalDirection * collInfo.pPos.vx < 0.0f) // this is a goal kick, not an own goal
            {
                v3d impulse0 = new v3d(0.0f, 4.0f, 0.0f);
                projectile = calcFreeBall(impulse0);
                match.ball.kick(projectile);
                result = interceptFreeBallNew(projectile, timeStep, pruneUp, challenge, ignore, throwin);
                return result;
            }
            else
            {
                result.t = collInfo.t;
                result.engineState = (int)engInfo["engineState"];
                result.engineStateInfo = (JSONObject)engInfo["engineStateInfo"];
                result.teamInPlay = team.homeAway;
                result.action = 7;
                result.playerOnBall = playerNum;
            }
        }
        else
        { // we've gone out of scope
            result.t = 3f;
            result.engineState = 14;
            result.engineStateInfo = null;
            result.teamInPlay = team.homeAway;
            result.action = 7;
            result.playerOnBall = playerNum;
        }

        return result;
    }

    public cPlayResult checkFoul(cPlayer interceptPlayer, cPlayer tackledPlayer)
    {
        float time = 0f;
        float rad = v3d.dist(tackledPlayer.getPosition(time), interceptPlayer.getPosition(time));
        if (rad > 2.0f)
        {
            return null;
        }
        cMatch match = soccerEngine.match;
        cPlayResult result = new cPlayResult();
        cFoulResult queryResult = null;
        int state = 0;
        v3d foulPoint = interceptPlayer.getPosition(time);
        cTeam otherTeam = tackledPlayer.team;
        float freeKickTime = 2.0f;
        queryResult = cReferee.checkForFoul(soccerEngine, tackledPlayer, interceptPlayer, time);
        if (queryResult.isFoul > 0)
        {
            result.t = .1f;
            result.engineState = 1;
            result.engineStateInfo = new JSONObject() { { "type", "" } };
            result.teamInPlay = interceptPlayer.team.homeAway;
            result.action = 3;
            result.playerOnBall = interceptPlayer.playerNum;

            if (soccerEngine.inPenaltyArea(foulPoint, tackledPlayer.team.goalDirection))
            {
                state = 106;
                match.seController.doOtherActions("m-pen");
            } else
            {
                state = 205;
                match.seController.doOtherActions("m-fk");
            }

            result.teamInPlay = otherTeam.homeAway;
            result.playerOnBall = match.prevPlayerOnBall;

            v3d vecA = interceptPlayer.getVelocity(time);
            v3d ballPosA = tackledPlayer.getPosition(time);
            v3d vecB = tackledPlayer.getVelocity(time);
            float speed = v3d.length(vecB) * soccerEngine.rand.minMax(0.5f, 0.8f);

            v3d delta = v3d.add(vecB, vecA, true);
            v3d.normalize(delta, false);
            v3d.scale(delta, speed, false);

            v3d dist = delta;
            v3d dist2 = v3d.normalize(dist, true);
            v3d.scale(dist2, 2.0f, false);
            v3d posOut = v3d.add(ballPosA, dist2, true);
            v3d vecAout = v3d.scale(vecA, soccerEngine.rand.minMax(0.1f, 0.4f), false);
            v3d vel = vecAout;
            v3d neck = v3d.normalize(vel, true);
            v3d.scale(neck, 1.0f, false);
            freeKickTime = 3f;
            p3d kick = new p3d(match.ball.getPosition(0f), v3d.scale(match.ball.getVelocity(time), 0.75f, false));
            match.ball.kick(kick);

            vel = delta;
            interceptPlayer.move(posOut, 1, v3d.length(vel), freeKickTime, 0.0f);

            neck = delta;
            tackledPlayer.move(posOut, 1, v3d.length(neck), freeKickTime, 0.0f);


            v3d ballP = match.ball.getPosition(freeKickTime);
            int idx = otherTeam.getClosePlayer(ballP, 0.0f, new List<int> { match.prevPlayerOnBall });


            cPlayer player = otherTeam.players[idx];
            freeKickTime = Mathf.Max(freeKickTime, player.move(ballP, 1, soccerEngine.movement.jogSpeed, 0f, 0f));

            JSONObject eInfo = new JSONObject();
            eInfo.Add("type", "foul");
            eInfo.Add("t", match.time);
            eInfo.Add("foulPos", foulPoint);
            result.engineState = state;
            result.engineStateInfo = eInfo;

            cFormationOptions formOptions = new cFormationOptions();
            formOptions.speed = 4.0f;

            interceptPlayer.formationsToPos(foulPoint, otherTeam.homeAway, formOptions);

            result.t = freeKickTime;
            result.action = 9;
            result.teamInPlay = otherTeam.homeAway;
            result.playerOnBall = idx;

            return result;
        }

        return null;
    }

    public cPlayer[] findNearestPlayer(v3d point)
    {
        cMatch match = soccerEngine.match;
        List<int> exclude = new List<int>(){ 1 };
        cNearest home = match.teams["home"].getClosePlayer2(point, 0.0f, exclude);
        cNearest away = match.teams["away"].getClosePlayer2(point, 0.0f, exclude);

        cPlayer closestPlayer;
        cPlayer furthestPlayer;

        if (home.dist <= away.dist)
        {
            closestPlayer = home.player;
            furthestPlayer = away.player;
        }
        else
        {
            closestPlayer = away.player;
            furthestPlayer = home.player;
        }
	
	    return new cPlayer[] { closestPlayer, furthestPlayer };
    }

    public cPlayResult orchestrate()
    {
        cMatch match = soccerEngine.match;
        JSONObject prefs = match.engineStateInfo;

        if (prefs != null && prefs.ContainsKey("checkFoul"))
        {   // Do the fouls check first
            string checkTeam = (string)prefs["fouledTeam"];
            string fromTeam = soccerEngine.otherTeam(checkTeam);
            int interceptPlayerNum = (int)prefs["foulTackler"];
            int tpNum = (int)prefs["foulTackled"];
            if (match.teams[fromTeam].players.ContainsKey(interceptPlayerNum) && match.teams[checkTeam].players.ContainsKey(tpNum))
            {
                cPlayer interceptPlayer = match.teams[fromTeam].players[interceptPlayerNum];
                cPlayer tackledPlayer = match.teams[checkTeam].players[tpNum];

                cPlayResult foulResult = checkFoul(interceptPlayer, tackledPlayer);
                if (foulResult != null)
                    return foulResult;
            }
            else
            {
                prefs.Remove("checkFoul");
            }
        }

        cPlayResult result = null;
        JSONObject playerAction = selectAction(1);
        result = null;

        int actType = (int)playerAction["action"];
        currentAction = actType;

        if (actType == 6)
        {
            result = shoot(new JSONObject());
            match.seController.PlayCheerSound();
            addAbilityEffect(4);
        }
        else if (actType == 2)
        {
            result = dribble(playerAction);
        }
        else if (actType == 8)
        {
            result = control(playerAction);
        }
        else if (actType == 1)
        {
            team.ghostPass = false;
            result = pass(playerAction);
            addAbilityEffect(5);
        }
        else if (actType == 11)
        {
            team.ghostPass = false;
            playerAction.Add("pruneUp", team.homeAway);
            result = longBall(playerAction);
            addAbilityEffect(5);
        }
        else if (actType == 17) // cross
        {
            result = longBall(playerAction);
        }
        else if (actType == 15) // SPACE BALL
        {
            playerAction.Add("pruneUp", team.homeAway);
            result = longBall(playerAction);
        }
        else if (actType == 12) // HOLD BALL
        {
            result = holdBall(playerAction);
        }
        else if (actType == 13) // WAIT BALL
        {
            result = waitBall(playerAction);
        }
        else if (actType == 16) // STANDOFF
        {
            result = standoff(playerAction);
        }
        else if (actType == 14) // CATCH BALL
        {
            result = keeperCatchBall(0);
        }

        return result;
    }

    public cPlayResult longBall(JSONObject info)
    {
        float distLimit = 1000.0f;
        if (info.ContainsKey("distLimit"))
            distLimit = (float)info["distLimit"];

        string pruneUp = string.Empty;
        if (info.ContainsKey("pruneUp"))
            pruneUp = (string)info["pruneUp"];

        float angle = 0.5235988f;
        if (info.ContainsKey("angle"))
            angle = (float)info["angle"];

        cPlayResult result = longKick((v3d)info["passPos"], angle,
            (float)info["radius"], pruneUp, null, false, distLimit);

        // update form for player attempting pass
        bool isSuccess = false;
        if (result.action == 1 && result.teamInPlay == team.homeAway)
            isSuccess = true;

        updateForm(3, isSuccess);

        if (info.ContainsKey("subAction"))
            result.action = (int)info["subAction"];

        return result;
    }

    public cPlayResult longKick(v3d vTarget, float angle = -1, float radius = 0.0f, string pruneUp = "", List<cPlayer> ignorePlayers = null, bool clampWidth = false, float distLimit = 1000f, bool throwin = false)
    {
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;

        v3d bPos = ball.getPosition(0.0f);

        cPlayResult sendCheckResult = null;

        v3d.add(vTarget, soccerEngine.rand.randXY(soccerEngine.rand.Float() * radius), false);

        if (clampWidth)
        {
            float pitchDimY = 39.0f;
            if (vTarget.vy > pitchDimY)
                vTarget.vy = pitchDimY - 1.0f;
            else if (vTarget.vy < -pitchDimY)
                vTarget.vy = 1.0f - pitchDimY;
        }

        float pitchDist = v3d.dist(bPos, vTarget);
  
        if (angle < 0.0f)
        {
            angle = (pitchDist - 15.0f) / 60.0f * 3.1415927f / 6.0f;

            if (angle < v3d.degToRad(10.0f))
                angle = v3d.degToRad(10.0f);
            else if (angle > 0.5235988f)
                angle = 0.5235988f;
        }

        if (pitchDist > distLimit)
        {
            vTarget = v3d.scale(v3d.sub(vTarget, bPos, false), distLimit / pitchDist, false);
            v3d.add(vTarget, bPos, false);
        }

        p3d projectile = calcKickFromAngle(angle, bPos, vTarget);
        ball.kick(projectile);

        sendCheckResult = interceptFreeBallNew(projectile, 0.0666666f, pruneUp, true, ignorePlayers, throwin);
        return sendCheckResult;
    }

    public cPlayResult standoff(JSONObject info)
    {
        cPlayResult result = new cPlayResult();
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;
        float timeStep = 0.0666666f;

        float time = (float)info["time"];
        v3d pos = (v3d)info["pos"];
        move(pos, 1, 0.0f);

        cTeam oppTeam = team.getOtherTeam();

        v3d ballPos = ball.getPosition(0.0f);

        float thisDamp = 0.8f;
        if (ballPos.vz > 0.05f)
        {
            thisDamp = 0.8f;
        }

        if (time < 0.1f) time = 0.1f;
        float k = thisDamp / ball.movement.mass;
        float scaledPitchDist = (1.0f - Mathf.Pow(Mathf.Exp(1.0f), -k * time)) / k;

        v3d vTest = v3d.sub(pos, ballPos, true);
        float pitchDist = v3d.length(vTest);

        float decimalActual = pitchDist / scaledPitchDist;

        if (decimalActual < 0.1f)
            decimalActual = 0.1f;

        p3d projectile = calcKick(pos, new cRange(decimalActual, decimalActual), 0.0f, thisDamp, thisDamp);
        ball.kick(projectile);

        float ballSpeed = v3d.length(ball.getVelocity(time));

        cPlayer defender = oppTeam.standoffDefend(pos, (List<cPlayer>)info["defenders"]);

        if (ballSpeed < 1.0f && defender != null)
            time = time + 1.5f + soccerEngine.rand.Float() * 2f;

        cClosestPlayer minChaser0 = oppTeam.firstToPoint(pos, new List<int>() { defender.playerNum });
        if (minChaser0 != null)
        {

            if (time > (minChaser0.time - 0.2f))
            {
                time = minChaser0.time - 0.2f;
            }

            if (time < 0.1f)
            {
                time = 0.1f;
            }
        }

        v3d[] posList = projectile.genPoints(ball, time, timeStep, false);
        cCollisionInfo collInfo = p3d.collidePoints(posList, ball, ball.posListLength, soccerEngine, true, timeStep, 0f);

        if (collInfo != null)
        {
            JSONObject engInfo = createDeadBallEngineStateInfo(collInfo);

            result.t = collInfo.t;
            result.engineState = (int)engInfo["engineState"];
            result.engineStateInfo = (JSONObject)engInfo["engineStateInfo"];
            result.teamInPlay = team.homeAway;
            result.action = 12;
            result.playerOnBall = playerNum;
            return result;
        }

        result.t = time;
        result.engineState = 1;
        result.engineStateInfo = null;
        result.teamInPlay = team.homeAway;
        result.action = 12;
        result.playerOnBall = playerNum;
        return result;
    }

    // decision functions

    public int selectShotType()
    {
        cMatch match = soccerEngine.match;
        cBall ball = match.ball;

        v3d ballPos = ball.getPosition(0f);

        int shotType = 11;

        float PREDICT_MAXHEIGHT_THRESH_HEADER = 1.6f;

        if (ballPos.vz <= cMatchSetup.aiDefines["maxHeightKick"])
        {
            shotType = 1;
        }
        else if (ballPos.vz <= cMatchSetup.aiDefines["maxHeightVolley"])
        {
            shotType = 6;
        }
        else if (ballPos.vz < PREDICT_MAXHEIGHT_THRESH_HEADER + cMatchSetup.aiDefines["maxAboveHeadHeader"])
        {
            shotType = 4;
        }
        return shotType;
    }

    public bool inControl()
    {
        if (soccerEngine.match.prevAction == 2 || soccerEngine.match.prevAction == 8)
            return true;

        return false;
    }

    public class cShotAimRes
    {
        public v3d pos;
        public float speed;
        public int shotType;

        public v3d aimPos;
        public float errorH;
        public float errorV;
    }

    public cShotAimRes selectShotAim(v3d ballPos, v3d ballVel, int goalDirection, v3d vToGoal, float distToGoal, int shotType, int specialType)
    {
        float ELEVATION_SKEW = 1.5f;
        float ELEVATION_OFFSET = 0.0f;
        float ELEVATION_SKEW_SPECIAL = 1.5f;
        float ELEVATION_SKEW_FK = 0.9f;
        float ELEVATION_SKEW_DRIVE = 1.5f;
        float ELEVATION_SKEW_FK_DRIVE = 0.7f;

        cMatch match = soccerEngine.match;
        cMatchSetup.cKick ss_kick = soccerEngine.matchSetup.kick;
        Dictionary<string, float> aiDefines = cMatchSetup.aiDefines;
        cTeam opponent = team.getOtherTeam();

        float speedVal = ss_kick.strike.min;

        int dir = Mathf.FloorToInt((goalDirection + 1) * 0.5f);

        cMatchSetup.cDimensions dimensions = soccerEngine.matchSetup.dimensions;

        float goalRad = soccerEngine.goalSize[goalDirection * -1].vy;
        float goalHeight = soccerEngine.goalSize[goalDirection * -1].vz;

        cPlaces places = soccerEngine.places;
        v3d goal = places.goal[dir];

        bool straightAhead = false;

        v3d frontPost = places.frontPost[dir];
        v3d backPost = places.backPost[dir];

        float heightBand = 1.0f;
        float side = 1.0f;
        float shotWobble = 0.0f;
        float deviation = 0.0f;
        float deviationV = 0.0f;
        float sideOffset = 0.0f;
        float aimPointY = 0.0f;
        float distToPost = 0.0f;

        float blockWidth = soccerEngine.goalSize[goalDirection].vy;

        if (goalDirection < 0)
        {
            v3d tempPost = backPost;
            backPost = frontPost;
            frontPost = tempPost;
        }

        // collect the opponents standing between the ball and the goal
        List<cPlayer> blockers = new List<cPlayer>();
        v3d ballPos_pSpace = v3d.pitchPos(goalDirection, ballPos, true);
        float boxEndX = 52.5f;
        float boxStartX = ballPos_pSpace.vx;
        float boxMinY = Mathf.Min(ballPos_pSpace.vy, -blockWidth);
        float boxMaxY = Mathf.Max(ballPos_pSpace.vy, blockWidth);
        int closeCount = 0;

        foreach (KeyValuePair<int, cPlayer> oppData in opponent.players)
        {
            cPlayer oppPlayer = oppData.Value;
            v3d oppPos = v3d.pitchPos(goalDirection, oppPlayer.getPosition(0f), true);
            if (oppPos.vx > boxStartX && oppPos.vx < boxEndX &&
                oppPos.vy > boxMinY && oppPos.vy < boxMaxY)
            {
                blockers.Add(oppPlayer);
                if (v3d.dist(ballPos_pSpace, oppPos) < 1f)
                    closeCount++;
            }
        }

        float controlTime = match.time - match.prevStateTime;
        if (inControl())
            controlTime++;

        cInterceptors centreBlockers = opponent.getInterceptors(ballPos_pSpace, v3d.pitchPos(goalDirection, goal, true), blockers, 1f);
        cInterceptors lPostBlockers = opponent.getInterceptors(ballPos_pSpace, v3d.pitchPos(goalDirection, frontPost, true), blockers, 1f);
        cInterceptors rPostBlockers = opponent.getInterceptors(ballPos_pSpace, v3d.pitchPos(goalDirection, backPost, true), blockers, 1f);

        side = selectShotSide(centreBlockers, lPostBlockers, rPostBlockers);

        if (shotType == 1 || shotType == 6) // KICK or VOLLEY
        {
            if (distToGoal < 4f)
                heightBand = 0f;
            else if (distToGoal < 8f)
                heightBand = soccerEngine.rand.list(new List<int> { 0, 1 });
            else if (distToGoal < 20f)
                heightBand = soccerEngine.rand.list(new List<int> { 0, 1, 2 });
            else
                heightBand = soccerEngine.rand.list(new List<int> { 0, 2 });

            float mx = Mathf.Abs(vToGoal.vx);
            float power = soccerEngine.rand.bellCurve(4) + 0.5f;

            if (mx <= aiDefines["maxDistTapIn"]) // check if close enough to try a tap-in
            {
                float ballY = ballPos.vy;
                v3d nearGoal = places.frontPost[dir];
                v3d farGoal = places.backPost[dir];

                if (ballPos.vy < goal.vy)
                {
                    distToPost = ballY - nearGoal.vy;
                }
                else
                {
                    distToPost = farGoal.vy - ballY;
                }

                bool tapInInboundActual = false;
                if (distToPost < 0f && Mathf.Abs(distToPost) < aiDefines["outPostTapIn"])
                {   // acceptable to shoot just outside the post
                    tapInInboundActual = true;
                }

                if (distToPost >= 0f || tapInInboundActual)
                {
                    straightAhead = true;

                    if (distToPost < aiDefines["inPostAimTapIn"])
                    { // push inside a little
                        if (ballPos.vy < goal.vy)
                            aimPointY = nearGoal.vy + aiDefines["inPostAimTapIn"];
                        else
                            aimPointY = farGoal.vy - aiDefines["inPostAimTapIn"];
                    }
                    else
                    {
                        aimPointY = ballPos.vy;
                    }

                    shotType = 2;
                    speedVal = ss_kick.strike.min + power * (ss_kick.strike.max - ss_kick.strike.min);
                }
            }

            if (!straightAhead)
            {
                if (distToGoal <= aiDefines["maxDistPlaced"])
                {
                    shotType = 2;
                    speedVal = ss_kick.strike.min + power * (ss_kick.strike.max - ss_kick.strike.min);
                }
                else
                {
                    shotType = 3;
                    speedVal = ss_kick.drive.min + power * (ss_kick.drive.max - ss_kick.drive.min);
                }
            }

            shotWobble = 0.1f;
            deviation = aiDefines["maxShotErrH"] * shotWobble;
            deviationV = aiDefines["maxShotErrV"] * shotWobble;
        }
        else if (shotType == 4) // HEADER
        {
            shotWobble = 0.1f;
            heightBand = 2f;
            speedVal = ss_kick.head.max - (ss_kick.head.max - ss_kick.head.min) * soccerEngine.rand.Float();
            deviation = aiDefines["maxShotErrH"] * shotWobble;
            deviationV = aiDefines["maxHeadedShotErrV"] * shotWobble;
        }

        sideOffset = 0.0f;
        float postClearance = 0.9f;
        if (aimPointY == 0.0f)
        {
            if (side == 0f)
                sideOffset = goalRad - postClearance;
            else if (side == 2f)
                sideOffset = -(goalRad - postClearance);

            if (goalDirection > 0)
                sideOffset = -sideOffset;

            aimPointY = goal.vy + sideOffset;
        }

        float bandHeight = goalHeight / 3f;
        float aimPointZ = bandHeight * heightBand + soccerEngine.rand.minMax(0f, bandHeight);
        v3d ballAim = new v3d(goal.vx, aimPointY, aimPointZ);

        v3d pitch = v3d.sub(ballAim, ballPos, true);

        if (soccerEngine.rand.Float() > 0.5f)
            deviation = -deviation;

        int headerCnt = 0;
        int longShotCnt = 0;
        int penaltyCnt = 0;
        int keeperCloseCnt = 0;
        int finishCnt = 0;
        int freeKickCnt = 0;

        float skewMax = ELEVATION_SKEW;
        float skewMin = ELEVATION_OFFSET;
        if (specialType == 3)
        {
            penaltyCnt = 1;
            skewMax = ELEVATION_SKEW_SPECIAL;
            skewMin = ELEVATION_SKEW_FK;
            speedVal *= 1.2f;
        }
        else if (specialType == 2)
        {
            freeKickCnt = 1;
            skewMax = ELEVATION_SKEW_DRIVE;
            skewMin = ELEVATION_SKEW_FK_DRIVE;
            speedVal *= 1.1f;
        }
        else
        {
            finishCnt = 1;
            if (shotType == 4)
            {
                headerCnt = 1;
            }
            else
            {
                if (distToGoal > 15f)
                {
                    longShotCnt = 1;
                }

                v3d ballP = match.ball.getPosition(0f);
                int idx = opponent.getClosePlayer(ballP, 0.0f, null);
                cPlayer closest = opponent.players[idx];
                float dist = v3d.dist(ballPos, closest.getPosition(0f));

                if (dist < 2f)
                {
                    keeperCloseCnt = 1;
                }
            }
        }

        float addUp = finishCnt * currentAttributes[15] + headerCnt * currentAttributes[6] + longShotCnt * currentAttributes[17] + penaltyCnt * currentAttributes[24] + freeKickCnt * currentAttributes[23] + keeperCloseCnt * currentAttributes[1];
        addUp /= (headerCnt + longShotCnt + penaltyCnt + keeperCloseCnt + finishCnt + freeKickCnt);
        float skew = skewMax - (skewMax - skewMin) * addUp;

        float dist3 = v3d.dist(goal, getPosition(0.0f));
        if (dist3 < 20.0f)
        {
            speedVal *= cards[4].scale;
            cards[4].remove();
        }
        else
        {
            speedVal *= cards[7].scale;
            cards[7].remove();
        }
        skew *= cards[6].scale;
        cards[6].remove();

        v3d newPos = v3d.rotateXY(pitch, deviation * skew, true);
        v3d.rotateXZ(newPos, deviationV * skew, false);
        v3d.add(newPos, ballPos, false);
        v3d.add(pitch, ballPos, false);

        if (specialType == 3)
        {
            newPos.vy *= 0.8f;
        }

        cShotAimRes result = new cShotAimRes();
        result.pos = newPos;
        result.speed = speedVal;
        result.shotType = shotType;
        result.aimPos = pitch;
        result.errorH = deviation * skew;
        result.errorV = deviationV * skew;
        return result;
    }

    public int selectShotSide(cInterceptors centreBlockers, cInterceptors lPostBlockers, cInterceptors rPostBlockers)
    {
        int side = 1; // target centre

        // Post uncovered - aim for a post
        int mL = lPostBlockers.teamPosList.Count;
        int nC = centreBlockers.teamPosList.Count;
        int mR = rPostBlockers.teamPosList.Count;

        cInterceptors best = null;
        if (nC == 0 || mL == 0 || mR == 0)
        {
            if (nC == 0)
                side = 1;
            else if (mL == 0 && mR == 0)
            {
                side = soccerEngine.rand.list(new List<int> { 0, 2 });
            }
            else if (mL == 0)
            {
                side = 0;
            }
            else if (mR == 0)
            {
                side = 2;
            }
        }
        else
        { // Check best blockers
            if (centreBlockers.teamPosList[0] == 1)
                centreBlockers.bestRatio *= 4.0f;
            if (lPostBlockers.teamPosList[0] == 1)
                lPostBlockers.bestRatio *= 4.0f;
            if (rPostBlockers.teamPosList[0] == 1)
                rPostBlockers.bestRatio *= 4.0f;

            best = centreBlockers;

            side = 1;
            if (lPostBlockers.bestRatio < best.bestRatio - 0.1f + soccerEngine.rand.Float() * 0.2f)
            {
                best = lPostBlockers;
               side = 0;
            }
            if (rPostBlockers.bestRatio < best.bestRatio - 0.1f + soccerEngine.rand.Float() * 0.2f)
            {
                best = rPostBlockers;
                side = 2;
            }
        }

        return side;
    }

    public float[] getCurrentAttributes()
    {
        return currentAttributes;
    }

    public void getShotScore(List<cDecisionScore> decisionScores, bool inRange, int specialShotType, float[] highScore)
    {
        if (inRange)
        {
            float checkMod = 0f;
            if (cards[3].add == 0.0f)
            {
                checkMod = checkShoot(specialShotType) * 10000f;
            }
            else
            {
                checkMod = 100000.0f;
            }
            JSONObject shotAction = new JSONObject() { { "action", 6 } };
            decisionScores.Add(new cDecisionScore(checkMod, shotAction));

            if (checkMod >= highScore[0])
            {
                highScore[0] = checkMod;
            }
        }
    }

    public bool getDribbleScore(List<cDecisionScore> decisionScores, bool inRange, v3d vToGoal, float[] highScore)
    {
        cMatch match = soccerEngine.match;

        float pitchX = 52.0f;
        cTeam thisTeam = team;
        cTeam oppTeam = match.teams[soccerEngine.otherTeam(match.teamInPlay)];

        v3d ballPos = getPosition(0.0f);

        int goalDirection = team.goalDirection;

        v3d dVector = null;
        float finalScore = 0.0f;

        if (this == thisTeam.teamPos[1])
            return false;

        JSONObject dribbleAction;

        float scoreMod = 1800.0f;

        v3d theirGoal = new v3d(pitchX * -team.goalDirection, 0.0f, 0.0f);
        float distToGoal3 = v3d.dist(ballPos, theirGoal);
        if (distToGoal3 > 16f && highScore[0] < scoreMod)
        {
            // get ball position in .4 secs
            v3d ballPos0 = getPosition(0.4f);
            float range0 = 6.5f;
            if (!inRange)
            {
                v3d.add(ballPos0, new v3d(goalDirection * 1.5f, 0f, 0f), false);
            }
            else
            {
                v3d ballVec = v3d.normalize(vToGoal, true);
                v3d.add(ballPos0, v3d.scale(ballVec, 3f, false), false);
                range0 = 3f;
            }

            // check for opponents around the ball's next position
            List<cPlayer> intruders = oppTeam.GetPlayersInCircle(ballPos0, range0, null);

            finalScore = 1.0f;

            if (distToGoal3 > 45f || intruders.Count == 0)
            {
                if (intruders.Count > 0)
                {
                    int nTest = intruders.Count;

                    float min = 100.0f;
                    float dist2 = 0.0f;
                    for (int ctr = 0; ctr < nTest; ctr++)
                    {
                        dist2 = v3d.dist(ballPos, intruders[ctr].getPosition(0.0f));
                        if (dist2 < min)
                            min = dist2;
                    }

                    // clampedMin
                    dist2 = (Mathf.Max(2.5f, Mathf.Min(4.5f, min)) - 2.5f) / 2.0f;
                    finalScore = 0.05f + 0.25f * dist2;
                }

                if (thisTeam.formationMetres[teamPos].x < 20f)
                {
                    float xTemp = ballPos.vx * goalDirection;
                    finalScore *= (1.0f - ((xTemp + 1) / 30f));
                    finalScore = Mathf.Min(Mathf.Max(0.0f, finalScore), 1f);
                }

                dVector = findBestDribble();
                dribbleAction = new JSONObject() { { "action", 2 }, { "direction", dVector } };
                finalScore *= scoreMod;

                int gd = team.getGoalDifference();
                if (gd > 4)
                {
                    finalScore *= 2.0f;
                }

                decisionScores.Add(new cDecisionScore(finalScore, dribbleAction));

                if (finalScore >= highScore[0])
                {
                    highScore[0] = finalScore;
                }

                if (intruders.Count > 0)
                    return false;
                else
                    return true;
            }
        }

        dribbleAction = new JSONObject() { { "action", 2 }, { "direction", new v3d(goalDirection, 0.0f, 0.0f) } };
        decisionScores.Add(new cDecisionScore(1.0f, dribbleAction));
        return false;
    }

    public bool inShootingRange(v3d vPos, v3d vGoal)
    {
        cMatchSetup.cDimensions dimensions = soccerEngine.matchSetup.dimensions;
        Dictionary<string, float> iPointArray = cMatchSetup.aiDefines;
        float clL = v3d.length(vGoal);
        float maxDistAllowed = 0.0f;
        float maxAllowedMouthWidth = 0.0f;
        float mx = Mathf.Abs(vGoal.vx);
        float my = Mathf.Abs(vGoal.vy);

        bool chkNarrow = true;

        float directNess = Mathf.Abs(Mathf.Atan2(vGoal.vy, vGoal.vx * team.goalDirection) * 180.0f / Mathf.PI);
        if (directNess > 83.0f && my > iPointArray["narrowShotAllowedWidth"])
        {
            chkNarrow = false;
        }

        else if (directNess > 87.0f && my > dimensions.goal.vy / 2.0f)
        {
            chkNarrow = false;
        }

        if (chkNarrow)
        {
            if (vPos.vz > iPointArray["maxHeightVolley"])
            {
                maxDistAllowed = iPointArray["maxHeaderDist"];
                maxAllowedMouthWidth = iPointArray["maxHeaderWidth"];
            }
            else
            {
                maxDistAllowed = iPointArray["maxShotDist"];
                maxAllowedMouthWidth = iPointArray["maxShotWidth"];
            }

            if (clL > maxDistAllowed)
            {
                chkNarrow = false;
            }
        }

        if (chkNarrow)
        {
            return true;
        }

        return false;

    }

    // A player with its independent bit set is either:
    // frozen
    // sliding
    public void setIndependent(indyTypes type)
    {
        indyType = type;
        independent = true;
    }

    public void clearIndependent()
    {
        independent = false;
        frozen = false;
        frozenRefCount = 0;
    }

    public void setFrozen()
    {
        setIndependent(indyTypes.FROZEN);
        frozen = true;
        ++frozenRefCount;
    }

    // Decrement reference count on frozen attribute; the player is
    // unfrozen when the count reaches 0.

    public bool decFrozen()
    {
        --frozenRefCount;
        if (frozenRefCount <= 0)
        {
            independent = false;
            frozen = false;
            frozenRefCount = 0;
        }

        return frozen;
    }

    public void setNotackle()
    {
        notackle = true;
        ++notackleRefCount;
    }

    // Decrement reference count on the no-tackle attribute; it is
    // cleared when the count reaches 0.

    public bool decNotackle()
    {
        --notackleRefCount;
        if (notackleRefCount <= 0)
        {
            notackle = false;
            notackleRefCount = 0;
        }

        return notackle;
    }

    public float passRadius(cPlayer player)
    {
        float odds0 = 0.75f;
        float odds1 = 3.5f;
        float distanceMin = 20.0f;
        float plrCurOddValue = 0.0f;

        float passAbility = currentAttributes[21];

        v3d ballPos = getPosition(0.0f);
        v3d nearestPos = player.getPosition(0.0f);

        float distance = v3d.dist(ballPos, nearestPos);

        if (distance > distanceMin)
        {
            plrCurOddValue = (odds1 - (odds1 - odds0) * passAbility) * (distance - distanceMin) * 0.15f;
        }

        return plrCurOddValue;
    }

    public class PassInfo
    {
        public float passError = 0f;
        public v3d passTarget = new v3d(0f, 0f, 0f);
        public bool isHome = true;
    }

    public PassInfo CalculatePassError(v3d pitchTarget, bool isHome, float liveTime)
    {
        if(!isHome)
        {
            pitchTarget.vx =  pitchTarget.vx * -1.0f;
            pitchTarget.vy =  pitchTarget.vy * -1.0f;
        }

        PassInfo info = new PassInfo();
	
        v3d pos = getPosition(liveTime);
        v3d vec = v3d.sub(pitchTarget, pos, true);

        v3d.scale(vec, 1.0f, false);
        float nLength = v3d.length(vec);

        v3d.add(vec, pos, false);

        float odds0 = 0.75f;
        float odds1 = 3.5f;
        float distanceMin = 0f;
        float distanceMaxError = 8.0f;
        float plrCurOddValue = 0.0f;

        if (nLength > distanceMin)
        {
            float clr = cards[5].scale;
        
            float passAbility = currentAttributes[21] * clr;
            float errorRadius = (nLength - distanceMin) * 0.15f;
            if (errorRadius > distanceMaxError)
                errorRadius = distanceMaxError;

            plrCurOddValue = (odds1 - (odds1 - odds0) * passAbility) * errorRadius;
        }

        info.passError = plrCurOddValue * 1.0f;
        info.passTarget = pitchTarget;
        info.isHome = ((team.homeAway == "home") ? true : false);

        return info;
    }

    public void UpdateAbilityRecharge(int rechargeIndex)
    {
        if (abilitiesRecharge.Length > rechargeIndex)
        {
            if (abilitiesRecharge[rechargeIndex] > 0)
            {
                abilitiesRecharge[rechargeIndex] -= Time.deltaTime;
            }

            if (abilitiesRecharge[rechargeIndex] < 0f)
            {
                abilitiesRecharge[rechargeIndex] = 0f;
            }
        }
    }

    public class cInterceptPointGenResult
    {
        public cPlayer player0;
        public cPlayer player1;
        public int index0;
        public int index1;
        public int[] idxList;
        public v3d[] ballPoints;
        public cCollisionInfo collInfo;
    }

    public class cOpponent
    {
        public v3d pos;
        public float angle;
        public int playerNum;

        public cOpponent(v3d pos, float angle, int playerNum)
        {
            this.pos = pos;
            this.angle = angle;
            this.playerNum = playerNum;
        }
    }
}
