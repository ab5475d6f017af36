/*
 * Runs the countdown circle for shots and tactics changes. StartTimer sets the length and shows
 * the timer. Update counts down, shows rounded seconds and sets the fill to the fraction of time
 * left. At zero it stops, hides the swingometer arrow given through SetSwingometer, and starts
 * SeController's timeout actions if the shooting camera is still enabled. In tactics mode, the
 * change-tactics button is hidden once less than 2 seconds remain. Start must find the child Text
 * and Image before StartTimer or Update use them.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseTimerController : MonoBehaviour {
	private float totalTime;
	private float currentTime;
	private bool countdown = false;
	private float displayTime = 0.0f;
	
	private Text circleText;
	private Image CircleImage;
	private Color topCircleColour;
	
	private bool yourTeam = false;
	private bool home = false;
	public bool tacticsTimer = false;

	public bool tutorial = false;

	private SwingometerController swingController;

	// Use this for initialization
	void Start () {
		// The Text and Image are cached only when a TimerText child exists, and a TimerFill child
		// is expected alongside it.
		if (this.transform.Find("TimerText") != null) {
			circleText = this.transform.Find("TimerText").GetComponent<Text>();
			CircleImage = this.transform.Find("TimerFill").GetComponent<Image>();
		}
	}

	// Update is called once per frame
	void Update () {
		if(countdown) {
			if(currentTime > 0.0f) {
				currentTime -= Time.deltaTime;
				// Adding 0.40 before rounding shows 1.2 s as 2 and 0.05 s as 0.
				circleText.text = Mathf.Round(currentTime + 0.40f).ToString();
				if(home) {
					CircleImage.fillAmount = (currentTime / totalTime);
				}
				else {
					CircleImage.fillAmount = (currentTime / totalTime);
				}

				if(tacticsTimer) {
					// Clearing tacticsTimer makes the lookup and hide run only once per tactics
					// timer.
					if(currentTime < 2) {
						// Hide tactics button and the bar
						MatchTacticsController matchTactics = GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots/PlayerCardBar/ChangeTacticsButton").GetComponent<MatchTacticsController>();
						matchTactics.HideTacticsButton(true);
						tacticsTimer = false;
					}
				}
			}
			else {
				// This clamps the overshoot from the last subtraction, so GetCurrentTime returns 0
				// rather than a negative value.
				currentTime = 0.0f;
				countdown = false;
				if(swingController != null) {
					swingController.HideArrowAndDisableShoot();
				}
				// See if we are still in the shoot mode, if we are then tell it to start the timeout actions
				if (GameObject.Find ("PitchHolder").GetComponent<SeController> ().GetShootingCamera ().enabled) {
					GameObject.Find ("PitchHolder").GetComponent<SeController> ().doTimeoutActions ();
				}
			}
		}
	}

	public void SetCircleColour(Color colour) {
		topCircleColour = colour;
	}

	public void StartTimer(bool yourTeamShooting, bool isHome, float length = 2.5f) {
		countdown = true;
		if (tutorial) {
			length = 20.0f;
		}
		// This check comes after the tutorial one, so penalties override the 20 s tutorial length.
		if (GameObject.Find ("PitchHolder").GetComponent<SeController> ().penaltiesStarted) {
			length = 5.0f;
		}
		currentTime = length;
		totalTime = length;
		yourTeam = yourTeamShooting;
		home = isHome;

		// Only the opponent's timer takes the colour from SetCircleColour; your own keeps the
		// Image's current colour.
		if (!yourTeam) {
			CircleImage.color = topCircleColour;
		}
		// The fill resets to 0 when home and yourTeam differ. Update overwrites it with the
		// remaining fraction on the next frame.
		if (home) {
			if(!yourTeam) {
				CircleImage.fillAmount = 0;
			}
		}
		else {
			if(yourTeam) {
				CircleImage.fillAmount = 0;
			}
		}
		// With a CanvasGroup the timer is shown through alpha; otherwise the GameObject is
		// activated. StopTimer mirrors this.
		if (this.transform.GetComponent<CanvasGroup> () == null) {
			this.transform.gameObject.SetActive (true);
		} else {
			this.transform.GetComponent<CanvasGroup>().alpha = 1.0f;
		}

	}

	public void StartTutorialLongTimer (){
		// Clearing tutorial first stops StartTimer from replacing the 10 s length with 20 s.
		tutorial = false;
		StartTimer(true,true,10.0f);
	}

	public void StopTimer(bool hide = true) {
		countdown = false;
		if (hide) {
			if (this.transform.GetComponent<CanvasGroup> () == null) {
				this.transform.gameObject.SetActive (false);
			} else {
				this.transform.GetComponent<CanvasGroup>().alpha = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// This leaves colour, fill and visibility unchanged, unlike StartTimer.
	/// </summary>
	public void StartTacticsTimer(float length) {
		countdown = true;
		currentTime = length;
		totalTime = length;
		tacticsTimer = true;
	}

	public void UpdateTacticsTimer(float timeRemaining) {
		// totalTime stays the same, so the fill stays relative to the original length.
		currentTime = timeRemaining;
	}
	
	public bool IsCounting() {
		return countdown;
	}

	public float GetCurrentTime() {
		return currentTime;
	}

	public void SetSwingometer(SwingometerController controllerRef) {
		swingController = controllerRef;
	}
}
