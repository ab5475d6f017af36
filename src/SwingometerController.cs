using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SwingometerController : MonoBehaviour {

	//current point in the animation - changes with ticks from the update thread
	private float currentAngle = 0f;
	private float thisFrameAngleDiff = 0f;
    private float degreesPerSecond = 0f;
	//how fast the arrow pointer moves around the swing-o-meter - calculated immediately after a shot starts based on pressure
	private float currentSwingsPerSecond = 1f;
	//how far the arrow can move to the left and right
	private float maxAngle = 37.2f;

	//the epicentre of the sweet spot - should be at the edge of the white spot on the texture
	private float sweetSpotAngleLeft = 32.4f;
	//how many degrees to the left and right of sweet spot are considered "semi-sweet" - choked but can still score, score chance is increasingly worse the further away from the sweet spot you get
	private float sweetSpotSize = 8.5f;
    private float sweetSpotAngleInnerLeft = 27.8f;
    private float sweetSpotSizeInner = 1.63f;
    //the shortest distance from the epicentre of the net that an arrow will be shown when the arrow is no longer over the goal
    private float pitchCoordsOfCorner = 6.5f;

    //Shows the size of the best zones
    private RectTransform upperLeftBestZone;
    private RectTransform upperRightBestZone;
    private RectTransform lowerLeftBestZone;
    private RectTransform lowerRightBestZone;
    private SpriteRenderer upperLeftBestZoneSprite;
    private SpriteRenderer upperRightBestZoneSprite;
    private SpriteRenderer lowerLeftBestZoneSprite;
    private SpriteRenderer lowerRightBestZoneSprite;
    private Animator leftGlow;
    private Animator rightGlow;
    //Extend or reduce how wide the zone will be on the most accurate player. If this is changed the rectangle size must also be changed.
    private float bestZoneLowerMaxWidth = 17.1f;
    private float bestZoneLowerMinWidth = 5f;
    private float bestZoneUpperMaxWidth = 18f;
    private float bestZoneUpperMinWidth = 5.53f;

    //calculates the arrow direction information based on the current angle
    public ShotInfo GetShotInfo()
    {
        ShotInfo shot = new ShotInfo();

        //current angle, ignoring the direction from the sign +/-
        float absAngle = Mathf.Abs(currentAngle);
		float sweetAngleEnd = this.sweetSpotAngleLeft;
		float sweetAngleStart = this.sweetSpotAngleLeft - this.sweetSpotSize;

		int shootDir = 1;
		// A non-negative angle means the arrow is on the left, so it shoots with direction -1.
		// Update uses the same test for leftZone. An angle of exactly 0 also counts as left.
		if (absAngle == currentAngle)
        {
			shootDir = -1;
		}

		//if the arrow is inside the sweet spot the shot can be up to 100% power
		if (absAngle < sweetAngleEnd && absAngle > sweetAngleStart)
        {
            bool innerSweetSpot = false;
            // With no shooter set, the inner sweet spot cannot be reached, and every sweet-spot
            // hit falls back to 70% power.
            if (playerShooting != null)
            {
                //Get the general accuracy modifier of the player shooting
                float fullAccuracy = playerShooting.fAttributes[(int)cPlayer.enumPlayerFlatAttributes.PLAYER_SHOOT_ACCURACY_50_PC_BONUS] * 100;

                //If the accuracy is over 50 then the inner sweet spot grows with it.
                float sweetSpotStart = sweetAngleEnd;
                // Accuracy is the attribute times 100, so 50 marks the halfway point. Above 50 the
                // inner spot grows linearly toward sweetAngleStart. For example, accuracy 75 gives
                // 32.4 - 8.5*0.5 = 28.15 degrees. At 100 the whole sweet spot is inner. At 50 or
                // below the inner spot is empty, because the test is a strict greater-than.
                if (fullAccuracy > 50f)
                {
                    sweetSpotStart -= sweetSpotSize * ((fullAccuracy - 50f) / 50f);
                }

                if (absAngle > sweetSpotStart)
                {
                    innerSweetSpot = true;
                    shot.power = 1f;
                    shot.direction = pitchCoordsOfCorner * shootDir;
                    arrowColour = ARROW_GREEN;
                }
            }

			if (innerSweetSpot == false)
            {
				shot.power = 0.7f;
				shot.direction = pitchCoordsOfCorner * shootDir;
				arrowColour = ARROW_LIGHT_ORANGE;
			}

		}
        else if (absAngle < sweetAngleEnd)
        {
            //the arrow is outside the power zone, but not over the sides of the goal
            float angleRatio = absAngle / sweetAngleEnd;
			// For example, absAngle 16.2 gives a ratio of 0.5, so power is 0.35 and direction is
			// 3.25 plus 0.01, signed by side.
			shot.power = 0.3f * angleRatio + 0.2f;   //power ranges from 20% at the centre to 50% at the edge of the power zone
			shot.direction = (angleRatio * pitchCoordsOfCorner + .01f) * shootDir;  //+.01f to make sure it wont hit GK off the post
			arrowColour = ARROW_ORANGE;
		}
		else
        {
            //the arrow is outside the goal
            float angleMinusPowerZone = absAngle - sweetAngleEnd;
			// This divides by maxAngle - sweetSpotAngleLeft, which is 4.8 degrees, so these two
			// fields must stay different. Because Update overshoots, absAngle can pass maxAngle by
			// up to one frame's step. That pushes extraRatio above 1, so power can exceed 1 and
			// direction can exceed 16.5.
			float rangeMinusPowerZone = maxAngle - sweetAngleEnd;
			float extraRatio = angleMinusPowerZone / rangeMinusPowerZone;
			shot.power = 0.2f * extraRatio + 0.8f; //power ranges from 80% at the edge of the power zone to 100% at maximum angle
			shot.direction = (pitchCoordsOfCorner + (extraRatio * 10)) * shootDir;
			arrowColour = ARROW_RED;
		}

        //Make the power bar (fill above the arrow) visible and hide the pointer bar
        swingArrowPower.gameObject.SetActive(true);
        swingArrowImage.enabled = false;
        swingArrowPowerImage.enabled = true;

        // fill the arrow form low to maxArrowHeight
        targetArrowPercent = shot.power;
        arrowFillCurrentTime = 0f;
        swingArrowPowerImage.color = arrowColour;
        startMovingPowerArrow = true;

        return shot;
    }

    [System.Serializable()]
	public class ShotInfo {
		public float direction;
		public float height;
		public float spinX;
		public float spinY;
        public float power;
    }

	[System.Serializable()]
	public class SaveInfo {
        public float direction;
        public float amount;
    }

    //for data loading and direction of the shot
    private const int SWING_LEFT = 1;
    private const int SWING_RIGHT = 2;
    private int swingingDirection = SWING_LEFT;

	//if the swing is in progress or not
	public bool clickable = true;
	private bool swing = false;
    private bool onScreen = false;

    // the swinging pointer arrow
    private Transform swingArrow;

    // the arrow image renderer, for colour changing
    private SpriteRenderer swingArrowImage;

    // the power arrow
    private RectTransform swingArrowPower;

    // the power arrow image renderer, for colour changing
    private SpriteRenderer swingArrowPowerImage;
    //the outlined arrow for adding effects
    private SpriteRenderer swingArrowPotential;

    // minimum arrow height
    private float minArrowHeight = 41f;

    // maximum arrow height
    private float maxArrowHeight = 90.7f;

    private Color ARROW_RED = new Color(1f, 0f, 0f); // for anywhere outsize the goal
    private Color ARROW_ORANGE = new Color(1f, 0.5f, 0f); // for over the goal, outside the sweet spot
    private Color ARROW_LIGHT_ORANGE = new Color(1f, 0.95f, 0f); // for the sweet spot
    private Color ARROW_GREEN = new Color(0f, 1f, 0f); // for the inner sweet spot
    private Color arrowColour = new Color(1f, 0f, 0f);

    // when power arrow moves up, how long it takes
    private float arrowFillTotalTime = 0.25f;

    // target percent to reach when we're changing the power arrow
    private float targetArrowPercent = 0f;
    private float arrowFillCurrentTime = 0f;

    private bool startMovingPowerArrow = false;


    System.Random rand = new System.Random();

    public float tutorialMultiplier = 1f;
    public bool tutorial = false;
    public bool pauseOnShow = false;
    public bool clicked;
    private cPlayer playerShooting;
    private ParticleSystem swingArrowPowerShotFlames;
    private ParticleSystem swingArrowAccurateShotTrail;
    private GameObject shootButton;
    private bool arrowInLeftZone;
    private bool arrowInRightZone;
    private ParticleSystem[] leftZoneParticles = new ParticleSystem[2];
    private ParticleSystem[] rightZoneParticles = new ParticleSystem[2];
    private bool arrowEffectRequested = false;
    private int requestedEffectID = 0;
    public bool shootTextShown;

    private float pressureMultiplier = 1f;
	private float fastestSwingsPerSecond = .9f;
	private float slowestSwingsPerSecond = .65f;
	private float accurateShotMultiplier = 0.75f;

    private bool useAccurateShooting = false;

    //Sets up the Swingometer Controller and gets all of the variables from its children
    void Start() {
        //find 'pointer' arrow for shooting and stats feedback
        swingArrow = transform.Find("PointerArrow");
        swingArrowImage = swingArrow.GetChild(4).GetComponent<SpriteRenderer>();
        swingArrowPotential = swingArrow.GetChild(0).GetComponent<SpriteRenderer>();

        //find power arrow for shooting
        swingArrowPower = swingArrow.GetChild(1).GetComponent<RectTransform>();
        swingArrowPowerImage = swingArrowPower.GetComponent<SpriteRenderer>();
        swingArrowPowerShotFlames = swingArrow.GetChild(2).GetComponent<ParticleSystem>();
        swingArrowAccurateShotTrail = swingArrow.GetChild(3).GetComponent<ParticleSystem>();

        shootButton = transform.Find("AimerShootButton").gameObject;

        //Gets the shootzones of the player
        Transform shootZones = transform.Find("Sweetspots");
        upperRightBestZone = shootZones.Find("InGoalRight").GetChild(0).GetComponent<RectTransform>();
        lowerRightBestZone = shootZones.Find("SweetSpotRight").GetChild(0).GetComponent<RectTransform>();
        upperLeftBestZone = shootZones.Find("InGoalLeft").GetChild(0).GetComponent<RectTransform>();
        lowerLeftBestZone = shootZones.Find("SweetSpotLeft").GetChild(0).GetComponent<RectTransform>();
        upperLeftBestZoneSprite = shootZones.Find("InGoalLeft").GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
        upperRightBestZoneSprite = shootZones.Find("InGoalRight").GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
        lowerLeftBestZoneSprite = shootZones.Find("SweetSpotLeft").GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
        lowerRightBestZoneSprite = shootZones.Find("SweetSpotRight").GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();

        rightZoneParticles[0] = shootZones.Find("SweetSpotRight").Find("LeftParticles").GetComponent<ParticleSystem>();
        rightZoneParticles[1] = shootZones.Find("SweetSpotRight").Find("RightParticles").GetComponent<ParticleSystem>();

        leftZoneParticles[0] = shootZones.Find("SweetSpotLeft").Find("LeftParticles").GetComponent<ParticleSystem>();
        leftZoneParticles[1] = shootZones.Find("SweetSpotLeft").Find("RightParticles").GetComponent<ParticleSystem>();

        leftGlow = shootZones.Find("SweetSpotLeftGlow").GetComponent<Animator>();
        rightGlow = shootZones.Find("SweetSpotRightGlow").GetComponent<Animator>();
    }

    //Constantly changes the arrow when the player is deciding where to shoot at the goal
    void Update()
    {
        //if swinging move the arrow
        if (swing == true)
        {
            // whether the effect was requested, and not shown because we were still swinging before
            if (arrowEffectRequested) {
                ShowArrowEffect(requestedEffectID);
                arrowEffectRequested = false;
            }
            // swingometre functionality
			degreesPerSecond = maxAngle * 4 * currentSwingsPerSecond;
			thisFrameAngleDiff = Time.deltaTime * degreesPerSecond;
            if (useAccurateShooting)
            {
                // Accurate shooting slows the arrow by this factor until HideShootPanel clears the
                // flag.
                thisFrameAngleDiff *= accurateShotMultiplier;
            }            
            if (swingingDirection == SWING_LEFT)
            {
                currentAngle -= thisFrameAngleDiff;
                // The direction flips only after the arrow passes the limit, so currentAngle may
                // briefly exceed ±maxAngle by one frame's step. It is not clamped.
                if (currentAngle < -maxAngle)
                {
                    swingingDirection = SWING_RIGHT;
                }

            }
            else
            {
                currentAngle += thisFrameAngleDiff;
                if (currentAngle > maxAngle)
                {
                    swingingDirection = SWING_LEFT;
                }
            }

            //Find how close the shot is to the middle of the goal
			float absAngle = Mathf.Abs(currentAngle);
			float sweetAngleEnd = this.sweetSpotAngleLeft;
			float sweetAngleStart = this.sweetSpotAngleLeft - this.sweetSpotSize;
            bool leftZone = false;
            // This is the same sign convention as GetShotInfo. A non-negative angle is treated as
            // the left zone.
            if (absAngle == currentAngle)
            {
                leftZone = true;
            }

            //if shot over center goal, declare gold area.
            if (absAngle < sweetAngleEnd && absAngle > sweetAngleStart)
            {
                if (leftZone)
                {
                    if (arrowInLeftZone == false)
                    {
                        leftGlow.SetTrigger("Pulse");
                        arrowInLeftZone = true;
                    }
                }
                else
                {
                    if (arrowInRightZone == false)
                    {
                        rightGlow.SetTrigger("Pulse");
                        arrowInRightZone = true;
                    }
                }
            }
            else if (absAngle < sweetAngleStart)
            {
                // Both flags are cleared together, because the arrow must cross the centre region
                // to reach the other side.
                if (arrowInLeftZone == true)
                {
                    arrowInLeftZone = false;
                }
                if (arrowInRightZone == true)
                {
                    arrowInRightZone = false;
                }
            }

            //Change the arrow rotation on the screen
            swingArrow.localEulerAngles = new Vector3(0, 0, currentAngle);
        }

        // if we are starting to move power arrow, let's move it
        if (startMovingPowerArrow)
        {
            arrowFillCurrentTime += Time.deltaTime;

            // if we're still moving, move the power arrow fill to the correct area
            if (arrowFillCurrentTime < arrowFillTotalTime)
            {
                // ok, pick the correct fill. First figure out how much height left, after deducting min amount
                // then multiply with the percent, so we know where it has to be.
                // then multiply with elapsed time against total time. If all time passed, we'll have the percent presented
                float percentRatio = arrowFillCurrentTime / arrowFillTotalTime;
                // Height runs from minArrowHeight toward the fill for the shot's power. For
                // example, power 0.7 targets 41 + 49.7*0.7 = 75.79.
                float totalArrowHeight = Mathf.Lerp(minArrowHeight, minArrowHeight + ((maxArrowHeight - minArrowHeight) * targetArrowPercent), percentRatio);
                swingArrowPower.sizeDelta = new Vector2(swingArrowPower.sizeDelta.x, totalArrowHeight);
                swingArrowPowerImage.size = new Vector2(swingArrowPowerImage.size.x, totalArrowHeight);
            }
            else
            {
                // On the last frame the height is snapped to the exact target, because the eased
                // value never reaches percentRatio 1.
                float totalArrowHeight = Mathf.Lerp(minArrowHeight, minArrowHeight + ((maxArrowHeight - minArrowHeight) * targetArrowPercent), 1);
                swingArrowPower.sizeDelta = new Vector2(swingArrowPower.sizeDelta.x, totalArrowHeight);
                swingArrowPowerImage.size = new Vector2(swingArrowPowerImage.size.x, totalArrowHeight);
                startMovingPowerArrow = false;
            }
            
        }
    }    

    public void StartShooting(cPlayer shooter)
    {
        // With pauseOnShow set, the panel appears but the arrow stays still until UnpauseSwinging
        // is called.
        if (!pauseOnShow) swing = true;

        onScreen = true;
        currentAngle = 0;

        //start the swing at a random angle
        double halfPercentage = rand.NextDouble();
        // This maps NextDouble's [0,1) onto [-1,1), so the start angle lies anywhere in
        // [-maxAngle, maxAngle).
        halfPercentage = (halfPercentage - 0.5) * 2;
        currentAngle = (float)(maxAngle * halfPercentage);

        // pick random swinging direction
        bool goLeft = rand.NextDouble() > 0.5;
        if (goLeft)
        {
            swingingDirection = SWING_LEFT;
        }
        else
        {
            swingingDirection = SWING_RIGHT;
        }

        clicked = false;

        //activate shooting panel
        GameObject panel = this.transform.gameObject;
        panel.SetActive(true);
        shootButton.SetActive(true);

        // The shooter must be assigned before the two setup calls below, because both read
        // playerShooting and do nothing when it is null.
        playerShooting = shooter;

        SetupInnerSweetSpots();
        // Speed depends on pressureMultiplier, so SetPressure has to be called before
        // StartShooting for it to take effect on this shot.
        SetupSwingSpeed();

        clickable = true;

        // show the pointer arrow and hide the power fill until the shot is taken
        swingArrowPower.gameObject.SetActive(true);
        swingArrowImage.enabled = true;
        swingArrowPowerImage.enabled = false;

        // initial arrow state - set it to initial state
        swingArrowPower.sizeDelta = new Vector2(swingArrowPower.sizeDelta.x, minArrowHeight);
        swingArrowPowerImage.size = new Vector2(swingArrowPowerImage.size.x, minArrowHeight);

        // The collider is enabled only while the panel is shown. HideShootPanel disables it again.
        transform.GetComponent<BoxCollider2D>().enabled = true;
    }

    public void UnpauseSwinging()
    {
        swing = true;
        pauseOnShow = false;
    }

    public void StopShooting()
    {
        // Only a swinging meter is stopped, so repeated calls do not queue extra hide coroutines.
        // Resetting currentAngle here happens after GetShotInfo has already read the angle, if the
        // caller reads it first.
        if (swing)
        {
            swing = false;
            currentAngle = 0f;
            // The half-second delay leaves the filled power arrow visible before the panel hides.
            StartCoroutine(HideShootPanelAfterDelay(0.5f));
        }
    }

    private IEnumerator HideShootPanelAfterDelay(float delay = 0.5f)
    {
        yield return new WaitForSeconds(delay);
        HideShootPanel();
    }

    public void HideShootPanel()
    {
        GameObject panel = this.transform.gameObject;
        panel.SetActive(false);
        shootButton.SetActive(false);

        onScreen = false;

        HideArrowEffect();
        arrowEffectRequested = false;

        // The accurate-shot slowdown applies to one shot only, and it is cleared when the panel
        // hides.
        useAccurateShooting = false;

        if (shootTextShown)
        {
            GameObject.Find("MatchActions").GetComponent<TutorialUI>().HideTutorialText();
            shootTextShown = false;
        }
        AbilityButtonController abilityButtons = GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>();
        // This signals the ability buttons that the shot is finished. It depends on a GameObject
        // named "AbilityButtons" being present in the scene.
        abilityButtons.shootingDone = true;

        transform.GetComponent<BoxCollider2D>().enabled = false;
    }

    public bool IsSwinging()
    {
        return swing;
    }

    public bool IsOnScreen()
    {
        return onScreen;
    }

    public void SetPressure(float pressure)
    {
        pressureMultiplier = pressure;
    }

    public void ShowArrowEffect(int effectID = 0)
    {
        if (effectID == 0)
        {
            swingArrowPowerShotFlames.Play();
        }
        else
        {
            swingArrowAccurateShotTrail.Play();
        }
    }

    /// <summary>
    /// The effect plays on the first frame the arrow swings, so it does not start while the meter
    /// is paused or hidden.
    /// </summary>
    public void ShowEffectOnNextShow(int effectID)
    {
        requestedEffectID = effectID;
        arrowEffectRequested = true;
    }

    public void HideArrowEffect()
    {
        swingArrowPowerShotFlames.Stop();
        swingArrowAccurateShotTrail.Stop();
    }

    public void ShowAccurateShotSpeed(float speed)
    {
        accurateShotMultiplier = speed;
        useAccurateShooting = true;
    }

    public void SetupSwingSpeed()
    {
        //Works off the calculated pressure to determine how fast the player needs to tap to score a shot.
        if (playerShooting != null)
        {
            // For example, pressure 0 gives 0.65 swings per second and pressure 1 gives 0.9.
            // Pressure is not clamped, so values outside 0 to 1 go past either end.
            float speedRange = fastestSwingsPerSecond - slowestSwingsPerSecond;
            if (tutorial)
            {
                // The tutorial forces the slowest speed and then scales it by tutorialMultiplier.
                // It also overwrites the stored pressure for any later setup call.
                pressureMultiplier = 0f;
            }
            float ratio = slowestSwingsPerSecond + (speedRange * pressureMultiplier);
            if (tutorial)
            {
                ratio *= tutorialMultiplier;
            }
            currentSwingsPerSecond = ratio;
        }
    }

    //Works how large the shoot zone is based of the player shooting accuracy.
    public void SetupInnerSweetSpots()
    {
        if (playerShooting != null)
        {
            float accuracy = playerShooting.fAttributes[(int)cPlayer.enumPlayerFlatAttributes.PLAYER_SHOOT_ACCURACY_50_PC_BONUS] * 100;

            //InnerSweetSpotWidths
            float innerGoalWidth = 0;
            float groundGoalWidth = 0;
            // Accuracy below 50 leaves both widths at 0, which hides the best zones. For example,
            // accuracy 75 gives an upper width of 12.47*0.5, about 6.24, and a ground width of
            // 12.1*0.5 = 6.05.
            if (accuracy >= 50f)
            {
                innerGoalWidth = (bestZoneUpperMaxWidth - bestZoneUpperMinWidth) * ((accuracy - 50f) / 50f);
                groundGoalWidth = (bestZoneLowerMaxWidth - bestZoneLowerMinWidth) * ((accuracy - 50f) / 50f);
            }

            // Over goal best zones
            upperLeftBestZone.sizeDelta = new Vector2(innerGoalWidth, upperLeftBestZone.sizeDelta.y);
            upperRightBestZone.sizeDelta = new Vector2(innerGoalWidth, upperRightBestZone.sizeDelta.y);
            upperLeftBestZoneSprite.size = new Vector2(innerGoalWidth, upperLeftBestZone.sizeDelta.y);
            upperRightBestZoneSprite.size = new Vector2(innerGoalWidth, upperRightBestZone.sizeDelta.y);

            // On the ground best zones
            lowerLeftBestZone.sizeDelta = new Vector2(groundGoalWidth, lowerLeftBestZone.sizeDelta.y);
            lowerRightBestZone.sizeDelta = new Vector2(groundGoalWidth, lowerRightBestZone.sizeDelta.y);
            lowerLeftBestZoneSprite.size = new Vector2(groundGoalWidth, lowerLeftBestZone.sizeDelta.y);
            lowerRightBestZoneSprite.size = new Vector2(groundGoalWidth, lowerRightBestZone.sizeDelta.y);
        }
    }

    //Shows the goalkeeping attribute
    public void SetGoalkeeperAttr(float attr)
    {
        shootButton.transform.Find("GoalKeeperImage").Find("KeeperAttrBox").Find("KeeperTopText").GetComponent<Text>().text = Translation.GetText("attr-goalkeeping");

        shootButton.transform.Find("GoalKeeperImage").Find("KeeperAttrBox").Find("KeeperAttrVal").GetComponent<Text>().text = Mathf.Round(attr).ToString();
    }

    //Shows the shooting attribute
    public void SetShootingAttr(float attr)
    {
        shootButton.transform.Find("ShootingAttrBox").Find("ShootingTopText").GetComponent<Text>().text = Translation.GetText("attr-shooting");

        shootButton.transform.Find("ShootingAttrBox").Find("ShootingAttrVal").GetComponent<Text>().text = Mathf.Round(attr).ToString();
    }

    public void HideShootButtonAndText()
    {
        shootButton.GetComponent<ClickableUIElement>().enabled = false;
        shootButton.GetComponent<Button>().enabled = false;
        shootButton.transform.Find("Image").gameObject.SetActive(false);
        shootButton.transform.Find("ShootText").gameObject.SetActive(false);
    }

    public void HideCornerShootButton()
    {
        // Not every meter layout contains this button, so its absence is skipped.
        if (transform.Find("CornerShootButton") != null)
        {
            transform.Find("CornerShootButton").gameObject.SetActive(false);
        }
    }

    public void CentreShootingAttr()
    {
        shootButton.transform.Find("ShootingAttrBox").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void HideGoalkeeperInfo()
    {
        shootButton.transform.Find("GoalKeeperImage").gameObject.SetActive(false);
    }

    public void ShowGoalkeeperInfo()
    {
        shootButton.transform.Find("GoalKeeperImage").gameObject.SetActive(true);
    }

    public void SetKeeperColour(Color colour)
    {
        shootButton.transform.Find("GoalKeeperImage").GetComponent<SpriteRenderer>().color = colour;
        shootButton.transform.Find("GoalKeeperImage").Find("KeeperAttrBox").GetComponent<SpriteRenderer>().color = colour;
    }

    public void SetShootingColour(Color colour)
    {
        shootButton.transform.Find("ShootingAttrBox").GetComponent<SpriteRenderer>().color = colour;
    }

    public void HideArrowAndDisableShoot()
    {
        swingArrowImage.enabled = false;
        clickable = false;
        HideArrowEffect();
    }

    public void MakeClickable()
    {
        clickable = true;
    }
}
