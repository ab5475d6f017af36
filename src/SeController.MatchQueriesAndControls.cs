/*
 * Query and control helpers that read the simulation state held in sm.match and drive the shot,
 * tackle, tactics and tutorial UI around it. Most queries turn the controller clock into
 * simulation time by subtracting sm.match.time, then sample player or ball positions at that
 * moment and compare distances or the team strings "home" and "away" chosen from isHome. A shot
 * pause starts in ShowShotPauseVisuals, which freezes players, locks tap-to-pass and dribbling,
 * and requests the shooting or goalkeeper camera. HideShotPauseVisuals reverses those steps and
 * requests the default camera. Camera requests are only stored in requestedCameraMode;
 * UpdateCamera applies them and also moves the ball anchors of the shooting, goalkeeper and replay
 * cameras.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/**
 * Main interface to the Soccer engine. If frame rate is actively updating in the game, this class should be the
 * gateway to updating all of the positions for players, as well as reactions to goals.
 */
public partial class SeController : MonoBehaviour
{
    /// <summary>
    /// Enters the shot pause for either side. It pushes the shooting attribute to the meter, the
    /// pitch input, the 3D power bar and the swipe handler so all of them work from the same value.
    /// </summary>
    public void ShowShotPauseVisuals(float keeperAttr, int teamRequesting, float shootingAttr)
    {
        MakeAllPlayersPauseMotion();
        GameObject.Find("PitchInput").GetComponent<PitchInputHandler>().allowTapToPass = false;
        GameObject.Find("PitchInput").GetComponent<PitchInputHandler>().allowPitchDribble = false;

        float keeperSpeed = keeperAttr / 100f;
        shootingMeterController.SetGoalkeeperAttr(keeperAttr);
        shootingMeterController.SetShootingAttr(shootingAttr);
        pitchInput.playerShootingAttr = shootingAttr;
        shootUI3D.transform.Find("ShotPowerBar").GetComponent<ShotPowerBar>().SetShootingAttr(shootingAttr);
        GameObject.Find("PitchSwipe").GetComponent<MatchBallSwipe>().shootingAttr = shootingAttr;

        // requestingTeam is this client's team index: 0 when home, 1 when away. A teamRequesting
        // equal to it takes the shooting branch; any other value takes the keeper branch.
        int requestingTeam = 0;
        int oppTeam = 1;
        if (!isHome)
        {
            oppTeam = 0;
            requestingTeam = 1;
        }

        if (requestingTeam == teamRequesting)  
        {
            //Shooting
            shooting3D = true;
            // The shooter's swipe timeout is cleared so a new swipe can register. The keeper
            // branch below instead makes the keeper swipe wait for a release.
            RequestCameraChange(CameraMode.SHOOT);
            SetGoalkeeperInputAllowed(true);
            GameObject.Find("PitchSwipe").GetComponent<MatchBallSwipe>().timedOut = false;
        }
        else
        {
            oppositionShooting = true;
            shooting3D = true;
            RequestCameraChange(CameraMode.GOALKEEPER);
            SetGoalkeeperInputAllowed(true);

            //Make sure the player can't change their mind and swing the shot anyway!
            goalkeeperCam.transform.Find("KeeperSwipe").GetComponent<MatchKeeperSwipe>().waitUntilReleased = true;
        }

        // Builds whose application identifier equals this value hide the shoot button and its text
        // and centre the shooting attribute. Every other build only hides the corner shoot button.
        if (Application.identifier == "com.fenbero.arena")
        {
            shootingMeterController.HideShootButtonAndText();
            shootingMeterController.CentreShootingAttr();
        }
        else
        {
            shootingMeterController.HideCornerShootButton();
        }
    }

    /// <summary>
    /// Reverses ShowShotPauseVisuals: it clears both shooting flags, resumes player motion,
    /// re-enables tap-to-pass and dribbling, stops the meter and the top timer, and requests the
    /// default camera.
    /// </summary>
    public void HideShotPauseVisuals()
    {
        shooting3D = false;
        MakeAllPlayersResumeMotion();
        pitchInput.allowTapToPass = true;
        pitchInput.allowPitchDribble = true;
        oppositionShooting = false;
        // The aimer circle is nulled after its arrow is hidden, so a repeated call skips this
        // block.
        if (shootingOppPlayerCircle != null)
        {
            shootingOppPlayerCircle.HideAimerArrow();
            shootingOppPlayerCircle = null;
        }
        shootingMeterController.StopShooting();
        topPauseTimerController.StopTimer(true);
        RequestCameraChange(CameraMode.DEFAULT);
    }

