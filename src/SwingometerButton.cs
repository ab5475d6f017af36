/*
 * Fires a shot from the parent swingometer when clicked or when the c key is pressed.
 */
using UnityEngine;

public class SwingometerButton : MonoBehaviour
{

    SwingometerController swingController;
    PitchActionsHandler pitchActionsHandler;
    PitchInputHandler pitchInputHandler;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("c"))
        {
            SwingometerButtonClicked();
        }
    }

    /// <summary>
    /// Components are looked up on every call. The shot fires only if the controller is clickable
    /// and not yet clicked; its power and direction go to ShootButtonLogic, shooting stops, clicked
    /// is set so repeat calls are ignored, and the shot button timer is stopped.
    /// </summary>
    public void SwingometerButtonClicked()
    {
        swingController = transform.parent.GetComponent<SwingometerController>();
        pitchActionsHandler = GameObject.Find("MatchActions").GetComponent<PitchActionsHandler>();
        pitchInputHandler = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();

        if (!swingController.clicked && swingController.clickable)
        {
            SwingometerController.ShotInfo shotInfo = swingController.GetShotInfo();
            pitchInputHandler.ShootButtonLogic(false, shotInfo.power, 0, -1, shotInfo.direction);
            transform.parent.GetComponent<SwingometerController>().StopShooting();
            swingController.clicked = true;
            GameObject.Find("MatchCanvas").transform.Find("ShotAimer/AimerShootButton/ShotButtonTimer").GetComponent<PauseTimerController>().StopTimer(false);
        }
    }

}
