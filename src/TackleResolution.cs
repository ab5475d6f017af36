/*
 * Runs the on-screen tackle contest between two players. SetTackling stores a TackleInfo and shows
 * the bars, Update grows the pitch bars and the bottom progress bars from zero toward
 * weight-scaled goals as time passes, and StopTackling plays the result animation through
 * SeController and hides everything again. Start must run first, because it caches the sprites,
 * texts and particle systems that the other methods use; SeController and AbilityButtonController
 * are looked up by name the first time they are needed. In tutorial mode time runs at half speed,
 * the bars wait for StartBarsMoving, and the contest is not ended by the slow-tackle state.
 */
using UnityEngine;
using UnityEngine.UI;

public class TackleResolution : MonoBehaviour {

	private SpriteRenderer leftBarImage;
	private SpriteRenderer rightBarImage;
	private Text leftBarText;
	private Text rightBarText;
	private GameObject tackleBarOnPitch;

	private Transform tackleBarTransform;

	private Transform bottomBar;
	private SpriteRenderer bottomBarLeft;
	private SpriteRenderer bottomBarRight;
	private ParticleSystem leftParticles;
	private ParticleSystem rightParticles;

	private SeController seController;
	private AbilityButtonController abilityButtonController;

	private TackleInfo tackle;
	private bool tackling = false;
	private float currentTime;

	public bool tutorialMode = false;

	private Transform attrBar;
	private Text yourTeamAttrText;
	private Text yourTeamAttrVal;
	private Text oppTeamAttrText;
	private Text oppTeamAttrVal;

	/// <summary>
	/// Prefixes joined with suffixes such as "Box" to form child names, e.g. "AttrLeftBox".
	/// </summary>
	private const string left = "AttrLeft";
	private const string right = "AttrRight";
	private string topLeft = "AttrTopLeft";
	private string bottomLeft = "AttrBottomLeft";
	private string topRight = "AttrTopRight";
	private string bottomRight = "AttrBottomRight";

	void Start () {

		// The bar sprites and boxes live under the first child of this object's first child.
		tackleBarTransform = transform.GetChild (0).GetChild (0);

		leftBarImage = tackleBarTransform.Find ("BarLeft").GetComponent<SpriteRenderer> ();
		rightBarImage = tackleBarTransform.Find ("BarRight").GetComponent<SpriteRenderer> ();

		leftBarText = tackleBarTransform.Find ("LeftBox/" + left + "Box").GetChild (0).GetComponent<Text> ();
		rightBarText = tackleBarTransform.Find ("RightBox/" + right + "Box").GetChild (0).GetComponent<Text> ();
	
		tackleBarOnPitch = gameObject;

		bottomBar = GameObject.Find ("MatchCanvas").transform.Find ("HomeMatchSlots").Find ("PlayerCardBar").Find ("TackleBar");
		bottomBarLeft = bottomBar.Find ("LeftTackleBar").Find ("ProgressBar").GetComponent<SpriteRenderer> ();
		bottomBarRight = bottomBar.Find ("RightTackleBar").Find ("ProgressBar").GetComponent<SpriteRenderer> ();

		attrBar = bottomBar.transform.parent.Find ("TackleAttributeInfo");
		yourTeamAttrText = attrBar.Find (topLeft + "Text").GetComponent<Text> ();
		yourTeamAttrVal = attrBar.Find ("AttrLeftBox").Find ("AttrLeftVal").GetComponent<Text> ();
		oppTeamAttrText = attrBar.Find (topRight + "Text").GetComponent<Text> ();
		oppTeamAttrVal = attrBar.Find ("AttrRightBox").Find ("AttrRightVal").GetComponent<Text> ();

		leftParticles = bottomBar.Find ("LeftTackleBar").Find ("AbilityParticles").GetComponent<ParticleSystem> ();
		rightParticles = bottomBar.Find ("RightTackleBar").Find ("AbilityParticles").GetComponent<ParticleSystem> ();
	}