    /// <summary>
    /// Returns pressure on the ball carrier from 0 to 1, based on the distance to the defender
    /// picked below. The result is 0 at 10 units or more and 1 at 1.5 or less, with a linear ramp
    /// between. Example: at 5.75 units the result is (10 - 5.75) / 8.5 = 0.5.
    /// </summary>
    public float GetShootingPlayerPressure()
    {
        // The defenders are whichever side is not teamInPlay; any teamInPlay other than "home"
        // makes home the defending team.
        string defendingTeam = "home";
        if (sm.match.teamInPlay == "home")
        {
            defendingTeam = "away";
        }

        cMatch m = sm.match;

        v3d currentPos = m.teams[m.teamInPlay].players[m.playerOnBall].getPosition(GetLiveTime());
        // The first entry returned by getClosestPlayers is the defender whose distance is
        // measured.
        int[] closest = m.teams[defendingTeam].getClosestPlayers(currentPos, null, null, null);
        cPlayer defendingPlayer = m.teams[defendingTeam].players[closest[0]];
        float distance = GetPointDistance(currentPos, defendingPlayer.getPosition(GetLiveTime()));

        float ceilingDist = 10f;
        float floorDist = 1.5f;

        if (distance >= ceilingDist)
        {
            return 0f;
        }
        else if (distance <= floorDist)
        {
            return 1f;
        }
        else
        {
            return (ceilingDist - distance) / (ceilingDist - floorDist);
        }
    }

    /// <summary>
    /// Euclidean distance: the length of the difference between the two positions.
    /// </summary>
    private float GetPointDistance(v3d vPos, v3d pos)
    {
        v3d d = v3d.sub(vPos, pos, true);
        return v3d.length(d);
    }

    /**
     * Display the moving timeout bar on the PITCH for a tackle
     */
    public void ShowTackleBar(TackleResolution.TackleInfo tackleInfo)
    {
        tackleResolutionController.SetTackling(tackleInfo);
    }

    /// <summary>
    /// Shows ability buttons for the player on this client's team that getClosestPlayers lists
    /// first relative to the ball's current position.
    /// </summary>
    public void RedrawTackleAbilityButtons()
    {
        float currentTime = time - sm.match.time;
        v3d currentPos = sm.match.ball.getPosition(currentTime);
        int[] closest = sm.match.teams[GetTeamTypeString(isHome)].getClosestPlayers(currentPos, null, null, null);
        abilitiesButtons.ShowPlayersAbilityButtons(closest[0]);
    }

    /**
     * Update the position of the match tacklebar (anchor will be moved up to particpating players)
     */
    public void UpdateTackleBarLocation(cPlayer homePlayer, cPlayer awayPlayer)
    {
        // The bar is anchored at the midpoint between the two contesting players, sampled at the
        // current simulation time.
        string[] teamStrings = new string[] { "home", "away" };
        float currentTime = time - sm.match.time;

        v3d homePos = homePlayer.getPosition(currentTime);
        v3d awayPos = awayPlayer.getPosition(currentTime);

        Vector3 hp = new Vector3(homePos.vx, homePos.vy, homePos.vz);
        Vector3 ap = new Vector3(awayPos.vx, awayPos.vy, awayPos.vz);
        Vector3 half = Vector3.Lerp(hp, ap, 0.5f);
        // On the away client x and y are negated while z is kept. Example: a midpoint of (10, -4,
        // 0) becomes (-10, 4, 0) before pitchToWorld converts it.
        int indicator = 1;
        if (!IsHome)
        {
            indicator = -1;
        }
        v3d pos = new v3d(half.x * indicator, half.y * indicator, half.z);
            tackleResolutionBar.transform.localPosition = pitchToWorld(pos, 0.93f);
    }

	/**
     * Important for Multiplayer: for some reason we reset the animation for the bars so
     * we need to catch the HIDE in a condition
     */
	public void HideTacklebarOnPitch()
	{
        // barVisible guards the hide, so repeated calls only ask the controller to hide the bars
        // while the flag is set.
        if (barVisible)
        {
			tackleResolutionController.HideTacklingBars ();
			barVisible = false;			
		}
	}

    /**
     * Grabs an instance to the player details information controller
     * @param playerid The actual playerid value used in the match
     * @param team 0 for team 1, 1 for team 2
     */
    public PlayerDetailsCircleController GetDetailsController(int playerid, int team)
    {
        // Shirt 1 maps to the keeper controller. Any other id indexes the outfield array at
        // playerid - 2, so shirt 2 is element 0. An id of 0, or one past the array's end, throws
        // an index exception.
        if (team == 0)
        {
            if (playerid == 1)
            {
                return team1KeeperPlayerDetailsController;
            }
            return team1PlayerPlayerDetailsController[playerid - 2];
        }
        else
        {
            if (playerid == 1)
            {
                return team2KeeperPlayerDetailsController;
            }
            return team2PlayerPlayerDetailsController[playerid - 2];
        }
    }

    /**
     * Get list of PlayerDetailsController objects for all performers from stage
     * Useful for getting current targets for tactics modal
     */
    public PlayerDetailsCircleController[] GetDetailsControllers(int team)
    {
        // The keeper sits at index 0 and the outfield controllers follow at i + 1 in array order.
        // The array is sized as the team 1 outfield count plus one.
        PlayerDetailsCircleController[] controllers = new PlayerDetailsCircleController[team1PlayerPlayerDetailsController.Length + 1];
        if (team == 0)
        {
            controllers[0] = team1KeeperPlayerDetailsController;
            for (int i = 0; i < team1PlayerPlayerDetailsController.Length; i++)
            {
                controllers[i + 1] = team1PlayerPlayerDetailsController[i];
            }
        }
        else
        {
            controllers[0] = team2KeeperPlayerDetailsController;
            for (int i = 0; i < team2PlayerPlayerDetailsController.Length; i++)
            {
                controllers[i + 1] = team2PlayerPlayerDetailsController[i];
            }
        }
        return controllers;
    }

