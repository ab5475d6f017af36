/*
 * Drives the on-screen side of a match from the simulation held in sm.match. Each Update advances
 * a local clock by a scaled frame delta and passes it to match.update. It then repositions
 * players, ball, camera, scoreboard and buttons for the resulting live time. Goal replays work by
 * rewinding that clock: startPlayback saves the live time and jumps back, runPlayback watches for
 * the end, and stopPlayback restores the saved time and the default camera. Coordinate helpers
 * convert between engine pitch space (v3d, with vx along the pitch length) and local positions on
 * the pitch object, while event handlers spawn popups into MatchCanvas and play whistle, crowd and
 * keeper reactions.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class SeController : MonoBehaviour
{
    /// <summary>
    /// Caps rendering at 30 frames per second, so before speed scaling each Update delta is usually
    /// about a thirtieth of a second.
    /// </summary>
    public void Awake()
    {
        Application.targetFrameRate = 30;
    }

    /// <summary>
    /// Reads formation IDs from the fixture only when one is supplied; a null fixture leaves both
    /// at zero. Both integer clock values are reset to zero for the new match.
    /// </summary>
    public void initMatch(SeFixtureInfo fixInfo)
    {
        SeUtil seHelper = new SeUtil();

        int formationID_1 = 0;
        int formationID_2 = 0;

        if (fixInfo != null)
        {
            formationID_1 = fixInfo.fixtureInfo.home.formationID;
            formationID_2 = fixInfo.fixtureInfo.away.formationID;
        }

        timeInt = 0;
        timeIntPrev = 0;
    }

    /// <summary>
    /// Multiplier applied to every frame delta in Update: 2 runs the match clock at double speed
    /// and 0 freezes it.
    /// </summary>
    public void SetReplayMatchSpeed(float speed)
    {
        matchSpeed = speed;
    }

    /// <summary>
    /// Plays the referee whistle on the main source, and does nothing if the clip holder or the
    /// source is missing.
    /// </summary>
    public void PlayMatchStartWhistle()
    {
        if (mac != null && asource != null)
        {
            asource.clip = mac.Ref_Whistle_01;
            asource.Play();
        }
    }

    /// <summary>
    /// Looks the formation up by index in a fresh formationdata table and repositions both teams;
    /// an index outside arenaFormations throws.
    /// </summary>
    public void changeHomeFormation(int formationIndex)
    {
        formationdata T = new formationdata();
        homeFormationIndex = formationIndex;
        homeFormation = T.arenaFormations[homeFormationIndex];
        updatePlayerPositions();
    }

    /// <summary>
    /// Mirror of changeHomeFormation for the away side; updatePlayerPositions redraws both teams,
    /// not only this one.
    /// </summary>
    public void changeAwayFormation(int formationIndex)
    {
        formationdata T = new formationdata();
        awayFormationIndex = formationIndex;
        awayFormation = T.arenaFormations[awayFormationIndex];
        updatePlayerPositions();
    }

    /// <summary>
    /// Player card IDs start at 1000, so card 1003 reads index 3 of the player array. Any teamID
    /// other than 0 reads the away list.
    /// </summary>
    public string getPlayerSurname(int teamID, int cardID)
    {
        if (teamID == 0)
        {
            return gm.g_fixInfo.fixtureInfo.home.players[cardID - 1000].surname;
        }
        else
        {
            return gm.g_fixInfo.fixtureInfo.away.players[cardID - 1000].surname;
        }
    }

    /// <summary>
    /// Card IDs below 1000 are power cards with 1-based config entries, so card 1 reads
    /// configPowerCards[0] at level 0. IDs of 1000 and above are player cards priced from the home
    /// player list. Both branches overwrite the starting value of 4.
    /// </summary>
    public int getPowerCost(int cardIndex)
    {
        int cardCost = 4;

        if (cardIndex < 1000)
        {
            cardCost = gm.configData.configPowerCards[cardIndex - 1].powerCardCost[0];
        }
        else
        {
            cardCost = gm.g_fixInfo.fixtureInfo.home.players[cardIndex - 1000].playerCost;
        }

        return cardCost;
    }

    /// <summary>
    /// teamID 0 means home; any other value returns the away team's power.
    /// </summary>
    public float getTeamsPower(int teamID)
    {
        if (teamID == 0)
        {
            return sm.match.teams["home"].power;
        }
        return sm.match.teams["away"].power;
    }

    /// <summary>
    /// Formation entries are grid cells: x on a 0..6 scale across the width, and y on a 0..9 scale
    /// over one half of the length. With width 10 and length 20, cell (3, 9) gives x = 0.5*10 - 5 =
    /// 0 and y = 1*10 - 10 = 0, the centre line. Cell (3, 0) gives y = -10, the home end.
    /// </summary>
    public void updatePlayerPositions()
    {
        float maxFormationValue = 6f;
        float maxY = 9f;

        float yOffset = 0.5f;
        // Height at which figures stand, half a unit beyond zPos.
        float playerZOffset = zPos + yOffset;

        // Until the engine's first state arrives, figures are placed 200 units further along z;
        // movePlayer applies the same offset, so this layout stays shifted until then.
        if (!sm.match.firstStateReceived)
        {
            playerZOffset += 200;
        }

        // update team1
        if (homeFormation != null)
        {
            // Entry 0 is the keeper and entries 1..4 go to team1Players[0..3]. Each formation
            // therefore needs five entries, and each team needs four outfield objects.
            for (int i = 0; i < 5; i++)
            {
                int[] pos = homeFormation[i];
                float xPos = (pos[0] / maxFormationValue) * width - width / 2f;
                float yPos = (pos[1] / maxY) * (length / 2f) - length / 2f;
                if (i == 0)             // keeper
                {
                    team1Keeper.transform.localPosition = new Vector3(xPos, yPos, playerZOffset);
                }
                else
                {
                    team1Players[i - 1].transform.localPosition = new Vector3(xPos, yPos, playerZOffset);
                }
            }
        }

        //update team2
        if (awayFormation != null)
        {
            for (int i = 0; i < 5; i++)
            {
                int[] pos = awayFormation[i];
                float xPos = (pos[0] / maxFormationValue) * width - width / 2f;
                float yPos = (pos[1] / maxY) * (length / 2f) - length / 2f;
                // Negating y moves the away team into the opposite half, so (3, 0) lands at y =
                // +10 in the example above.
                yPos = -yPos;
                if (i == 0)             // keeper
                {
                    team2Keeper.transform.localPosition = new Vector3(xPos, yPos, playerZOffset);
                }
                else
                {
                    team2Players[i - 1].transform.localPosition = new Vector3(xPos, yPos, playerZOffset);
                }
            }
        }
    }

    /// <summary>
    /// Swaps axes between engine and local space: engine vy (across the pitch) becomes local x, and
    /// vx (along it) becomes local y. Both are scaled from real pitch size to the pitch object's
    /// size, and y is shifted by playerOffsetY. The returned z sits zOffset below zPos, and the
    /// engine's vz is not used.
    /// </summary>
    public Vector3 pitchToWorld(v3d v, float zOffset = 0.93f)
    {
        float xPos = (v.vy / realPitchWidth) * width;
        float yPos = (v.vx / realPitchLength) * length + playerOffsetY;
        float zPos = this.zPos - zOffset;
        return new Vector3(xPos, yPos, zPos);
    }

    /// <summary>
    /// Inverse of pitchToWorld for the two ground axes: removes playerOffsetY, rescales to real
    /// pitch units and swaps the axes back. Height is always 0 and pos.z is ignored.
    /// </summary>
    public v3d worldToPitch(Vector3 pos)
    {
        float x = (pos.x * realPitchWidth) / width;
        float y = ((pos.y - playerOffsetY) * realPitchLength) / length;
        return new v3d(y, x, 0f);
    }

    /// <summary>
    /// Pointer variant of worldToPitch. It does not subtract playerOffsetY; instead the rescaled
    /// length value has 8.7 taken off and is then multiplied by pitchScaleY. If realPitchLength
    /// equals length, pos.y 10 gives (10 - 8.7) * pitchScaleY.
    /// </summary>
    public v3d MouseToPitch(Vector3 pos)
    {
        float x = (pos.x * realPitchWidth) / width;
        float y = ((pos.y * realPitchLength) / length - 8.7f) * pitchScaleY;
        return new v3d(y, x, 0f);
    }

    /// <summary>
    /// Readable from outside but assignable only within this class.
    /// </summary>
    public RectTransform cpb { get; private set; }

    public RectTransform cpf { get; private set; }

    public Image cpf2 { get; private set; }

    /// <summary>
    /// The value returned comes from the second assignment: x times 68, y times 54 plus 12, z zero.
    /// For example, (1, 0.5) becomes (68, 39, 0).
    /// </summary>
    private Vector3 wToCanvas(Vector3 v)
    {
        float xPos = v.x / realPitchWidth * width;
        float yPos = v.y / realPitchLength * length * cameraCos + 0.5f;
        float zPos = this.zPos;
        Vector3 pos = new Vector3(xPos * xScale + xOffset, yPos * yScale + yOffset, zPos);
        pos = new Vector3(v.x * 68, v.y * 54 + 12, 0);
        return pos;
    }

    /// <summary>
    /// Team 0 is home; index 0 is the keeper, and indices 1..4 address the outfield array at index
    /// - 1. Before the first engine state arrives it uses the same 200-unit z shift as
    /// updatePlayerPositions.
    /// </summary>
    private void movePlayer(int team, int index, v3d newPos)
    {
        var uiPos = pitchToWorld(newPos);
        if (!sm.match.firstStateReceived)
        {
            uiPos.z += 200;
        }
        if (team == 0)
        {
            if (index == 0)
            {
                team1Keeper.transform.localPosition = uiPos;
            }
            else
            {
                team1Players[index - 1].transform.localPosition = uiPos;
            }
        }
        else
        {
            if (index == 0)
            {
                team2Keeper.transform.localPosition = uiPos;
            }
            else
            {
                team2Players[index - 1].transform.localPosition = uiPos;
            }
        }
    }

    /// <summary>
    /// Toggles a figure and its details panel together, so the name display never stays visible for
    /// a hidden figure or the reverse.
    /// </summary>
    private void setActive(int team, int index, bool tf)
    {
        if (team == 0)
        {
            if (index == 0)
            {
                team1Keeper.SetActive(tf);
                team1KeeperPlayerDetails.SetActive(tf);
            }
            else
            {
                team1Players[index - 1].SetActive(tf);
                team1PlayerPlayerDetails[index - 1].SetActive(tf);
            }
        }
        else
        {
            if (index == 0)
            {
                team2Keeper.SetActive(tf);
                team2KeeperPlayerDetails.SetActive(tf);
            }
            else
            {
                team2Players[index - 1].SetActive(tf);
                team2PlayerPlayerDetails[index - 1].SetActive(tf);
            }
        }
    }

    /// <summary>
    /// Samples the engine position at liveTime. When the pitch is flipped, both ground axes are
    /// negated, which rotates the point 180 degrees about the pitch centre: (10, -3) becomes (-10,
    /// 3).
    /// </summary>
    private v3d getPlayerPosition(cPlayer player, float liveTime)
    {
        v3d p = player.getPosition(liveTime);

        if (PitchFlipped)
        {
            p.vx *= -1;
            p.vy *= -1;
        }
        return p;
    }

    /// <summary>
    /// Saves the current clock in liveMatchTime and jumps back to startTime; later Updates then
    /// drive the match from there until playbackEndTime. replayFlip is set when the team in play is
    /// the local user's side (home while isHome, away otherwise).
    /// </summary>
    public void startPlayback(float startTime, float endTime)
    {
        cMatch match = sm.match;

        liveMatchTime = time;
        time = startTime;
        playbackEndTime = endTime;

        if ((isHome && match.teamInPlay == "home") || (!isHome && match.teamInPlay == "away"))
        {
            replayFlip = true;
        }

        // Tells the multiplayer component that playback has begun; this needs a scene object named
        // Multiplayer that carries PhotonMultiplayer.
        PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
        mp.SendPlaybackPause();

        inPlayback = true;
        playbackEnding = false;

        // The tactics button is hidden only if it could be used, and then tactics pausing stays
        // off for the rest of the replay.
        if (tacticsPausable)
        {
            HideTacticsButton();
        }
        tacticsPausable = false;

        RequestCameraChange(CameraMode.REPLAY);
    }

    /// <summary>
    /// Called from Update only during playback. At 0.8 seconds of clock time before the end it
    /// fires the overlay's End trigger once, with playbackEnding guarding against repeats, and it
    /// stops playback when the end time is reached.
    /// </summary>
    private void runPlayback()
    {
        if (inPlayback)
        {
            if (!playbackEnding && time >= (playbackEndTime - 0.8f))
            {
                playbackEnding = true;
                replayUI.GetComponent<Animator>().SetTrigger("End");
            }

            if (time >= playbackEndTime)
            {
                stopPlayback();
            }
        }
    }

    /// <summary>
    /// Puts the clock back to the saved live time so the match resumes from where the replay began.
    /// instantCameraEvent is set before the camera request so the switch back to DEFAULT sees it.
    /// </summary>
    private void stopPlayback()
    {
        if (inPlayback)
        {
            cMatch match = sm.match;

            PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
            mp.SendPlaybackUnpause();

            time = liveMatchTime;
            instantCameraEvent = true;
            RequestCameraChange(CameraMode.DEFAULT);
            inPlayback = false;
            replayFlip = false;

            // Stops the replay ball trail only if it started and has not already been stopped, so
            // the effect is removed once.
            if (replayTrailStarted && !replayTrailStopped)
            {
                GameObject.Find("ReplayCamera/Gimble/BallAnchor/BallPrefab/ParticlesBallTrail").GetComponent<ParticleSystem>().Stop();
                match.pitchEffects.RemoveBallEffect();
                replayTrailStopped = true;
            }
        }
    }

    /// <summary>
    /// Each frame runs in order: replay decisions, clock advance, penalty setup, then every visual
    /// update that reads liveTime. Replay logic runs only when a side's score equals maxGoals or
    /// during extra time.
    /// </summary>
    private void Update()
    {
        updateFunctionCallCount++;
        match = sm.match;
        if (match.soccerEngine.matchStats.teams["home"].score == match.maxGoals
            || match.soccerEngine.matchStats.teams["away"].score == match.maxGoals || isExtraTime)
        {
            // Play replay after a goal is scored
            if (inPlayback)
            {
                runPlayback();
            }
            else if ((match.engineState == engineStates.GOAL && (match.nextEngineState == engineStates.KEEPER_KICK_PAUSE || match.nextEngineState == MatchEngine.matchEngineState.halfTimeWait)
                        && (playbackGoalTime < match.time - (replayDuration)) && !replayOverlayShown
                        && !penaltiesStarted && !GameManager.instance.gameData.mpData.isInteractiveTutorial))
            {
                // While the engine is in GOAL and heading for a keeper kick or half-time wait, the
                // replay overlay starts once, in the last 0.6 seconds before the next state.
                // replayOverlayShown prevents a repeat.
                if ((match.nextStateTime - time) < 0.6f)
                {
                    replayUI.SetActive(true);
                    replayUI.GetComponent<Animator>().SetTrigger("Start");
                    replayOverlayShown = true;
                }
            }
            else if ((match.engineState == engineStates.KEEPER_KICK_PAUSE || match.engineState == MatchEngine.matchEngineState.halfTimeWait || match.engineState == MatchEngine.matchEngineState.fulltime)
                        && match.prevEngineState == engineStates.GOAL && (playbackGoalTime < match.time - (replayDuration))
                        && !penaltiesStarted && !GameManager.instance.gameData.mpData.isInteractiveTutorial)
            {
                // Once the state after a goal is reached, the clock rewinds. With time 50,
                // replayRewind 6 and replayDuration 4, playback runs from 44 to 48. Storing
                // match.time blocks another replay until match.time exceeds it by more than
                // replayDuration.
                startPlayback(time - replayRewind, time - (replayRewind - replayDuration));
                playbackGoalTime = match.time;
            }
        }

        // Need an independent timer to update
        dt = Time.deltaTime;
        // Scales the real frame delta into match time. Kept separate from Time.deltaTime because
        // playback and slow-downs change it.
        dt *= matchSpeed;

        // Action 6 slows the clock to 70 percent; during playback the two factors multiply, so at
        // matchSpeed 1 and 30 fps, dt becomes 0.0333 * 0.7 * 0.7, about 0.0163.
        if (match.action == 6)
        {
            dt *= 0.7f;
        }

        if (inPlayback)
        {
            dt *= 0.7f;
        }

        // The clock never passes pauseTime. With time 9.98, dt 0.033 and pauseTime 10, dt is cut
        // to 0.02 so time lands exactly on 10. After that, match.update is not called until
        // pauseTime moves on.
        if (time < pauseTime)
        {
            if (time + dt > pauseTime)
            {
                dt = pauseTime - time;
            }
            time = match.update(time, true, dt);
        }

        // Force pitch flip on for the penalty shootouts
        if (match.engineState >= 240)
        {
            pensOverrideFlip = true;

            // One-time shootout setup, guarded by penaltiesStarted. It disables pitch input, shows
            // the penalties message, redraws abilities and swaps the match header for the
            // penalties header, with a thin variant on ultra-thin devices.
            if (!penaltiesStarted)
            {
                pitchInput.inputEnabled = false;

                doOtherActions("match-penalties");
                penaltiesStarted = true;

                GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>().RedrawPlayerAbilities();

                GameObject.Find("MatchCanvas/MatchHeader").GetComponent<Animator>().SetTrigger("HideTopBar");
                if (gm.isUltraThinDevice)
                {
                    GameObject.Find("MatchCanvas/PenaltiesHeader").GetComponent<Animator>().SetTrigger("ShowTopBarThin");
                }
                else
                {
                    GameObject.Find("MatchCanvas/PenaltiesHeader").GetComponent<Animator>().SetTrigger("ShowTopBar");
                }
            }
        }

        // Every position sample below uses this offset from match.time. The int cast truncates
        // toward zero, so 2.9 becomes 2 and -0.5 becomes 0.
        liveTime = time - match.time;
        timeInt = (int)liveTime;           // set time to float representation

        UpdateCamera();

        UpdateAllPlayers();

        UpdateScoreboard();

        UpdateBallVisuals();

        UpdateCameraPos();

        UpdateCrowdVolume();

        if (match.engineState == engineStates.KICK_OFF)
        {
            matchEnded = false;
        }

        UpdateBottomBarPlayer();

        UpdateTimers();

        UpdateButtons();

        // A queued keeper reaction waits until the keeper-to-ball distance in engine space drops
        // below its threshold. It then plays the catch or dive once, clears the queue and sets
        // layer 5 to zero weight on both keepers.
        if (queuedKeeperAnim != null)
        {
            v3d kp = queuedKeeperAnim.keeper.getPosition(liveTime);
            v3d bp = ball.getPosition(liveTime);

            Vector3 kpw = new Vector3(kp.vx, kp.vy, kp.vz);
            Vector3 bpw = new Vector3(bp.vx, bp.vy, bp.vz);

            float distance = Vector3.Distance(kpw, bpw);

            if (distance < queuedKeeperAnim.distanceToBall)
            {
                // play the animation
                if (queuedKeeperAnim.catching)
                {
                    MakePlayerCatch(queuedKeeperAnim.keeper, queuedKeeperAnim.wrongway);
                }
                else
                {
                    MakePlayerDive(queuedKeeperAnim.keeper, queuedKeeperAnim.wrongway);
                }
                queuedKeeperAnim = null;

                team2Keeper.transform.GetChild(0).GetComponent<Animator>().SetLayerWeight(5, 0);
                team1Keeper.transform.GetChild(0).GetComponent<Animator>().SetLayerWeight(5, 0);
            }
        }

        // Acts only when enginePaused changes. On unpausing, it blocks goalkeeper input and zooms
        // whichever close-up cameras are enabled.
        if (lastPausedState != enginePaused)
        {
            lastPausedState = enginePaused;

            if (!enginePaused)
            {
                if (goalkeeperCam.enabled)
                {
                    SetGoalkeeperInputAllowed(false);

                    goalkeeperCam.GetComponent<Animator>().SetBool("Reset", false);
                    goalkeeperCam.GetComponent<Animator>().SetTrigger("Zoom");
                }

                if (shootingCam.enabled)
                {
                    shootingCam.GetComponent<Animator>().SetBool("Reset", false);
                    shootingCam.GetComponent<Animator>().SetTrigger("Zoom");
                }
            }
        }

        // Vision targets are consumed once per flag. When the pitch is flipped they are passed to
        // v3d.scale with -1 before conversion. Lines are drawn only when the targeting side is the
        // local user's (0 home, 1 away), and the flag is cleared either way.
        if (sm.match.visionReady)
        {
            if (PitchFlipped)
            {
                v3d.scale(sm.match.visionTarget1, -1f);
                v3d.scale(sm.match.visionTarget2, -1f);
            }
            Vector3 worldPos = pitchToWorld(sm.match.visionTarget1);
            Vector3 worldPos2 = pitchToWorld(sm.match.visionTarget2);

            if (sm.match.visionTargetHomeAway == (IsHome ? 0 : 1))
            {
                DrawVisionLine(0, sm.match.visionTargetID1, worldPos);
                DrawVisionLine(1, sm.match.visionTargetID2, worldPos2);
            }
            sm.match.visionReady = false;
        }

        // Refreshes the shootout bars. The first element of the last shot result marks a goal and
        // the second picks home or away for the popup colour; GoalPopupShown keeps one shot from
        // raising two popups.
        if (sm.match.penaltyUpdate)
        {
            MatchPenaltiesBars pensBars = GameObject.Find("MatchCanvas/PenaltiesHeader").GetComponent<MatchPenaltiesBars>();
            pensBars.UpdateScores(sm.match.penaltiesResults, sm.match.homeTakingFirstPenalty);

            bool[] result = pensBars.GetLastShotResult();
            if (result[0] && !pensBars.GoalPopupShown)
            {
                doGoalActions(result[1]);
                pensBars.GoalPopupShown = true;
            }

            sm.match.penaltyUpdate = false;
        }
    }

    /// <summary>
    /// Replaces any popup on screen with a countdown showing the given number.
    /// </summary>
    private void ShowCountdownPopup(int number)
    {
        DestroyExistingPopup();
        currentPopup = Instantiate(countDownPopup);
        currentPopup.transform.SetParent(GameObject.Find("MatchCanvas").transform, false);
        Animator a = currentPopup.GetComponent<Animator>();
        a.enabled = true;
        currentPopup.transform.Find("Text").GetComponent<Text>().text = number.ToString();
    }

    /// <summary>
    /// Shows the goal popup in the scoring side's colour and picks which keeper shows frustration.
    /// </summary>
    public void doGoalActions(bool isHomeGoal)
    {
        DestroyExistingPopup();
        currentPopup = Instantiate(goalPopup);
        currentPopup.transform.SetParent(GameObject.Find("MatchCanvas").transform, false);
        Animator a = currentPopup.GetComponent<Animator>();
        a.enabled = true;

        // NextDouble returns a value in [0, 1). Values up to 0.4 give 0, values above 0.4 and
        // below 0.9 give 1, and higher values give 3; for example 0.95 gives 3.
        randomNum = globalRand.NextDouble();
        randomFrustration = 0;
        if (randomNum > 0.4)
        {
            if (randomNum < .9f)
            {
                randomFrustration = 1;
            }
            else if (randomNum < 1)
            {
                randomFrustration = 3;
            }
        }

        currentPopup.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("goal");

        if (isHomeGoal)
        {
            currentPopup.transform.Find("Text").GetComponent<Text>().color = homeColour;
            if (Util.IsColourTooBright(homeColour))
            {
                // A bright team colour gets a black outline so the text stays readable.
                currentPopup.transform.Find("Text").GetComponent<Outline>().effectColor = Util.HexToColour("000000FF");
            }
            // For a home goal, a local home user animates team2Keeper and a local away user
            // animates team1Keeper; the away branch below uses the reverse mapping.
            if (isHome)
            {
                keeperAnimator = team2Keeper.transform.GetChild(0).GetComponent<Animator>();
            }
            else
            {
                keeperAnimator = team1Keeper.transform.GetChild(0).GetComponent<Animator>();
            }
        }
        else
        {
            currentPopup.transform.Find("Text").GetComponent<Text>().color = awayColour;
            if (Util.IsColourTooBright(awayColour))
            {
                currentPopup.transform.Find("Text").GetComponent<Outline>().effectColor = Util.HexToColour("000000FF");
            }
            if (isHome)
            {
                keeperAnimator = team1Keeper.transform.GetChild(0).GetComponent<Animator>();
            }
            else
            {
                keeperAnimator = team2Keeper.transform.GetChild(0).GetComponent<Animator>();
            }
        }

        // The frustration animation plays a second later and reads keeperAnimator and
        // randomFrustration only then, so another goal within that second overwrites both.
        StartCoroutine(DelayKeeperFrustration());

        cameraEventFinished = true;
        longCameraEvent = true;
        PlayCheerSound(false);
    }

    /// <summary>
    /// Waits one second, then plays the chosen frustration animation if a keeper animator was set.
    /// </summary>
    private IEnumerator DelayKeeperFrustration()
    {
        yield return new WaitForSeconds(1f);

        if (keeperAnimator != null)
        {
            keeperAnimator.SetInteger("FrustrationAnim", randomFrustration);
            keeperAnimator.SetTrigger("ShowFrustration");
        }
    }

    /// <summary>
    /// The saved popup appears only once per shot, and only after a shot was made.
    /// cameraEventFinished is set even when no popup is shown.
    /// </summary>
    public void doSavedActions()
    {
        DestroyExistingPopup();

        if (shotMade && !shotMessageShown)
        {
            currentPopup = Instantiate(savedPopup);
            currentPopup.transform.SetParent(GameObject.Find("MatchCanvas").transform, false);
            Animator a = currentPopup.GetComponent<Animator>();
            a.enabled = true;

            shotMessageShown = true;

            // With the shooting camera enabled, the popup uses the colour of the side opposite the
            // local user; otherwise it uses the local user's colour.
            bool homePlayerWithBall = false;
            if (shootingCam.enabled)
            {
                homePlayerWithBall = !isHome;
            }
            else
            {
                homePlayerWithBall = isHome;
            }

            if (homePlayerWithBall)
            {
                currentPopup.transform.Find("Text").GetComponent<Text>().color = homeColour;
                if (Util.IsColourTooBright(homeColour))
                {
                    currentPopup.transform.Find("Text").GetComponent<Outline>().effectColor = Util.HexToColour("000000FF");
                }
            }
            else
            {
                currentPopup.transform.Find("Text").GetComponent<Text>().color = awayColour;
                if (Util.IsColourTooBright(awayColour))
                {
                    currentPopup.transform.Find("Text").GetComponent<Outline>().effectColor = Util.HexToColour("000000FF");
                }
            }
        }
        cameraEventFinished = true;
    }

    /// <summary>
    /// Same once-per-shot rule as doSavedActions, with the missed popup and no team colouring.
    /// </summary>
    public void doMissedActions()
    {
        DestroyExistingPopup();

        if (shotMade && !shotMessageShown)
        {
            currentPopup = Instantiate(missedPopup);
            currentPopup.transform.SetParent(GameObject.Find("MatchCanvas").transform, false);
            Animator a = currentPopup.GetComponent<Animator>();
            a.enabled = true;

            shotMessageShown = true;
        }
        cameraEventFinished = true;
    }

    /// <summary>
    /// Same once-per-shot rule, using the hit-post popup.
    /// </summary>
    public void doHitPostActions()
    {
        DestroyExistingPopup();

        if (shotMade && !shotMessageShown)
        {
            currentPopup = Instantiate(hitPostPopup);
            currentPopup.transform.SetParent(GameObject.Find("MatchCanvas").transform, false);
            Animator a = currentPopup.GetComponent<Animator>();
            a.enabled = true;

            shotMessageShown = true;
        }
        cameraEventFinished = true;
    }

    /// <summary>
    /// Acts only if no shot has been made. It marks the shot as made, flags the swipe handler as
    /// timed out and blocks goalkeeper input, so the turn ends at most once.
    /// </summary>
    public void doTimeoutActions()
    {
        if (!shotMade)
        {
            DestroyExistingPopup();
            currentPopup = Instantiate(timeoutPopup);
            currentPopup.transform.SetParent(GameObject.Find("MatchCanvas").transform, false);
            Animator a = currentPopup.GetComponent<Animator>();
            a.enabled = true;

            shotMade = true;
            GameObject.Find("PitchSwipe").GetComponent<MatchBallSwipe>().timedOut = true;
            SetGoalkeeperInputAllowed(false);

            cameraEventFinished = true;
        }
    }

    /// <summary>
    /// Removes the popup on screen so a new one does not stack on top of it.
    /// </summary>
    private void DestroyExistingPopup()
    {
        if (currentPopup != null)
        {
            Destroy(currentPopup);
        }
    }

    /// <summary>
    /// Next(0, 3) returns 0, 1 or 2, so each of the three cheers is picked with equal chance. A new
    /// generator is created on every call.
    /// </summary>
    public void PlayCheerSound(bool useSource2 = false)
    {
        AudioSource source = useSource2 ? asource2 : asource;

        System.Random randNum = new System.Random();
        switch (randNum.Next(0, 3))
        {
            case 0:
                source.clip = mac.Cheer_01;
                break;

            case 1:
                source.clip = mac.Cheer_02;
                break;

            case 2:
                source.clip = mac.Cheer_03;
                break;
        }
        source.Play();
    }

    /// <summary>
    /// Uses the home colour when home has reached maxGoals, otherwise the away colour. The popup
    /// prefab needs at least two Text children, because the second one is cleared.
    /// </summary>
    public void ShowMaxGoalWinMsg()
    {
        string message = Translation.GetText("m-3gw");

        currentPopup = Instantiate(popUpGameText);
        currentPopup.transform.SetParent(GameObject.Find("MatchCanvas").transform, false);
        UnityEngine.UI.Text popUpText = currentPopup.GetComponentInChildren<UnityEngine.UI.Text>();

        if (sm.match.matchStats.teams["home"].score >= sm.match.maxGoals)
        {
            popUpText.GetComponent<Text>().color = homeColour;
            if (Util.IsColourTooBright(homeColour))
            {
                popUpText.GetComponent<Outline>().effectColor = Util.HexToColour("000000FF");
            }
        }
        else
        {
            popUpText.GetComponent<Text>().color = awayColour;
            if (Util.IsColourTooBright(awayColour))
            {
                popUpText.GetComponent<Outline>().effectColor = Util.HexToColour("000000FF");
            }
        }

        popUpText.text = message;
        Animator a = currentPopup.GetComponent<Animator>();
        a.enabled = true;

        var texts = currentPopup.GetComponentsInChildren<UnityEngine.UI.Text>();
        var t2 = texts[1];
        t2.text = string.Empty;
    }

    /// <summary>
    /// Type "card" shows no popup. Type "m-mgw" defers its popup by 1.1 seconds through Invoke,
    /// which finds the method by name, so renaming ShowMaxGoalWinMsg breaks it. Every other type
    /// gets an immediate popup. The switch below then plays any sound for the type.
    /// </summary>
    public void doOtherActions(string type, string subtype = "")
    {
        string message = string.Empty;
        message = Translation.GetText(type);

        if (type != "card")
        {
            if (type == "m-mgw")
            {
                Invoke("ShowMaxGoalWinMsg", 1.1f);
            }
            else
            {
                currentPopup = Instantiate(popUpGameText);
                currentPopup.transform.SetParent(GameObject.Find("MatchCanvas").transform, false);
                UnityEngine.UI.Text popUpText = currentPopup.GetComponentInChildren<UnityEngine.UI.Text>();

                popUpText.text = message;
                Animator a = currentPopup.GetComponent<Animator>();
                a.enabled = true;

                var texts = currentPopup.GetComponentsInChildren<UnityEngine.UI.Text>();
                var t2 = texts[1];

                // Extra time replaces the header with the sudden-death text and fills the second
                // line; other types leave the second line empty.
                if (type == "m-et")
                {
                    popUpText.text = Translation.GetText("m-sudden-death");
                    t2.text = Translation.GetText("m-ngw");
                }
                else
                {
                    t2.text = string.Empty;
                }
            }
        }

        switch (type)
        {
            // A penalty and a free kick each play a boo on the main source and a whistle on the
            // second source at once.
            case "m-pen":
                asource.clip = mac.Boo_01;
                asource.Play();

                asource2.clip = mac.Ref_Whistle_01;
                asource2.Play();
                break;

            case "m-fk":
                asource.clip = mac.Boo_02;
                asource.Play();

                asource2.clip = mac.Ref_Whistle_02;
                asource2.Play();
                break;

            case "m-p2":
            {
            } break;

            case "card":
                message = Translation.GetText("m-" + subtype);
                break;

            // A max-goal win and full time both play the long whistle and then a cheer.
            case "m-mgw":
                StartCoroutine(PlayWhistleAndCheer());
                break;

            case "m-ft":
                StartCoroutine(PlayWhistleAndCheer());
                break;

            case "tactical-changes":
                asource2.clip = mac.Ref_Whistle_02;
                asource2.Play();
                break;
        }
    }

    /// <summary>
    /// Does nothing if the shooter is not locked. Otherwise unlockingShooter is set at once, and
    /// the lock and position are cleared one second later.
    /// </summary>
    private IEnumerator UnlockPlayerAfterDelay()
    {
        if (lockedShooter)
        {
            unlockingShooter = true;
            yield return new WaitForSeconds(1f);
            lockedShooter = false;
            lockedPos = null;
        }
    }

    /// <summary>
    /// Waits for the whistle clip's own length before the cheer, so the cheer starts when the
    /// whistle ends.
    /// </summary>
    private IEnumerator PlayWhistleAndCheer()
    {
        asource2.clip = mac.Ref_Whistle_03;
        asource2.Play();
        yield return new WaitForSeconds(mac.Ref_Whistle_03.length);
        asource2.clip = mac.Cheer_01;
        asource2.Play();
    }

    /// <summary>
    /// Converts the drop point from local space into pitch space before the engine plays the card.
    /// </summary>
    public void PlaceCardAtLocation(int cardID, Vector3 cardPos, int teamID, int cardCost)
    {
        sm.match.playCard(teamID, cardID, cardCost, worldToPitch(cardPos));
    }

    /// <summary>
    /// teamID 0 is home and 1 is away, with away as the default. It finds the team player closest
    /// to pos at the current live time and returns that player's position mapped back to local
    /// space, snapping the input to a player.
    /// </summary>
    public Vector3 getNearestPlayerPos(Vector3 pos, int teamID = 1)
    {
        float liveTime = time - sm.match.time;

        string[] team = new string[] { "home", "away" };
        cTeam currentTeam;
        currentTeam = sm.match.teams[team[teamID]];

        v3d v = worldToPitch(pos);
        int id = currentTeam.getClosePlayer(v, liveTime);
        v = currentTeam.players[id].getPosition(liveTime);

        return pitchToWorld(v);
    }

    /// <summary>
    /// Same offset Update stores in liveTime, computed fresh for callers outside the frame loop.
    /// </summary>
    public float GetLiveTime()
    {
        return time - sm.match.time;
    }

    /// <summary>
    /// OnGUI can run several times per frame, so runOnce limits this to one call. The scales are
    /// screen pixels per canvas unit; for example, a 1920-pixel screen over a 960-wide canvas gives
    /// 2.
    /// </summary>
    private void OnGUI()
    {
        if (runOnce)
        {
            Rect cp = GameObject.Find("MatchCanvas").GetComponent<RectTransform>().rect;
            screenWidthScale = Screen.width / cp.width;
            screenHeightScale = Screen.height / cp.height;
            runOnce = false;
        }
    }

    /// <summary>
    /// team 0 is home and 1 is away; any other index throws.
    /// </summary>
    public void RequestSubstitution(int playerOn, int playerOff, int team)
    {
        string[] teams = new string[] { "home", "away" };
        cTeam currentTeam = sm.match.teams[teams[team]];
        currentTeam.subOn(playerOn, playerOff);
    }

    /// <summary>
    /// Logs the ability name from config, then activates the ability.
    /// </summary>
    public void UsePlayerAbility(AbilityState state)
    {
        print(gm.configData.configPowerCards[state.abilityID].abilityName);
        ActivateAbility(state);
    }

    /// <summary>
    /// Reads level-0 cost, duration and deploy time from the card config, then hands the state and
    /// card data to the engine.
    /// </summary>
    public void ActivateAbility(AbilityState state)
    {
        int cardID = state.abilityID;
        int teamID = state.teamIndex;
        int playerIndex = state.playerIndex;
        int powerCardLevel = 0;
        ConfigPowerCardData cardData = gm.configData.configPowerCards[cardID];
        int requiredPower = cardData.powerCardCost[powerCardLevel];
        float duration = cardData.powerCardDuration[powerCardLevel];
        float deployTime = cardData.powerCardDeployTime[powerCardLevel];
        sm.match.playAbility(state, cardData);
    }

    /// <summary>
    /// Returns the power of the local user's side: home when isHome, otherwise away.
    /// </summary>
    public float GetCurrentPlayersTeamPower()
    {
        int teamID = 0;
        if (!isHome)
        {
            teamID = 1;
        }
        string[] teams = new string[] { "home", "away" };
        cTeam currentTeam = sm.match.teams[teams[teamID]];
        return currentTeam.power;
    }

    /// <summary>
    /// Checks cameras in a fixed priority, shooting then goalkeeper then replay, and returns the
    /// ball object under the first one enabled. It falls back to the main ball visual.
    /// </summary>
    public GameObject GetBallObject()
    {
        if (shootingCam.enabled == true)
        {
            return GameObject.Find("ShootingCamera/Gimble/BallAnchor/BallPrefab");
        }
        else if (goalkeeperCam.enabled == true)
        {
            return GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor/BallPrefab");
        }
        else if (replayCam.enabled == true)
        {
            return GameObject.Find("ReplayCamera/Gimble/BallAnchor/BallPrefab");
        }
        else
        {
            return (ballVisual.gameObject);
        }
    }

    /// <summary>
    /// Linear search by playerDataID that skips null entries. It returns an empty string when no
    /// entry matches.
    /// </summary>
    private string getPlayerSurname(cPlayer player, cTeam team)
    {
        SeFixtureInfo.SePlayerInfo playerInfo = null;
        string surname = string.Empty;

        foreach (SeFixtureInfo.SePlayerInfo sePlayerInfo in team.teamInfo.players)
        {
            if (sePlayerInfo != null && sePlayerInfo.playerDataID == player.playerSetup.playerDataID)
            {
                playerInfo = sePlayerInfo;
                break;
            }
        }

        if (playerInfo != null)
        {
            surname = playerInfo.surname;
        }

        return surname;
    }

    /// <summary>
    /// Same search as the surname lookup, but over the player's own team; it returns level 1 when
    /// no entry matches.
    /// </summary>
    private int getPlayerLevel(cPlayer player)
    {
        SeFixtureInfo.SePlayerInfo playerInfo = null;
        int level = 1;

        foreach (SeFixtureInfo.SePlayerInfo sePlayerInfo in player.team.teamInfo.players)
        {
            if (sePlayerInfo != null && sePlayerInfo.playerDataID == player.playerSetup.playerDataID)
            {
                playerInfo = sePlayerInfo;
                break;
            }
        }

        if (playerInfo != null)
        {
            level = playerInfo.level;
        }

        return level;
    }

    /// <summary>
    /// playerOnBall 1 is the keeper, values 2 and up use outfield controller playerOnBall - 2, and
    /// 0 or below means nobody, so no name is set.
    /// </summary>
    private void drawPlayerOnBallName(float deltaTime)
    {
        int playerOnBall = sm.match.playerOnBall;
        string activeTeam = sm.match.teamInPlay;

        SeFixtureInfo.SePlayerInfo[] teamList = null;

        if (activeTeam == "home")
        {
            teamList = gm.g_fixInfo.fixtureInfo.home.players;
        }
        else
        {
            teamList = gm.g_fixInfo.fixtureInfo.away.players;
        }

        // GET PLAYER SURNAME FROM MATCH STATS
        if (playerOnBall > 0 && teamList[playerOnBall].surname != null)
        {
            if (activeTeam == "home")
            {
                if (playerOnBall == 1)
                {
                    team1KeeperPlayerDetailsController.SetName(teamList[playerOnBall].surname);
                }
                else
                {
                    team1PlayerPlayerDetailsController[playerOnBall - 2].SetName(teamList[playerOnBall].surname);
                }
            }
            else
            {
                if (playerOnBall == 1)
                {
                    team2KeeperPlayerDetailsController.SetName(teamList[playerOnBall].surname);
                }
                else
                {
                    team2PlayerPlayerDetailsController[playerOnBall - 2].SetName(teamList[playerOnBall].surname);
                }
            }
        }

        // After a substitution, the name is reapplied each frame for two seconds. The countdown
        // then resets to 2 and justSubbed clears.
        if (justSubbed > 0)
        {
            justSubbedCountdown -= deltaTime;

            if (justSubbedCountdown < 0)
            {
                justSubbed = 0;
                justSubbedCountdown = 2f;
            }
            else
            {
                cTeam team = sm.match.teams["home"];
                if (playerOnBall > 0 && team.teamInfo.players[playerOnBall].name != null)
                {
                    if (playerOnBall == 1)
                    {
                        team1KeeperPlayerDetailsController.SetName(teamList[playerOnBall].surname);
                    }
                    else
                    {
                        team1PlayerPlayerDetailsController[playerOnBall - 2].SetName(teamList[playerOnBall].surname);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the ghost for a shirt ID; SetupPlayerGhost must have run for that ID first.
    /// </summary>
    public GameObject GetPlayerGhost(int shirtID)
    {
        return playerGhosts[shirtID];
    }

    /// <summary>
    /// Creates a hidden preview figure under this object, posed at run speed 16 but frozen with
    /// animator speed 0. Each ghost's line gets its own material copy, so recolouring one line
    /// leaves the others unchanged.
    /// </summary>
    public void SetupPlayerGhost(int playerShirtID)
    {
        playerGhosts[playerShirtID] = Instantiate(playerPreview, transform, false);
        playerGhosts[playerShirtID].SetActive(false);
        var anim = playerGhosts[playerShirtID].transform.GetChild(0).GetComponent<Animator>();
        anim.SetFloat("Speed", 16);
        anim.speed = 0;

        var mat = new Material(arrowedLineMat);
        playerGhostLineMats[playerShirtID] = mat;
        playerGhosts[playerShirtID].transform.GetChild(1).GetComponent<LineRenderer>().material = mat;
    }
}