	void Update () {
		if (tackling && tackle != null) {
			if(tutorialMode) {
				// Tutorial contests fill at half speed, so a 1.5 s tackle takes 3 s of real time.
				currentTime += Time.deltaTime / 2;
			} else {
				currentTime += Time.deltaTime;
			}

			if (seController == null) {
				seController = GameObject.Find ("PitchHolder").GetComponent<SeController> ();
			}

			// Outside the tutorial, the contest ends as soon as SeController leaves its
			// slow-tackle state, whatever the bars have reached.
			if (!seController.slowTackleState && !tutorialMode) {
				StopTackling ();
			} else {
				if (seController == null) {
					seController = GameObject.Find ("PitchHolder").GetComponent<SeController> ();
				}

				seController.UpdateTackleBarLocation (tackle.homePlayer, tackle.awayPlayer);

				// Fraction of the contest elapsed. Mathf.Lerp clamps it to 0..1, so the bars stop
				// at their goals after timeToComplete. Example: 0.75 s of 1.5 s gives 0.5, and a
				// home weight of 1 gives a left bar of 79.3 × 0.5 = 39.65.
				float timeElapsed = currentTime / tackle.timeToComplete;

				float barValueLeft = leftBarImage.size.x;
				float barValueLeftGoal = tackle.finalHomeWeight * 79.3f;
				barValueLeft = Mathf.Lerp (0, barValueLeftGoal, timeElapsed);
				leftBarImage.size = new Vector2 (barValueLeft, leftBarImage.size.y);

				float barValueRight = rightBarImage.size.x;
				float barValueRightGoal = tackle.finalAwayWeight * 79.3f;
				barValueRight = Mathf.Lerp (0, barValueRightGoal, timeElapsed);
				// The right bar is given the negated width, mirroring the left bar's size.
				rightBarImage.size = new Vector2 (-barValueRight, rightBarImage.size.y);

				float bottomBarValueLeft = bottomBarLeft.size.x;
				// The bottom bars use a larger factor than the pitch bars, so the default weights
				// 1 and 0.4 end at 87.5 and 35.
				float bottomBarValueLeftGoal = tackle.finalHomeWeight * 87.5f;
				bottomBarValueLeft = Mathf.Lerp (0, bottomBarValueLeftGoal, timeElapsed);
				bottomBarLeft.size = new Vector2 (bottomBarValueLeft, bottomBarLeft.size.y);

				float bottomBarValueRight = bottomBarRight.size.x;
				float bottomBarValueRightGoal = tackle.finalAwayWeight * 87.5f;
				bottomBarValueRight = Mathf.Lerp (0, bottomBarValueRightGoal, timeElapsed);
				bottomBarRight.size = new Vector2 (-bottomBarValueRight, bottomBarRight.size.y);
			}
		}
	}

	public void SetTackling(TackleInfo tackleInfo) {
		// A second call during a contest swaps in the new TackleInfo without resetting
		// currentTime. The bars carry on at the same elapsed fraction toward the new goals, and
		// the ability bounce plays.
		if (tackling) {			
			tackle = tackleInfo;

			ShowAbilityUsed ();
		} else {	
			tackling = true;
			tackle = tackleInfo;

			currentTime = 0;

			ShowTacklingBars ();

			// In the tutorial the bars are shown but stay still until StartBarsMoving sets
			// tackling again.
			if (tutorialMode) {
				tackling = false;
			}
		}

		// Attribute labels and box sizes are redrawn for both the first call and later calls.
		DrawTackleAttributes ();
	}

	public void StopTackling() {
		if (tackle != null) {
			// Ties count as a win for the home side; only a strictly larger away weight makes
			// leftWon false.
			bool leftWon = true;
			if (tackle.finalAwayWeight > tackle.finalHomeWeight) {
				leftWon = false;
			}

			// The cut-scene flag is set only when the home tackling attribute is zero or below.
			bool cutScene = true;
			if (tackle.homeTacklingAttr > 0) {
				cutScene = false;
			}
				
			seController.PlayTackleResultAnimation (tackle.homePlayer, tackle.awayPlayer, leftWon, cutScene);
		}

		// State is reset and the bars hidden even when no tackle was stored.
		tackling = false;

		currentTime = 0f;
		HideTacklingBars ();
	}

	public void ShowTacklingBars() {
		// Pitch dribbling is disabled for the length of the contest; HideTacklingBars turns it
		// back on.
		GameObject.Find ("PitchInput").GetComponent<PitchInputHandler> ().allowPitchDribble = false;
		if (seController == null) {
			seController = GameObject.Find ("PitchHolder").GetComponent<SeController> ();
		}
		seController.ShowOppositionPlayerCard ();

		// tackleBarOnPitch is assigned in Start, so this check skips the activation if Start has
		// not run yet.
		if (tackleBarOnPitch != null) {
			tackleBarOnPitch.SetActive (true);
			attrBar.gameObject.SetActive (true);
			bottomBar.gameObject.SetActive (true);
		} 

		// The tutorial positions the bar and zeroes all four widths here, because Update does not
		// run the bars until StartBarsMoving.
		if (tutorialMode) {
			if (seController == null) {
				seController = GameObject.Find ("PitchHolder").GetComponent<SeController> ();
			}

			seController.UpdateTackleBarLocation (tackle.homePlayer, tackle.awayPlayer);

			leftBarImage.size = new Vector2 (0, leftBarImage.size.y);
			rightBarImage.size = new Vector2 (0, rightBarImage.size.y);
			bottomBarLeft.size = new Vector2 (0, bottomBarLeft.size.y);
			bottomBarRight.size = new Vector2 (0, bottomBarRight.size.y);
		}
	}

