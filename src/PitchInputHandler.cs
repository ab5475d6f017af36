/*
 * Turns mouse or touch input on the match pitch into match actions queued on PitchActionsHandler,
 * and also serves the pass, shoot, tackle and ability buttons that call its public handlers
 * directly. Each frame, Update first refreshes the possession flags from SeController's match
 * state, then raycasts the pitch and UI cameras on a new press, steps a press/hold/drag/release
 * phase machine through playerDragLogic, and on release turns the gesture into a targeted pass,
 * pass into space, drag shot or run. A gesture made while the ball is loose can be stored as a
 * single DelayedAction, which Update fires once the named player holds the ball. seController is
 * resolved lazily from the "PitchHolder" object wherever it is needed. userTeam and userTeamID,
 * set by SetUsersTeamType, pick the side that every match lookup and queued action refers to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PitchInputHandler : MonoBehaviour
{
	/// <summary>
	/// Gates the whole press/drag pipeline in Update; when false, only the alternate-controls
	/// branch (Controls preference non-zero) with onlyPlayersSelectable and onlyPlayersDraggable
	/// still reacts to the mouse.
	/// </summary>
	public bool inputEnabled = true;
	/// <summary>
	/// Each allow flag only takes effect through InputAllowed, which also requires allowAnyInput
	/// and no tutorial delay, so clearing allowAnyInput disables every gesture they guard.
	/// </summary>
	public bool allowTapToPass = true;
	public bool allowSwipeToShoot = true;
	public bool allowDragToMove = true;
	public bool allowPassToSpace = true;
	public bool allowPitchDribble = true;
	public bool allowAnyInput = true;

    /// <summary>
    /// Set when a press lands on a player and nulled after every drag release; many release paths
    /// dereference it without a null check.
    /// </summary>
    public PlayerPitchButton currentSelectedPlayer;
    /// <summary>
    /// Set by ShowPlayerHighlight; PassButtonLogic uses it to choose between a quick pass and a
    /// pass targeted at this player.
    /// </summary>
    public PlayerPitchButton passTargetPlayer;
    /// <summary>
    /// Screen-pixel distance from the first press position beyond which a held press becomes a
    /// drag.
    /// </summary>
    private float playerDragDeadzone = 20.0f;
	/// <summary>
	/// The auto slide tackle in Update fires when the player is within half of this distance, 4
	/// units, of the ball.
	/// </summary>
	private float slideTackleDistance = 8.0f;
	private float autoTackleDistance = 20.0f;

	/// <summary>
	/// Used both as keys into match.teams and for comparison with match.teamInPlay; they stay
	/// "home" and 0 until SetUsersTeamType says otherwise.
	/// </summary>
	private string userTeam = "home";
	private string opponentTeam = "away";

	private int userTeamID = 0;
	private int opponentTeamID = 1;

	public int abilityPlayType = 1;

	/// <summary>
	/// SetupButtonAbility records an ability and lights a button glow only while this is true.
	/// </summary>
	public bool showAbilityGlow = true;

    public bool abilityBeingPlayed;
    public bool subBeingPlayed;
    public bool buttonElementBeingDragged;
    public bool onlyPlayersSelectable;
    public bool onlyPlayersDraggable;
    public bool playerSelected;
    public bool shootButtonVisible;
	public bool tutDelay;
	public bool tutTextDelay;

    private SeController seController;

	public GameObject playerPreview;

	/// <summary>
	/// Each entry is {actionID, abilityRequested, currentTime}; AddActionToRecorder trims it and
	/// DrawPreviousActions reads it.
	/// </summary>
	private List<float[]> actionRecorder = new List<float[]>();

	/// <summary>
	/// Advanced only by playerDragLogic and returned to PHASE_NO_INPUT on release in Update or by
	/// ResetInputPhase; the release branch uses the phase reached to tell a tap from a drag.
	/// </summary>
	private int inputPhase;
	private const int PHASE_NO_INPUT = 0;
	private const int PHASE_FIRST_PRESSED = 1;
	private const int PHASE_HELD = 2;
	private const int PHASE_BEING_DRAGGED = 3;
	private const int PHASE_RELEASED = 4;

	/// <summary>
	/// Codes stored in DelayedAction.actionType and dispatched by the switch at the end of Update.
	/// </summary>
	private const int DELAYED_PASS = 1;
	private const int DELAYED_SHOOT = 2;
	private const int DELAYED_RUN = 3;
	private const int DELAYED_PASS_TO_SPACE = 4;

	/// <summary>
	/// Screen position of the first press; the deadzone test, the start of the swipe trail and the
	/// drag-shot angle and distance are all measured from it.
	/// </summary>
	private Vector2 originalPressPos;
    private Vector2 currentMousePos;
    private float screenWidthScale;
    private float screenHeightScale;

	private bool deselectRequested;
	private bool selectRequested;

	/// <summary>
	/// Both are recomputed each frame in UpdatePitchControlStates: the first says the selected
	/// player holds the ball now, the second that the selected player is the match's next player on
	/// the ball.
	/// </summary>
	private bool playerOnBallSelected;
	private bool playerNextOnBallSelected;
	/// <summary>
	/// True while the ball is travelling between teammates, changing team, or in the arena-wall
	/// state; delayed actions wait while it is set.
	/// </summary>
	private bool freeBall;
	/// <summary>
	/// Set when a dribble target marker is shown and cleared by HidePitchTarget, so idle frames
	/// know a marker needs hiding.
	/// </summary>
	private bool usePitchTarget;

	/// <summary>
	/// Set when a press hits exactly one pitch collider, read as a press on bare pitch; consumed by
	/// Update on the first frame the press branch is not taken, which issues a dribble run.
	/// </summary>
	private bool pitchPressed;
	/// <summary>
	/// True when possession is passing to the user team and the next player on the ball is shirt 1;
	/// playerDragLogic skips the pass preview while it is set.
	/// </summary>
	private bool keeperCollecting;
	private Vector3 pitchTargetPoint;

	/// <summary>
	/// Shared between successive DoubleClickRunDetection calls to detect a second click during the
	/// first click's wait.
	/// </summary>
	private bool runFirstClick;
	private bool dribbleAbility;

	private PitchActionsHandler actions;
	/// <summary>
	/// The ability recorded last by SetupButtonAbility and its trigger-button code; each button
	/// handler attaches the ability ID only when the code matches its own button and
	/// abilitySet.Ready() is true.
	/// </summary>
	private PlayerAbility abilitySet;
	private int abilityType;

	/// <summary>
	/// Accumulates Time.deltaTime in Update; recorder entries are stamped with it and
	/// DrawPreviousActions keeps those from the last 10 seconds.
	/// </summary>
	private float currentTime;
	private Vector3 originalPress;

	private bool madeSlideTackle;
	/// <summary>
	/// When set with autoSlidePlayer, Update issues a tackle once that player is close enough to
	/// the ball; a standing-tackle tap clears it.
	/// </summary>
	private bool autoSlideTackle;

	public PlayerPitchButton autoSlidePlayer;

	/// <summary>
	/// False on the first drag frame of the ball holder, which triggers the reset of the trail,
	/// spin and drag timer in playerDragLogic; cleared again on release.
	/// </summary>
	private bool draggingPlayerInPossession;

	/// <summary>
	/// Seconds the ball holder has been dragged, grown to about 5 at most; distances are divided by
	/// it to turn swipe speed into pass or shot power.
	/// </summary>
	private float dragDuration;

	/// <summary>
	/// Set once a shot or save outcome is sent; while it is set and the button is held, Update
	/// skips the press branch, and it clears only on a frame with the button up.
	/// </summary>
	private bool outcomeDecided;

	private GameManager gm;

	/// <summary>
	/// The shooting attribute used by SwipeToShootLogic for the displayed kick speed; 0 to 100 maps
	/// the attribute weight from 0.5 to 1.0.
	/// </summary>
	[HideInInspector]
	public float playerShootingAttr;

	private Camera UICamera;

	/// <summary>
	/// Recomputed on every drag frame of the ball holder to drive the temporary pass-target zone
	/// preview.
	/// </summary>
	private v3d intendedPitchLocation = new v3d(0f, 0f, 0f);
	private cPlayer.PassInfo passInfo = new cPlayer.PassInfo();

    /// <summary>
    /// One queued gesture. actionPower holds a 0..1 relative speed for DELAYED_SHOOT but a 0..100
    /// pass power for DELAYED_PASS_TO_SPACE; actionDirection carries the shot's goal-line y and
    /// actionTarget the receiving shirt for DELAYED_PASS.
    /// </summary>
    public class DelayedAction
	{
		public int actionType;
		public int actionPlayer;
		public int actionTarget;
		public Vector3 actionPos;
		public float actionPower;
		public float actionDirection;

		public DelayedAction(int type, int playerID, float power, Vector3 pos, float direction = 0.0f, int targetPlayerID = 0)
		{
			this.actionType = type;
			this.actionPlayer = playerID;
			this.actionTarget = targetPlayerID;
			this.actionPower = power;
			this.actionPos = pos;
			this.actionDirection = direction;
		}
	}

	/// <summary>
	/// Only one action can be pending; creating a new one replaces the previous one without firing
	/// it.
	/// </summary>
	private DelayedAction delayedAction;

	public bool HaveDelayedAction()
	{
		return delayedAction != null;
	}

	public void ClearDelayedAction()
	{
		delayedAction = null;
	}

    /// <summary>
    /// Resolves collaborators by scene object name once; seController is not set here and is
    /// instead looked up from "PitchHolder" wherever it is first needed.
    /// </summary>
    private void Start()
    {
		actions = GameObject.Find("MatchActions").GetComponent<PitchActionsHandler>();
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		abilityData = GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>();
		UICamera = GameObject.Find("UICamera").GetComponent<Camera>();
	}

	/// <summary>
	/// Swipe-trail state for the ball holder's drag: whether drawing has begun, the last world
	/// point added, and the cached trail renderer.
	/// </summary>
	private bool startedDrawingLine;
	private Vector3 lastPoint;
	private LineRenderer line;
	private AbilityButtonController abilityData;

	/// <summary>
	/// Power is clamped to 1 and scaled to a 0..100 integer, so 0.734 becomes 73. Nothing is queued
	/// unless the user team is in play; a target that is the ball holder or no target gives a quick
	/// pass, any other target gives a pass aimed at the current mouse world position. The pitch
	/// target marker is hidden in every case.
	/// </summary>
	public void PassButtonLogic(float power, int abilityRequested = 0)
	{
		// Cap power to 1.0f
		if (power > 1.0f)
		{
			power = 1.0f;
		}

		int intPower = Mathf.RoundToInt(power * 100.0f);

		int abilityID = -1;

		// Only a ready ability whose trigger button is the pass button (type 2) is attached;
		// otherwise -1 is sent.
		if (abilitySet != null)
		{
			if (abilityType == 2)
			{
				if (abilitySet.Ready())
				{
					abilityID = abilitySet.GetAbilityID();
				}
			}
		}

		if (seController == null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		if (seController.sm.match.teamInPlay == userTeam)
		{
			if (passTargetPlayer != null)
			{
				if (passTargetPlayer.playerShirtID == seController.sm.match.playerOnBall)
				{
					actions.AddQuickPass(seController.sm.match.playerOnBall, userTeamID, abilityID, intPower, abilityRequested);
				}
				else
				{
					actions.AddTargettedPass(ConvertMouseToWorld(currentMousePos), seController.sm.match.playerOnBall, passTargetPlayer.playerShirtID, userTeamID, abilityID, intPower, abilityRequested);
				}
			}
			else
			{
				actions.AddQuickPass(seController.sm.match.playerOnBall, userTeamID, abilityID, intPower, abilityRequested);
			}
		}

		HidePitchTarget();
	}

	/// <summary>
	/// With request true this only shows the shot aimer by sending a shot request. Otherwise a
	/// direction already set on seController overrides the direction argument and forces ability ID
	/// 0. Returns at once during a tackle pause, and sets outcomeDecided so the rest of the press
	/// is ignored.
	/// </summary>
	public void ShootButtonLogic(bool request, float power, int direction, int requestAbility = 0, float targetY = 0.0f)
	{
		if (seController.IsInTacklePause())
		{
			return;
		}

		// Cap power to 1.0f
		if (power > 1.0f)
		{
			power = 1.0f;
		}

		int intPower = Mathf.RoundToInt(power * 100.0f);

		int abilityID = -1;

		if (abilitySet != null)
		{
			if (abilityType == 1)
			{
				if (abilitySet.Ready())
				{
					abilityID = abilitySet.GetAbilityID();
				}
			}
		}

		if (seController == null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		// targetY is negated for an away user, so 3.2 becomes -3.2, putting it in the same frame
		// as seController.IsHome-based mirroring elsewhere.
		if (!seController.IsHome)
		{
			targetY *= -1.0f;
		}

		if (seController.sm.match.teamInPlay == userTeam)
		{
			if (request)
			{
				ShowShootAimer();
			}
			else if (seController.shotDirectionSet)
			{
				actions.AddShot(seController.sm.match.playerOnBall, userTeamID, 0, intPower,
								seController.shotDirection, requestAbility, targetY);
			}
			else
			{
				actions.AddShot(seController.sm.match.playerOnBall, userTeamID, abilityID, intPower, direction, requestAbility, targetY);
			}
		}

		seController.HideTargetPoint();

		outcomeDecided = true;
	}

	/// <summary>
	/// Converts the swipe's 0..1 power to a 0..100 integer and writes it back into shotInfo.power,
	/// so both the queued shot and the power bar see the percentage. Direction is negated for an
	/// away user except once penalties have started. Also updates the 3D shoot UI and sets
	/// outcomeDecided.
	/// </summary>
	public void SwipeToShootLogic(SwingometerController.ShotInfo shotInfo, int requestAbility = 0)
	{
		int intPower = Mathf.RoundToInt(shotInfo.power * 100.0f);

		int abilityID = -1;

		if (abilitySet != null)
		{
			if (abilityType == 1)
			{
				if (abilitySet.Ready())
				{
					abilityID = abilitySet.GetAbilityID();
				}
			}
		}

		if (seController == null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		if (!seController.penaltiesStarted && !seController.IsHome)
        {
			shotInfo.direction *= -1.0f;
		}

		shotInfo.power = intPower;

		if (seController.sm.match.teamInPlay == userTeam)
		{
			actions.AddSwipeShot(seController.sm.match.playerOnBall, userTeamID, shotInfo,
							     abilityID, requestAbility);
		}

		GameObject.Find("MatchCanvas/3DShootUI/ShotPowerBar").GetComponent<ShotPowerBar>().SetPower(shotInfo.power, false);

		GameObject.Find("MatchCanvas/3DShootUI/ShotPowerBar/ShootingAttrBox").SetActive(false);

		GameObject.Find("MatchCanvas/3DShootUI/BallSpeedIndicator").GetComponent<CanvasGroup>().alpha = 1.0f;

		// Displayed kick speed is 30 + 70 × (0.5 + attribute × 0.01 × 0.5) × power%. With
		// attribute 80 and power 60: 0.5 + 0.4 = 0.9, 70 × 0.9 × 0.6 = 37.8, giving 67.8, shown as
		// "68". It ranges from 30 to 100.
		float powerPercent = shotInfo.power * 0.01f;
		float baseAttributeEffect = 0.5f;
		float attributeWeight = 0.5f;
		float attributeModifier = playerShootingAttr * 0.01f;
		float weightedAttributeModifier = baseAttributeEffect + attributeModifier * attributeWeight;
		float kickSpeed = 30.0f + 70.0f * weightedAttributeModifier * powerPercent;
		GameObject.Find("MatchCanvas/3DShootUI/BallSpeedIndicator/SpeedText").GetComponent<UnityEngine.UI.Text>().text = Mathf.Round(kickSpeed).ToString();

		seController.HideTargetPoint();

		outcomeDecided = true;
	}

	/// <summary>
	/// Keeper counterpart of SwipeToShootLogic: the save amount becomes a 0..100 integer, the save
	/// is queued only while the other team is in play, and the sign of the direction picks the side
	/// drawn on the keeper power bar.
	/// </summary>
	public void SwipeToSaveLogic(SwingometerController.SaveInfo saveInfo, int requestAbility = 0)
	{
		int intAmount = Mathf.RoundToInt(saveInfo.amount * 100.0f);

		int abilityID = -1;

		if (abilitySet != null)
		{
			if (abilityType == 1)
			{
				if (abilitySet.Ready())
				{
					abilityID = abilitySet.GetAbilityID();
				}
			}
		}

		if (seController == null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		saveInfo.amount = intAmount;

		if (seController.sm.match.teamInPlay != userTeam)
		{
			actions.AddSwipeSave(seController.sm.match.playerOnBall, userTeamID, saveInfo,
							     abilityID, requestAbility);
		}

		GameObject.Find("MatchCanvas/3DKeeperUI/KeeperPowerBar").GetComponent<ShotPowerBar>().SetGKPower(saveInfo.amount, saveInfo.direction < 0f, false);
		seController.HideTargetPoint();

		outcomeDecided = true;
	}

	/// <summary>
	/// Does nothing while a shoot pause is already running or the ball is travelling between
	/// players. Clears any delayed action so a queued pass or shot cannot fire after the aimer
	/// opens, then sends a zero-power shot request; actionType 1 marks an ability shot, otherwise
	/// -1 with the special-shot display reset.
	/// </summary>
	public void ShowShootAimer(bool useAbility = false)
	{
		if (!seController.IsInShootPause() && !seController.IsBallTravellingBetweenPlayers())
		{
			int actionType = -1;

			if (useAbility)
			{
				actionType = 1;
			}
			else
			{
				seController.ShowSpecialShot(AbilityCatalogue.SpecialShot.NOT_SPECIAL);
			}

			ClearDelayedAction();

			actions.AddShotRequest(seController.sm.match.playerOnBall, userTeamID, 0, 0,
							 seController.shotDirection, actionType, 0);
		}
	}

	/// <summary>
	/// Acts only while the opponent is in play. A player chosen on the override bar
	/// (barOverridingPlayerNum above 0) tackles, sending 0 as the ability request; otherwise the
	/// first result of getClosestPlayers for the ball position does. Ability type 3 is the tackle
	/// button.
	/// </summary>
	public void TackleButtonLogic(int abilityRequested = 0)
	{
		int abilityID = -1;

		if (abilitySet != null)
		{
			if (abilityType == 3)
			{
				if (abilitySet.Ready())
				{
					abilityID = abilitySet.GetAbilityID();
				}
			}
		}

		if (seController == null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		if (seController.sm.match.teamInPlay == opponentTeam)
		{
			// if spinner on
			if (seController.barOverridingPlayerNum > 0)
			{
				actions.AddTackle(seController.barOverridingPlayerNum, userTeamID, abilityID, 0);
			}
			else
			{
				// The ball position is sampled at seController.time minus match.time, the same
				// time offset GetPlayerDistanceToBall uses.
				int[] closesPlayer = seController.sm.match.teams[userTeam].getClosestPlayers(seController.sm.match.ball.getPosition(seController.time - seController.sm.match.time), new List<int>() { 1 }, null, null);
				actions.AddTackle(closesPlayer[0], userTeamID, abilityID, abilityRequested);
			}
		}
	}

	/// <summary>
	/// Picks the acting player in order: the override-bar player, shirt 1 when goalKeeper is set,
	/// else the first player from getClosestPlayers near the ball. No team-in-play or readiness
	/// check is made here.
	/// </summary>
	public void AbilityButtonLogic(int abilityID, bool goalKeeper = false)
	{
		// if spinner on
		if (seController.barOverridingPlayerNum > 0)
		{
			actions.AddAbility(seController.barOverridingPlayerNum, userTeamID, abilityID, 0);
		}
		else if (goalKeeper)
		{
			actions.AddAbility(1, userTeamID, abilityID, 0);
		}
		else
		{
			int[] closesPlayer = seController.sm.match.teams[userTeam].getClosestPlayers(seController.sm.match.ball.getPosition(seController.time - seController.sm.match.time), new List<int>() { 1 }, null, null);
			actions.AddAbility(closesPlayer[0], userTeamID, abilityID, 0);
		}
	}

	public void PassBoostButtonLogic()
	{
		actions.AddPassBoost(seController.sm.match.playerOnBall);
	}

	/// <summary>
	/// Same player choice as TackleButtonLogic, but keyed to ability type 7 and forwarding
	/// abilityRequested in both branches.
	/// </summary>
	public void StandingTackleButtonLogic(int abilityRequested = 0)
	{
		int abilityID = -1;

		if (abilitySet != null)
		{
			if (abilityType == 7)
			{
				if (abilitySet.Ready())
				{
					abilityID = abilitySet.GetAbilityID();
				}
			}
		}

		if (seController == null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		if (seController.sm.match.teamInPlay == opponentTeam)
		{
			// if spinner on
			if (seController.barOverridingPlayerNum > 0)
			{
				actions.AddStandingTackle(seController.barOverridingPlayerNum, userTeamID, abilityID, abilityRequested);
			}
			else
			{
				int[] closesPlayer = seController.sm.match.teams[userTeam].getClosestPlayers(seController.sm.match.ball.getPosition(seController.time - seController.sm.match.time), new List<int>() { 1 }, null, null);
				actions.AddStandingTackle(closesPlayer[0], userTeamID, abilityID, abilityRequested);
			}
		}
	}

	/// <summary>
	/// Also raises playerSelected; UpdatePitchControlStates lowers it again when the keeper holds
	/// the ball or the opponent is in play.
	/// </summary>
	public void setCurrentSelectedPlayer(PlayerPitchButton player)
    {
		currentSelectedPlayer = player;
		playerSelected = true;
	}

	/// <summary>
	/// Any TeamType other than Home or Away leaves the previous team strings and IDs in place.
	/// </summary>
	public void SetUsersTeamType(TeamType type)
	{
		if (type == TeamType.Home)
		{
			userTeam = "home";
			opponentTeam = "away";

			userTeamID = 0;
			opponentTeamID = 1;
		}
		else if (type == TeamType.Away)
		{
			userTeam = "away";
			opponentTeam = "home";

			userTeamID = 1;
			opponentTeamID = 0;
		}
	}

	/// <summary>
	/// Order matters: possession flags are refreshed before any gesture reads them, touch handling
	/// runs next, then the auto slide tackle check and finally delayed-action dispatch, so a
	/// delayed action sees flags from this frame.
	/// </summary>
	void Update()
    {
		if (GameObject.Find("PitchHolder") == null)
		{
			return;
		}

		currentTime += Time.deltaTime;

		UpdatePitchControlStates();

		if (inputEnabled)
		{
			if (!buttonElementBeingDragged)
			{
				// Cleared only on a frame with the button up, so a press that already produced a
				// shot stops feeding the press branch for the rest of that press.
				if (outcomeDecided && !Input.GetMouseButton(0))
				{
					outcomeDecided = false;
				}

				if (Input.GetMouseButtonUp(0))
				{
					seController.HidePassTargetZone();
				}

				if (seController == null)
                {
					seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
				}

				if (Input.GetMouseButton(0) && !outcomeDecided && !seController.tacticsPause)
				{
					Camera cameraToUse = seController.GetMainCamera();
					// Starts empty so that when the main camera is disabled only UI hits count.
					var hits = new RaycastHit2D[0];

					if (cameraToUse.enabled)
                    {
						hits = Physics2D.RaycastAll(cameraToUse.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
					}

					var UIhits = Physics2D.RaycastAll(UICamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

					// Pitch hits come first and UI hits after; the merged array is only used to
					// test whether anything was hit at all.
					RaycastHit2D[] mergedHits = new RaycastHit2D[hits.Length + UIhits.Length];

					for (int i = 0; i < mergedHits.Length; i++)
					{
						if (i < hits.Length)
						{
							mergedHits[i] = hits[i];									
						}
						else
						{
							mergedHits[i] = UIhits[i - hits.Length];
						}
					}

					// Hits are classified only on the first frame of a press; later frames of the
					// same press go straight to playerDragLogic.
					if (inputPhase == PHASE_NO_INPUT)
					{
						if (mergedHits.Length > 0)
						{
							bool passTargetObjectFound = false;
							bool shotAimerFound = false;
							bool abilityButtonFound = false;
							bool tauntButtonFound = false;
							bool pitchShootButtonFound = false;
							bool playerFound = false;
							bool dragging = true;
							bool onBall = false;

							// With alternate controls only the "HomeMatchSlots" UI object is
							// checked. Default controls also detect the shot aimer, taunt and
							// shoot buttons, and call Clicked() on any MatchAbilityButton under
							// the press right here.
							if (PlayerPrefs.GetInt("Controls") != 0)
							{
								for (int h = 0; h < UIhits.Length; h++)
								{
									if (UIhits[h].transform.name == "HomeMatchSlots")
									{
										passTargetObjectFound = true;
									}
								}
							}
							else
							{
								for (int h = 0; h < UIhits.Length; h++)
								{
									if (UIhits[h].transform.name == "HomeMatchSlots")
									{
										passTargetObjectFound = true;
									}
									if (UIhits[h].transform.name == "ShotAimer")
									{
										shotAimerFound = true;
									}
									if (UIhits[h].transform.name == "TauntBackground")
									{
										tauntButtonFound = true;
									}
									if (UIhits[h].transform.name == "PitchShootButton")
									{
										pitchShootButtonFound = true;
									}
									if (UIhits[h].transform.name == "CornerShootButton")
									{
										pitchShootButtonFound = true;
									}

									MatchAbilityButton buttonTest = UIhits[h].transform.GetComponent<MatchAbilityButton>();
									if (buttonTest != null)
									{
										abilityButtonFound = true;
										buttonTest.Clicked();
									}
								}
							}

							// A single pitch hit is treated as bare pitch. With several hits, any
							// own-team PlayerPitchButton other than "PitchCollider" sets
							// playerFound, and onBall is set if one of them holds the ball.
							if (hits.Length != 1)
							{
								for (int i = 0; i < hits.Length; i++)
								{
									bool doNotCollide = hits[i].transform.name != "PitchCollider";

									if (doNotCollide)
									{
										if (hits[i].transform.GetComponent<PlayerPitchButton>() != null)
										{
											if (hits[i].transform.GetComponent<PlayerPitchButton>().isYourTeam)
											{
												playerFound = true;

												if (hits[i].transform.GetComponent<PlayerPitchButton>().playerShirtID == seController.sm.match.playerOnBall)
												{
													onBall = true;
												}
											}
										}
									}
								}
							}

							// When the opponent has the ball, presses on players go to the tackle
							// and selection branch instead of starting a drag.
							if (seController.sm.match.teamInPlay != userTeam)
							{
								dragging = false;
							}

							// A press on any recognised UI element is consumed by that element and
							// never reaches the pitch or player logic.
							if (!passTargetObjectFound && !shotAimerFound && !abilityButtonFound && !tauntButtonFound && !pitchShootButtonFound)
							{
								if (hits.Length == 1)
								{
									pitchPressed = true;
								}
								else
								{
									bool playerNotAlreadySet = true;

									for (int i = 0; i < hits.Length; i++)
									{
										string hitName = hits[i].transform.name;

										if (hitName == "ClickHitbox")
										{
											// The loop stops at the first own-team ClickHitbox. If
											// the ball holder was among the hits, that hitbox is
											// selected only when it is the holder's; otherwise it
											// is selected outright. UpdatePitchControlStates runs
											// before playerDragLogic so the ball-holder flags
											// match the new selection when the press is recorded.
											if (playerFound && dragging)
											{
												if(hits[i].transform.GetComponent<PlayerPitchButton>().isYourTeam)
                                                {
													if (onBall)
													{
														if (hits[i].transform.GetComponent<PlayerPitchButton>().playerShirtID == seController.sm.match.playerOnBall)
														{
															setCurrentSelectedPlayer(hits[i].transform.GetComponent<PlayerPitchButton>());

															UpdatePitchControlStates();

															playerDragLogic();

														}
													}
													else
													{
														setCurrentSelectedPlayer(hits[i].transform.GetComponent<PlayerPitchButton>());

														UpdatePitchControlStates();

														playerDragLogic();

													}

													break;
												}
											}
											else
											{
												if (seController == null)
												{
													seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
												}

												PlayerPitchButton player = hits[i].transform.GetComponent<PlayerPitchButton>();

												// Default controls only: tapping the opponent's ball
												// carrier, or any player while the user team's ball
												// is loose and heading to the other team, fires a
												// standing tackle, cancels any pending auto slide
												// and shows pressed feedback.
												if (PlayerPrefs.GetInt("Controls") == 0)
												{
													bool playerTackleTest = false;

													if (seController.sm.match.teamInPlay != userTeam)
													{
														if (player.playerShirtID == seController.sm.match.playerOnBall)
														{
															if (!player.isYourTeam)
															{
																playerTackleTest = true;
															}
														}
													}
													else
													{
														if (freeBall)
														{
															if (seController.sm.match.nextTeamInPlay != userTeam)
															{
																playerTackleTest = true;
															}
														}
													}

													if (playerTackleTest)
													{
														StandingTackleButtonLogic();
														autoSlideTackle = false;
														seController.ShowPlayerPressedVisualFeedback(player.playerShirtID, false);
													}
												}

												// Guards against several overlapping own-team
												// hitboxes: only the first one is selected and
												// starts a press.
												if (playerNotAlreadySet)
												{
													if (hits[i].transform.GetComponent<PlayerPitchButton>() != null)
													{
														if (hits[i].transform.GetComponent<PlayerPitchButton>().isYourTeam)
														{
															setCurrentSelectedPlayer(hits[i].transform.GetComponent<PlayerPitchButton>());

															playerDragLogic();

															playerNotAlreadySet = false;
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					else
					{
						// Every later frame of a held press updates the drag phase, ghost and pass
						// preview.
						playerDragLogic();
					}
				}
				else if (pitchPressed)
				{
					// Reached on the first frame the press branch is not taken after a bare-pitch
					// press. Only when the user team is in play does it queue a run for the ball
					// holder to the press's world point and show the dribble marker;
					// HidePlayerHighlight(false) removes the highlight but keeps passTargetPlayer.
					// pitchPressed is cleared either way.
					if (seController == null)
					{
						seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
					}

					int abilityID = -1;

					if (seController.sm.match.teamInPlay == userTeam)
					{
						if (abilitySet != null)
						{
							// Holding pitch touch ability special case
							if (abilityType == 5 || abilityType == 6)
							{
								if (abilitySet.Ready())
								{
									abilityID = abilitySet.GetAbilityID();
								}
							}
						}

						currentMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

						Vector3 m_WorldPoint = ConvertMouseToWorld(currentMousePos);
						v3d m_PitchPoint = seController.MouseToPitch(new Vector3(m_WorldPoint.x, m_WorldPoint.y, 0.0f));

						if (InputAllowed(allowPitchDribble))
						{
							Vector3 actualPitchPoint = ConvertMouseToPitch(currentMousePos);
							actions.AddRun(m_WorldPoint, seController.sm.match.playerOnBall, userTeamID, -1);

							seController.ShowTargetPoint(actualPitchPoint, 1, 0);

							pitchTargetPoint = m_WorldPoint;
							usePitchTarget = true;
							HidePlayerHighlight(false);
						}
					}

					pitchPressed = false;
				}
				else if (inputPhase != PHASE_NO_INPUT)
				{
					// A tap, released before leaving the deadzone. With default controls and the
					// user team in possession, tapping a teammate other than the ball holder
					// passes to them; tapping shirt 1 instead sets it as target only during
					// KEEPER_KICK_PAUSE.
					if (inputPhase == PHASE_FIRST_PRESSED || inputPhase == PHASE_HELD)
					{
						if (PlayerPrefs.GetInt("Controls") == 0)
						{
							if (InputAllowed(allowTapToPass))
							{
								if (seController.sm.match.teamInPlay == userTeam && currentSelectedPlayer.playerShirtID != seController.sm.match.playerOnBall)
								{
									if (currentSelectedPlayer.playerShirtID != 1)
									{
										// When the ball is loose and the tapped player is not its
										// next receiver, the pass is queued as DELAYED_PASS from
										// nextPlayerOnBall and fired by Update once that player
										// has the ball; otherwise it goes out now from the current
										// holder.
										bool freeNextBall = freeBall && !playerNextOnBallSelected;

										if (freeNextBall)
										{
											delayedAction = new DelayedAction(DELAYED_PASS, seController.sm.match.nextPlayerOnBall, 0.0f, ConvertMouseToWorld(currentMousePos), 0.0f, currentSelectedPlayer.playerShirtID);
										}
										else
										{
											actions.AddTargettedPass(ConvertMouseToWorld(currentMousePos), seController.sm.match.playerOnBall, currentSelectedPlayer.playerShirtID, userTeamID, -1, 0, 0);

											HidePitchTarget();
											ClearDelayedAction();

											StartCoroutine(HideDragLineAfterDelay());
										}

										seController.ShowPlayerPressedVisualFeedback(currentSelectedPlayer.playerShirtID, true);
									}
									else
									{
										if (seController.sm.match.engineState == engineStates.KEEPER_KICK_PAUSE
											&& currentSelectedPlayer != null && playerSelected && currentSelectedPlayer.playerShirtID == 1)
										{
											actions.SetTargetPlayerAction(currentSelectedPlayer.playerShirtID, -1);
										}
									}
								}
							}
						}
					}

					if (inputPhase == PHASE_BEING_DRAGGED)
					{
						seController.HideShotFingerTrail();
						// released while dragging
						if (seController == null)
						{
							seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
						}

						// With bShotValid false here, this branch runs only when the ball is held
						// and the selected player holds it, and the DELAYED_PASS_TO_SPACE path
						// below is not taken.
						bool bShotValid = false;

						if ((!freeBall && playerOnBallSelected) || bShotValid)
						{
							if (PlayerPrefs.GetInt("Controls") == 0)
							{
								Vector3 worldPoint = ConvertMouseToWorld(currentMousePos);
								v3d pitchPos = seController.MouseToPitch(new Vector3(worldPoint.x, worldPoint.y, 0.0f));
								bool bShotAttempt = false;

								// A release past pitch x 51.5, or past 46.5 with |y| under 12,
								// counts as a shot. A release at (48, 5) shoots; one at (48, 15)
								// becomes a pass into space.
								float shottingEndX = 51.5f;
								float shottingEndY = 12.0f;

								if (pitchPos.vx > shottingEndX)
								{
									bShotAttempt = true;
								}
								else if (pitchPos.vx > shottingEndX - 5.0f && pitchPos.vy < shottingEndY && pitchPos.vy > -shottingEndY)
								{
									bShotAttempt = true;
								}

								Vector3 actualPitchPoint = ConvertMouseToPitch(currentMousePos);

								if (bShotAttempt)
								{
									PerformDragShot(bShotValid);
								}
								else
								{									
									if (InputAllowed(allowPassToSpace))
									{
										// Pass power comes from drag speed: the distance from the
										// selected player to the release point over dragDuration,
										// clamped to 30..225 and inverted onto 0..100. A 30-unit
										// drag over 0.4 s gives 75, (75 − 30) / 195 ≈ 0.231, power
										// round(76.9) = 77, so faster swipes give softer passes.
										int power = 0;

										v3d mouseToPitch = seController.MouseToPitch(ConvertMouseToWorld(currentMousePos));
										float distance = seController.sm.match.teams[userTeam].GetPlayerDistance(mouseToPitch, currentSelectedPlayer.playerShirtID);

										float speed = distance / dragDuration;

										float maxSpeed = 225f;
										if (speed > maxSpeed)
										{
											speed = maxSpeed;
										}

										float minSpeed = 30f;
										if (speed < minSpeed)
										{
											speed = minSpeed;
										}

										float relativeSpeed = (speed - minSpeed) / (maxSpeed - minSpeed);

										power = Mathf.RoundToInt((1f - relativeSpeed) * 100.0f);

										if (bShotValid)
										{
											delayedAction = new DelayedAction(DELAYED_PASS_TO_SPACE, currentSelectedPlayer.playerShirtID, power, worldPoint);
											
										}
										else
										{
											// Must run before AddPass so passSpin holds the
											// curvature of this swipe's recorded points.
											FinishedDraggingPass();

											int passAbility = -1;
											// The through-ball flag depends only on the ball
											// holder's slot-0 ability ID; readiness is not checked
											// here.
											if (AbilityCatalogue.IsThroughBall(abilityData.GetAbilityForPlayer(seController.sm.match.playerOnBall, 0).GetAbilityID()))
											{
												passAbility = 1;
											}

											actions.AddPass(worldPoint, seController.sm.match.playerOnBall, userTeamID, 0, passSpin, power, passAbility);

											ClearDelayedAction();

											StartCoroutine(HideDragLineAfterDelay());
										}
									}
								}
							}
						}
						else if (!IsKeeperCurrentPlayer())
						{
							// Drag release for anyone but the ball holder: a run to the release
							// point, flagged as ability 1 when the player's slot-0 ability is a
							// movement run. IsKeeperCurrentPlayer also excludes a null selection.
							// The ghost is hidden even when the run is not allowed.
							if (InputAllowed(allowDragToMove))
							{
								int abilityID = -1;
								if (AbilityCatalogue.IsMovementRun(abilityData.GetAbilityForPlayer(currentSelectedPlayer.playerShirtID, 0)
									.GetAbilityID()))
								{
									abilityID = 1;
								}

								actions.AddRun(ConvertMouseToWorld(currentMousePos), currentSelectedPlayer.playerShirtID, userTeamID, abilityID);

								// Alternate controls highlight the runner, dashed when the
								// opponent is in play.
								if (PlayerPrefs.GetInt("Controls") != 0)
								{
									if (seController.sm.match.teamInPlay == userTeam)
									{
										ShowPlayerHighlight(false);
									}
									else
									{
										ShowPlayerHighlight(true);
									}
								}
							}

							seController.HidePlayerGhost(currentSelectedPlayer.playerShirtID);
						}

						// Every drag release clears the selection and both ball-holder flags, so
						// the next press starts fresh.
						currentSelectedPlayer = null;
						playerOnBallSelected = false;
						playerNextOnBallSelected = false;
						draggingPlayerInPossession = false;
					}

					// Runs on every release, taps included; the trail is emptied half a second
					// later.
					StartCoroutine(HideDragLineAfterDelay());

					inputPhase = PHASE_NO_INPUT;
					draggingPlayerInPossession = false;
				}
				else
				{
					// Idle frames: while the user team has the ball, a highlight on the selected
					// ball holder is removed; while the opponent has it, any dribble marker is
					// hidden.
					if (seController == null && GameObject.Find("PitchHolder") != null)
					{
						seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
					}

					if (seController != null && seController.sm != null && seController.sm.match != null && seController.sm.match.teamInPlay != null)
					{
						if (seController.sm.match.teamInPlay == userTeam)
						{
							if (currentSelectedPlayer != null)
							{
								if (currentSelectedPlayer.playerShirtID == seController.sm.match.playerOnBall)
								{
									HidePlayerHighlight();
								}
							}
						}
						else if (usePitchTarget)
						{
							HidePitchTarget();
						}
					}
				}

			}
		}
		else if (PlayerPrefs.GetInt("Controls") != 0)
		{
			// Tutorial-style mode used when input is disabled under alternate controls:
			// onlyPlayersSelectable lets a press on a teammate select and highlight them and
			// notifies TutorialUI; onlyPlayersDraggable only allows drag-to-run. Both raycast
			// through Camera.main.
			if (onlyPlayersSelectable && Input.GetMouseButton(0))
			{
				RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), transform.forward, 100.0f);
				var hits2D = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

				if (inputPhase == PHASE_NO_INPUT && hits2D.Length != 0)
				{
					if (hits2D.Length == 1)
					{
						pitchPressed = true;
					}
					else
					{
						for (int i = 0; i < hits2D.Length; i++)
						{
							bool doNotCollide = hits2D[i].transform.name != "PitchCollider";

							if (doNotCollide)
							{
								if (seController == null)
								{
									seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
								}

								// Every non-"PitchCollider" hit is selected in turn, so with
								// overlapping players the last hit wins.
								setCurrentSelectedPlayer(hits2D[i].transform.GetComponent<PlayerPitchButton>());
								if (seController.sm.match.teamInPlay == userTeam)
								{
									if (currentSelectedPlayer.playerShirtID != seController.sm.match.playerOnBall)
									{
										currentMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

										ShowPlayerHighlight();
										playerOnBallSelected = false;
										playerNextOnBallSelected = false;

										TutorialUI tut = GameObject.Find("MatchActions").GetComponent<TutorialUI>();
										tut.InformThatPlayerSelected();
									}

									// Clearing the override-bar player makes the button handlers
									// fall back to the nearest player.
									seController.barOverridingPlayerNum = 0;
								}
							}
						}
					}
				}
			}

			if (onlyPlayersDraggable)
			{
				if (Input.GetMouseButton(0))
				{
					RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), transform.forward, 100.0f);
					var hits2D = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

					if (inputPhase == PHASE_NO_INPUT)
					{
						if (hits2D.Length != 0)
						{
							if (hits2D.Length == 1)
							{
								pitchPressed = true;
							}
							else
							{
								for (int i = 0; i < hits2D.Length; i++)
								{
									bool doNotCollide = hits2D[i].transform.name != "PitchCollider";

									if (doNotCollide)
									{
										if (seController == null)
										{
											seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
										}

										// Only a teammate who does not hold the ball starts a drag
										// here.
										setCurrentSelectedPlayer(hits2D[i].transform.GetComponent<PlayerPitchButton>());
										if (seController.sm.match.teamInPlay == userTeam && currentSelectedPlayer.playerShirtID != seController.sm.match.playerOnBall)
										{
											playerDragLogic();
										}
									}
								}
							}
						}
					}
					else
					{
						playerDragLogic();
					}
				}
				else if (inputPhase != PHASE_NO_INPUT)
				{
					// A drag released in this mode always becomes a run, with the same
					// movement-run ability flag as the main path.
					if (inputPhase == PHASE_BEING_DRAGGED)
					{
						// released while dragging
						if (seController == null)
						{
							seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
						}

						if (!IsKeeperCurrentPlayer())
						{
							int abilityID = -1;
							if (AbilityCatalogue.IsMovementRun(abilityData.GetAbilityForPlayer(currentSelectedPlayer.playerShirtID, 0)
								.GetAbilityID()))
							{
								abilityID = 1;
							}

							actions.AddRun(ConvertMouseToWorld(currentMousePos), currentSelectedPlayer.playerShirtID, userTeamID, abilityID);

							seController.HidePlayerGhost(currentSelectedPlayer.playerShirtID);
						}

						currentSelectedPlayer = null;
						playerOnBallSelected = false;
						playerNextOnBallSelected = false;
					}

					inputPhase = PHASE_NO_INPUT;
				}
			}
		}

		// Checked every frame whatever the input flags; fires a plain tackle once the player is
		// within 4 units of the ball, then clears the flag so it fires only once.
		if (autoSlideTackle && autoSlidePlayer != null)
		{
			if (GetPlayerDistanceToBall(autoSlidePlayer.playerShirtID) < slideTackleDistance / 2f)
			{
				actions.AddTackle(autoSlidePlayer.playerShirtID, userTeamID, -1, 0);
				seController.ShowPlayerPressedVisualFeedback(autoSlidePlayer.playerShirtID, true);

				autoSlideTackle = false;
			}
		}

		// Delayed actions wait while the ball is loose and are dropped as soon as the opponent is
		// in play. Each case fires only when its stored player now holds the ball and otherwise
		// stays queued. DELAYED_SHOOT passes request true, so it opens the shot aimer rather than
		// shooting.
		if (seController != null && HaveDelayedAction() && !freeBall)
		{
			if (seController.sm.match.teamInPlay == userTeam)
			{
				switch(delayedAction.actionType)
				{
					case DELAYED_SHOOT:
					    if (seController.sm.match.playerOnBall == delayedAction.actionPlayer)
						{
							ShootButtonLogic(true, delayedAction.actionPower, 0, 0, delayedAction.actionDirection);
							ClearDelayedAction();
						}
						break;
					case DELAYED_PASS_TO_SPACE:
						if (seController.sm.match.playerOnBall == delayedAction.actionPlayer)
						{
							FinishedDraggingPass();
							actions.AddPass(delayedAction.actionPos, delayedAction.actionPlayer, userTeamID, 0, passSpin, (int) delayedAction.actionPower, -1);

							ClearDelayedAction();

							StartCoroutine(HideDragLineAfterDelay());
						}
						break;
					case DELAYED_PASS:
						if (seController.sm.match.playerOnBall == delayedAction.actionPlayer)
						{
							actions.AddTargettedPass(delayedAction.actionPos, delayedAction.actionPlayer, delayedAction.actionTarget, userTeamID, -1, 0, 0);

							HidePitchTarget();
							ClearDelayedAction();

							StartCoroutine(HideDragLineAfterDelay());
						}
						break;
				}
			}
			else
            {
				// Clear on opponent's turn
				ClearDelayedAction();
			}
		}
    }

    /// <summary>
    /// Called on every frame of a press. The first call records the press position; later calls
    /// move to HELD or, beyond the deadzone, to BEING_DRAGGED, which is never left until release.
    /// Dragging a non-holder shows a ghost at the target; dragging the ball holder with default
    /// controls shows the pass-error zone, draws the swipe trail, and shoots once the pointer
    /// crosses pitch x 51.5.
    /// </summary>
    private void playerDragLogic()
	{
		if (seController == null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		currentMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

		bool activeGhost = false;

		switch (inputPhase)
		{
			case PHASE_NO_INPUT:
				originalPressPos = new Vector2(currentMousePos.x, currentMousePos.y);
				inputPhase = PHASE_FIRST_PRESSED;
				break;
			case PHASE_FIRST_PRESSED:
			case PHASE_HELD:
				// With the press at (100, 100) and the pointer now at (120, 115), the distance is
				// 25 pixels, above 20, so the phase becomes BEING_DRAGGED.
				if (Vector2.Distance(originalPressPos, currentMousePos) > playerDragDeadzone)
				{
					inputPhase = PHASE_BEING_DRAGGED;
				}
				else
				{
					inputPhase = PHASE_HELD;
					break;
				}
				break;
			case PHASE_BEING_DRAGGED:

				// The keeper, a null selection, or the player holding the ball gets no ghost.
				// Others get one at the pointer's pitch point converted back to world at height
				// 0.93.
				if (IsKeeperCurrentPlayer() || (!freeBall && playerOnBallSelected))
				{
					seController.ClearAllGhosts();
				}
				else
				{
					Vector3 worldpos = seController.pitchToWorld(seController.MouseToPitch(Camera.main.ScreenToWorldPoint(new Vector3(currentMousePos.x, currentMousePos.y, 0.0f))), 0.93f);

					if (PlayerPrefs.GetInt("Controls") == 0)
					{
						if (InputAllowed(allowDragToMove))
						{
							seController.ShowPlayerGhost(currentSelectedPlayer.playerShirtID, worldpos);
							activeGhost = true;
						}
					}
					else
					{
						seController.ShowPlayerGhost(currentSelectedPlayer.playerShirtID, worldpos);
						activeGhost = true;
					}
				}

				break;
		}

		// Ghosts are cleared on every frame without an active ghost, including the first press and
		// held frames.
		if (!activeGhost)
		{
			seController.ClearAllGhosts();
		}

		// Ball-holder aiming preview, skipped while the keeper is collecting and under alternate
		// controls.
		if (!freeBall && playerOnBallSelected && !keeperCollecting && PlayerPrefs.GetInt("Controls") == 0)
		{
			v3d mousePitchPos = seController.MouseToPitch(ConvertMouseToWorld(currentMousePos));
			intendedPitchLocation = seController.MouseToPitch(Camera.main.ScreenToWorldPoint(new Vector3(currentMousePos.x, currentMousePos.y, 0.0f)));
			if (currentSelectedPlayer != null)
			{
				// The selected player computes the pass error for the intended pitch location, and
				// the resulting zone is drawn as a temporary target.
				passInfo = seController.GetYourTeamcPlayerReference(currentSelectedPlayer.playerShirtID).CalculatePassError(intendedPitchLocation, seController.IsHome, seController.GetLiveTime());
				seController.ShowTempPassTargetZone(passInfo);
			}

			if (line == null)
			{
				line = GameObject.Find("PitchHolder/PassCircle/TempPassZone/SwipeTrail").GetComponent<LineRenderer>();
			}

			// First dragged frame of the ball holder: spin, trail, recorded points and drag timer
			// all restart, with the current screen position as the first point.
			if (!draggingPlayerInPossession)
			{
				// first instance of dragging the player
				draggingPlayerInPossession = true;
				passSpin = default;
				lastPoint = seController.GetMainCamera().ScreenToWorldPoint(new Vector3(currentMousePos.x, currentMousePos.y, 0.5f));

				line.positionCount = 0;

				linePoints = new List<Vector2>();
				linePoints.Add(currentMousePos);

				dragDuration = 0.0f;
			}
			else
			{
				// continuous dragging

				if (dragDuration < 5.0f)
				{
					// Stops growing once it reaches 5 seconds, so very slow drags all read as
					// about 5 seconds.
					dragDuration += Time.deltaTime;
				}

				if (InputAllowed(allowPassToSpace))
				{
					// The trail starts only once the pointer has moved more than
					// swipingSegmentDistance from the press position, and startedDrawingLine stays
					// set until FinishedDraggingPass resets it.
					if (!startedDrawingLine && Vector2.Distance(originalPressPos, currentMousePos) > swipingSegmentDistance)
					{
						startedDrawingLine = true;
					}

					if (startedDrawingLine)
                    {
						// The trail colours are reset only while the holder's slot-0 ability is
						// ready, with one colour pair for a through-ball ability and another for
						// the rest.
						if (abilityData.GetAbilityForPlayer(seController.sm.match.playerOnBall, 0).Ready())
						{
							if (AbilityCatalogue.IsThroughBall(abilityData.GetAbilityForPlayer(seController.sm.match.playerOnBall, 0).GetAbilityID()))
							{
								line.startColor = Util.HexToColour("FFFF0000");
								line.endColor = Util.HexToColour("FFFF00FF");
							}
							else
							{
								line.startColor = Util.HexToColour("FFFFFF00");
								line.endColor = Util.HexToColour("FFFFFFFF");
							}
						}

						Vector3 currentPoint = seController.GetMainCamera().ScreenToWorldPoint(new Vector3(currentMousePos.x, currentMousePos.y, 0.5f));

						// A point is added only after moving more than swipingSegmentDistance in
						// world space, and its screen position goes into linePoints, which
						// FinishedDraggingPass uses for the curvature.
						if (Vector3.Distance(currentPoint, lastPoint) > swipingSegmentDistance)
						{
							line.positionCount = line.positionCount + 1;
							line.SetPosition(line.positionCount - 1, currentPoint);
							lastPoint = currentPoint;

							linePoints.Add(currentMousePos);
						}
					}
				}
			}

			if (InputAllowed(allowSwipeToShoot))
			{
				// A drag past the 51.5 pitch line shoots straight away. The ball is held here, so
				// bShotValid is false and the shot is never queued as a delayed one.
				if (mousePitchPos.vx > 51.5f)
				{
					bool bShotValid = freeBall && playerNextOnBallSelected;
					PerformDragShot(bShotValid);
				}
			}
		}
	}

	/// <summary>
	/// Turns the swipe's screen points into pass spin and resets startedDrawingLine so the next
	/// drag's trail waits for the threshold again.
	/// </summary>
	private void FinishedDraggingPass()
	{
		passSpin = MatchBallSwipe.CalcPolyLineCurvature(linePoints, false);
		startedDrawingLine = false;
	}

	/// <summary>
	/// Uses seController.currentCam rather than Camera.main, so seController must already be set.
	/// </summary>
	private Vector3 ConvertMouseToWorld(Vector2 currentMousePos)
    {
		Vector3 p = new Vector3(currentMousePos.x, currentMousePos.y, 0.0f);
		return seController.currentCam.ScreenToWorldPoint(p);
	}

	/// <summary>
	/// Round-trips screen to world to pitch and back to world at height 0.93, so markers sit on the
	/// pitch surface.
	/// </summary>
	private Vector3 ConvertMouseToPitch(Vector2 currentMousePos)
	{
		if (seController == null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		v3d mousePitchPos = seController.MouseToPitch(ConvertMouseToWorld(currentMousePos));
		return seController.pitchToWorld(mousePitchPos, 0.93f);
	}

	/// <summary>
	/// Clears the old highlight first while keeping passTargetPlayer, then makes the selection the
	/// pass target. Shirt 0 only logs. Shirt 1 becomes the target without a highlight or hiding the
	/// pitch marker; a dashed request makes it the target without a highlight.
	/// </summary>
	private void ShowPlayerHighlight(bool isDashed = false)
	{
		HidePlayerHighlight(true);

		if (currentSelectedPlayer.playerShirtID == 0)                
		{
            print("Zero player shirtID detected");
		}
        else
		{
			passTargetPlayer = currentSelectedPlayer;

			if (passTargetPlayer.playerShirtID != 1)        
			{
				if (!isDashed)
				{
					seController.SetPlayerHighlight(passTargetPlayer.playerShirtID, true);
				}

				HidePitchTarget();
			}
		}
	}

	/// <summary>
	/// Shirt 1 is never highlighted, so a keeper pass target is never cleared here; clearPassTarget
	/// false keeps the target for PassButtonLogic.
	/// </summary>
	public void HidePlayerHighlight(bool clearPassTarget = true)
	{
		if (passTargetPlayer != null)
		{
			if (passTargetPlayer.playerShirtID != 1)        
			{
				seController.SetPlayerHighlight(passTargetPlayer.playerShirtID, false);
				seController.SetPlayerHighlightOverride(passTargetPlayer.playerShirtID, false);

				if (clearPassTarget)
				{
					passTargetPlayer = null;
				}
			}
		}
	}

	private void HidePitchTarget()
	{
		seController.HideTargetPoint();
		usePitchTarget = false;
	}

	/// <summary>
	/// Waits half a second, finds the trail renderer through the hierarchy with null checks if none
	/// is cached, then empties it. Overlapping calls only clear the trail again.
	/// </summary>
	private IEnumerator HideDragLineAfterDelay()
	{
		yield return new WaitForSeconds(0.5f);

		if (line == null)
        {
			GameObject holder = GameObject.Find("PitchHolder");
			if (holder != null)
            {
				Transform PassCircle1 = holder.transform.Find("PassCircle");
				if (PassCircle1 != null)
				{
					Transform TempPassZone_trans = PassCircle1.Find("TempPassZone");
					if (TempPassZone_trans != null)
					{
						Transform SwipeTrail_trans = TempPassZone_trans.Find("SwipeTrail");
						if (SwipeTrail_trans != null)
                        {
							line = SwipeTrail_trans.GetComponent<LineRenderer>();
						}
					}
				}
			}
		}

		if (line != null)
        {
			line.positionCount = 0;
		}
	}

	/// <summary>
	/// Hides every glow first, then walks the abilities; each one overwrites abilitySet and
	/// abilityType, so the last one decides which button handler can use an ability. A glow is lit
	/// only when that slot has a recharge entry below 0.01.
	/// </summary>
	public void SetupButtonAbility(cPlayer playerObject, PlayerAbility[] buttonAbilities)
	{
		HideButtonAbilities();

		for (int i = 0; i < buttonAbilities.Length; i++)
		{
			if (showAbilityGlow)
			{
				abilitySet = buttonAbilities[i];
				abilityType = AbilityCatalogue.GetAbilityTriggerButton(buttonAbilities[i].GetAbilityID());

				if (i < playerObject.abilitiesRecharge.Length && playerObject.abilitiesRecharge[i] < 0.01f)
				{
					string buttonName = string.Empty;

					switch (abilityType)
					{
						case 1:
							buttonName = "ShootButton";
							break;
						case 2:
							buttonName = "PassButton";
							break;
						case 3:
							buttonName = "TackleButton";
							break;
						case 7:
							buttonName = "StandingTackleButton";
							break;
						default:
							break;
					}

					if (buttonName != string.Empty)
					{
						if (buttonName == "PassButton")
						{
							// Glow child indices (5 for pass, 6 for shoot, 3 for the tackle
							// buttons) must match those HideButtonAbilities turns off.
							GameObject.Find(buttonName).transform.GetChild(5).gameObject.SetActive(true);
						}
						else if (buttonName == "ShootButton")
						{
							GameObject.Find(buttonName).transform.GetChild(6).gameObject.SetActive(true);
						}
						else
                        {
							GameObject.Find(buttonName).transform.GetChild(3).gameObject.SetActive(true);
						}						
					}
				}
			}
		}
	}

	/// <summary>
	/// Type 0 matches no button handler, so every handler then sends ability ID -1.
	/// </summary>
	public void ClearButtonAbility()
	{
		abilitySet = null;
		abilityType = 0;
	}

	private void HideButtonAbilities()
	{
		Transform tackleButton = GameObject.Find("TackleButton").transform;
		Transform shootButton = GameObject.Find("ShootButton").transform;
		Transform passButton = GameObject.Find("PassButton").transform;
		Transform standingTackleButton = GameObject.Find("StandingTackleButton").transform;

		tackleButton.GetChild(3).gameObject.SetActive(false);
		standingTackleButton.GetChild(3).gameObject.SetActive(false);
		shootButton.GetChild(6).gameObject.SetActive(false);
		passButton.GetChild(5).gameObject.SetActive(false);
	}

	/// <summary>
	/// The first call waits 0.2 s, then queues a run to its own position. A second call during that
	/// wait, within 0.04 world units of the first press, sets dribbleAbility, so the pending run is
	/// sent with request 1. Later calls during the wait queue nothing of their own.
	/// </summary>
	private IEnumerator DoubleClickRunDetection(Vector3 worldMousePos, int player, int teamID)
	{
		if (!runFirstClick)
		{
			runFirstClick = true;
			originalPress = worldMousePos;

			yield return new WaitForSeconds(0.2f);

			int requestAbility = 0;

			if (dribbleAbility)
			{
				requestAbility = 1;
			}

			actions.AddRun(worldMousePos, player, teamID, requestAbility);

			runFirstClick = false;
			dribbleAbility = false;
		}
		else
		{
			if (Vector3.Distance(originalPress, worldMousePos) < 0.04f)
			{
				dribbleAbility = true;
			}
		}
	}

	/// <summary>
	/// Abandons a gesture from outside: the phase and the holder-drag flag reset and the ghost and
	/// pass zone are hidden, but currentSelectedPlayer stays set.
	/// </summary>
	public void ResetInputPhase()
	{
		inputPhase = PHASE_NO_INPUT;
		draggingPlayerInPossession = false;

		if (currentSelectedPlayer != null)
		{
			seController.HidePlayerGhost(currentSelectedPlayer.playerShirtID);
		}

		seController.HidePassTargetZone();
	}

	/// <summary>
	/// Distance is measured in the user team's frame, with the ball sampled at the same time offset
	/// the tackle handlers use.
	/// </summary>
	public float GetPlayerDistanceToBall(int playerID)
	{
		return seController.sm.match.teams[userTeam].GetPlayerDistance(seController.sm.match.ball
						.getPosition(seController.time - seController.sm.match.time), playerID);
	}

	public float GetDistanceBetweenTwoPoints(v3d pitchPoint1, v3d pitchPoint2)
	{
		return seController.sm.match.teams[userTeam].GetPointDistance(pitchPoint1, pitchPoint2);
	}

	/// <summary>
	/// Turns a ball-holder swipe into a shot or a queued shot. Direction comes from the angle of
	/// the press point seen from the current point, plus 90 degrees. Power comes from swipe speed.
	/// The goal-line y comes from where the line from the player through the pointer crosses pitch
	/// x 51.5.
	/// </summary>
	private void PerformDragShot(bool delayed = false)
	{
		if (InputAllowed(allowSwipeToShoot))
		{
			int direction = 0;

			currentMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			float angle = Mathf.Atan2(originalPressPos.y - currentMousePos.y, originalPressPos.x - currentMousePos.x);
			angle *= (180 / Mathf.PI);
			angle += 90;

			// From a press at (100, 100), a pointer at (200, 300) gives −116.6 + 90 = −26.6, so
			// direction 1; (0, 300) gives +26.6, so direction 2; a straight vertical swipe gives
			// exactly 0, so direction 0.
			if (angle == 0)
			{
				direction = 0;
			}
			if (angle < 0)
			{
				direction = 1;
			}
			if (angle > 0)
			{
				direction = 2;
			}

			float distance = Vector2.Distance(originalPressPos, currentMousePos);
			// Screen speed is clamped to 200..10000 pixels per second and mapped to 0..1; 600
			// pixels in 0.2 s is 3000, giving (3000 − 200) / 9800 ≈ 0.286.
			float speed = distance / dragDuration;

			float maxSpeed = 10000.0f;
			float minSpeed = 200.0f;

			if (speed < minSpeed)
			{
				speed = minSpeed;
			}

			if (speed > maxSpeed)
			{
				speed = maxSpeed;
			}

			float relativeSpeed = (speed - minSpeed) / (maxSpeed - minSpeed);

			// Find goal-y
			v3d playerPosition = seController.sm.match.teams[userTeam].GetPlayerPos(currentSelectedPlayer.playerShirtID);
			v3d shotVector = seController.MouseToPitch(ConvertMouseToWorld(currentMousePos));

			// The y where the player-to-pointer line meets the vertical line x = 51.5, by the
			// two-line intersection formula. For a player at (40, 0) and a pointer at (45, 5), the
			// numerator is −23000 and the denominator −2000, so y = 11.5.
			v3d shotLine1 = new v3d(51.5f, 200.0f, 0.0f);
			v3d shotLine2 = new v3d(51.5f, -200.0f, 0.0f);

			//  Line-line intersection: https://en.wikipedia.org/wiki/Line%E2%80%93line_intersection
			float numerator = (playerPosition.vx * shotVector.vy - playerPosition.vy * shotVector.vx) * (shotLine1.vy - shotLine2.vy);
			numerator -= (shotLine1.vx * shotLine2.vy - shotLine1.vy * shotLine2.vx) * (playerPosition.vy - shotVector.vy);

			float denomenator = (playerPosition.vx - shotVector.vx) * (shotLine1.vy - shotLine2.vy);
			denomenator -= (playerPosition.vy - shotVector.vy) * (shotLine1.vx - shotLine2.vx);

			float pixelTargetY;

			// A zero denominator means the aim line is parallel to the goal line, so the target y
			// falls back to 0.
			if (denomenator == 0.0f)
            {
				pixelTargetY = 0.0f;
            }
            else
            {
				numerator /= denomenator;
				pixelTargetY = numerator;
				if (!seController.IsHome)
				{
					pixelTargetY *= -1.0f;
				}
			}

			// Nothing is sent unless seController says shooting is valid now; a delayed shot
			// stores the relative speed as power and the target y as direction.
			if (seController.IsShootingValidCurrently())
			{
				if (delayed)
				{
					delayedAction = new DelayedAction(DELAYED_SHOOT, currentSelectedPlayer.playerShirtID, relativeSpeed, default, pixelTargetY);
				}
				else
				{
					ShootButtonLogic(true, relativeSpeed, direction, 0, pixelTargetY);
				}
			}
		}
	}

	public void AllowInput(bool allow)
	{
		allowAnyInput = allow;
	}

	/// <summary>
	/// linePoints holds screen positions of the swipe; swipingSegmentDistance is both the start
	/// threshold and the spacing between trail points.
	/// </summary>
	private List<Vector2> linePoints = new List<Vector2>();
	private Vector2 passSpin;
	private float swipingSegmentDistance = 0.02f;

	private void OnGUI()
	{
		ShowDebugInfo();
	}

	/// <summary>
	/// Only resolves seController and reads the current match; no label is drawn from here.
	/// </summary>
	private void ShowDebugInfo()
	{
		if (seController == null && GameObject.Find("PitchHolder") != null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		if (seController != null)
		{
			cMatch m = seController.sm.match;
		}
	}

	/// <summary>
	/// Draws each label at the running posY and moves posY down by its height, so calls stack top
	/// to bottom.
	/// </summary>
	private void DrawGUIText(string text, int height = 20)
	{
		GUI.Label(new Rect(4.0f, posY, 400.0f, height), text);
		posY += height;
	}

	int posY;

	/// <summary>
	/// The marker is always drawn; the text appears only when the flag is true.
	/// </summary>
	private void DrawGUIBool(string text, bool var, int height = 20)
	{
		if (var)
		{
			GUI.Label(new Rect(4.0f, posY, 400.0f, height), " > " + text);
		}
		else
		{
			GUI.Label(new Rect(4.0f, posY, 400.0f, height), " > ");
		}
		posY += height;
	}

	/// <summary>
	/// Collapses consecutive entries with the same action and ability flag into one line with a
	/// count, among entries from the last 10 seconds. For A, A, B: index 0 matches the next entry
	/// and is held back with count 2; index 1 differs from B and prints "A x2"; index 2 resets the
	/// count and, as the last entry, prints "B x1".
	/// </summary>
	private void DrawPreviousActions()
	{
		DrawGUIText("PREVIOUS ACTIONS", 20);

		int currentActionCount = 1;

		bool logAction = true;

		float[] recorderPrev;
		float[] recorderNext;

		bool hasDifferentAction = false;

		bool lastActionTriggered = false;

		for (int i = 0; i < actionRecorder.Count; i++)
		{
			logAction = true;

			recorderPrev = actionRecorder[i];

			if (i + 1 != actionRecorder.Count)
            {
				recorderNext = actionRecorder[i + 1];
			}
			else
            {
				recorderNext = actionRecorder[i];
				lastActionTriggered = true;
			}

			if (hasDifferentAction)
			{
				currentActionCount = 1;
				hasDifferentAction = false;
			}


			if (recorderNext[0] == recorderPrev[0] && recorderNext[1] == recorderPrev[1])
			{
				if (!lastActionTriggered)
				{
					currentActionCount++;
					logAction = false;
				}
			}
			else
            {
				hasDifferentAction = true;
			}

			if (recorderPrev[2] > currentTime - 10.0f)
			{
				if (i == actionRecorder.Count - 1)
				{
					if (!logAction)
					{
						logAction = true;
					}
				}

				string actionName = string.Empty;

				// Numeric action codes map to display names; any other code prints "UNKNOWN".
				switch((int)recorderPrev[0])
				{
					case 7: actionName = "ABILITY"; break;
					case 3: actionName = "MARK"; break;
					case 1: actionName = "PASS"; break;
					case 4: actionName = "QUICK_PASS"; break;
					case 9: actionName = "PAUSE"; break;
					case 2: actionName = "RUN"; break;
					case 5: actionName = "SHOOT"; break;
					case 8: actionName = "TACKLE"; break;
					case 6: actionName = "SLIDE"; break;
					case 10: actionName = "PASS_BOOST"; break;
					default: actionName = "UNKNOWN"; break;
				}

				string abilityStr = "NO";
				if (recorderPrev[1] == 1)
				{
					abilityStr = "YES";
				}

				if (logAction)
				{
					DrawGUIText(actionName + " x" + currentActionCount + ",    " + abilityStr);
				}

			}
		}
	}

	/// <summary>
	/// The oldest entry is removed only when the count is over 20 before adding, so the list can
	/// hold 21 entries.
	/// </summary>
	public void AddActionToRecorder(int actionID, int abilityRequested)
	{
		if (actionRecorder.Count > 20)
		{
			actionRecorder.RemoveAt(0);
		}

		actionRecorder.Add(new float[] { actionID, abilityRequested, currentTime });
	}

	/// <summary>
	/// Derives all possession flags from the match state each frame; Update and the press branch
	/// call it so later code sees the current selection and ball state.
	/// </summary>
	private void UpdatePitchControlStates()
	{
		if (seController == null && GameObject.Find("PitchHolder") != null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		if (seController != null)
		{
			if (seController.sm.match.teamInPlay == userTeam)
			{
				if (seController.sm.match.playerOnBall == 1)
				{
					playerSelected = false;
				}

				if (currentSelectedPlayer != null)
				{
					if (currentSelectedPlayer.playerShirtID == seController.sm.match.playerOnBall)
					{
						playerOnBallSelected = true;
					}
					else
					{
						currentMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

						if (PlayerPrefs.GetInt("Controls") != 0)
						{
							ShowPlayerHighlight();
						}

						playerOnBallSelected = false;
					}
				}
				else
				{
					playerOnBallSelected = false;
				}

				// When possession stays with the user team, the next-receiver flag compares
				// against nextPlayerOnBall and the keeper is not collecting. Otherwise the keeper
				// counts as collecting when the next player on the ball is shirt 1.
				if (seController.sm.match.teamInPlay == seController.sm.match.nextTeamInPlay)
				{
					if (currentSelectedPlayer != null)
					{
						playerNextOnBallSelected = currentSelectedPlayer.playerShirtID == seController.sm.match.nextPlayerOnBall;
					}
					else
					{
						playerNextOnBallSelected = false;
					}

					keeperCollecting = false;
				}
				else
				{
					if (seController.sm.match.nextTeamInPlay == userTeam)
					{
						if (currentSelectedPlayer != null)
						{
							playerNextOnBallSelected = currentSelectedPlayer.playerShirtID == seController.sm.match.nextPlayerOnBall;
						}
						else
						{
							playerNextOnBallSelected = false;
						}
					}
					else
					{
						playerNextOnBallSelected = false;
					}

					if (seController.sm.match.nextPlayerOnBall == 1)
					{
						keeperCollecting = true;
					}
					else
					{
						keeperCollecting = false;
					}
				}

				// Cleared on every frame the user team has the ball, so override-bar choices
				// survive only during the opponent's possession.
				seController.barOverridingPlayerNum = 0;
			}
			else
			{
				keeperCollecting = false;
				playerOnBallSelected = false;
				playerSelected = false;
			}

			// With the same team in play now and next, the ball is loose only when the next player
			// differs: holder 7 and next 7 is held, next 9 is loose. The arena-wall state, or a
			// change of team, always counts as loose.
			if (seController.sm.match.teamInPlay == seController.sm.match.nextTeamInPlay)
			{
				freeBall = seController.sm.match.nextPlayerOnBall != seController.sm.match.playerOnBall;

				if (seController.sm.match.engineState == engineStates.ARENA_WALL || seController.sm.match.nextEngineState == engineStates.ARENA_WALL)
				{
					freeBall = true;
				}
			}
			else
			{
				freeBall = true;
			}
		}
	}

	public bool IsKeeperCollecting()
	{
		return keeperCollecting;
	}

	/// <summary>
	/// A gesture needs its own flag, the master flag, and neither tutorial delay active.
	/// </summary>
	private bool InputAllowed(bool input)
	{
		return input && allowAnyInput && !tutDelay && !tutTextDelay;
	}

	/// <summary>
	/// No selection counts as the keeper, so callers skip ghost and run logic when nothing is
	/// selected.
	/// </summary>
	private bool IsKeeperCurrentPlayer()
	{
		bool keeper = true;

		if (currentSelectedPlayer != null)
		{
			keeper = currentSelectedPlayer.isKeeper;
		}

		return keeper;
	}

	/// <summary>
	/// Over formation slots 2 to 5, picks the largest start x multiplied by goalDirection and
	/// returns that slot's player number. With direction −1 and start x values 10, −20, 5, −30, the
	/// products are −10, 20, −5 and 30, so slot 5 wins; if none exceeds −100, slot 0's player is
	/// returned.
	/// </summary>
	public int getForwardPlayer()
	{
		cTeam t = seController.sm.match.teams[userTeam];

		int direction = t.goalDirection;

		float xPos = -100f;
		int lastForwardPlayer = 0;

		for (int i = 2; i < 6; i++)
		{
			if (t.teamPos[i].startPosition.vx * direction > xPos)
			{
				xPos = t.teamPos[i].startPosition.vx * direction;
				lastForwardPlayer = i;
			}
		}

		return t.teamPos[lastForwardPlayer].playerNum;
	}

	public bool IsFreeBall()
    {
		return freeBall;
	}
}
