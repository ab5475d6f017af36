using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

//swiping mechanism for taking a shot in a match
//maintains swipe sensitivity based on time taken to swipe and physical distance
//calculates where in the goal a shot will travel based on direction and speed of swipe
public class MatchBallSwipe : MonoBehaviour
{
	/// <summary>
	/// Pairs the swipe line gradient with the target zone colour for one shot type.
	/// </summary>
	public class ShotSwipeVisuals {
		public Gradient swipeLineColour;
		public Color swipeTargetColour;

		public ShotSwipeVisuals(Gradient lineColour, Color targetColour) {
			this.swipeLineColour = lineColour;
			this.swipeTargetColour = targetColour;
		}
	}

    //flags to denote start of a swipe event
    bool startedSwiping;
    bool startedPressing;

    //flag for if the swipe timer has expired
    public bool timedOut = false;

    Vector3 lastPoint = new Vector3();
    Vector2 startingPos = new Vector2();
    /// <summary>
    /// Minimum movement between recorded points; in world units for the trail and in screen pixels
    /// for the start check.
    /// </summary>
    float swipingSegmentDistance = 0.005f;

    LineRenderer line;
	SeController seController;
    float timeTakenToSwipe;
    public float shootingAttr;
    List<Vector2> linePoints = new List<Vector2>();
    public float accurateFactor = 1.0f;
    /// <summary>
    /// Swipe durations for power: best times apply at shooting 0, worst at 100, so a higher
    /// attribute widens the window that gives full power.
    /// </summary>
    float fastestBestShotTime = 0.03f;
    float fastestWorstShotTime = 0.2f;
    float slowestBestShotTime = 0.4f;
    float slowestWorstShotTime = 1.50f;
	GameObject shotCircle;
    public float heightAdjust = 8.68f;
    /// <summary>
    /// A swipe shorter than this in world units halves the shot power.
    /// </summary>
    float minSwipeDistancePenalty = 0.08f;
    Transform attrBoxTarget;
	GameObject shotAttrBox;
	Text shotAttrText;
    MeshRenderer targetZone;
    Material targetZoneMat;

    [Space]
    public Gradient defaultSwipeColour;
    public Gradient accurateSwipeColour;
    public Gradient powerSwipeColour;
    public Gradient rocketSwipeColour;

    [Space]
    public Color defaultTargetColour;
    public Color accurateTargetColour;
    public Color powerTargetColour;
    public Color rocketTargetColour;

    public bool isAccurateShot = false;
    public AbilityCatalogue.SpecialShot shotType = AbilityCatalogue.SpecialShot.NOT_SPECIAL;
    ShotSwipeVisuals currentSwipeVisuals = null;

    Vector3 targetScaleFinish = new Vector3();
    Vector3 targetScaleStart = new Vector3();
    float targetResizeTime = 0;
    float targetResizeDuration = 0.7f;
    bool targetResizing = false;
	
	void Start () 
	{
		line = GetComponent<LineRenderer>();   
        line.positionCount = 0;
        shotCircle = GameObject.Find("ShotCircleCalculator");
        shotCircle.SetActive(false);
        attrBoxTarget = shotCircle.transform.Find("AttrBoxPos");
        targetZone = shotCircle.transform.Find("TargetZone").GetComponent<MeshRenderer>();
        targetZone.enabled = false;
		shotAttrBox = GameObject.Find("MatchCanvas/3DShootUI/ShotAttrBox");
		shotAttrText = shotAttrBox.transform.Find("ShootingAttrVal").GetComponent<Text>();
        shotAttrBox.SetActive(false);

    }

    public void SetShotAttrBoxColour(Color colour) {
        //attribute box found on the ball is a prefab instance in the editor that is added at runtime - so might not be caught by inital gameobject find in Start().
        if (shotAttrBox == null)
		{
			shotAttrBox = GameObject.Find("MatchCanvas/3DShootUI/ShotAttrBox");
		}

        shotAttrBox.transform.Find("ShootingTopText").GetComponent<Text>().text = Translation.GetText("attr-shooting");
        shotAttrBox.transform.Find("Background").GetComponent<SpriteRenderer>().color = colour;
    }

