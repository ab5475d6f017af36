/*
 * Deals ability cards into four slots from a shuffled draw pile and keeps one pending card in the
 * next-slot holder. GenerateInitialState shuffles the team's abilities into abilityStack. It then
 * alternates two calls: GenerateNewPlayerCard, which builds a card from the pile's head into the
 * next slot and pops that ability, and MovePlayerCardToSlot, which reparents the pending card into
 * a slot. UsePowerCard fills a spent slot with the pending card and returns the used ability to
 * the bottom of the pile. Update feeds the current team power to every slot each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerCardController : MonoBehaviour
{
    public GameObject powerCardPrefab;

    /// <summary>
    /// Draw pile: index 0 is the next ability to deal, and used abilities are appended at the end.
    /// </summary>
    private List<PlayerAbility> abilityStack;

    private Transform[] cardSlotTransforms;
    private PowerCardElement[] cardSlots;
    private Transform nextSlotTransform;

    private PlayerAbility[] availableAbilities;
    private PlayerAbility nextAbility;

    private GameObject[] cardObjects;
    /// <summary>
    /// nextSlotObject and nextAbility hold the pending card between GenerateNewPlayerCard and
    /// MovePlayerCardToSlot.
    /// </summary>
    private GameObject nextSlotObject;

    private const int totalCards = 4;

    private SeController engineController;

    // Use this for initialization
    void Start()
    {
        nextSlotTransform = transform.Find("NextCardSlot");

        // Slot indexes used by MovePlayerCardToSlot and UsePowerCard follow the child order that
        // GetComponentsInChildren returns.
        cardSlots = GetComponentsInChildren<PowerCardElement>();
        Transform[] newTransformArray = new Transform[totalCards];
        for (int i = 0; i < cardSlots.Length; i++)
            newTransformArray[i] = cardSlots[i].transform;
        cardSlotTransforms = newTransformArray;

        availableAbilities = new PlayerAbility[totalCards];
        cardObjects = new GameObject[totalCards];

        abilityStack = new List<PlayerAbility>();
    }

    // Update is called once per frame
    void Update()
    {
        // The SeController is looked up by name every frame until it is found, and cached after
        // that.
        if (GameObject.Find("PitchHolder") != null)
        {
            if (engineController == null)
            {
                engineController = GameObject.Find("PitchHolder").GetComponent<SeController>();
            }

            if (engineController != null)
            {
                float power = engineController.GetCurrentPlayersTeamPower();

                for(int i = 0; i < cardSlots.Length; i++)
                {
                    cardSlots[i].UpdateCooldownTimer(power);
                }
            }
        }
    }

    /// <summary>
    /// Needs at least five abilities: four are dealt to slots and a fifth becomes the pending card.
    /// teamAbilities is shuffled in place.
    /// </summary>
    public void GenerateInitialState(PlayerAbility[] teamAbilities)
    {
        //Shuffle the abilities into a stack
        for (int t = 0; t < teamAbilities.Length; t++)
        {
            PlayerAbility tmp = teamAbilities[t];
            // Integer Random.Range excludes its upper bound, so r runs from t to the last index,
            // as in a Fisher–Yates shuffle; e.g. with 6 abilities and t=0, r is 0 to 5.
            int r = UnityEngine.Random.Range(t, teamAbilities.Length);
            teamAbilities[t] = teamAbilities[r];
            teamAbilities[r] = tmp;
        }

        for (int i = 0; i < teamAbilities.Length; i++)
        {
            abilityStack.Add(teamAbilities[i]);
        }

        //Top of the stack is moved to the next card slot
        GenerateNewPlayerCard(abilityStack[0]);
        //Move it out to it's position in the pitch
        MovePlayerCardToSlot(0);
        //Generates a new next card
        GenerateNewPlayerCard(abilityStack[0]);

        MovePlayerCardToSlot(1);
        GenerateNewPlayerCard(abilityStack[0]);

        MovePlayerCardToSlot(2);
        GenerateNewPlayerCard(abilityStack[0]);

        MovePlayerCardToSlot(3);
        GenerateNewPlayerCard(abilityStack[0]);
    }

    #region Move Player Card [Generate/Move Into Pitch]
    private void GenerateNewPlayerCard(PlayerAbility ability)
    {
        // The card is parented to the next-slot holder without keeping its world position, so it
        // takes the prefab's local layout there.
        GameObject powerCard = Instantiate(powerCardPrefab, nextSlotTransform, false);

        AbilityState state = ability.GetCurrentState();

        Transform panel = powerCard.transform.Find("BackgroundPanel");

        Text abName = panel.Find("NamePanel").Find("NameText").GetComponent<Text>();
        abName.text = state.name;

        Text abPower = panel.Find("CardPower").Find("CardPowerText").GetComponent<Text>();
        abPower.text = state.abilityCost.ToString();

        PlayerAbilityImageController imageController = GameObject.Find("MenuGlobals").GetComponent<PlayerAbilityImageController>();

        imageController.LoadAbilityImage(state.abilityID, panel.Find("AbilityIcon"));

        int rarity = state.rarity;
        Color colourToSet = Color.white;
        // Rarities 0, 1 and 2 each set a fixed colour; any other value keeps white.
        switch (rarity)
        {
            //NORMAL
            case 0:
                ColorUtility.TryParseHtmlString("#FFD62CFF", out colourToSet);
                break;
            //RARE
            case 1:
                ColorUtility.TryParseHtmlString("#00DFFFFF", out colourToSet);
                break;
            //EPIC
            case 2:
                ColorUtility.TryParseHtmlString("#B100FFFF", out colourToSet);
                break;
        }
        panel.GetComponent<Image>().color = colourToSet;

        nextSlotObject = powerCard;
        nextAbility = ability;
        // Pops the dealt ability, so index 0 moves on to the following ability.
        abilityStack.Remove(abilityStack[0]);
    }

    /// <summary>
    /// The pending fields still point at the moved card until the next GenerateNewPlayerCard
    /// replaces them.
    /// </summary>
    private void MovePlayerCardToSlot(int index)
    {
        nextSlotObject.transform.SetParent(cardSlotTransforms[index], false);
        cardObjects[index] = nextSlotObject;
        cardSlots[index].ability = nextAbility;
    }
    #endregion

    public void SelectPowerCard()
    {
        
    }

    /// <summary>
    /// Order matters: the old card is destroyed, the pending card fills the slot, abilityUsed goes
    /// to the bottom, and a new pending card is drawn. E.g. with pile [A,B] and used ability C, the
    /// pending card is built from A and the pile becomes [B,C].
    /// </summary>
    public void UsePowerCard(int index, PlayerAbility abilityUsed)
    {
        Destroy(cardObjects[index]);
        MovePlayerCardToSlot(index);

        abilityStack.Add(abilityUsed);
        GenerateNewPlayerCard(abilityStack[0]);
    }
}
