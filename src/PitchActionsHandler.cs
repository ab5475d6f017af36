using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns pitch input into action messages sent to the server. The ACTION constants are the action
/// codes used in those messages.
/// </summary>
public class PitchActionsHandler : MonoBehaviour
{
    public const int ACTION_PASS = 1;
    public const int ACTION_RUN = 2;
    public const int ACTION_MARK = 3;
    public const int ACTION_QUICK_PASS = 4;
    public const int ACTION_SHOOT = 5;
    public const int ACTION_TACKLE = 6;
    public const int ACTION_ABILITY = 7;
    public const int ACTION_STANDING_TACKLE = 8;
    public const int ACTION_REQUEST_SHOT = 9;
    public const int ACTION_PASS_BOOST = 10;
    public const int ACTION_TACTICS_PAUSE = 11;
    public const int ACTION_SAVE = 12;

    private SeController seController;
    private PhotonMultiplayer multiplayer;
    private AbilityButtonController abilitiesButtons;

    // Added so when requests are made, an atribute is added on the next action
    public int requestedAbilityType = -1; // -1 is none, 0 is pass, 1 is shoot
    public int requestedAbilityID = -1; // -1 is none

    // List of pitch actions
    private List<PitchAction> actionQueue = new List<PitchAction> { };
    private List<PitchAction> actionArchive = new List<PitchAction> { };

    // Use this for initialization
    void Start()
    {
        multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
    }

    // Get queued actions
    public List<PitchAction> GetActionQueue()
    {
        return actionQueue;
    }

    // Get archived actions
    public List<PitchAction> GetActionArchive()
    {
        return actionArchive;
    }

    public void AddActionToQueue(PitchAction newAction)
    {
        actionQueue.Add(newAction);
    }

    //////////////////// Action commands ////////////////////

    public void AddRun(Vector2 endPoint, int player, int team, int requestAbility = -1)
    {
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        // Run commands are ignored during a shoot pause. The pass and shot commands have no such
        // check.
        if (!seController.IsInShootPause())
        {
            PitchAction newAction = new PitchAction();

            // Mouse to pitch
            v3d pitchPos = seController.MouseToPitch(new Vector3(endPoint.x, endPoint.y, 0f));

            // keep player onside when 1st to receive ball.
            if (seController.sm.match.playerOnBall == 1)
            {
                // When playerOnBall is 1, the pitch x is capped at -3 so the run target stays
                // onside.
                if (pitchPos.vx > -3.0f)
                {
                    pitchPos.vx = -3.0f;
                }
            }
            // If not home team then reverse the position
            if (!seController.IsHome)
            {
                // Coordinates are sent from the home side's view, so the away side mirrors both
                // axes.
                pitchPos.vx *= -1f;
                pitchPos.vy *= -1f;
            }

            // Send to the server now, not queued on the client.
            multiplayer.SendActionMessage(ACTION_RUN, player, 0, pitchPos.vx, pitchPos.vy, 0, requestAbility, 0, 0);
        }
    }


    /// <summary>
    /// The pass code is sent as ACTION_PASS. Here the ability flag is
    /// the requestAbility argument, not the pending request.
    /// </summary>
    public void AddPass(Vector2 endPoint, int player, int team, int abilityID, Vector2 spin, int power = 0, int requestAbility = -1)
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

		// Mouse to pitch
		v3d pitchPos = seController.MouseToPitch(new Vector3(endPoint.x, endPoint.y, 0f));
		
		// If not home team then reverse the position
		if(!seController.IsHome) {
			pitchPos.vx *= -1f; 
			pitchPos.vy *= -1f;
		}
		