    void Update()
    {
		// The controller is looked up lazily because PitchHolder only exists once the match scene
		// is loaded, and the reference can be lost after a pause.
		if (seController == null && GameObject.Find("PitchHolder") != null) //seController is null at the start + sometimes when waking up from external pause & PitchHolder is null before the match scene is loaded
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}
		
        if (seController != null)
		{	
			//attach this object to follow the shooting camera
			transform.position = seController.GetShootingCamera().transform.position;
			transform.rotation = seController.GetShootingCamera().transform.rotation;
    
			//dont react to input whilst camera is not active
			if (seController.GetShootingCamera().enabled == true)
			{
				//if mouse being pressed
				if(Input.GetMouseButton(0) && !timedOut) 
				{
					//we've started a swipe, update swiping distance and create a small trail
					if (startedSwiping)
					{
						//update swiping circle
						Vector2 pos = (Vector2)Input.mousePosition;
						Vector3 mousePosWorldPoint = seController.GetShootingCamera().ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.5f));

						//data point diff
						if (Vector3.Distance(mousePosWorldPoint, lastPoint) > swipingSegmentDistance)
						{
							line.positionCount++;
							line.SetPosition(line.positionCount - 1, mousePosWorldPoint);
							lastPoint = mousePosWorldPoint;
							linePoints.Add(pos);
						}

						//hightlight shoot button and show power meter feedback as swipe takes place
						float attrFactor = shootingAttr / 100f;
						// Example: shooting 50 gives full power below 0.115s and zero power above
						// 0.95s, linear in between.
						float timeForFastestShot = fastestBestShotTime + ((fastestWorstShotTime - fastestBestShotTime) * attrFactor);
						float timeForSlowestShot = slowestBestShotTime + ((slowestWorstShotTime - slowestBestShotTime) * attrFactor);
						float speed = 0;
						if(timeTakenToSwipe > timeForSlowestShot)
						{
							speed =  0;
						} 
						else if(timeTakenToSwipe < timeForFastestShot)
						{
							speed =  1;
						}
						else
						{
							speed = 1 - ((timeTakenToSwipe - timeForFastestShot) / (timeForSlowestShot - timeForFastestShot));
						}
						int power = Mathf.RoundToInt(speed*100);
						// Looked up every frame while swiping; the bar shows live power from the
						// swipe time so far.
						GameObject.Find("MatchCanvas/3DShootUI/ShotPowerBar").GetComponent<ShotPowerBar>().SetPower(power, true);

						// Added after power is shown, so the displayed power lags the swipe by one
						// frame.
						timeTakenToSwipe += Time.deltaTime;
        
					}
					else // started pressing a down the mouse, see if we are clicking on the ball
					{
						Ray ray = seController.GetShootingCamera().ScreenPointToRay(Input.mousePosition);
						RaycastHit[] hits;
                    
						hits = Physics.RaycastAll(ray, 100f);
						if (startedPressing == true)
						{
							Vector2 pos = (Vector2)Input.mousePosition;
							Vector2 normalisedCurrentSwipeDir = (pos - startingPos).normalized;
							float angle = Vector2.Angle(new Vector2(0, 1), normalisedCurrentSwipeDir);
							const float MAX_SWIPE_ANGLE = 100f;
							
							// The swipe only counts once it has moved, heads within 100 degrees of
							// straight up, and the ray touches something.
							if (Vector2.Distance(startingPos, pos) > swipingSegmentDistance && angle < MAX_SWIPE_ANGLE && hits.Length != 0)
							{
								for (int i = 0; i < hits.Length; i++)
								{
									// Starting a swipe also resets the trail and timer, so each
									// ball touch begins a fresh shot.
									if(hits[i].transform.name == "BallPrefab")
									{
										//we hit the ball, register the start position of the swipe
										startedSwiping = true;
										lastPoint = seController.GetShootingCamera().ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.5f));
										line.positionCount = 0;
										timeTakenToSwipe = 0;

										linePoints = new List<Vector2>();
										linePoints.Add(pos);
									}
								}
							}
						}
						else //we havent swiped on the ball so far
						{
							bool isHovering3DCollider = false;
							if (hits.Length != 0)
							{
								for (int i = 0; i < hits.Length; i++)
								{
									if(hits[i].transform.name == "3DCollider")
									{
										isHovering3DCollider = true;
									}
								}
							}
							// A press on the ability button's 3D collider must not begin a swipe,
							// or tapping the ability would also aim a shot.
							if (!isHovering3DCollider)
							{
								startedPressing = true;
								startingPos = (Vector2)Input.mousePosition;
                                currentSwipeVisuals = GetShotSwipeVisuals(shotType);
                                line.colorGradient = currentSwipeVisuals.swipeLineColour;
                                // A copy is made once so colouring the target does not change the
                                // shared asset used by other renderers.
                                if (targetZoneMat == null) {
                                    //create unique material copy first time we need one.
                                    targetZoneMat = new Material(targetZone.sharedMaterial);
                                }
                                targetZoneMat.color = currentSwipeVisuals.swipeTargetColour;
                                targetZone.sharedMaterial = targetZoneMat;
							}
						}
					}
				}
				else //mouse button not being pressed
				{
					// Releasing always resets pressing, so the next press must start again from
					// the ball.
					startedPressing = false;
					if (startedSwiping == true)
					{
						startedSwiping = false;
						StartCoroutine(HideLineAfterDelay());
                    
						// A timed-out swipe still hides the trail but sends no shot.
						if (timedOut == false)
						{
							SwingometerController.ShotInfo shotInfo = new SwingometerController.ShotInfo();
							Ray ray = seController.GetShootingCamera().ScreenPointToRay(Input.mousePosition);

							Debug.DrawRay(ray.origin, ray.direction, new Color(1, 0, 0), 5.0f);							
							RaycastHit[] hits;
							hits = Physics.RaycastAll(ray, 100f);

							if (hits.Length != 0)
							{
								for (int i = 0; i < hits.Length; i++)
								{
									// A shot is only taken when the release point lies over the
									// goal line; elsewhere the swipe is dropped.
									if (hits[i].transform.name == "GoalLine")
									{
										//we've released the mouse on top of the goal line, update power and pass info to ball
										
										Vector2 pos = (Vector2)Input.mousePosition;
										Vector3 mousePosWorldPoint = seController.GetShootingCamera().ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.5f));
										line.positionCount++;
										line.SetPosition(line.positionCount - 1, mousePosWorldPoint);
										lastPoint = mousePosWorldPoint;
										linePoints.Add(pos);

										float attrFactor = shootingAttr / 100f;
										float timeForFastestShot = fastestBestShotTime + ((fastestWorstShotTime - fastestBestShotTime) * attrFactor);
										float timeForSlowestShot = slowestBestShotTime + ((slowestWorstShotTime - slowestBestShotTime) * attrFactor);
										if (timeTakenToSwipe > timeForSlowestShot)
										{
											shotInfo.power =  0;
										} 
										else if (timeTakenToSwipe < timeForFastestShot)
										{
											shotInfo.power =  1;
										}
										else
										{
											shotInfo.power = 1 - ((timeTakenToSwipe - timeForFastestShot) / (timeForSlowestShot - timeForFastestShot));
										}								

										// Measured between the first and last trail points,
										// ignoring the path taken in between.
										float minSwipeDistance = Vector2.Distance((Vector2)line.GetPosition(0), (Vector2)line.GetPosition(line.positionCount - 1));
										if (minSwipeDistance < minSwipeDistancePenalty)
                                        {
											shotInfo.power *= 0.5f;
										}

                                        //ball height
                                        float maxHeightFromTargetZ = 45.0f;
                                        float maxHeightForBall = 0.465f;
                                        float minDist = 0.3f;
                                        float var = 0.3f;
                                        float minRadius = 4.57f;
                                        float maxRadius = 4.52f;
                                        float minZ = 0.15f;
                                        // Power is 0 to 1 here, so dividing by 100 changes this by
                                        // at most 0.001.
                                        float varForPower = 0.3f - (0.1f * (shotInfo.power / 100));

                                        float zTarget = Mathf.Abs(seController.sm.match.ball.getPosition(0f).vx);
                                        if (zTarget > maxHeightFromTargetZ) {
                                            zTarget = maxHeightFromTargetZ;  //anything over 45 will be level with bar.
                                        }
                                        // Example: a ball 22.5 away from the goal gives 0.5,
                                        // halving the target spread; at 45 or more the factor is
                                        // 0.
                                        float topLimitFactor = Mathf.Pow(1.0f - (zTarget / maxHeightFromTargetZ), 1.0f);
                                        var *= topLimitFactor;
                                        minZ *= topLimitFactor;


                                        #region getTargetPosition
                                        Vector3 targetPos = hits[i].point;
                                        //enable target zone and shooting attribute box
                                        shotCircle.SetActive(true);
                                        shotAttrBox.SetActive(true);
                                        targetZone.enabled = true;
                                        //move target zone to target position
                                        Transform targetTransform = shotCircle.transform;
                                        targetTransform.position = targetPos;
                                        //scale the target before accurate factor is added
                                        Vector3 scaleVec = new Vector3(0.08f, 0.08f, 0.08f);
                                        Vector3 targetScaleVec = new Vector3(0.08f, 0.08f, 0.08f);
                                        float scaleVar = 0.7f * topLimitFactor;
                                        scaleVec *= 0.8f + scaleVar;
                                        targetScaleVec *= 0.8f + scaleVar;
                                        if (isAccurateShot)
                                        {
                                            scaleVec *= accurateFactor;
                                            targetScaleVec *= accurateFactor;
                                        }

                                        //scale for shooting stat
                                        float negativeStatFactor = 1 - attrFactor;
                                        float statRadiusMax = 1.5f * negativeStatFactor;
                                        // Avoids a zero growth term when the attribute is 100.
                                        if (statRadiusMax == 0) statRadiusMax = 0.01f;
                                        scaleVec *= 1 + statRadiusMax;

                                        //scale for target size now due to shorter height passing over bar
                                        negativeStatFactor = 1.0f;
                                        statRadiusMax = 1.5f * negativeStatFactor;
                                        if (statRadiusMax == 0) statRadiusMax = 0.01f;
                                        // The starting size always grows by 2.5x, so the target
                                        // visibly shrinks toward its final size.
                                        targetScaleVec *= 1 + statRadiusMax;

                                        //makes shot size reduce a bit as it comes closer to the bar.
                                        targetResizeTime = 0.0f;
                                        targetResizing = true;
                                        targetScaleStart = targetScaleVec;
                                        targetScaleFinish = scaleVec;
                                        // Final scale is set briefly so the random offset and side
                                        // check below use the final target size, then it is reset
                                        // to the start size for the animation.
                                        targetTransform.localScale = targetScaleFinish;

                                        //random offset of the inner target within the target zone
                                        Vector3 randAmount = Random.insideUnitCircle;
                                        targetTransform.Find("InnerTarget").localPosition = randAmount;
                                        // insideUnitCircle gives x and y only, so the offset stays
                                        // in the target plane, up to 1 unit in any direction.
                                        targetPos += randAmount;

                                        //rotate target towards camera
                                        Vector3 lookatDir = seController.GetShootingCamera().transform.position - targetTransform.position;
                                        Quaternion rotation = Quaternion.LookRotation(lookatDir);
                                        targetTransform.rotation = rotation;

                                        //check to see if we've hit the farside of the goal
                                        Vector3 rayStartPos = seController.GetShootingCamera().transform.position;
                                        Ray raySideCheck = new Ray(rayStartPos, targetTransform.Find("InnerTarget").position - rayStartPos);
                               
                                        RaycastHit[] hitsSideCheck;
                                        // If the offset target falls on the goal line, its hit
                                        // point replaces the target position; otherwise the offset
                                        // point is used as is.
                                        hitsSideCheck = Physics.RaycastAll(raySideCheck, 100f);
                                        if(hitsSideCheck.Length != 0){
                                            for(int h = 0; h < hitsSideCheck.Length; h ++){
                                                if(hitsSideCheck[h].transform.name == "GoalLine"){
                                                    targetPos = hitsSideCheck[h].point;
                                                }
                                            }
                                        }

                                        targetTransform.localScale = targetScaleStart;

                                        //position Ball Attr box
                                        Vector2 screenPos = seController.GetShootingCamera().WorldToViewportPoint(attrBoxTarget.position);
                                        RectTransform attrBoxRect = shotAttrBox.GetComponent<RectTransform>();
                                        RectTransform matchCanvasRect = GameObject.Find("MatchCanvas").GetComponent<RectTransform>();
                                        // Converts viewport 0..1 to canvas units centred on the
                                        // middle, for example x 0.75 on a 1000-wide canvas gives
                                        // 250.
                                        screenPos = new Vector2(((screenPos.x * matchCanvasRect.sizeDelta.x) - (matchCanvasRect.sizeDelta.x * 0.5f)), ((screenPos.y * matchCanvasRect.sizeDelta.y) - (matchCanvasRect.sizeDelta.y * 0.5f)));
                                        attrBoxRect.anchoredPosition = screenPos;
                                        #endregion

                                        //sets the direction in pitch co-ordinates
                                        shotInfo.direction = targetPos.x * 2.5f * 6.4f;
                                        
                                        //get height
                                        float height = targetPos.y - 4.28f;	//4.28m is the height of the bar centre from the floor.
                                        if(height < 0) {
                                            height = 0;	//for low shots hitting the ground
                                        }
                                        // Example: a target 0.2 above the bar centre gives about
                                        // 1.6, capped at 3.7.
                                        shotInfo.height = height * heightAdjust * 0.92f;
                                        if(shotInfo.height > 3.7f) {
                                            shotInfo.height = 3.7f; //a fail safe if something goes wrong with the collision being behind the ball / goal
                                        }

										v3d targetPos3D = seController.worldToPitch(targetPos);

                                        Vector2 curveData = CalcPolyLineCurvature(linePoints, true);
                                        // Swipe curvature maps to spin; x is negated so the curve
                                        // direction matches pitch spin.
                                        shotInfo.spinX = -curveData.x;
                                        shotInfo.spinY = curveData.y;
                        
                                        //call function in PitchInputHandler to send shot to match loop
                                        PitchInputHandler pitchInputHandler = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();	
                                        pitchInputHandler.SwipeToShootLogic(shotInfo, 0);

                                        TutorialUI tutUi = GameObject.Find("MatchActions").GetComponent<TutorialUI>();
                                        if (tutUi.shootPointerHandVisible) { tutUi.HideShootingDragPointer(); }

                                        //show shooting experience increase
                                        seController.shotMade = true;

										//shot taken, disallow any more swipes (like a spurious tutorial swipe) so the ball stays still until the next pitch report arrives.
										timedOut = true;
                                        isAccurateShot = false;
                                        accurateFactor = 1.0f;	//reset for next shot
                                    }
                                }
                            }
						}
					}
				}
            
			}
		}
		if (targetResizing == true)
        {
            //morph in size for target
            if (targetResizeTime < targetResizeDuration)
            {
                targetResizeTime += Time.deltaTime;
                float t = targetResizeTime / targetResizeDuration;
                shotCircle.transform.localScale = Vector3.Lerp(targetScaleStart, targetScaleFinish, t);
				// The number counts up at twice the resize speed, so it reaches the attribute
				// halfway through the shrink.
				shotAttrText.text = Mathf.RoundToInt(Mathf.Lerp(0f, shootingAttr, t*2)).ToString();
            }
            else
            {
                targetResizeTime = targetResizeDuration;
                shotCircle.transform.localScale = targetScaleFinish;
                targetResizing = false;

            }
        }
    }

    IEnumerator HideLineAfterDelay()
    {
        // The trail disappears after half a second and the target and attribute box a second after
        // release.
        yield return new WaitForSeconds(0.5f);
        line.positionCount = 0;

        yield return new WaitForSeconds(0.5f);
        shotCircle.SetActive(false);
        targetZone.enabled = false;
		shotAttrBox.SetActive(false);
    }

	
	//create a curve (for adding spin) based on the angle of the drawn line between player swipes
	public static Vector2 CalcPolyLineCurvature(List<Vector2> points, bool calcY)
    {
        Vector2 curveFactor = new Vector2(0, 0);
        List<float> angleOffsets = new List<float>();

		float swipeHighestYPoint = 0.0f;
		
        for (int i = 0; i < points.Count; i++)
        {        
            // The last point is never used, for angles or for the highest y.
            if (i + 1 < points.Count)
            {
                if (i > 0)
                { 
                    //its possible due to the low resolution of the swipe for this points values to be the same, making the angle errors, so only get angle if its start and end are different
                    Vector2 baseLineDir = (points[i] - points[0]).normalized;
                    Vector2 nextLineDir = (points[i] - points[i - 1]).normalized;
                    float angle = Vector2.Angle(baseLineDir, nextLineDir);
                    // Angles are signed by turn direction, so a left turn of 20 degrees becomes
                    // -20 and a right turn stays positive.
                    if (Vector3.Cross(baseLineDir, nextLineDir).z > 0f) { //left or right curve
                        angle = 360 - angle;
                        if (angle > 180) {
                            angle -= 360;
                        }
                    }
                    angleOffsets.Add(angle);
                }

				if (points[i].y > swipeHighestYPoint)
                {
					swipeHighestYPoint = points[i].y;
                }
            }
        }

        for (int i = 0; i < angleOffsets.Count; i++)
        {
            curveFactor.x += angleOffsets[i];
        }
        if (angleOffsets.Count > 0)
        {
            curveFactor /= angleOffsets.Count;
        }
        
        float swipePathMax = 45f;

		// Example: a mean turn of 22.5 degrees gives 0.5; 45 or more clamps to 1.
		curveFactor /= swipePathMax;
		if (curveFactor.x > 0)
        {
            if (curveFactor.x > 1.0f) {
				curveFactor.x = 1.0f;
            }
        }
        else
        {
			if (curveFactor.x < -1.0f) {
            	curveFactor.x = -1.0f;
			}
        }

        //may not need to offset the Y axis anymore
        if(calcY){
            // Requires at least one point; with a highest y of 0 this branch is skipped, since the
            // last y cannot be below it.
            if (points[points.Count - 1].y < swipeHighestYPoint) {
                float reversedSwipeScale = points[points.Count - 1].y / swipeHighestYPoint;
                reversedSwipeScale *= 0.85f;
                // Example: ending at half the highest y gives 1 - 0.425 = 0.575, capped to 0.4.
                curveFactor.y = 1.0f - reversedSwipeScale;
                if (curveFactor.y > 0.4f) {
                    curveFactor.y = 0.4f;
                }
            }
        }

        return curveFactor;
    }

    /// <summary>
    /// Any shot type without its own colours uses the default pair.
    /// </summary>
    public ShotSwipeVisuals GetShotSwipeVisuals(AbilityCatalogue.SpecialShot shotType) {

        switch (shotType) {
            case AbilityCatalogue.SpecialShot.ACCURATE:
                return new ShotSwipeVisuals(accurateSwipeColour, accurateTargetColour);
            case AbilityCatalogue.SpecialShot.ROCKET:
                return new ShotSwipeVisuals(rocketSwipeColour, rocketTargetColour);
            case AbilityCatalogue.SpecialShot.POWER:
                return new ShotSwipeVisuals(powerSwipeColour, powerTargetColour);
            default:
                return new ShotSwipeVisuals(defaultSwipeColour, defaultTargetColour);
        }

    }
}
