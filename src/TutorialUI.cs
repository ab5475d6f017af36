using UnityEngine;

/// <summary>
/// The interactive tutorial's layer over the match (on "MatchActions"): it keeps the tutorial
/// stage, hides the match controls the stage does not use, points the tutorial hand at things
/// and takes the hands and texts away once the user has done what they asked.
/// </summary>
public class TutorialUI : MonoBehaviour
{
    public bool shootPointerHandVisible;
    public bool keeperSaveHandVisible;
    public bool playerSelected;
    public int stage;
    public GameObject tutorialText;
    public Transform pitchPointer;

    private SeController seController;

    private SeController GetSeController()
    {
        if (seController == null)
        {
            seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
        }
        return seController;
    }

    public void SetStage(int tutorialStage)
    {
        stage = tutorialStage;
    }

    public void HideMatchControlButtons()
    {
        // MatchInitializer calls this before it makes the match controller, so the ability
        // buttons are told directly, as SeController.SetAbilityButtonVisibility(false) does.
        GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>().disabledInTutorial = true;
        GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots/PitchShootButton").gameObject.SetActive(false);
    }

    public void HideMatchPlayerCard()
    {
        GameObject.Find("MatchCanvas").transform.Find("HomeMatchSlots/PlayerCardBar").gameObject.SetActive(false);
    }

    /// <summary>
    /// type 0 puts the hand over a point in world space (the ability button); any other type puts
    /// it over the pitch point.
    /// </summary>
    public void ShowPitchPointer(Vector3 position, int type)
    {
        if (pitchPointer == null)
        {
            return;
        }
        pitchPointer.gameObject.SetActive(true);
        if (type == 0)
        {
            pitchPointer.position = position;
        }
        else
        {
            pitchPointer.localPosition = position;
        }
    }

    public void HideShootingDragPointer()
    {
        GetSeController().GetShootSwipeHandReference().gameObject.SetActive(false);
        shootPointerHandVisible = false;
    }

    public void HideKeeperDragPointer()
    {
        GetSeController().GetGKSwipeHandReference().gameObject.SetActive(false);
        keeperSaveHandVisible = false;
    }

    public void InformThatPlayerSelected()
    {
        playerSelected = true;
        if (pitchPointer != null)
        {
            pitchPointer.gameObject.SetActive(false);
        }
    }

    public void HideTutorialText()
    {
        if (tutorialText != null)
        {
            tutorialText.SetActive(false);
        }
    }

    /// <summary>
    /// Skipping ends the tutorial as complete and skipped, which tells the server to skip it.
    /// </summary>
    public void SkipTutorial()
    {
        HideTutorialText();
        GameManager.instance.EndTutorialStageContinue(true, true);
    }
}
