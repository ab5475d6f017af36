/*
 * Moves a tutorial pointer in one of three ways: an Animator trigger fired at Start, an eased
 * slide from startPos to endPos while play and animate are both set, or tracking a tutorial
 * player's pitch position. SetupDrag sets the path and resets, and BeginMovingPointer starts the
 * slide. AnimationComplete clears PitchInputHandler.tutDelay only on the first completion after
 * BeingShown.
 */
using UnityEngine;

public class TutorialPointer : MonoBehaviour
{
    public enum PointerAnimation
    {
        SHOOTING_SWIPE,
        GOALKEEPING_SWIPE
    }

    public bool play;
    public bool animate;
    public bool animatedOnce;
    public Vector3 startPos = new Vector3();
    public Vector3 endPos = new Vector3();
    /// <summary>
    /// Length of the slide in seconds.
    /// </summary>
    private float animateTime = 1.5f;
    private float currentTime = 0;
    private float normalisedTime;
    public bool setAnimatorTrigger;
    public PointerAnimation animationToUse;
    public int followingPlayer;

    private SeController seController;

    // Use this for initialization
    void Start()
    {
        if (setAnimatorTrigger)
        {
            switch (animationToUse)
            {
                case PointerAnimation.SHOOTING_SWIPE:
                    GetComponent<Animator>().SetTrigger("ShootingSwipe");
                    break;
                case PointerAnimation.GOALKEEPING_SWIPE:
                    GetComponent<Animator>().SetTrigger("GoalkeeperSwipe");
                    break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (play && animate)
        {
            currentTime += Time.deltaTime;
            if (currentTime > animateTime)
            {
                // The clamp holds the pointer at endPos once the slide ends.
                currentTime = animateTime;
            }

            // A cubic ease-in, e.g. at 0.75 s the ratio is 0.5 and 0.5^3 gives 0.125, so the
            // pointer has covered an eighth of its path.
            normalisedTime = Mathf.Pow(currentTime / animateTime, 3f);

            transform.localPosition = Vector3.Lerp(startPos, endPos, normalisedTime);
        }

        // Zero turns tracking off. Because this runs after the slide, a nonzero value overrides
        // the slide position each frame.
        if (followingPlayer != 0)
        {
            if (seController == null)
            {
                // The lookup is cached after the first frame and expects an object named
                // PitchHolder.
                seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
            }
            transform.localPosition = seController.pitchToWorld(seController.GetTutorialPlayerPos(followingPlayer), 0.93f);
        }
    }

    public void SetupDrag(Vector3 start, Vector3 end)
    {
        startPos = start;
        endPos = end;
        play = true;
        ResetPointer();
    }

    public void BeingShown()
    {
        animatedOnce = false;
    }

    public void BeingHidden()
    {
        play = false;
    }

    public void BeginMovingPointer()
    {
        animate = true;
    }

    public void ResetPointer()
    {
        animate = false;
        currentTime = 0f;
        transform.localPosition = startPos;
    }

    public void AnimationComplete()
    {
        // After BeingShown, only the first completion releases the input delay; later completions
        // only keep the flag set.
        if (!animatedOnce)
        {
            PitchInputHandler pih = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();
            pih.tutDelay = false;
        }
        animatedOnce = true;
    }
}
