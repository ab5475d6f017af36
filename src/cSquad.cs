/*
 * Tracks one side's squad in a match: slot-to-position line-ups, per-player event times, a
 * time-ordered timeline of line-up and instruction entries, and a pending change request. Slots
 * run from 1 to totalPlayers, with slot 0 unused. After construction, init must create the time-0
 * entry before update copies the latest entry at or before a time into currentLineUp and
 * currentInst. Requests pass through requestChanges or doPendingInstructions into
 * _requestChangesInternal, which stores them as pending and, when forced, applies them.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-player match record indexed by squad slot in cSquad.starting; each time field stays -1 until
/// the event is recorded, and the isSentOff-style checks treat -1 as never.
/// </summary>
public class cSquadPlayer
{
    /// <summary>
    /// Fitness readings keyed by match time; Dictionary.Add throws on a second reading at the same
    /// time, so addFitnessEvent needs distinct times per player.
    /// </summary>
    public Dictionary<float, float> fitness;
    public float sentOffTime = -1;
    public float offInjuredTime = -1;
    public float subbedOnTime = -1;
    public float subbedOffTime = -1;
    public List<float> warningTimes = new List<float>();

    public cSquadPlayer()
    {
        fitness = new Dictionary<float, float>() { };
    }
}

public class cSquad
{
    /// <summary>
    /// One timeline entry: the line-up and instructions that getPrevTimelineEntry treats as in
    /// force from time until the next entry.
    /// </summary>
    public class cTactics
    {
        public cInstructions inst = null;

        public int[] lineUp = null;

        public float time = 0;

        public cTactics(float time = 0, cInstructions inst = null, int[] lineUp = null)
        {
            // A null lineUp becomes a fresh 18-slot array of zeros; a passed array is kept by
            // reference, so the caller and the entry share it.
            if (lineUp == null)
            {
                lineUp = new int[18];
            }

            this.inst = inst;
            this.lineUp = lineUp;
            this.time = time;

        }
    }

    /// <summary>
    /// Team instructions with their starting defaults; cReferee uses tacklingstyle as an index into
    /// a six-entry severity table, so it must stay within 0 to 5.
    /// </summary>
    public class cInstructions
    {
        public int[] plyrinst = new int[11];
        public int attackingstyle = 1;
        public int captain = 7;
        public int cornertaker = 7;
        public int deadballtaker = 7;
        public int formationid = 0;
        public bool counterattack = false;
        public bool menbehindball = false;
        public int mentality = 3;
        public int passingstyleid = 2;
        public int penaltytaker = 9;
        public int playmaker = 7;
        public bool playoffside = false;
        public int pressingid = 2;
        public int tacklingstyle = 3;
        public bool tightmarking = false;
        public int targetman = 9;
        public int tempoid = 2;
        public bool useplaymaker = false;
        public bool usetargetman = false;
        public cInstructions()
        {

        }
    }

    public SeFixtureInfo.SeFixtureInfoTeamData teamInfo = null;

    public string homeAway = null;

    public int startingFormation = new int();

    /// <summary>
    /// Indexed by squad slot, length totalPlayers + 1, with slot 0 never filled; a null slot means
    /// no player, which isAvailable checks before any other lookup.
    /// </summary>
    public cSquadPlayer[] starting = null;

    // Timeline of player/tactic changes
    public List<cTactics> timeline = null;

    /// <summary>
    /// Squad clock set by update; the isSentOff, isSubbedOff and isOffInjured checks compare event
    /// times against it rather than against a passed time.
    /// </summary>
    public float time = 0;

    public int currentFormation = new int();

    /// <summary>
    /// Maps squad slot to line-up position; getPlayersOnPitch and getFitness count a value from 1
    /// to numStart as on the pitch and 0 as absent.
    /// </summary>
    public int[] currentLineUp = null;

    public cInstructions currentInst = null;

    /// <summary>
    /// Request stored by _requestChangesInternal after its tests pass; doPendingInstructions
    /// applies it and clears it only on success.
    /// </summary>
    public cTactics pendingChanges = null;

    public int numSubsMade = 0;

    public bool hasChanges = false;

    public int numStart = new int();

    public int numSubs = new int();

    public int totalPlayers = new int();

    public int subsPermitted = new int();

    public bool isAI = false;

    public cSoccerEngine soccerEngine;

    /// <summary>
    /// Starts with 5 starters and 2 substitutes, so totalPlayers is 7 and both slot arrays have 8
    /// entries. The timeline is empty, so init must run before update, or getPrevTimelineEntry
    /// returns null and update throws.
    /// </summary>
    public cSquad(string homeAway, SeFixtureInfo.SeFixtureInfoTeamData teamInfo, cSoccerEngine soccerEngine)
    {
        this.soccerEngine = soccerEngine;
        this.teamInfo     = teamInfo;
        this.homeAway               = homeAway;
        startingFormation       = 0;
        timeline                = new List<cTactics>();
        time                    = 0;
        currentFormation        = 0;
        currentInst             = new cInstructions();
        pendingChanges          = null;
        numSubsMade             = 0;
        hasChanges              = true;
        numStart                = 5;
        numSubs                 = 2;
        totalPlayers            = numStart + numSubs;
        subsPermitted           = 3;
        currentLineUp           = new int[totalPlayers + 1];
        starting                = new cSquadPlayer[totalPlayers + 1];
        isAI                    = false;
    }

    /// <summary>
    /// Adopts the newest entry's arrays by reference, so later edits to that entry's lineUp show in
    /// currentLineUp; entries added after the first start with inst null and an 18-slot lineUp of
    /// zeros, which are copied as they are.
    /// </summary>
    public void update(float t)
    {
        cTactics lastTimelineEntry = getPrevTimelineEntry(t);

        time           = t;
        currentLineUp  = lastTimelineEntry.lineUp;
        currentInst    = lastTimelineEntry.inst;
    }

    public cInstructions getCurrentInst()
    {
        return currentInst;
    }

    public class cTestRes
    {
        public bool success;
        public string reason;
    }

    public class cPendingRes
    {
        public bool success;
        public cTestRes swapResult;
        public cTestRes instResult;
        public List<int>[] subs;
        public List<int>[] swaps;
        public List<int> lineUp;
        public cInstChange instChanges;
        public bool hasChanges;
    }

    public class cInstChange
    {

    }

    /// <summary>
    /// Dry-runs the pending request without changing squad state: tests both parts, derives
    /// substitutions and on-pitch swaps against currentLineUp, and lists the non-zero positions of
    /// the new line-up. _testSwaps returns an empty reason, so hasChanges comes out true whenever
    /// this runs.
    /// </summary>
    public cPendingRes testPendingInstructions()
    {
        bool success = false;

        int[] lineUp                    = null;
        if (pendingChanges != null && pendingChanges.lineUp != null)
        {
            lineUp             = pendingChanges.lineUp;
        }

        cInstructions inst              = null;
        if (pendingChanges != null && pendingChanges.inst != null)
        {
            inst               = pendingChanges.inst;
        }

        List<int>[] swaps               = null;
        List<int>[] subs                = null;
        cInstChange instChanges         = null;
        bool hasChanges                = false;
        List<int> lineUpToChange        = new List<int>();

        cTestRes lineUpTest = _testSwaps(lineUp);
        if (lineUpTest.success && lineUp != null)
        {
            subs = getSubsFromSwapData(currentLineUp, lineUp);
            swaps = getOnPitchSwaps(currentLineUp, lineUp);

            // Reads lineUp.Length, so this only runs when pendingChanges has a line-up.
            for (int i = 0; i < lineUp.Length; i++)
            {
                // Example: a pending line-up of 0,1,2,3,4,6,5,7 yields 1,2,3,4,6,5,7, with the
                // zero in slot 0 dropped.
                if (lineUp[i] > 0)
                {
                    lineUpToChange.Add(lineUp[i]);
                }
            }
        }

        // _testInst's result does not depend on its argument, so a null inst still tests as
        // successful with reason no-changes.
        cTestRes instTest = _testInst(inst);
        if (instTest.success)
        {
            instChanges = getChangesFromInstructionData(currentInst, inst);
        }

        success = lineUpTest.success && instTest.success;

        if (lineUpTest.reason != "no-changes" || instTest.reason != "no-changes")
        {
            hasChanges = true;
        }

        return new cPendingRes()
        {
            success        = success,
            swapResult     = lineUpTest,
            instResult     = instTest,
            subs           = subs,
            swaps          = swaps,
            lineUp         = lineUpToChange,
            instChanges    = instChanges,
            hasChanges     = hasChanges
        };
    }

    public void clearPendingChanges()
    {
        pendingChanges = null;
    }

    public bool hasPendingInstructions()
    {
        return pendingChanges != null;
    }

    /// <summary>
    /// Order matters: playerExists runs first so the three flag checks never dereference a null
    /// slot; slot 0 is never filled and so always reports unavailable.
    /// </summary>
    public bool isAvailable(int playerNum)
    {
        return playerExists(playerNum) && !isSentOff(playerNum) && !isOffInjured(playerNum);
    }

    public bool playerExists(int playerNum)
    {
        return starting[playerNum] != null;
    }

    public List<int> getPlayersOnPitch()
    {
        List<int> players = new List<int>();

        int playerOnPitch = 0;
        // Inclusive bound because the arrays hold totalPlayers + 1 entries. Example: line-up
        // 0,1,2,3,4,5,6,7 with numStart 5 returns slots 1 to 5, minus any empty, sent-off or
        // injured-off slot.
        for (int i = 0; i <= totalPlayers; i++)
        {
            playerOnPitch = currentLineUp[i];

            if (playerOnPitch != 0 && isAvailable(i) && playerOnPitch <= numStart)
            {
                players.Add(i);
            }
        }
        return players;
    }

    public void addFitnessEvent(int playerNum, float time, float fitness)
    {
        // Throws if the slot is null or a reading already exists at this time.
        starting[playerNum].fitness.Add(time, fitness);
    }

    /// <summary>
    /// Rebuilds all per-match state from teamInfo: slot arrays, pending request, substitution
    /// count, and a fresh timeline whose time-0 entry gets the identity line-up, slot i at position
    /// i.
    /// </summary>
    public void init(cMatchSetup setup)
    {
        SeFixtureInfo.SePlayerInfo player = null;
        cSquadPlayer startingData = null;

        startingFormation       = 0;
        starting                = new cSquadPlayer[totalPlayers + 1];
        currentFormation        = 0;
        currentLineUp           = new int[totalPlayers + 1];
        clearPendingChanges();
        hasChanges              = true;
        numSubsMade             = 0;
        timeline                = new List<cTactics>();
        createTimelineData(0);
        currentLineUp[0] = 0;

        for (int i = 1; i <= totalPlayers; i++)
        {
            startingData = createStartingData();

            // A missing player leaves a null slot but still receives line-up position i, so
            // availability checks, not the line-up, keep that slot off the pitch.
            if (teamInfo.players[i] != null)
            {
                player           = teamInfo.players[i];
                starting[i]      = startingData;

                // Seeds the fitness history with the player's starting fitness at time 0.
                addFitnessEvent(i, 0, player.fitness);
            }
            else
            {
                starting[i] = null;
            }

            currentLineUp[i] = i;
            // Mirrors currentLineUp into the time-0 entry, which createTimelineData already filled
            // with the same values.
            timeline[0].lineUp[i] = i;
        }
    }

    public cInstructions getCurrentInstStringKeys()
    {
        return instructionDataToStringKeys(currentInst);
    }

    /// <summary>
    /// Copies each field into a new cInstructions, or returns null for null input; plyrinst is
    /// assigned by reference, so the copy shares that array with its source.
    /// </summary>
    public cInstructions instructionDataFromStringKeys(cInstructions instructionData)
    {
        cInstructions fData = null;

        if (instructionData != null)
        {
            fData = new cInstructions()
            {
                formationid = instructionData.formationid,
                attackingstyle = instructionData.attackingstyle,
                captain = instructionData.captain,
                cornertaker = instructionData.cornertaker,
                counterattack = instructionData.counterattack,
                deadballtaker = instructionData.deadballtaker,
                menbehindball = instructionData.menbehindball,
                mentality = instructionData.mentality,
                passingstyleid = instructionData.passingstyleid,
                penaltytaker = instructionData.penaltytaker,
                playmaker = instructionData.playmaker,
                playoffside = instructionData.playoffside,
                pressingid = instructionData.pressingid,
                tacklingstyle = instructionData.tacklingstyle,
                targetman = instructionData.targetman,
                tempoid = instructionData.tempoid,
                tightmarking = instructionData.tightmarking,
                useplaymaker = instructionData.useplaymaker,
                usetargetman = instructionData.usetargetman,
                plyrinst = instructionData.plyrinst
            };
        }
        return fData;
    }

    /// <summary>
    /// Same field-by-field copy as instructionDataFromStringKeys, with the same null handling and
    /// shared plyrinst array.
    /// </summary>
    public cInstructions instructionDataToStringKeys(cInstructions instructionData)
    {
        cInstructions fData = null;

        if (instructionData != null)
        {
            fData = new cInstructions()
            {

                formationid = instructionData.formationid,
                attackingstyle = instructionData.attackingstyle,
                captain = instructionData.captain,
                cornertaker = instructionData.cornertaker,
                counterattack = instructionData.counterattack,
                deadballtaker = instructionData.deadballtaker,
                menbehindball = instructionData.menbehindball,
                mentality = instructionData.mentality,
                passingstyleid = instructionData.passingstyleid,
                penaltytaker = instructionData.penaltytaker,
                playmaker = instructionData.playmaker,
                playoffside = instructionData.playoffside,
                pressingid = instructionData.pressingid,
                tacklingstyle = instructionData.tacklingstyle,
                targetman = instructionData.targetman,
                tempoid = instructionData.tempoid,
                tightmarking = instructionData.tightmarking,
                useplaymaker = instructionData.useplaymaker,
                usetargetman = instructionData.usetargetman,
                plyrinst = instructionData.plyrinst
            };
        }
        return fData;
    }

    public void createInstructionData(cInstructions overrides)
    {
    }

    public cSquadPlayer createStartingData()
    {
        return new cSquadPlayer();
    }

    /// <summary>
    /// Refreshes the stats entry from the live player, floored, only while the slot is on the pitch
    /// and available, e.g. 73.8 is stored as 73; otherwise returns the last stored value. Both
    /// dictionaries are keyed by homeAway.
    /// </summary>
    public float getFitness(int playerNum)
    {
        cTeamStats stats = soccerEngine.matchStats.teams[homeAway];
        cTeam team = soccerEngine.match.teams[homeAway];

        int playerOnPitch = currentLineUp[playerNum];

        if (playerOnPitch != 0 && isAvailable(playerNum) && playerOnPitch <= numStart)
        {
            cPlayer player = team.players[playerNum];
            if (player != null)
            {
                stats.playerStats[playerNum].fitness = Mathf.Floor(player.getFitness());
            }
        }

        return stats.playerStats[playerNum].fitness;
    }

    public class cInjuryData
    {
        public float t;
        public float inj;
        public float injLen;
    }

    public cInjuryData createInjuryData()
    {
        return new cInjuryData();
    }


    /// <summary>
    /// Linear scan that keeps the last entry whose time is not after the given time, so it relies
    /// on ascending time order. With entries at 0, 30 and 60, time 45 or 30 gives the 30 entry, and
    /// time -1 or an empty timeline gives null.
    /// </summary>
    public cTactics getPrevTimelineEntry(float time)
    {
        cTactics retEntry = null;

        if (timeline != null)
        {
            for (int i = 0; i < timeline.Count; i++)
            {
                if (timeline[i].time > time)
                {
                    break;
                }
                retEntry = timeline[i];
            }
        }
        return retEntry;
    }

    /// <summary>
    /// When no entry is at or before time, appends one at time 0 with an identity line-up and
    /// default instructions, whatever time was asked for. A later distinct time appends a blank
    /// entry, and an exact match returns the existing one. Appends go to the end, so calls must
    /// come in non-decreasing time.
    /// </summary>
    public cTactics createTimelineData(float time)
    {
        cTactics newEntry      = null;
        cTactics prevEntry     = null;
        if (timeline == null)
        {
            timeline           = new List<cTactics>();
        }
        prevEntry     = getPrevTimelineEntry(time);
        if (prevEntry == null)
        {
            newEntry = new cTactics(0);
            
            newEntry.inst = new cInstructions();
            for (int i = 1; i <= totalPlayers; i++)
            {
                newEntry.lineUp[i] = i;
            }
            timeline.Add(newEntry);
        }
        else if (prevEntry.time != time)
        {
            newEntry = new cTactics(time: time);
            timeline.Add(newEntry);
        }
        else
        {
            newEntry = prevEntry;
        }
        return newEntry;
    }

    /// <summary>
    /// Both record the event against the slot and throw on a null slot; a send-off only counts once
    /// the squad time reaches it.
    /// </summary>
    public void sendOff(int playerNum, float time)
    {
        starting[playerNum].sentOffTime = time;
    }

    public void giveWarning(int playerNum, float time)
    {
        starting[playerNum].warningTimes.Add(time);
    }

    public bool usedAllSubs()
    {
        return numSubsMade >= subsPermitted;
    }

    /// <summary>
    /// Example: sentOffTime 40 with squad time 39.5 gives false; after update(40) it gives true.
    /// </summary>
    public bool isSentOff(int playerNum)
    {
        float t = starting[playerNum].sentOffTime;
        return (t != -1) && (time >= t);
    }

    public bool isSubbedOff(int playerNum)
    {
        float t = starting[playerNum].subbedOffTime;
        return (t != -1) && (time >= t);
    }

    public bool isOffInjured(int playerNum)
    {
        float t = starting[playerNum].offInjuredTime;
        return (t != -1) && (time >= t);
    }

    public bool isValidKeeperPos(int pos)
    {
        // Must be goalkeeper (1) or a sub
        return pos == 1 || pos > numStart;
    }

    public bool isValidOutfieldPos(int pos)
    {
        // Must be an outfield player
        return pos != 1;
    }

    public cInstChange getChangesFromInstructionData(cInstructions currentInst, cInstructions reqInst)
    {
        return new cInstChange();
    }
    /// <summary>
    /// Compares slots holding positions at or above firstSub in the current and requested line-ups,
    /// returning slots that newly hold such a position and slots that no longer do. Example with
    /// numStart 5: current 0,1,2,3,4,5,6,7 gives old 6,7, requested 0,1,2,3,4,6,5,7 gives new 5,7,
    /// and the result is in 5, out 6.
    /// </summary>
    public List<int>[] getSubsFromSwapData(int[] currentLineUp, int[] swapData)
    {
        List<int> oldOnPitch = new List<int>();
        List<int> newOnPitch = new List<int>();
        List<int> chgInToPitch = new List<int>();
        List<int> chgOutOfPitch = new List<int>();

        int firstSub = numStart + 1;

        int lineUpLength = totalPlayers + 1;

        int i = 0;
        int swap = 0;
        // Find currently on pitch
        for (i = 1; i < lineUpLength; i++)
        {
            if (currentLineUp[i] >= firstSub)
            {
                oldOnPitch.Add(i);
            }
        }
        // Find subbed for
        for (i = 1; i < lineUpLength; i++)
        {
            if (swapData[i] >= firstSub)
            {
                newOnPitch.Add(i);
            }
        }

        // Indexes both lists up to numSubs, so each must have at least numSubs entries or an
        // ArgumentOutOfRangeException is thrown.
        for (i = 0; i < numSubs; i++)
        {
            if (oldOnPitch.IndexOf(newOnPitch[i]) == -1)
            {
                chgInToPitch.Add(newOnPitch[i]);
            }

            if (newOnPitch.IndexOf(oldOnPitch[i]) == -1)
            {
                swap = oldOnPitch[i];
                chgOutOfPitch.Add(swap);
            }
        }

        return new List<int>[] { chgInToPitch, chgOutOfPitch };
    }

    /// <summary>
    /// Lists slots whose position changed between two values below firstSub, paired with
    /// currentLineUp at the new value. Example: identity 0..7 against 0,2,1,3,4,5,6,7 gives from
    /// 1,2 and to 2,1.
    /// </summary>
    public List<int>[] getOnPitchSwaps(int[] currentLineUp, int[] swapData)
    {
        List<int> oldOnPitch = new List<int>();
        List<int> swappedFrom = new List<int>();
        List<int> swappedTo = new List<int>();

        int firstSub = numStart + 1;

        int lineUpLength = totalPlayers + 1;

        int i = 0;
        int lHB = 0;

        int lPlayer = 0;
        int lSwap = 0;

        // Find currently on pitch
        for (i = 1; i < lineUpLength; i++)
        {
            lPlayer = currentLineUp[i];
            if (lPlayer >= firstSub)
            {
                oldOnPitch.Add(i);
            }
        }
        for (i = 0; i < totalPlayers; i++)
        {
            lHB = i + 1;
            lPlayer = currentLineUp[lHB];
            lSwap = swapData[lHB];

            // Has changed
            if (lPlayer != lSwap)
            {
                // Not a substitute
                if (lPlayer < firstSub && lSwap < firstSub)
                {
                    swappedFrom.Add(lHB);
                    swappedTo.Add(currentLineUp[lSwap]);
                }
            }
        }

        return new List<int>[] { swappedFrom, swappedTo };
    }


    /// <summary>
    /// Returns null when nothing is pending; otherwise a new cTactics sharing the pending lineUp
    /// array and holding a field copy of its instructions.
    /// </summary>
    public cTactics getPendingChangesStringKeys()
    {
        cTactics retChanges = null;

        if (this.pendingChanges != null)
        {
            retChanges = new cTactics()
            {
                lineUp = pendingChanges.lineUp
            };

            if (this.pendingChanges.inst != null)
            {
                retChanges.inst = this.instructionDataToStringKeys(this.pendingChanges.inst);
            }
        }
        return retChanges;
    }

    /// <summary>
    /// Applies the stored request with force set; with nothing pending, the internal call returns
    /// success with no changes and pendingChanges stays null.
    /// </summary>
    public cChanges doPendingInstructions(float time)
    {
        cChanges res = _requestChangesInternal(pendingChanges, time, true);

        if (res.success)
        {
            clearPendingChanges();
        }
        return res;
    }

    /// <summary>
    /// changes must not be null. The line-up array passes through by reference, and the
    /// instructions are copied before the shared request path runs.
    /// </summary>
    public cChanges requestChanges(cTactics changes, float time, bool force)
    {
        cTactics retChanges = new cTactics();

        retChanges.lineUp = null;
        if (changes.lineUp != null)
        {
            retChanges.lineUp = changes.lineUp;
        }

        retChanges.inst = null;
        if (changes.inst != null)
        {
            retChanges.inst = this.instructionDataFromStringKeys(changes.inst);
        }

        return _requestChangesInternal(retChanges, time, force);
    }

    public cChanges _requestChangesInternal(cTactics changes, float time, bool force)
    {
        bool success = false;

        // These defaults stand for a missing part; their reasons differ from no-changes, so a
        // request lacking either part counts as having changes.
        cTestRes lineUpTest     = new cTestRes
        {
            success = true,
            reason = "no-swaps"
        };

        cTestRes instTest       = new cTestRes
        {
            success = true,
            reason = "no-inst"
        };

        bool hasChanges = false;

        if (changes != null)
        {
            int[] lineUp                        = changes.lineUp;
            cInstructions inst                  = changes.inst;

            if (lineUp != null)
            {
                lineUpTest = _testSwaps(lineUp);
            }

            if (inst != null)
            {
                instTest = _testInst(inst);
            }

            if (lineUpTest.reason != "no-changes" || instTest.reason != "no-changes")
            {
                hasChanges = true;
            }

            // Stores the request as pending before applying it, so with force false it waits for
            // doPendingInstructions; with force true the apply results replace the test results.
            if (lineUpTest.success && instTest.success && hasChanges)
            {
                pendingChanges = changes;

                if (lineUp != null && force)
                {
                    lineUpTest = _doSwaps(lineUp, time);
                }

                if (inst != null && force)
                {
                    instTest = _doInst(inst, time);
                }
            }
        }

        success             = lineUpTest.success && instTest.success;

        cChanges ret        = new cChanges()
        {
            success         = success,
            swapResult      = lineUpTest,
            instResult      = instTest,
            hasChanges      = hasChanges
        };

        return ret;
    }

    public class cChanges
    {
        public bool success;
        public cTestRes swapResult;
        public cTestRes instResult;
        public bool hasChanges;
    }

    /// <summary>
    /// The result does not depend on instData: changes is never set, so success is true and the
    /// reason is no-changes.
    /// </summary>
    public cTestRes _testInst(cInstructions instData)
    {
        bool success = true;

        bool changes = false;

        string reason = string.Empty;

        cInstructions diffDict = currentInst;

        if (!changes)
        {
            reason = "no-changes";
        }

        cTestRes res    = new cTestRes()
        {
            success     = success,
            reason      = reason
        };

        return res;
    }

    // Swapdata is a lineUp with changes
    public cTestRes _testSwaps(int[] swapData)
    {
        // Returns success with an empty reason whatever swapData holds, including null.
        bool success         = true;
        string reason        = string.Empty;

        cTestRes res = new cTestRes()
        {
            success = false,
            reason = string.Empty
        };

        res.success = success;
        res.reason = reason;

        return res;
    }
    /// <summary>
    /// Returns the same result as _testInst for instData; time does not change it.
    /// </summary>
    public cTestRes _doInst(cInstructions instData, float time)
    {
        return _testInst(instData);
    }
    /// <summary>
    /// Returns the same result as _testSwaps; time does not change it.
    /// </summary>
    public cTestRes _doSwaps(int[] swapData, float time)
    {
        return _testSwaps(swapData);
    }
}