    /// <summary>
    /// Returns 0 when either sm or its match is missing, so callers see the same value as for
    /// player 0.
    /// </summary>
    public int GetPlayerOnBall()
    {
        if (sm != null)
        {
            if (sm.match != null)
            {
                return sm.match.playerOnBall;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
    }
    
    /// <summary>
    /// A playerID of 0 means the current ball carrier. Other ids are looked up on the team in play,
    /// which need not be this client's team.
    /// </summary>
    public v3d GetTutorialPlayerPos(int playerID = 0)
    {
        string team = sm.match.teamInPlay;
        // The local variable shadows the field, so this.time is used to read the controller clock.
        float time = this.time - sm.match.time;
        if (playerID == 0)
        {
            return sm.match.teams[team].players[sm.match.playerOnBall].getPosition(time);
        }
        else
        {
            return sm.match.teams[team].players[playerID].getPosition(time);
        }
    }
    
    /**
     * Check if the engine associated with SeController currently has man control
     */
    public bool IsInPossession()
    {
        // True only when this client's team is in play. If the ball is not heading to another
        // team, it is also true when the receiver equals the carrier. In every other case it
        // depends on IsCloseToBall, meaning our next receiver is within 2 units of the ball.
        bool result = false;
        if (sm.match.teamInPlay == GetTeamTypeString(isHome))
        {
            if (sm.match.teamInPlay == sm.match.nextTeamInPlay)
            {
                if (sm.match.nextPlayerOnBall == sm.match.playerOnBall)
                {
                    result = true;
                }
                else if (IsCloseToBall())
                {
                    result = true;
                }
            }
            else
            {
                if (IsCloseToBall())
                {
                    result = true;
                }
            }
        }

        return result;
    }

    /**
     * Check if the ball is free to be taken in a non-direct contest situation (enables dribbling)
     */
    public bool IsFreeBall()
    {
        // With no pitch input handler attached, the ball is never reported as free.
        if (pitchInput == null)
        {
            return false;
        }
        return pitchInput.IsFreeBall();
    }

    public bool BallJustKicked()
    {
        if ((sm.match.action == 6) || (sm.match.action == 7))
        {
            return true;
        }
        return false;
    }

    public bool IsKickoffReturn()
    {
        if (sm.match.engineState == engineStates.KICKOFF_RETURN)
        {
            return true;
        }
        return false;
    }

    /**
     * Some ability cases may require active polling of the SMA, simplify that using this
     */
    public bool IsInPossessionSimple()
    {
        if (sm.match.teamInPlay == GetTeamTypeString(isHome))
        {
            return true;
        }
        return false;
    }

    /**
     * Return whether or not home has control of the ball
     */
    public bool IsHomeInPossession()
    {
        return (sm.match.teamInPlay == "home");
    }

    /// <summary>
    /// An opposition shot or a paused engine counts as a shoot pause first. Otherwise the meter's
    /// swinging state decides, and a missing meter gives false.
    /// </summary>
    public bool IsInShootPause()
    {
        if (oppositionShooting)
        {
            return true;
        }
        else if (enginePaused)
        {
            return true;
        }
        else if (shootingMeterController != null)
        {
            return shootingMeterController.IsSwinging();
        }
        else
        {
            return false;
        }
    }

    /**
     * See if the next player or opposition is controlling the ball
     */
    public bool IsBallTravellingBetweenPlayers()
    {
        // While the keeper is collecting, the ball never counts as travelling. Otherwise it is
        // true when the next team differs or, within the same team, the next player differs.
        if (pitchInput.IsKeeperCollecting())
        {
            return false;
        }
        if (sm.match.teamInPlay == sm.match.nextTeamInPlay)
        {
            if (sm.match.nextPlayerOnBall != sm.match.playerOnBall)
            {
                return true;
            }
        }
        else 
        {
            return true;
        }
        return false;
    }

    /**
     * Is the game currently in a tackle event?
     */
    public bool IsInTacklePause()
    {
        if (slowTackleState)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /**
     * See if the next player for this controller is close to the ball
     */
    public bool IsCloseToBall()
    {
        // False when nextPlayerOnBall is not a key in this client's team, for example when the
        // next receiver is on the other side. Otherwise true only when that player is strictly
        // less than 2 units from the ball.
        bool result = false;
        cMatch m = sm.match;
        float mtime = time - sm.match.time;

        if (m.teams[GetTeamTypeString(isHome)].players.ContainsKey(m.nextPlayerOnBall))
        {
            v3d currentPos = m.teams[GetTeamTypeString(isHome)].players[m.nextPlayerOnBall].getPosition(mtime);
            v3d currentBallPos = m.ball.getPosition(mtime);
            float dist = GetPointDistance(currentPos, currentBallPos);
            if (dist < 2f)
            {
                result = true;
            }

        }
        return result;
    }

    #region BOT_COND
    //Returns true if the ball is in the opposition half
    public bool IsInOppositionHalf()
    {
        // Home treats positive x as the opposition half and away treats negative x that way. A
        // ball exactly on x = 0 counts for neither.
        float currentTime = time - sm.match.time;

        if (isHome)
        {
            return (sm.match.ball.getPosition(currentTime).vx > 0);
        }
        else
        {
            return (sm.match.ball.getPosition(currentTime).vx < 0);
        }
    }

    /**
     * Query the distance of the ball and player to give a weighted probability to show the shoot button
     * @return Double between 0 and 1 that will indicate how weak the probability is 
     * @param anywhereInHalf Will not consider player depth
     */
    public float GetShootButtonWeight(bool anywhereInHalf = false)
    {
        // Example for the home side with the ball at (20, 27): xWeight = 20 / 25 = 0.8 and yWeight
        // = 18 / 27 ≈ 0.67. Their product of about 0.53 is raised to the 0.65 floor. A ball at
        // (30, 9) gives 1.
        float result = 0f;
        float xWeight = 1f;
        float yWeight = 1f;
        float currentTime = time - sm.match.time;
        v3d currentPos = sm.match.ball.getPosition(currentTime);
        // y is mirrored to positive so the width test is symmetric about the pitch's long axis.
        // For the away side x is negated, so attacking depth is always positive.
        if (currentPos.vy < 0)
        {
            currentPos.vy *= -1;
        }

        //Convert to positives
        if (!isHome)
        {
            //We are away so switch the sides
            currentPos.vx *= -1;
        }

        //Distance at which the weight is below 1 (there's an additional min. weight added)
        float depth = 25;
        float width = 18;
        // With anywhereInHalf the depth drops to 0, so any positive x gives xWeight 1, and yWeight
        // is forced to 1 further down.
        if (anywhereInHalf)
        {
            depth = 0;
        }
        //Lowest percent chance that pitch shoot button will display
        float minChance = 0.65f;

        //DEPTH XWEIGHT
        if (currentPos.vx > depth)
        {
            xWeight = 1f;
        }
        else
        {
            // xWeight grows linearly with depth until x passes 25. A negative x gives a negative
            // weight, which the floor below then raises to 0.65.
            xWeight = currentPos.vx / depth;
        }

        if (currentPos.vy < width)
        {
            yWeight = 1f;
        }
        else
        {
            yWeight = width / currentPos.vy;
        }
        if (anywhereInHalf)
        {
            yWeight = 1;
        }
        // The two weights multiply, and the result never falls below minChance.
        result = yWeight * xWeight;
        if (result < minChance)
        {
            result = minChance;
        }
        return result;
    }
    #endregion

    #region SHOT_PAUSE
    /// <summary>
    /// Activates the card's parent object and shows the opponent that getClosestPlayers lists first
    /// relative to the ball's current position.
    /// </summary>
    public void ShowOppositionPlayerCard()
    {
        oppPlayerController.transform.parent.gameObject.SetActive(true);
        float currentTime = time - sm.match.time;
        v3d currentPos = sm.match.ball.getPosition(currentTime);
        int[] by = sm.match.teams[GetTeamTypeString(!isHome)].getClosestPlayers(currentPos, null, null, null);
        oppPlayerController.ShowPlayer(by[0]);
    }

    public void HideOppositionPlayerCard()
    {
        oppPlayerController.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// While the meter is swinging the effect is applied at once. Otherwise it is queued on the
    /// meter for the next time it is shown.
    /// </summary>
    public void ShowEffectOnShootingArrow(int effectID = 0)
    {
        if (shootingMeterController.IsSwinging())
        {
            shootingMeterController.ShowArrowEffect(effectID);
        }
        else
        {
            shootingMeterController.ShowEffectOnNextShow(effectID);
        }
    }

    public void ShowAccurateShotHappening(float speed)
    {
        // The accurate shot is recorded on the swipe handler: speed is stored as its
        // accurateFactor and the accurate flag is set.
        MatchBallSwipe mbs = GameObject.Find("PitchSwipe").GetComponent<MatchBallSwipe>();
        mbs.accurateFactor = speed;
        mbs.isAccurateShot = true;
    }

    public void ShowSpecialShot(AbilityCatalogue.SpecialShot shotType)
    {
        MatchBallSwipe mbs = GameObject.Find("PitchSwipe").GetComponent<MatchBallSwipe>();
        mbs.shotType = shotType;
    }

    public void ShowKeeperReflexes(float reflexAmount)
    {
        keeperUI3D.transform.Find("KeeperPowerBar").GetComponent<ShotPowerBar>().SetGKReflexVisual(reflexAmount);
    }
    #endregion

    private string GetTeamTypeString(bool isHome)
    {
        if (isHome)
        {
            return "home";
        }
        else
        {
            return "away";
        }
    }

    #region TUTORIALS
    /// <summary>
    /// Visibility is stored inverted, as the buttons' disabledInTutorial flag.
    /// </summary>
    public void SetAbilityButtonVisibility(bool visible)
    {
        abilitiesButtons.disabledInTutorial = !visible;
    }

    /// <summary>
    /// The tutorial flag goes to the meter, the shoot button timer and both 3D timer circles. The
    /// meter multiplier is 0.6 in tutorial mode and 1 otherwise.
    /// </summary>
    public void SetShootingBarTutorialMode(bool on)
    {
        shootingMeterController.tutorial = on;

        buttonPauseTimerController.tutorial = on;
        shootUI3D.transform.Find("ShotTimerCircle").GetComponent<PauseTimerController>().tutorial = on;
        keeperUI3D.transform.Find("KeeperTimerCircle").GetComponent<PauseTimerController>().tutorial = on;
        if (on)
        {
            shootingMeterController.tutorialMultiplier = 0.6f;
        }
        else
        {
            shootingMeterController.tutorialMultiplier = 1f;
        }
    }

    /*
     * Tutorial mode tutorial info message must only show if the tactics button
     * is actually clicked
     */
    public void SetTacticsButtonTutorialMode()
    {
        tacticsController.tutorial = true;
    }

    /// <summary>
    /// Builds and shows a placeholder ability button, then points the tutorial pointer at that
    /// button's position.
    /// </summary>
    public void ShowFakeAbilityButton(int abilityID)
    {
        abilitiesButtons.GenerateFakeAbility(abilityID);
        abilitiesButtons.ShowFakeAbility();
        GameObject.Find("MatchActions").GetComponent<TutorialUI>().ShowPitchPointer(abilitiesButtons.GetAbilityPosition(), 0);
    }

    public void UnpauseSwingometer()
    {
        shootingMeterController.UnpauseSwinging();
    }

    public void StartShootButtonCountdown()
    {
        buttonPauseTimerController.StartTutorialLongTimer();
    }

    public void EnableShootButton()
    {
        shootingMeterController.clickable = true;
    }

    public void SetShootingBarTutorialSpeed(float speed)
    {
    }

    public void SetTacklingToTutorialMode(bool val)
    {
        tackleResolutionController.tutorialMode = val;
    }

    public void StartTacklingBarsMoving()
    {
        tackleResolutionController.StartBarsMoving();
    }

    public void BounceTacklingBarValues()
    {
        tackleResolutionController.BounceTacklingBarValues ();
    }
    #endregion

    /// <summary>
    /// Scoring disables pitch input and hides the ability buttons; clearing the flag re-enables
    /// both.
    /// </summary>
    public void SetGoalScored(bool scored)
    {
        goalScored = scored;
        if (scored)
        {
            pitchInput.AllowInput(false);
        }
        else
        {
            pitchInput.AllowInput(true);
        }

        if (scored)
        {
            abilitiesButtons.hideButtons = true;
        }
        else
        {
            abilitiesButtons.hideButtons = false;
        }
    }

    public void HideSwingometerKeeper()
    {
        shootingMeterController.HideGoalkeeperInfo();
    }

    public void ShowSwingometerKeeper()
    {
        shootingMeterController.ShowGoalkeeperInfo();
    }

    public void SetShootTextFlag()
    {
        shootingMeterController.shootTextShown = true;
    }

    /// <summary>
    /// Always returns shirt 1 of the home team, whichever side this client plays.
    /// </summary>
    public cPlayer GetcPlayerReference()
    {
        return sm.match.teams["home"].players[1];
    }

    /**
     * Get the cPlayer references for all your team players (keeper and outfield)
     * Useful for AI tactics player selectio where opposition tactics should
     * know what players are on the pitch from a stats point of view
     */
    public Dictionary<int, cPlayer> GetAllYourTeamPlayers()
    {
        // Collects this client's own team (held in oppTeam) from its playerCache, keyed by
        // getPlayerNum. If two cached players report the same number, the later one overwrites the
        // earlier.
        Dictionary<int, cPlayer> result = new Dictionary<int, cPlayer>();

        string ourTeam = "home";
        if (!IsHome)
        {
            ourTeam = "away";
        }
        cTeam oppTeam;
        if (ourTeam == "home")
        {
            oppTeam = sm.match.teams["home"];
        }
        else
        {
            oppTeam = sm.match.teams["away"];
        }
        cPlayer currentPlayer;
        foreach (KeyValuePair<int, cPlayer> p in oppTeam.playerCache)
        {
            currentPlayer = p.Value;
            result[currentPlayer.getPlayerNum()] = currentPlayer;
        }
        return result;
    }

    public cPlayer GetYourTeamcPlayerReference(int shirtID)
    {
        return sm.match.teams[GetTeamTypeString(isHome)].players[shirtID];
    }

    public void UnpauseFromFromShot()
    {
        // Keeper input is switched off only while the goalkeeper camera is enabled.
        if (goalkeeperCam.enabled)
        {
            SetGoalkeeperInputAllowed(false);
        }
    }

    /// <summary>
    /// timedOut is the inverse of allowed. The keeper power bar shows at visibility 1 when allowed
    /// and 0.3 when not.
    /// </summary>
    private void SetGoalkeeperInputAllowed(bool allowed)
    {
        goalkeeperCam.transform.Find("KeeperSwipe").GetComponent<MatchKeeperSwipe>().timedOut = !allowed;
        keeperUI3D.transform.Find("KeeperPowerBar").GetComponent<ShotPowerBar>().SetVisibility(allowed ? 1f : 0.3f);
    }

    public void MakeTacticsButtonVisible(bool awayValid = false)
    {
        // Spectators, and a carrier value of 0, leave the UI untouched. With awayValid, the
        // "opponent using tactics" indicator is shown with the inverse of the modal's visibility.
        // The tactics button appears when the carrier is shirt 1 or when awayValid is false. With
        // awayValid and any other carrier, only the indicator appears.
        if (!IsSpectator)
        {
            cMatch m = sm.match;
            //Don't allow the modal up if the GK has command of the ball
            if (m.playerOnBall != 0)
            {
                if (awayValid)
                {
                    tacticsController.ShowOppUsingTactics(!tacticsController.tacticsModalVisible);
                }

                if (m.playerOnBall == 1)
                {
                    tacticsController.ShowTacticsButton(true);
                }
                else if (!awayValid)
                {
                    tacticsController.ShowTacticsButton(true);
                }
            }
        }
    }

    public void MakeTacticsModalVisible()
    {
        tacticsController.ShowTacticsModal();
    }

    public void ShowSpectatorTacticsWindow()
    {
        tacticsController.ShowOppUsingTactics(false);
    }

    public void HideTacticsButton()
    {
        if (!IsSpectator)
        {
            tacticsController.HideTacticsButton(false);
        }
    }

    public void TacticsOpened(int team)
    {
        //Show the button where the player doesn't initiate it
        int oppTeam = 1;
        // The local oppTeam ends up as this client's own index (0 when home), so team != oppTeam
        // means the other side opened tactics.
        if (isHome)
        {
            oppTeam = 0;
        }
        // tacticsPause is set before the spectator check, so spectators also enter the tactics
        // pause.
        tacticsPause = true;
        if (IsSpectator)
        {
            return;
        }
        else if (oppTeam != team)
        {
            MakeTacticsButtonVisible(true);
        }
        else
        {
            MakeTacticsModalVisible();
        }
    }

    public void SetSubStartingFitness(int[] homeSubFitness, int[] awaySubFitness)
    {
        if (isHome)
        {
            // Keeps only this client's side's substitute fitness array.
            subFitnessValues = homeSubFitness;
        }
        else
        {
            subFitnessValues = awaySubFitness;
        }
    }

    public void UnpauseFromTactics()
    {
        // The modal is reset, the "tactical-changes" action is sent with an empty payload, and
        // only then is the tactics pause cleared.
        tacticsController.HideAndResetTactics();
        doOtherActions("tactical-changes", string.Empty);
        tacticsPause = false;
    }

    public void SetTacticalChangeCount(int[] homeAwayValues)
    {
        // An empty array means no counts were supplied, so a sync request goes through the
        // Multiplayer object's Photon component instead.
        if (homeAwayValues.Length == 0)
        {
            PhotonMultiplayer pm = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
            //Send a request for the game info
            pm.SendTacticsSyncRequest();
        }
        else
        {
            if (IsSpectator)
            {
                return;
            }
            // Index 0 holds home's remaining changes and index 1 holds away's. An away client
            // given a single-element array keeps its current count.
            if (isHome)
            {
                tacticsController.remainingTactics = homeAwayValues[0];
            }
            else
            {
                if (homeAwayValues.Length > 1)
                {
                    tacticsController.remainingTactics = homeAwayValues[1];
                }
            }
        }
    }

    public Transform GetShootButtonHandReference()
    {
        return pitchShootButtonTutPointer;
    }

    public Transform GetShootSwipeHandReference()
    {
        return pitchShootSwipeTutPointer;
    }

    public Transform GetGKSwipeHandReference()
    {
        return pitchGKSwipeTutPointer;
    }

    public PlayerAbility GetAbilityObject(int shirtID, int slotID)
    {
        return abilitiesButtons.GetAbilityForPlayer(shirtID, slotID);
    }

    public int GetAbilityCount(int shirtID)
    {
        return abilitiesButtons.GetAbilityCountForPlayer(shirtID);
    }

    /// <summary>
    /// Returns 1 minus a squared closeness measured from currentPlayer to the nearest player on
    /// either side. The search leaves out shirt 1 on both teams and currentPlayer itself on its own
    /// team. It also overwrites the shared closestYourPlayers and closestOppPlayers arrays.
    /// </summary>
    public float GetFadePlayerCircleData(cPlayer currentPlayer)
    {
        float result = 0f;
        cMatch m = sm.match;
        v3d currentPos = currentPlayer.getPosition(GetLiveTime());

        cTeam homeTeam = m.teams[GetTeamTypeString(IsHome)];
        cTeam awayTeam = m.teams[GetTeamTypeString(!IsHome)];

        // homeTeam and awayTeam here are this client's team and the other team, so the exclusion
        // lists swap depending on which side currentPlayer belongs to.
        if (currentPlayer.team == homeTeam)
        {
            closestYourPlayers = m.teams[GetTeamTypeString(IsHome)].getClosestPlayers(currentPos, new List<int> { currentPlayer.playerNum, 1 }, null, null);
            closestOppPlayers = m.teams[GetTeamTypeString(!IsHome)].getClosestPlayers(currentPos, new List<int> { 1 }, null, null);
        }
        else
        {
            closestYourPlayers = m.teams[GetTeamTypeString(IsHome)].getClosestPlayers(currentPos, new List<int> { 1 }, null, null);
            closestOppPlayers = m.teams[GetTeamTypeString(!IsHome)].getClosestPlayers(currentPos, new List<int> { currentPlayer.playerNum, 1 }, null, null);
        }

        cPlayer yourPlayer = homeTeam.players[closestYourPlayers[0]];
        cPlayer oppPlayer = awayTeam.players[closestOppPlayers[0]];

        float yourClosestDistance = GetPointDistance(currentPos, yourPlayer.getPosition(GetLiveTime()));
        float oppClosestDistance = GetPointDistance(currentPos, oppPlayer.getPosition(GetLiveTime()));

        // Only the nearer of the two closest players counts. Inside fadeDeadzone, closeness is 1.
        // Within a further fadeDistance it falls linearly from 0 upward. Beyond that it stays 0.
        if (yourClosestDistance < oppClosestDistance)
        {
            if (yourClosestDistance < fadeDeadzone)
            {
                result = 1f;
            }
            else if (yourClosestDistance < (fadeDistance + fadeDeadzone))
            {
                result = (yourClosestDistance - fadeDeadzone) / fadeDistance;
            }
        }
        else
        {
            if (oppClosestDistance < fadeDeadzone)
            {
                result = 1f;
            }
            else if (oppClosestDistance < (fadeDistance + fadeDeadzone))
            {
                result = (oppClosestDistance - fadeDeadzone) / fadeDistance;
            }
        }

        // Example with a deadzone of 2 and a fade distance of 4: a distance of 4 gives (4 - 2) / 4
        // = 0.5, squared 0.25, returned 0.75. Distances of 6 or more return 1, and distances under
        // 2 return 0.
        result = Mathf.Pow(result, 2);
        return 1f - result;
    }

    #region UPDATE_CAMERA
    /// <summary>
    /// For the active special camera mode, the ball is placed at ballSmallPos on that camera's
    /// anchor, and the other cameras' anchors are zeroed. Any pending camera request is applied at
    /// the end.
    /// </summary>
    private void UpdateCamera()
    {
        if (currentCameraMode == CameraMode.SHOOT)
        {
            GameObject.Find("ShootingCamera/Gimble/BallAnchor").transform.position = ballSmallPos;
            Transform ballPrefab = GameObject.Find("ShootingCamera/Gimble/BallAnchor/BallPrefab").transform;

            cBall b = sm.match.ball;
            float currentTime = time - sm.match.time;
            v3d currentBallPos = b.getPosition(currentTime);
            float zOffset = 0f;
            // When the ball is below goalSize[-1].vz, the shooting camera's ball prefab is lowered
            // by up to 0.85. Example: a ball on the ground gets -0.85, one at half that height
            // gets -0.425, and one at or above it gets 0.
            if (currentBallPos.vz < sm.goalSize[-1].vz)
            {
                zOffset = -0.85f * (1 - (currentBallPos.vz / sm.goalSize[-1].vz));
            }
            ballPrefab.localPosition = new Vector3(ballPrefab.localPosition.x, zOffset, ballPrefab.localPosition.z);

            GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor").transform.position = new Vector3(0, 0, 0);
            GameObject.Find("ReplayCamera/Gimble/BallAnchor").transform.position = new Vector3(0, 0, 0);

            if (!enginePaused)
            {
                GameObject.Find("ShootingCamera/Gimble/BallAnchor/BallPrefab").transform.localRotation = ballVisual.transform.localRotation;
            }
        }
        else if (currentCameraMode == CameraMode.GOALKEEPER)
        {
            GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor").transform.position = ballSmallPos;
            GameObject.Find("ShootingCamera/Gimble/BallAnchor").transform.position = new Vector3(0, 0, 0);
            GameObject.Find("ReplayCamera/Gimble/BallAnchor").transform.position = new Vector3(0, 0, 0);
            if (!enginePaused)
            {
                GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor/BallPrefab").transform.localRotation = ballVisual.transform.localRotation;
            }
        }

        else if (currentCameraMode == CameraMode.REPLAY)
        {
            GameObject.Find("ReplayCamera/Gimble/BallAnchor").transform.position = ballSmallPos;
            GameObject.Find("ShootingCamera/Gimble/BallAnchor").transform.position = new Vector3(0, 0, 0);
            GameObject.Find("GoalkeeperCamera/Gimble/BallAnchor").transform.position = new Vector3(0, 0, 0);

            GameObject re = GameObject.Find("ReplayCamera");
            Transform replayGimble = GameObject.Find("ReplayCamera/Gimble").transform;

            // Replay yaw is skipped once the engine is in the GOAL state, so the gimble holds its
            // last heading and position.
            if (match.engineState != engineStates.GOAL)
            {
                //WORK OUT YAW
                Vector3 toGoal = GameObject.Find("3DPitch/GoalTargetFar").transform.forward;
                Vector3 toBall = (GameObject.Find("3DPitch/GoalTargetFar").transform.position - replayGimble.position).normalized;

                // Vector2.Angle uses only x and y and is unsigned, so the cross product's z sign
                // picks the side. For example, 30° with a positive z becomes 330° and then -30°.
                float angle = Vector2.Angle(toGoal, toBall);
                if (Vector3.Cross(toGoal, toBall).z > 0f)
                {
                    angle = 360f - angle;
                    if (angle > 180f)
                    {
                        angle -= 360f;
                    }
                }

                //Changed back to 50 after sim fix
                float turnAmount = 50f;

                // The yaw is pushed up to 50° toward the ball's side, scaled by |x| / 2.5 and
                // capped at 1. For example, x = 1.25 adds +25°.
                float zoneFactor = Mathf.Abs(ballSmallPos.x) / 2.5f;
                if (zoneFactor > 1f)
                {
                    zoneFactor = 1f;
                }
                bool outsideRight = ballSmallPos.x > 0;
                angle += zoneFactor * turnAmount * (outsideRight ? 1 : -1);
                replayGimble.localEulerAngles = new Vector3(replayGimble.localEulerAngles.x, Mathf.SmoothDampAngle(replayGimble.localEulerAngles.y, angle, ref replayCamRotationDelta, 0.1f), replayGimble.localEulerAngles.z);

                replayGimble.position = Vector3.SmoothDamp(replayGimble.position, ballObj.transform.position, ref replayCamVelocity, 0.1f);
            }
            // During a shot, the shooter's replay animation and the ball trail each start once,
            // guarded by their flags. After the shot, the trail is stopped once and the ball
            // effect is removed.
            if (match.IsShot())
            {
                if (!replayShotPlayed)
                {
                    cPlayer shooter = sm.match.teams[match.teamInPlay].players[match.playerOnBall];
                    shooter.currentObject.transform.GetChild(0).GetComponent<Animator>().SetTrigger("ReplayShot");
                    replayShotPlayed = true;
                }
                if (!replayTrailStarted)
                {
                    GameObject.Find("ReplayCamera/Gimble/BallAnchor/BallPrefab/ParticlesBallTrail").GetComponent<ParticleSystem>().Play();
                    replayTrailStarted = true;
                    replayTrailStopped = false;
                }
            }
            else if (replayTrailStarted && !replayTrailStopped)
            {
                GameObject.Find("ReplayCamera/Gimble/BallAnchor/BallPrefab/ParticlesBallTrail").GetComponent<ParticleSystem>().Stop();
                //Also remove curve/thunder effect from the ball because it should just as well have vanished from view when the StopTrailEffect is called
                match.pitchEffects.RemoveBallEffect();
                replayTrailStopped = true;
            }
            // lockedShooter is set while a goal is the next engine state. Otherwise it is cleared
            // along with lockedPos.
            if (match.nextEngineState == engineStates.GOAL)
            {
                lockedShooter = true;
            }
            else
            {
                lockedShooter = false;
                lockedPos = null;
            }

            // replayGoalHappened makes the keeper frustration coroutine start only once per goal.
            if (match.engineState == engineStates.GOAL && (!replayGoalHappened))
            {
                replayGoalHappened = true;
                //Can't delay this effect effectively in the pitch effects class because the effect needs to continue once a shot is played (directs-replays) so I had to put this in here instead
                StartCoroutine(DelayKeeperFrustration());
            }

            //Don't update the ball's local rotation if in pause mode (stays at whatever it was when the pause was triggered)
            if (!enginePaused)
            {
                GameObject.Find("ReplayCamera/Gimble/BallAnchor/BallPrefab").transform.localRotation = ballVisual.transform.localRotation;
            }
        }

        // If the requested mode is already current, nothing switches. For SHOOT, GOALKEEPER and
        // REPLAY the mode is recorded after switching, so later calls return early.
        if (requestedCameraMode == currentCameraMode)
        {
            return;
        }
        else
        {
            if (requestedCameraMode == CameraMode.DEFAULT)
            {
                SwitchToDefaultCamera();
            }
            else if (requestedCameraMode == CameraMode.SHOOT)
            {
                SwitchToShootingCamera();
                currentCameraMode = requestedCameraMode;
            }
            else if (requestedCameraMode == CameraMode.GOALKEEPER)
            {
                SwitchToGoalkeeperCamera();
                currentCameraMode = requestedCameraMode;
            }
            else if (requestedCameraMode == CameraMode.REPLAY)
            {
                SwitchToReplayCamera();
                currentCameraMode = requestedCameraMode;
            }
            else
            {
                SwitchToDefaultCamera();
            }
        }
    }
    #endregion
}
