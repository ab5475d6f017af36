/*
 * Animates the top-bar manager level display. SetManagerPoints or StartManagerPointsTransition
 * records target points and level, then Update calls UpdateManagerPoints each frame while a
 * transition runs. That method lerps the points text and the inner bar's fill over the given
 * duration. A level change plays in two stages: the bar first fills to the current level's
 * threshold, then the level-up screens and analytics fire. A second five-second transition then
 * runs toward the end points at the new level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

//manager level bar
public class ManagerPointsController : MonoBehaviour
{
	//data
	private int managerPointsStart;
	private int managerPointsEnd;
	private int managerPointsAnimEnd;
	private int managerLevelStart = 1;
	private int managerLevelEnd = 1;
	private int pointsNextLevel;
	private string pointsAppend;
	private Text managerLevelText;
	private Text managerPointsText;
	private RectTransform managerPointsBarOuter;
	private RectTransform managerPointsBarInner;
	private Image managerPointsSprite;
	private bool transitionInProgress;
	private float fullWidth;
	private float progressChunkWidth;
	private float t;
	private float animateTime;

	//resizing bar updated after every animation
	public bool FirstRunReset;

	//start and top point on the progress bar
	public float scaledValueStart;
	public float scaledValueEnd;

	//updates in the first frame of the bar growing after every transtition
	public bool updateStartValue = true;

	void Start()
	{
		managerLevelText = GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarLevelText").GetComponent<Text>();
		managerPointsText = GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarPointsText").GetComponent<Text>();
		managerPointsBarOuter = GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarLevelPanel").GetComponent<RectTransform>();
		managerPointsBarInner = GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarLevelPanel/TopBarLevelInner").GetComponent<RectTransform>();
		// The fill image is the first child of the inner bar, and UpdateManagerPoints drives its
		// fillAmount.
		managerPointsSprite = managerPointsBarInner.transform.GetChild(0).GetComponent<Image>();
	}

	void Update()
	{
		if (transitionInProgress == true)
		{
			UpdateManagerPoints();
		}
   
	}

	//called from load player
	public void SetManagerPoints(int level, int points)
	{
		// Looked up here as well, so the texts can be set even if Start has not run yet.
		managerLevelText = GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarLevelText").GetComponent<Text>();
		managerPointsText = GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarPointsText").GetComponent<Text>();

		managerLevelStart = level;
		managerPointsStart = points;

		managerLevelText.text = managerLevelStart.ToString();
		// Start and end points are equal, so the counter stays still while the fill moves from its
		// last value to points / threshold over two seconds.
		StartManagerPointsTransition(points, level, 2f);
	}

	//called from local methods
	public void StartManagerPointsTransition(int endPoints, int endLevel, float time)
	{
		transitionInProgress = false;

		//kick off clan flow if needed
		if (endLevel != managerLevelStart && managerLevelStart < 2 && endLevel >= 2) {

			// Reached only when crossing from below level 2 to level 2 or above, for example from
			// 1 to 3 but not from 2 to 3.
			GameManager.Instance().DrawClanPage();
			ModalController.Instance().closeAllModals();

		}

			
		if (transitionInProgress == false)
		{
			transitionInProgress = true;
			animateTime = time;
			t = 0;
			managerLevelEnd = endLevel;
			managerPointsEnd = endPoints;



			// The threshold comes from the start level, so during a level up the bar scales
			// against the old level's requirement.
			pointsNextLevel = Util.GetNextManagerLevelXP(managerLevelStart);
			pointsAppend = " / " + pointsNextLevel;

			//levelling up
			if (managerLevelEnd != managerLevelStart)
			{
				// On a level change this pass only fills the bar up to the threshold, and the rest
				// runs as a chained transition after the level-up.
				managerPointsAnimEnd = pointsNextLevel;
			
			}
			else
			{
				managerPointsAnimEnd = managerPointsEnd;
			
			}


		}
		else
		{
			print("A transition is already in progress for this bar");
		}
	}

	//called by the update function
	void UpdateManagerPoints()
	{
		// The fill starts from empty on the first run and after a full bar, such as the one left
		// by a level-up pass.
		if (FirstRunReset == false || managerPointsSprite.fillAmount >= 1f)
		{

			scaledValueStart = 0;
			FirstRunReset = true;

		}
		//flag to tell me to grab& store last fill amount so i know where to start lerping
		else if (updateStartValue == true)
		{
			// Captured once per transition so the lerp continues from where the last fill stopped.
			scaledValueStart = managerPointsSprite.fillAmount;
			updateStartValue = false;

		}

		//move the inner bar for anims
		scaledValueEnd = (float)managerPointsAnimEnd / pointsNextLevel;


        // The counter and the fill share t, and the points are rounded so the text shows whole
        // numbers followed by the " / threshold" suffix.
        managerPointsText.text = Mathf.Round(Mathf.Lerp(managerPointsStart, managerPointsAnimEnd, t)).ToString() + pointsAppend;
        // scaledValueEnd is computed with a float cast, so 50 of 200 points gives 0.25 rather than
        // 0.
        managerPointsSprite.fillAmount = Mathf.Lerp(scaledValueStart, scaledValueEnd, t);


        if (t < 1)
		{
			// Each frame adds deltaTime / animateTime, so a 2 second run at 60 fps takes about 120
			// frames. t may overshoot 1, which Lerp clamps.
			t += Time.deltaTime / animateTime;
		}
		//animation done
		else
		{
			// Cleared so Update stops calling in and the next transition captures a fresh start
			// fill.
			transitionInProgress = false;
			updateStartValue = true;

            //level up events
            if (managerLevelEnd != managerLevelStart)
            {
                GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();

                ModalController.Instance().closeAllModals();
				// Receives the level before it is advanced on the next lines.
				gm.DrawManagerLevelUpScreen(managerLevelStart);
				gm.SetManagerLevelPointsNotification();
				managerLevelStart = managerLevelEnd;
				managerLevelText.text = managerLevelStart.ToString();
				// Chains the second stage: with the level advanced, the threshold is recomputed,
				// and the bar, full from this pass, restarts from empty toward the end points.
				StartManagerPointsTransition(managerPointsEnd, managerLevelEnd, 5f);
				Analytics.CustomEvent("ManagerLevelUp", new Dictionary<string, object> { { "NewLevel", managerLevelEnd } });
				//Appsflyer
				var AFParams = new Dictionary<string, string>();
				AFParams.Add("NewLevel", managerLevelEnd.ToString());
				AppsFlyer.trackRichEvent("ManagerLevelUp", AFParams);
                // managerLevelStart already holds the new level here, so reaching level 3 logs
                // ArenaLevel3Completed.
                string levelEventName = "ArenaLevel" + managerLevelStart.ToString() + "Completed";
                Analytics.CustomEvent(levelEventName);
                AppsFlyer.trackEvent(levelEventName, "true");

				if(managerLevelEnd == 2) {
					gm.ShowJoinClubSpeechBubbleIfRequired();
				}

            }

            // Runs after any chained transition has started, so that transition's counter begins
            // from this one's end points.
            managerPointsStart = managerPointsEnd;
		}
	}

}
