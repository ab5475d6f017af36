/*
 * Handles one player portrait in the match UI. The portrait's fitness ring eases toward the last
 * reported fitness each frame. A pointer release either toggles this player's selection or, in sub
 * mode, calls MakeSub. Selecting deselects every sibling portrait, fills the shared abilities
 * panel with this player's abilities and passives, and passes the pitch button to
 * PitchInputHandler. Start must run before SelectPlayer, because it caches the panel's buttons and
 * bars.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerUIElement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	Image playerImageGrey;
	Image fitnessCircleColour;
	/// <summary>
	/// currentFitness starts at 0 and targetFitness at 1, so the ring fills from empty during the
	/// first frames.
	/// </summary>
	float targetFitness = 1.0f, currentFitness, storedFitness;
	public int playerPos, currentPlayerNumber;
	public bool selected;
	public PlayerDetailsCircleController playerDetailsCircle;
	public PlayerPitchButton playerPitchButton;
	PlayerAbilitiesBar abilitiesBar;
	PlayerUIElementBar playersBar;
	PlayerAbilityButton[] abilityButtons;
	PlayerAbilityPassive[] abilityPassives;
	PlayerAbility[] abilities, passives;
    GameManager gm;
    public bool sub;

	// Use this for initialization
	void Start () {
		playerImageGrey = transform.Find ("PlayerImage").Find ("PlayerImageMask").Find ("PlayerImageGrey").gameObject.GetComponent<Image>();
		fitnessCircleColour = transform.Find ("PlayerImage").Find ("PowerCircleFull").gameObject.GetComponent<Image> ();
		abilityButtons = GameObject.Find ("PlayerAbilityPanel").transform.GetChild (0).Find ("Abilities").GetComponentsInChildren <PlayerAbilityButton> ();
		abilityPassives = GameObject.Find("PlayerAbilityPanel").transform.GetChild (0).Find ("Abilities").GetComponentsInChildren <PlayerAbilityPassive> ();
		abilitiesBar = GameObject.Find ("PlayerAbilityPanel").GetComponent<PlayerAbilitiesBar> ();
		playersBar = transform.GetComponentInParent<PlayerUIElementBar> ();
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	/// <summary>
	/// Expects fitness on a 0 to 100 scale; for example, 75 gives a ring target of 0.75.
	/// </summary>
	public void UpdateFitness(float fitnessAmount) {
		targetFitness = fitnessAmount / 100.0f;
	}

    void Update() {
        if (currentFitness != targetFitness) {
            // Eases over roughly half a second, with storedFitness carrying the velocity between
            // frames. The grey overlay always shows the complement of the ring.
            currentFitness = Mathf.SmoothDamp(currentFitness, targetFitness, ref storedFitness, 0.5f);
            fitnessCircleColour.fillAmount = currentFitness;
            playerImageGrey.fillAmount = 1.0f - currentFitness;
        }
    }

	// IPointerDownHandler
	public void OnPointerDown(PointerEventData eventData) {}
 
	// IPointerUpHandler
	public void OnPointerUp(PointerEventData eventData) {
		// In sub mode, a release does not change this portrait's selection.
		if (sub) {
			MakeSub ();
		} else {
			if (selected) {
				DeselectPlayer (false);
			} else {
				SelectPlayer ();
			}
		}
	}

	/// <summary>
	/// Shows this player's details in the shared abilities panel and hides the player bar.
	/// </summary>
	public void SelectPlayer() {
		PlayerUIElement[] playersSelected = transform.parent.parent.GetComponentsInChildren<PlayerUIElement> ();
		for (int i = 0; i < playersSelected.Length; i++) {
			if (playersSelected [i] != this) {
				// Passing true tells each other portrait that a new player is taking over, so it
				// leaves the abilities panel open.
				playersSelected [i].DeselectPlayer (true);
			}
		}
		transform.Find ("PlayerImage").Find ("PlayerImageBorder").localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		transform.localScale = new Vector3 (1.1f, 1.1f, 1.1f);
		abilitiesBar.SwapContentsMode (0);
		abilitiesBar.ShowContents (true, playerPos);
		playersBar.ShowContents (false);
        // Player number 1 gets no substitute button.
        if (currentPlayerNumber == 1) {
            abilitiesBar.ToggleSubButtonVisibility(false);
        }
        else {
            abilitiesBar.ToggleSubButtonVisibility(true);
        }
        PlayerAbilityImageController imageController = GameObject.Find("MenuGlobals").GetComponent<PlayerAbilityImageController>();
        // abilityButtons must have at least as many entries as abilities.
        for (int i = 0; i < abilities.Length; i++) {
            AbilityState abilityState = abilities[i].GetCurrentState();
            imageController.LoadAbilityImage(abilityState.abilityID, abilityButtons[i].transform.Find("AbilityImage"));
            imageController.LoadAbilityImage(abilityState.abilityID, abilityButtons[i].transform.Find("Cooldown").Find("CooldownOverlay"));
            imageController.LoadAbilityImage(abilityState.abilityID, abilityButtons[i].transform.Find("Cooldown").Find("CooldownClock"));
            abilityButtons[i].transform.Find("PowerCostImage").Find("PowerCostText").GetComponent<Text>().text = abilityState.abilityCost.ToString();
            abilityButtons[i].SetAbility(abilities[i], this);
        }
        // passivesIndex is the number of unused slots out of three: 3, 2 and 1 passives give grid
        // heights 100, 73 and 45. With no passives the height is left as it is.
        int passivesIndex = 3 - this.passives.Length;
        RectTransform abilityGrid = abilityPassives[0].transform.parent.GetComponent<RectTransform>(); //makes passives fit in grid properly
        // All three passive slots are hidden first, so only slots for this player's passives
        // become visible again; abilityPassives needs at least three entries.
        for (int i = 0; i < 3; i++) {
            abilityPassives[i].transform.GetComponent<CanvasGroup>().alpha = 0;
        }
        switch (passivesIndex) {
            case 0:
                abilityGrid.sizeDelta = new Vector2(abilityGrid.sizeDelta.x, 100);
                break;
            case 1:
                abilityGrid.sizeDelta = new Vector2(abilityGrid.sizeDelta.x, 73);
                break;
            case 2:
                abilityGrid.sizeDelta = new Vector2(abilityGrid.sizeDelta.x, 45);
                break;
            default:
                break;
        }
		for (int i = 0; i < this.passives.Length; i++) {
			abilityPassives [i].SetAbility (this.passives [i], this);
            abilityPassives[i].transform.GetComponent<CanvasGroup>().alpha = 1;
		}
        GameObject teamCanvas = playerDetailsCircle.transform.parent.GetChild(1).gameObject;
        teamCanvas.SetActive(true);

		GameObject pitchCamera = GameObject.Find("PitchInput");
		pitchCamera.GetComponent<PitchInputHandler>().setCurrentSelectedPlayer(playerPitchButton); //Puts the Player UIElement in the pitchInputHandler so when the camera focuses onto a player it knows which one
		selected = true;
	}

	/// <summary>
	/// Shrinks the border and portrait back to normal and shows the player bar again; the abilities
	/// panel is hidden only when no other player is being selected.
	/// </summary>
	public void DeselectPlayer(bool newPlayerSelected) {
		transform.Find ("PlayerImage").Find ("PlayerImageBorder").localScale = new Vector3 (0.0f, 0.0f, 0.0f);
		transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		// Resolves the panels here when Start has not yet run, since a sibling's SelectPlayer can
		// reach this portrait first.
		if (abilitiesBar == null) {
			abilitiesBar = GameObject.Find ("PlayerAbilityPanel").GetComponent<PlayerAbilitiesBar> ();
			playersBar = transform.GetComponentInParent<PlayerUIElementBar> ();
		}
		if (!newPlayerSelected) {
			abilitiesBar.ShowContents (false, playerPos);
		}
		playerDetailsCircle.transform.parent.GetChild (1).gameObject.SetActive (false);
		playersBar.ShowContents (true);
		selected = false;
	}

	void MakeSub() {
		int playerWhoOut = 0;
        int playerWhoIn = currentPlayerNumber;
        int playerWhoOutPos = 0;
        PlayerUIElement[] players = GameObject.Find ("PlayerImages").GetComponentsInChildren<PlayerUIElement>();
		for (int i = 0; i < players.Length; i++) {
			if (players[i].selected) {
				playerWhoOut = players [i].currentPlayerNumber;
				playerWhoOutPos = players [i].playerPos;
				break;
			}
		}
		SeController seController = GameObject.Find ("PitchHolder").GetComponent<SeController> ();
	}

	public void SetupAbilities(SeFixtureInfo.SePlayerInfo sePlayerInfo, int index, int teamID) {
        if (gm == null) {
            gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        ConfigPowerCardData[] configPowerCards = gm.configData.configPowerCards;
    }

	public void SetPlayerDetailsCircle(PlayerDetailsCircleController circle) {
		playerDetailsCircle = circle;
	}

	public void SetPitchButton(PlayerPitchButton pitchButton) {
		playerPitchButton = pitchButton;
	}
}
