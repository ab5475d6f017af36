/*
 * Handles taps on one power card slot and greys it out while the team lacks the power to use it. A
 * pointer up clears any selected substitute on PitchCardController. It then toggles, swaps or sets
 * the ability selection there, firing Select or Deselect triggers on the card's first child.
 * PowerCardController calls UpdateCooldownTimer each frame with the team's power.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PowerCardElement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int slotIndex;
    public PlayerAbility ability;

    private PowerCardController controller;
    private PitchCardController pitchCardController;

    /// <summary>
    /// Starts true, so the Available trigger fires only when power reaches the cost again after a
    /// shortfall.
    /// </summary>
    private bool available = true; 

    // Use this for initialization
    void Start()
    {
        controller = transform.parent.GetComponent<PowerCardController>();
        pitchCardController = GameObject.Find("PitchRaycastZone").GetComponent<PitchCardController>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A substitute and an ability are not kept selected together, so choosing a power card
        // clears any substitute first.
        bool subCardPresent = pitchCardController.SubSet();
        if (subCardPresent)
        {
            pitchCardController.GetSubSource().transform.GetComponent<Animator>().SetTrigger("Deselect");
            pitchCardController.ClearSub();
        }

        bool abilityPresent = pitchCardController.AbilitySet();
        if (abilityPresent)
        {
            // Tapping the already-selected ability deselects it; a different ability deselects the
            // old source and selects this card.
            bool same = pitchCardController.SameAbilitySelected(ability);

            if (same)
            {
                transform.GetChild(0).GetComponent<Animator>().SetTrigger("Deselect");
                pitchCardController.ClearAbility();
            }
            else
            {
                pitchCardController.GetAbilitySource().transform.GetChild(0).GetComponent<Animator>().SetTrigger("Deselect");
                pitchCardController.ClearAbility();

                transform.GetChild(0).GetComponent<Animator>().SetTrigger("Select");
                pitchCardController.SetAbility(ability, slotIndex, this);
            }
        }
        else
        {
            transform.GetChild(0).GetComponent<Animator>().SetTrigger("Select");
            pitchCardController.SetAbility(ability, slotIndex, this);
        }
    }

    public void UpdateCooldownTimer(float currentPower)
    {
        int requiredPower = ability.GetAbilityCost();

        Transform abilityBtn = transform.GetChild(0);

        // Once power covers the cost, both grey overlays are hidden every frame.
        if (requiredPower <= currentPower)
        {
            if (!available)
            {
                abilityBtn.GetComponent<Animator>().SetTrigger("Available");
                available = true;
            }

            abilityBtn.Find("CooldownGreyTimer").GetComponent<Image>().enabled = false;
            abilityBtn.Find("CooldownGreyLayer").GetComponent<Image>().enabled = false;
        }
        else
        {
            available = false;

            abilityBtn.Find("CooldownGreyTimer").GetComponent<Image>().enabled = true;
            abilityBtn.Find("CooldownGreyLayer").GetComponent<Image>().enabled = true;

            // The fill shows the share of power still missing; e.g. cost 8 with power 2 gives 1 -
            // 2/8 = 0.75. currentPower is a float, so the division keeps the fraction.
            abilityBtn.Find("CooldownGreyTimer").GetComponent<Image>().fillAmount = 1f - (currentPower / requiredPower);
        }
    }
}