	public void HideTacklingBars() {
		if (abilityButtonController == null) {
			abilityButtonController = GameObject.Find ("AbilityButtons").GetComponent<AbilityButtonController> ();
		}
		// Player abilities are redrawn once the contest closes.
		abilityButtonController.RedrawPlayerAbilities ();

		GameObject.Find ("PitchInput").GetComponent<PitchInputHandler> ().allowPitchDribble = true;
		if (seController == null) {
			seController = GameObject.Find ("PitchHolder").GetComponent<SeController> ();
		}
		seController.HideOppositionPlayerCard ();
	
		if (tackleBarOnPitch != null) {
			tackleBarOnPitch.SetActive (false);
			attrBar.gameObject.SetActive (false);
			bottomBar.gameObject.SetActive (false);
		}

		// Particles started by ShowAbilityUsed are stopped when the bars hide.
		if (leftParticles != null) {
			leftParticles.Stop ();
		}

		if (rightParticles != null) {
			rightParticles.Stop ();
		}
	}

	public bool IsTackling() {
		return tackling;
	}

	public void DrawTackleAttributes() {
		if (tackle != null) {

			if (seController == null) {
				seController = GameObject.Find ("PitchHolder").GetComponent<SeController> ();
			}

			float leftTacklingAttr = 0;
			float leftDribblingAttr = 0;
			float rightTacklingAttr = 0;
			float rightDribblingAttr = 0;

			float yourTeamAttrColour = 0;
			float oppTeamAttrColour = 0;

			// The left side always shows the local team, so home and away values are swapped when
			// SeController says we are away.
			if (seController.IsHome) {
				// Attributes are stored as fractions and shown as percentages, e.g. 0.63 becomes
				// 63.
				leftTacklingAttr = tackle.homeTacklingAttr * 100;
				leftDribblingAttr = tackle.homeDribbleAttr * 100;
				rightTacklingAttr = tackle.awayTacklingAttr * 100;
				rightDribblingAttr = tackle.awayDribbleAttr * 100;
			} else {
				leftTacklingAttr = tackle.awayTacklingAttr * 100;
				leftDribblingAttr = tackle.awayDribbleAttr * 100;
				rightTacklingAttr = tackle.homeTacklingAttr * 100;
				rightDribblingAttr = tackle.homeDribbleAttr * 100;
			}

			// A side with no tackling value is treated as the dribbler, so its dribbling value and
			// label are shown instead.
			if (leftTacklingAttr == 0) {
				yourTeamAttrText.text = Translation.GetText ("attr-dribbling");
				yourTeamAttrColour = leftDribblingAttr;
			} else {
				yourTeamAttrText.text = Translation.GetText ("attr-tackling");
				yourTeamAttrColour = leftTacklingAttr;
			}

			if (rightTacklingAttr == 0) {
				oppTeamAttrText.text = Translation.GetText ("attr-dribbling");
				oppTeamAttrColour = rightDribblingAttr;
			} else {
				oppTeamAttrText.text = Translation.GetText ("attr-tackling");
				oppTeamAttrColour = rightTacklingAttr;
			}

			yourTeamAttrVal.text = Mathf.Round (yourTeamAttrColour).ToString ();
			oppTeamAttrVal.text = Mathf.Round (oppTeamAttrColour).ToString ();

			leftBarText.text = Mathf.Round (yourTeamAttrColour).ToString ();
			rightBarText.text = Mathf.Round (oppTeamAttrColour).ToString ();

			// The stronger side's box grows and the other shrinks by up to 0.3. Example: 80
			// against 40 gives tempScale 1 − 0.5 = 0.5, so the scales are 1.15 and 0.85. Equal
			// values take the else branch with tempScale 0, which leaves both at 1.
			float leftScale = 1f;
			float rightScale = 1f;
			float tempScale = 1f;
			float maxScaleDiff = 0.3f;
			if (yourTeamAttrColour > oppTeamAttrColour) {
				tempScale = 1 - (oppTeamAttrColour / yourTeamAttrColour);

				// Ratios just under 1 are capped at 0.8 (0.9 in the other branch). An exact 1,
				// from an opposing value of 0, is not capped and gives 1.3 and 0.7.
				if (tempScale < 1f && tempScale > 0.8f) {
					tempScale = 0.8f;
				}
								
				leftScale = 1f + (maxScaleDiff * tempScale);
				rightScale = 1 - (maxScaleDiff * tempScale);
			} else {
				tempScale = 1 - (yourTeamAttrColour / oppTeamAttrColour);

				if (tempScale < 1f && tempScale > 0.9f) {
					tempScale = 0.9f;
				}
								
				leftScale = 1 - (maxScaleDiff * tempScale);
				rightScale = 1f + (maxScaleDiff * tempScale);
			}

			tackleBarTransform.Find ("LeftBox").localScale = new Vector3 (leftScale, leftScale, leftScale);
			tackleBarTransform.Find ("RightBox").localScale = new Vector3 (rightScale, rightScale, rightScale);
		}
	}

