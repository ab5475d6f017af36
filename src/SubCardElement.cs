/*
 * Handles taps on a substitute player card and animates its fitness bar. A pointer up clears any
 * selected ability on PitchCardController, then toggles, swaps or sets the substitute selection by
 * shirt ID, in the same way PowerCardElement handles abilities. UpdateFitnessBar sets a target,
 * and Update eases the bar toward it each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SubCardElement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int playerShirtID;
    private PitchCardController pitchCardController;

    private Image fitnessBar;
    private float currentFitness;
    private float storedFitness;
    /// <summary>
    /// The target starts at full while currentFitness starts at 0, so the bar fills up from empty
    /// after Start.
    /// </summary>
    private float targetFitness = 1;

    // Use this for initialization
    void Start()
    {
        pitchCardController = GameObject.Find("PitchRaycastZone").GetComponent<PitchCardController>();
        fitnessBar = transform.GetChild(1).GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (currentFitness != targetFitness)
        {
            // storedFitness is SmoothDamp's velocity and must carry over between frames; 0.5 is
            // the approximate smoothing time in seconds.
            currentFitness = Mathf.SmoothDamp(currentFitness, targetFitness, ref storedFitness, 0.5f);
            fitnessBar.fillAmount = currentFitness;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        //if one is set, remove it
        bool abilityCardPresent = pitchCardController.AbilitySet();
        // An ability and a substitute are not kept selected together, so any ability selection is
        // cleared first.
        if (abilityCardPresent)
        {
            pitchCardController.GetAbilitySource().transform.GetChild(0).GetComponent<Animator>().SetTrigger("Deselect");
            pitchCardController.ClearAbility();
        }

        bool subPresent = pitchCardController.SubSet();
        if (subPresent)
        {
            // Tapping the already-selected substitute deselects it; a different shirt ID deselects
            // the old source and selects this card.
            bool same = pitchCardController.SameSubSelected(playerShirtID);

            if (same)
            {
                transform.GetComponent<Animator>().SetTrigger("Deselect");
                pitchCardController.ClearSub();
            }
            else
            {
                pitchCardController.GetSubSource().transform.GetComponent<Animator>().SetTrigger("Deselect");
                pitchCardController.ClearSub();

                transform.GetComponent<Animator>().SetTrigger("Select");
                pitchCardController.SetSub(playerShirtID, this);
            }
        }
        else
        {
            transform.GetComponent<Animator>().SetTrigger("Select");
            pitchCardController.SetSub(playerShirtID, this);
        }
    }

    public void UpdateFitnessBar(float fill)
    {
        // Takes a percentage; e.g. 75 becomes a fill of 0.75, which Update then eases toward.
        targetFitness = fill/100;
    }
}
