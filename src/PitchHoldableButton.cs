/*
 * Turns press, hold and release on a UI button into a shoot, pass or tackle command for
 * PitchInputHandler. Pointer events only set flags. Update times the press, fills the power gauge
 * while it is held and ends the hold on its own after maxHoldTime. On release it calls
 * ButtonReleased, which sends the fill amount, a shot direction and whether the ability was
 * triggered. A second press that starts during the short window after a quick tap counts as a
 * double tap and sends activated as 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PitchHoldableButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	//Define what the button does by clicking it
	public int buttonType;
	public bool chargable = true;
	/// <summary>
	/// Values of buttonType; each one selects one PitchInputHandler call in ButtonReleased.
	/// </summary>
	private const int BUTTON_SHOOT = 0;
	private const int BUTTON_PASS = 1;
	private const int BUTTON_STANDING_TACKLE = 2;
	private const int BUTTON_SLIDING_TACKLE = 3;

	private Vector2 startMousePos;
	private Vector2 endMousePos;

	private float holdDeadzone = 0.2f;
	/// <summary>
	/// How far, in pixels from the press point, the pointer must move before a drag changes the
	/// shot angle.
	/// </summary>
	private float dragDeadzone = 5f;
	
	private float maxHoldTime = 1f;

	private float shootMaxAngle = 45f;

	/// <summary>
	/// Both values are in seconds: a press shorter than holdDelay counts as a tap, and
	/// doubleTapDelay is how long a tap waits for a second press.
	/// </summary>
	private float holdDelay = 0.01f;
	private float doubleTapDelay = 0.01f;

	private Image powerGauge;
	private Transform directionArrow;

	private PitchInputHandler pitchInput;

	private SeController seController;

	private PlayerDetailsCircleController playerCircle;


	private float timeSinceHoldDetected;
	private float timeDelay;

	private float waitTime;

	/// <summary>
	/// pressed lasts from pointer down until the hold ends, and released stays set until Update has
	/// handled the release. waiting marks a tap that is waiting for a second press, and wasWaiting
	/// marks that the second press came.
	/// </summary>
	private bool pressed;
	private bool waiting;
	private bool wasWaiting;

	private bool held;
	private bool released;

	private float percentageFilled;
	private float angle;

	private float powerCircleOnPlayer;

	private int direction;


	// Use this for initialization
	void Start () {
		pitchInput = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();

		if(chargable)
		{
			powerGauge = transform.Find("ForegroundGauge").GetComponent<Image>();
		}

		if(buttonType == BUTTON_SHOOT)
		{
			directionArrow = transform.Find("Arrow");
		}
	}

	void Update()
	{


		// The lookup is retried each frame until PitchHolder exists.
		if(seController == null && GameObject.Find("PitchHolder") != null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		if(pressed)
		{
			waitTime = waitTime + Time.deltaTime;

			if(waitTime >= holdDelay)
			{
				timeSinceHoldDetected = timeSinceHoldDetected + Time.deltaTime;

				// During the second press of a double tap, a non-chargable button skips the gauge
				// update.
				if(!waiting || chargable)
				{
					ButtonHeld();
				}

				if(buttonType == BUTTON_SHOOT)
				{
					ShotAngleLogic();
				}

				// A second press ends on the first frame its hold is detected, so a double tap
				// gets at most one frame of charge.
				if(waiting)
				{
					StopHoldingButton();
					waiting = false;
				}
				else if(timeSinceHoldDetected > maxHoldTime)
				{
					StopHoldingButton();
				}
			}
		}

		if(released)
		{
			// The tap-then-press case sends the command with the ability flag set.
			if(wasWaiting)
			{
				//Use ability, and carry on
				ButtonReleased(true);

				waiting = false;
				wasWaiting = false;
			}
			else if(waitTime < holdDelay)
			{
				//We did release during the hold - wait to see if we press again...
				timeDelay = timeDelay + Time.deltaTime;
				waiting = true;

				// Once timeDelay passes doubleTapDelay, the quick tap is sent without the ability.
				// Until then released stays true, so this branch runs again next frame.
				if(timeDelay > doubleTapDelay)
				{
					ButtonReleased(false);
					waiting = false;
				}
			}
			else
			{
				ButtonReleased(false);
			}
		}


	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		StartHoldingButton();
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		// The hold may already have been ended automatically; only release a press still in progress.
		if(pressed)
		{
			StopHoldingButton();
		}
	}


	/// <summary>
	/// Resets the timers and fill for a new press and records the start point used by
	/// ShotAngleLogic. If a tap is still waiting, this press becomes the second half of a double
	/// tap.
	/// </summary>
	public void StartHoldingButton()
	{
		pressed = true;
		released = false;

		if(waiting)
		{
			wasWaiting = true;
		}


		percentageFilled = 0f;
		timeDelay = 0f;
		timeSinceHoldDetected = 0f;
		waitTime = 0f;

		pitchInput.buttonElementBeingDragged = true;

		startMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}

	public void StopHoldingButton()
	{
		pressed = false;
		released = true;

		// Only the first stop after a press clears the drag flag and records the end point.
		if(pitchInput.buttonElementBeingDragged)
		{
			pitchInput.buttonElementBeingDragged = false;

			endMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}

	}


	public void ButtonHeld()
	{
		// The fill grows linearly to 1 over maxHoldTime, e.g. holding for 0.5 s gives 0.5; longer
		// holds stay at 1.
		percentageFilled = timeSinceHoldDetected / maxHoldTime;

		if(percentageFilled > 1)
		{
			percentageFilled = 1f;
		}

		if(powerGauge != null)
		{
			powerGauge.fillAmount = percentageFilled;
		}

		//For the player with the ball!
		if(seController != null)
		{
			int whichSide = 0;

			if(!seController.IsHome)
			{
				whichSide = 1;
			}


			int individualWithBall = seController.GetPlayerOnBall();

			// Only player indices above 0 count as holding the ball.
			if(individualWithBall > 0)
			{
				playerCircle = seController.GetDetailsController(individualWithBall, whichSide);
			}

		}

	}

	public void ShotAngleLogic()
	{
		Vector2 currentMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		float currentDist = Vector2.Distance(startMousePos, currentMousePos);

		// Within 5 pixels of the press point the angle is 0 (straight); beyond that the drag snaps
		// to plus or minus shootMaxAngle.
		if(currentDist > dragDeadzone)
		{
			//Dragging rotation!
			angle = Mathf.Atan2(startMousePos.y - currentMousePos.y, startMousePos.x - currentMousePos.x);
			
			// The angle is converted to degrees and offset by 90. Dragging down 50 pixels gives
			// atan2(50, 0) = 90, plus 90 is 180, so the result is +45. Dragging up gives -90 plus
			// 90, which is 0; that is not above 0, so the result is -45.
			angle = angle * 180 / (Mathf.PI) + 90f;
			
			if(angle > 0)
			{
				angle = shootMaxAngle;
			}
			else
			{
				angle = -shootMaxAngle;
			}
			
			//Also rotate the target arrow...!
			
			Vector3 arrowAngle = directionArrow.localEulerAngles;
			
			arrowAngle.z = angle;

			directionArrow.localEulerAngles = arrowAngle;
		}
		else
		{
			angle = 0f;
		}
	}

	public void ButtonReleased(bool useAbility)
	{
		
		int activated = 0;

		if(useAbility)
		{
			activated = 1;
		}

		switch(buttonType)
		{
		case BUTTON_SHOOT:

			// Direction codes are 0 for straight, 1 for a positive angle and 2 for a negative
			// angle.
			if(angle == 0)
			{
				direction = 0;
			}
			if(angle > 0)
			{
				direction = 1;
			}
			
			if(angle < 0)
			{
				direction = 2;
			}
			
			pitchInput.ShootButtonLogic(false, percentageFilled, direction, activated, 0f);
			
			break;
		case BUTTON_PASS:
		
			pitchInput.PassButtonLogic(percentageFilled, activated);

			break;
		case BUTTON_STANDING_TACKLE:
			
			pitchInput.StandingTackleButtonLogic(activated);
			
			break;
		case BUTTON_SLIDING_TACKLE:
			
			pitchInput.TackleButtonLogic(activated);
			
			break;
		}


		
		// Chargable buttons empty the gauge and the ball holder's power bar after sending;
		// percentageFilled is already 0 when it is passed to SetPowerBarFill.
		if(chargable)
		{
			percentageFilled = 0f;
			powerGauge.fillAmount = 0f;


			//Update players power bar
			//For the player with the ball!
			if(seController != null)
			{
				int whichSide = 0;

				if(!seController.IsHome)
				{
					whichSide = 1;
				}
				
				
				int individualWithBall = seController.GetPlayerOnBall();
				
				if(individualWithBall > 0)
				{
					playerCircle = seController.GetDetailsController(individualWithBall, whichSide);

					playerCircle.SetPowerBarFill(percentageFilled);
				}
				
			}
		}
		
		// Clearing this stops Update from sending the command again next frame.
		released = false;
	}
}