		// Send Pass message
		multiplayer.SendActionMessage(ACTION_PASS,player,power,pitchPos.vx,pitchPos.vy,0,requestAbility,spin.x,spin.y);
	}

    /// <summary>
    /// This uses the same code as a plain pass, with the receiver in the sixth argument. It always
    /// sends -1 as the ability flag.
    /// </summary>
    public void AddTargettedPass(Vector2 endPoint, int player, int passReceiver, int team, int abilityID, int power = 0, int requestAbility = 0)
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

        // Mouse to pitch
        v3d pitchPos = seController.MouseToPitch(new Vector3(endPoint.x, endPoint.y, 0f));

        // If not home team then reverse the position
        if (!seController.IsHome)
        {
            pitchPos.vx *= -1f;
            pitchPos.vy *= -1f;
        }

        // Send Pass message
        multiplayer.SendActionMessage(ACTION_PASS, player, power, pitchPos.vx, pitchPos.vy, passReceiver, -1, 0, 0);
    }

    public void AddQuickPass(int player, int team, int abilityID, int power = 0, int requestAbility = 0)
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

        // Send Quick Pass message
        multiplayer.SendActionMessage(ACTION_QUICK_PASS, player, power, 0, 0, 0, CheckIfAbilityOnNextAction());
    }

    /// <summary>
    /// Sends a shot request rather than a shot, passing requestAbility directly. It leaves any
    /// pending ability request in place.
    /// </summary>
    public void AddShotRequest(int player, int team, int abilityID = 0, int power = 0, int direction = 0, int requestAbility = -1, float targetY = 0.0f)
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

        seController.shootingPlayer = player;

        // Send Shoot message
        multiplayer.SendActionMessage(ACTION_REQUEST_SHOT, player, power, 0, targetY, direction, requestAbility);

        seController.HidePassTargetZone();
    }

    public void AddShot(int player, int team, int abilityID = 0, int power = 0, int direction = 0, int requestAbility = 0, float targetY = 0.0f)
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

        seController.shootingPlayer = player;

        // Send Shoot message
        multiplayer.SendActionMessage(ACTION_SHOOT, player, power, 0, targetY, direction, CheckIfAbilityOnNextAction());
    }

    public void AddSwipeShot(int player, int team, SwingometerController.ShotInfo shotInfo, int abilityID = 0, int requestAbility = 0)
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

        seController.shootingPlayer = player;

        // Send Shoot message using power, height, direction and spin
        multiplayer.SendActionMessage(ACTION_SHOOT, player, (int)shotInfo.power, shotInfo.height, shotInfo.direction, 0, CheckIfAbilityOnNextAction(), shotInfo.spinX, shotInfo.spinY);
    }

    public void AddSwipeSave(int player, int team, SwingometerController.SaveInfo saveInfo, int abilityID = 0, int requestAbility = 0)
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

       
        seController.shootingPlayer = player;
 
        // Send save message
        multiplayer.SendActionMessage(ACTION_SAVE, player, (int)saveInfo.amount, 0, saveInfo.direction, 0, CheckIfAbilityOnNextAction());
    }

    public void AddTackle(int player, int team, int abilityID, int requestAbility = 0)
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

        // Send tackle message
        multiplayer.SendActionMessage(ACTION_TACKLE, player, abilityID, 0, 0, 0, CheckIfAbilityOnNextAction());
    }

    public void AddStandingTackle(int player, int team, int abilityID, int requestAbility = 0)
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

        // Send standing tackle message
        multiplayer.SendActionMessage(ACTION_STANDING_TACKLE, player, 0, 0, 0, 0, CheckIfAbilityOnNextAction());
    }

    public void AddAbility(int player, int team, int abilityID, int requestAbility = 0 )
    {
        // Create new pitch action
        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        PitchAction newAction = new PitchAction();

        // Send ability message
        multiplayer.SendActionMessage(ACTION_ABILITY, player, 0, 0, 0, abilityID, CheckIfAbilityOnNextAction());
    }

    public void AddPassBoost(int player)
    {
        // Send pass boost message
        multiplayer.SendActionMessage(ACTION_PASS_BOOST, player, 0, 0, 0, 0, CheckIfAbilityOnNextAction());
    }

    // Clear queued pitch actions and remove ghosts
    public void ClearActions()
    {
        // Clearing the queue also clears every ghost, so the two stay in step.
        actionQueue.Clear();

        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        seController.ClearAllGhosts();
    }

    // Remove singular action from queue
    public void RemoveAction(PitchAction actionBeingRemoved)
    {
        actionQueue.Remove(actionBeingRemoved);

        // Get scene stuff if not already got
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }

        seController.HidePlayerGhost(actionBeingRemoved.playerID);
    }

    private void QueueAction(PitchAction action)
    {
        // Get local player object
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        GameObject netPlayer = GameObject.Find("NetworkedPlayer(Clone)" + gm.gameData.clubData.clubID);
    }

    public void SetTargetPlayerAction(int playerid, int requestAbility = -1)
    {
        multiplayer.SendPassTargetPlayer(playerid,requestAbility);
    }

    public void SetShootAbilityUsed()
    {
        multiplayer.SetShootAbilityUsed();
    }

    /// <summary>
    /// Returns 1 once per request and then resets both fields, so only the next action carries the
    /// ability. Returns -1 when nothing is pending.
    /// </summary>
    public int CheckIfAbilityOnNextAction()
    {
        // Added to request a ability on next action request
        if (requestedAbilityType == -1)
        {
            return -1;
        }
        requestedAbilityType = -1;
        requestedAbilityID = -1;
        return 1;
    }

    public void SendTacticsPauseRequest()
    {
        multiplayer.SendTacticsPause();
    }

    public void SendNewTacticsLineup(GameData data)
    {
        multiplayer.SendNewTactics(data);
    }
}
