/*
 * Drives one on-screen ability button. A release spends the ability if the team has enough power,
 * and each frame the button ticks the abilities it has started. While the current one counts, it
 * shows the remaining seconds and a clock fill. SetAbility must supply the ability and player
 * element before a press, and Start must have cached the Cooldown overlay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerAbilityButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler{

    private GameObject cooldownRoot;
    private Text cooldownText;
    private Image cooldownClock;

    /// <summary>
    /// Abilities this button has fired and not yet seen ready; only they get UpdateAbility calls
    /// from here.
    /// </summary>
    private List<PlayerAbility> abilitiesOnCooldownForThisButton;

    private PlayerAbility currentAbility;

    private SeController engineController;

    public PlayerUIElement playerButton;
    public GameManager gameManager;
    
	void Start () {

        cooldownRoot = transform.Find("Cooldown").gameObject;
        cooldownText = cooldownRoot.transform.Find("CooldownText").GetComponent<Text>();
        cooldownClock = cooldownRoot.transform.Find("CooldownClock").GetComponent<Image>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        abilitiesOnCooldownForThisButton = new List<PlayerAbility>();

        cooldownRoot.SetActive(false);
        cooldownClock.fillAmount = 1.0f;
        
    }

    void Update()
    {
        if (currentAbility != null)
        {
            // Each listed ability is ticked once per frame; the Contains check when adding keeps a
            // duplicate entry from advancing twice as fast.
            for (int i = 0; i < abilitiesOnCooldownForThisButton.Count; i++) {
                abilitiesOnCooldownForThisButton[i].UpdateAbility();
            }
            AbilityState currentAbilState = currentAbility.GetCurrentState();
           
            if (currentAbility.GetCurrentState().onCooldown)
            {
                if (!cooldownRoot.activeSelf) { cooldownRoot.SetActive(true); }

                cooldownText.text = currentAbilState.timePassed.ToString();

                cooldownClock.fillAmount = currentAbilState.timerFillAmount;
            }
            else
            {
                // Removal happens only on the frame the overlay goes from shown to hidden, which
                // ends the ticking for that ability.
                if (cooldownRoot.activeSelf) {
                    cooldownRoot.SetActive(false);
                    abilitiesOnCooldownForThisButton.Remove(currentAbility);
                }
            }
        }

    }

    public void OnPointerDown(PointerEventData eventData)
	{
		
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		//We need to check whether the current player has enough energy to use this ability
        if (engineController == null)
        {
            engineController = GameObject
            .Find("PitchHolder")
            .GetComponent<SeController>();
        }

		// The team's power is compared with the cost taken from the ability's snapshot.
		float energyLeft = engineController.GetCurrentPlayersTeamPower();

		if (currentAbility.GetCurrentState ().abilityCost <= energyLeft) {
			
			// Passing this lets UseAbility deselect playerButton; a false result means the ability
			// was not ready, and nothing is added to the list.
			bool abilityUsed = currentAbility.UseAbility(this);
			if (abilityUsed && !abilitiesOnCooldownForThisButton.Contains(currentAbility))
            {
				abilitiesOnCooldownForThisButton.Add (currentAbility);
			}
	
		} else {
			//Trigger a Toast Announcing that this player has insufficient energy for this play
			 GameObject.Find("EnergyToastText").GetComponent<Animator>().SetTrigger("Show");
		}

    }

    private void ReenableButton()
    {
        cooldownRoot.SetActive(false);
    }

	public void SetAbility(PlayerAbility newAbility, PlayerUIElement elementUsed)
    {
        currentAbility = newAbility;
        playerButton = elementUsed;
    }
}
