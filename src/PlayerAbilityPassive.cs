/*
 * Shows a passive ability on a card: SetAbility stores the ability and its player element and at
 * once writes the ability's name and icon, so the display reflects the ability as it is when set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerAbilityPassive : MonoBehaviour {

    private PlayerAbility currentPassive;

    private PlayerUIElement associatedPlayer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetAbility(PlayerAbility passive, PlayerUIElement playerUIElement)
    {
        currentPassive = passive;
        associatedPlayer = playerUIElement;
        UpdateAbilityAppearance();
    }
   
    private void UpdateAbilityAppearance()
    {
        // Needs a MenuGlobals object plus PassiveText and PassiveImage children; the ability ID is
        // passed as the icon type.
        PlayerAbilityImageController abilityImageControllerRef = GameObject.Find("MenuGlobals").GetComponent<PlayerAbilityImageController>();
        transform.Find("PassiveText").GetComponent<Text>().text = currentPassive.GetCurrentState().name;
        abilityImageControllerRef.LoadAbilityImage(currentPassive.GetCurrentState().abilityID, transform.Find("PassiveImage"));
    }

}
