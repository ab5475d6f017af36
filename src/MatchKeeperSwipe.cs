/*
 * Turns a drag on the goalkeeper into a dive save. A press is recorded first. Swiping starts once
 * the pointer has moved past a minimum distance and a raycast from the goalkeeper camera hits the
 * keeper model or the power bar. While swiping, a two-point line renderer shows the horizontal
 * drag, and a 0–100 power value is pushed to the keeper power bar every frame. On release, the
 * line length becomes a 0–1 amount plus a left or right sign, which is handed to the pitch input
 * handler. waitUntilReleased, set from outside, blocks all input until the button is let go.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MatchKeeperSwipe : MonoBehaviour
{
    /// <summary>
    /// Found lazily in Update by looking up "PitchHolder" every frame until it exists; no input is
    /// handled before then.
    /// </summary>
    SeController seController;
    /// <summary>
    /// Stored in normalised 0–1 screen units, so it can be compared with swipingMinDistance.
    /// </summary>
    private Vector2 startingPos = new Vector2();  // the place we started dragging the line renderer from
    List<Vector2> linePoints = new List<Vector2>();

    /// <summary>
    /// Set once a press has moved far enough over the keeper; it switches Update from hit-testing
    /// to tracking the drag.
    /// </summary>
    private bool startedSwiping = false;
    /// <summary>
    /// Set on the first held frame only, so that frame just records the press position and
    /// hit-testing starts on the next frame.
    /// </summary>
    private bool startedPressing = false;
    /// <summary>
    /// While true, holding the button is handled as a release, and a finished swipe produces no
    /// save; on release the arrow is cleared at once.
    /// </summary>
    public bool timedOut = false;
    private bool lastTimedOut = false;

    /// <summary>
    /// Horizontal offset in normalised screen units from startPoint; negative means the pointer is
    /// left of where the swipe began.
    /// </summary>
    public float dragDistance;
    LineRenderer line;
    /// <summary>
    /// Normalised screen point where swiping was recognised; drag and direction are measured from
    /// here, not from the first press.
    /// </summary>
    Vector3 startPoint;
    /// <summary>
    /// Last normalised point that was more than swipingMinDistance from startPoint; its x against
    /// startPoint.x gives the dive side.
    /// </summary>
    Vector3 lastPoint;

	/// <summary>
	/// All three distances are in normalised screen units. A line length of shortestKeeperDistance
	/// or less maps to 0 power, longestKeeperDistance or more maps to 1, and lengths between are
	/// linear; for example 0.22 gives (0.22-0.04)/(0.4-0.04) = 0.5.
	/// </summary>
	float swipingMinDistance = 0.04f;
	float shortestKeeperDistance = 0.04f;
	float longestKeeperDistance = 0.4f;

	/// <summary>
	/// Accumulates seconds spent swiping and is reset to zero when a swipe starts.
	/// </summary>
	float timeTakenToSwipe;

    [HideInInspector]
    public bool waitUntilReleased = false;

    void Start()
    {
        line = GetComponent<LineRenderer>();
        // With no positions, no arrow is drawn until a swipe begins.
        line.positionCount = 0;
    }

    void Update()
    {
        if (seController == null && GameObject.Find("PitchHolder"))
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }

        if (waitUntilReleased)
        {
            // A press still held from before is ignored until the button goes up, so it cannot
            // start a swipe.
            if (!Input.GetMouseButton(0))
            {
                waitUntilReleased = false;
            }
        }
        else
        {
            // Input is only read while the goalkeeper camera is on.
            if (seController != null && seController.GetGoalkeeperCamera().enabled)
            {

                if (Input.GetMouseButton(0) && !timedOut)
                {
                    // Dividing by the screen size makes the distance thresholds independent of
                    // resolution; for example x = 960 on a 1920-wide screen becomes 0.5.
                    Vector2 screenPos = Input.mousePosition;
                    screenPos.x /= Screen.width;
                    screenPos.y /= Screen.height;

                    if (startedSwiping)
                    {

                        Vector3 currentPoint = new Vector3(screenPos.x, screenPos.y, 0);
                        dragDistance = currentPoint.x - startPoint.x;
                        // The second point is only placed after a real move. Point 0 sits at the
                        // origin and point 1 at (dragDistance, 0, 0), so the line length equals
                        // the absolute horizontal drag.
                        if (Vector3.Distance(currentPoint, startPoint) > swipingMinDistance)
                        {
                            line.positionCount = 2;
                            line.SetPosition(1, new Vector3(dragDistance, 0, 0));
                            lastPoint = currentPoint;
                        }
                        // A count of 1 means the swipe has started but has not moved far enough
                        // yet; no power is sent then.
                        if (line.positionCount > 1)
                        {
                            float currentDist = Vector3.Distance(line.GetPosition(0), line.GetPosition(1));

                            float dirPower = 0;
                            if (currentDist > longestKeeperDistance)
                            {
                                dirPower = 1;
                            }
                            else if (currentDist < shortestKeeperDistance)
                            {
                                dirPower = 0;
                            }
                            else
                            {
                                dirPower = (currentDist - shortestKeeperDistance) / (longestKeeperDistance - shortestKeeperDistance);
                            }
                            // Converts the clamped 0–1 value to a whole percentage; a length of
                            // 0.22 gives 50. The boolean passed next is true when the drag goes
                            // left.
                            dirPower = Mathf.RoundToInt(dirPower * 100);
                            GameObject.Find("MatchCanvas/3DKeeperUI/KeeperPowerBar").GetComponent<ShotPowerBar>().SetGKPower((int)dirPower, lastPoint.x < startPoint.x, true);
                        }
                        timeTakenToSwipe += Time.deltaTime;

                    }
                    else
                    {
                        // The ray uses raw pixel coordinates, not the normalised screenPos, and
                        // checks hits up to 100 units.
                        Ray ray = seController.GetGoalkeeperCamera().ScreenPointToRay(Input.mousePosition);
                        RaycastHit[] hits = Physics.RaycastAll(ray, 100);

                        if (startedPressing)
                        {
                            bool d = false;
                            dragDistance = startingPos.x - startPoint.x;
                            // Both conditions must hold: the pointer has left the press point by
                            // more than swipingMinDistance, and the ray hit something.
                            if (Vector2.Distance(startingPos, screenPos) > swipingMinDistance && hits.Length != 0)
                            {

                                // The loop ends at the first hit on the keeper model or the power
                                // bar, because d turns true there.
                                for (int i = 0; i < hits.Length && !d; i++)
                                {
                                    if (hits[i].transform.name == seController.GetYourKeeperModelName() || hits[i].transform.name == "KeeperPowerBar")
                                    {
                                        d = true;
                                        startedSwiping = true;

                                        startPoint = new Vector3(screenPos.x, screenPos.y, 0);
                                        // Starts the arrow with a single point at the origin;
                                        // nothing shows until a second point is set.
                                        line.positionCount = 1;
                                        timeTakenToSwipe = 0f;
                                        line.SetPosition(0, new Vector3(0, 0, 0));
                                    }
                                }
                            }
                        }
                        else
                        {


                            startedPressing = true;
                            startingPos = screenPos;
                        }
                    }
                }
                else
                {
                    // Reached when the button is up or timedOut is set; both flags clear so the
                    // next press starts again from the recording step.
                    startedPressing = false;

                    if (startedSwiping)
                    {
                        startedSwiping = false;
                        // Uses the default half-second delay before clearing the arrow.
                        StartCoroutine(HideArrow());
                        if (!timedOut)
                        {
                            // Only two points count: a swipe that never passed swipingMinDistance
                            // ends without a save.
                            if (line.positionCount == 2)
                            {
                                SwingometerController.SaveInfo info = new SwingometerController.SaveInfo();

                                float currentDist = Vector3.Distance(line.GetPosition(0), line.GetPosition(1));

                                // Same clamped mapping as the live power bar, but kept as an
                                // unrounded 0–1 value.
                                if (currentDist > longestKeeperDistance)
                                {
                                    info.amount = 1;
                                }
                                else if (currentDist < shortestKeeperDistance)
                                {
                                    info.amount = 0;
                                }
                                else
                                {
                                    info.amount = (currentDist - shortestKeeperDistance) / (longestKeeperDistance - shortestKeeperDistance);
                                }

                                // An end point level with the start counts as a dive to the right
                                // (+1).
                                if (lastPoint.x < startPoint.x)
                                {
                                    info.direction = -1;
                                }
                                else
                                {
                                    info.direction = 1;
                                }

                                PitchInputHandler pih = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();
                                pih.SwipeToSaveLogic(info, 0);

                                TutorialUI tut = GameObject.Find("MatchActions").GetComponent<TutorialUI>();
                                // A visible keeper drag pointer from the tutorial is hidden once a
                                // save has been made.
                                if (tut.keeperSaveHandVisible)
                                {
                                    tut.HideKeeperDragPointer();
                                }

                                seController.shotMade = true;

                            }
                        }
                        // A second hide with zero delay clears the arrow at once; the half-second
                        // hide started above still runs.
                        if (timedOut)
                        {
                            StartCoroutine(HideArrow(0));
                        }
                    }
                }
            }
        }


    }

    /// <summary>
    /// Clearing positionCount removes the whole arrow; the delay lets it stay on screen briefly
    /// after release.
    /// </summary>
    private IEnumerator HideArrow(float delay = 0.5f)
    {
        yield return new WaitForSeconds(delay);
        line.positionCount = 0;
    }
}