	public void ShowAbilityUsed() {
		if (tackle != null && !tutorialMode) {
			// The box and particles that fire belong to the home side when homeUsedAbility is set,
			// and to the away side otherwise. The home side is on the left only when we are home.
			if (seController.IsHome) {
				if (tackle.homeUsedAbility) {
					attrBar.Find (left + "Box").GetComponent<Animator> ().SetTrigger ("Bounce");
					leftParticles.Play ();

				} else {
					attrBar.Find (right + "Box").GetComponent<Animator> ().SetTrigger ("Bounce");
					rightParticles.Play ();
				}
			} else {
				if (tackle.homeUsedAbility) {
					attrBar.Find (right + "Box").GetComponent<Animator> ().SetTrigger ("Bounce");
					rightParticles.Play ();
				} else {
					attrBar.Find (left + "Box").GetComponent<Animator> ().SetTrigger ("Bounce");
					leftParticles.Play ();
				}
			}
		}
	}

	/// <summary>
	/// Looks up the bottom bar, attribute bar and tackle-bar transforms itself rather than relying
	/// on Start, overwriting those cached fields. It then tints the left and right boxes and bars.
	/// </summary>
	public void SetAttributeBoxColours(Color leftColour, Color rightColour) {
		bottomBar = GameObject.Find ("MatchCanvas").transform.Find ("HomeMatchSlots").Find ("PlayerCardBar").Find ("TackleBar");
		attrBar = bottomBar.transform.parent.Find ("TackleAttributeInfo");
		attrBar.Find (left + "Box").GetComponent<SpriteRenderer> ().color = leftColour;
		attrBar.Find (right + "Box").GetComponent<SpriteRenderer> ().color = rightColour;

		tackleBarTransform = transform.GetChild (0).GetChild (0);
		tackleBarTransform.Find ("BarLeft").GetComponent<SpriteRenderer> ().color = leftColour;
		tackleBarTransform.Find ("LeftBox/" + left + "Box").GetComponent<SpriteRenderer> ().color = leftColour;

		tackleBarTransform.Find ("BarRight").GetComponent<SpriteRenderer> ().color = rightColour;
		tackleBarTransform.Find ("RightBox/" + right + "Box").GetComponent<SpriteRenderer> ().color = rightColour;
	}

	/// <summary>
	/// Lets Update start animating a contest that SetTackling left paused in tutorial mode.
	/// </summary>
	public void StartBarsMoving() {
		tackling = true;
	}

	/// <summary>
	/// Re-finds the attribute bar and bounces both attribute boxes at once.
	/// </summary>
	public void BounceTacklingBarValues() {
		bottomBar = GameObject.Find ("MatchCanvas").transform.Find ("HomeMatchSlots").Find ("PlayerCardBar").Find ("TackleBar");
		attrBar = bottomBar.transform.parent.Find ("TackleAttributeInfo");
		attrBar.Find (right + "Box").GetComponent<Animator> ().SetTrigger ("Bounce");
		attrBar.Find (left + "Box").GetComponent<Animator> ().SetTrigger ("Bounce");
	}

	/// <summary>
	/// Data for one tackle. The final weights set both the bar goal lengths and the winner, and
	/// timeToComplete is the seconds the bars take to fill. Defaults are 1.5 s with weights 1 and
	/// 0.4.
	/// </summary>
	public class TackleInfo {
		public cPlayer homePlayer;
		public cPlayer awayPlayer;

		public float homeStrengthAttr;
		public float awayStrengthAttr;
		public float homeDribbleAttr;
		public float awayDribbleAttr;
		public float homeTacklingAttr;
		public float awayTacklingAttr;

		public bool homeUsedAbility;
		public bool awayUsedAbility;

		public float timeToComplete = 1.5f;
		public float finalHomeWeight = 1f;
		public float finalAwayWeight = 0.4f;
	}
}
