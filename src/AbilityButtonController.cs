/*
 * Drives one on-screen ability button for whichever player was last drawn, using abilities
 * registered per shirt ID. Update polls each registered ability's recharge value and redraws when
 * the current player's ready state changes. A redraw hides the button, then shows each ability
 * whose trigger rule holds against match state from SeController and whose recharge is zero;
 * because there is one button, the last such slot wins. A click or the "z" key sends the shown
 * ability to input and action handlers by trigger type and marks the button used, so later redraws
 * hide it. A tutorial path shows a generated fake ability instead and reports its press.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilityButtonController : MonoBehaviour {

	/// <summary>
	/// Sets how many times HideAllAbilities repeats its hide call; minus 3 it gives the single pass
	/// of HideAllHighlights.
	/// </summary>
	const int TOTAL_BUTTONS = 4;
	const int BUTTON_BOTTOM_LEFT = 0;
	const int BUTTON_BOTTOM_RIGHT = 1;
	const int BUTTON_TOP_LEFT = 2;
	const int BUTTON_TOP_RIGHT = 3;

	public int currentPlayerID;
	/// <summary>
	/// While true, ShowAbility hides instead of showing. It is reset by ClearButtonUsed, by drawing
	/// a different player, or by a redraw while shootingDone is true.
	/// </summary>
	bool buttonUsed = false;
	/// <summary>
	/// Set on click and consumed by the next hide from ShowAbility, which plays the "Use" trigger
	/// once and clears it.
	/// </summary>
	bool justUsedButton = false;

	RectTransform backgroundImage;
	RectTransform buttonTransform;
	SpriteRenderer abilityImage;
	Text abilityText;
	CanvasGroup canvasGroup;
	GameObject abilityBtn;
	CanvasGroup highlight;
	GameObject highLightGO;
	BoxCollider2D collider2D;
	BoxCollider collider;
	Animator animator;
	SpriteRenderer keyboardButton;
	Text abilityUsageBubble;

	/// <summary>
	/// -1 means no highlight is selected.
	/// </summary>
	int selectedButton = -1;
	/// <summary>
	/// Shirt ID of the last redraw that had any registered abilities; -1 before the first one. A
	/// change resets buttonUsed.
	/// </summary>
	int lastPlayerDrawn = -1;
	bool[] attackingSlots = new bool[2];
	bool[] defensiveSlots = new bool[2];

	/// <summary>
	/// Keyed by shirt ID; Dictionary.Add throws if the same shirt ID is registered twice.
	/// </summary>
	Dictionary<int, PlayerAbility[]> abilityObjects = new Dictionary<int, PlayerAbility[]>();
	/// <summary>
	/// Per-slot cache of "recharge is zero", the same length as the ability array, so Update
	/// redraws only on a change.
	/// </summary>
	Dictionary<int, bool[]> usable = new Dictionary<int, bool[]>();
	AbilityState buttonState;
	SeController seController;
	PitchActionsHandler actions;
	PitchInputHandler pitchInputHandler;
	PlayerAbilityImageController abilityImageController;

	/// <summary>
	/// Cleared when a click opens the shoot aimer; while false, redraws stop resetting buttonUsed.
	/// </summary>
	public bool shootingDone = true;
	public bool disabledInTutorial = false;
	public bool hideButtons = false;
	public bool spectatorHide = false;
	/// <summary>
	/// Hides the shoot-trigger ability for one full redraw after it is clicked, then is cleared
	/// there.
	/// </summary>
	public bool shootAbilityUsed;
	bool hideGoalkeeperAbility;

	/// <summary>
	/// While true, HideAllAbilities does nothing, so redraws leave the fake button on screen.
	/// </summary>
	public bool fakeAbilityShown = false;
	PlayerAbility fakeAbility;
	/// <summary>
	/// Lets only the first ShowAbility call apply the saved side preference.
	/// </summary>
	bool hasShown = false;


	void Start()
	{
		// Scene objects are found by name, and the button parts come from child 1 and its named
		// children; a missing one throws here.
		abilityImageController = GameObject.Find ("MenuGlobals").GetComponent<PlayerAbilityImageController>();
		actions = GameObject.Find("MatchActions").GetComponent<PitchActionsHandler>();
		pitchInputHandler = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();

		backgroundImage = transform.GetChild(0).GetComponent<RectTransform>();
		buttonTransform = transform.GetChild(1).GetComponent<RectTransform>();
		abilityImage = transform.GetChild(1).Find("AbilityIcon").GetComponent<SpriteRenderer>();
		abilityText = transform.GetChild(1).Find("AbilityText").GetComponent<Text>();
		abilityBtn = transform.GetChild(1).gameObject;
		highLightGO = transform.GetChild(1).Find("SelectedHighlight").gameObject;
		collider2D = transform.GetChild(1).GetComponent<BoxCollider2D>();
		collider = transform.GetChild(1).Find("3DCollider").GetComponent<BoxCollider>();
		animator = transform.GetChild(1).GetComponent<Animator>();
		keyboardButton = transform.GetChild(1).Find("KeyboardButtonImage").GetComponent<SpriteRenderer>();
		abilityUsageBubble = transform.GetChild(1).Find("AbilityUses").GetComponent<Text>();

		HideAllHighlights();
	}

	void Update()
	{
		// Example: current player 7, slot 0 recharge drops from 3 to 0, so n is true, unlike the
		// cached false, and the button redraws. The cache updates only for the current player, so
		// another player's change is seen once that player is current.
		foreach (int shirtID in abilityObjects.Keys)
		{
			for (int i = 0; i < abilityObjects[shirtID].Length; i++)
			{
				cPlayer c = abilityObjects[shirtID][i].GetCurrentPlayer();
				// Skips players whose recharge array length differs from their ability count,
				// since the slot index i reads both.
				if (c != null && c.abilitiesRecharge.Length == abilityObjects[shirtID].Length)
				{
					bool n = c.abilitiesRecharge[i] == 0;
					if (usable[shirtID][i] != n && currentPlayerID == shirtID)
					{
						ShowPlayersAbilityButtons(shirtID);
						usable[shirtID][i] = n;
					}
				}
			}
		}

		// The keyboard shortcut takes the same path as clicking the icon.
		if (Input.GetKeyDown("z"))
		{
			AbilityIconClicked();
		}
	}

	public void AddPlayersAbilities(PlayerAbility[] newAbilities, int playerShirtID)
	{
		abilityObjects.Add(playerShirtID, newAbilities);
		usable.Add(playerShirtID, new bool[newAbilities.Length]);
	}

	public void ClearButtonUsed()
	{
		buttonUsed = false;
	}

	public void ShowPlayersAbilityButtons(int playerShirtID)
	{
		// Resolved on the first call and kept. GenerateFakeAbility reads this field, so a redraw
		// must come before it.
		if (seController == null)
		{
			seController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}
		// Any of these states hides the button. The fake button still stays, because
		// HideAllAbilities skips while it is shown.
		if (hideButtons || disabledInTutorial || fakeAbilityShown || spectatorHide || seController.matchEnded || seController.penaltiesStarted || seController.inPlayback)
		{
			HideAllAbilities();
			return;
		}

		if (abilityObjects.Count != 0 || abilityObjects.ContainsKey(playerShirtID))
		{
			if (lastPlayerDrawn != playerShirtID)
			{
				ClearButtonUsed();
			}

			lastPlayerDrawn = playerShirtID;
            // Hiding first means only slots that pass below end up visible. ShowAbility overwrites
            // the one button, so if slots 0 and 1 both pass, slot 1's icon and name remain.
            HideAllAbilities();


            if (abilityObjects.ContainsKey(playerShirtID))
			{
				AbilityState abilityState;

				PlayerAbility[] playerAbilities = abilityObjects[playerShirtID];
				for (int i = 0; i < playerAbilities.Length; i++)
				{
					abilityState = playerAbilities[i].GetCurrentState();
					cPlayer cp = playerAbilities[i].GetCurrentPlayer();
					if (cp != null && cp.abilitiesRecharge.Length == playerAbilities.Length)
					{
						// Each trigger type is shown only in its own possession, pause and
						// pitch-area state. Types 12 and 13 are never shown, and unlisted types
						// are always shown.
						int triggerCase = AbilityCatalogue.GetAbilityTriggerState(abilityState.abilityID);
						bool shouldBeVisible = false;
						switch (triggerCase)
						{
							case AbilityCatalogue.TRIGGER_ATTACKING_SHOOT_PASSIVE:
								if (!seController.BallJustKicked() && seController.IsInPossession() && (!seController.IsInTacklePause() || seController.IsInShootPause()) && seController.IsInOppositionHalf() && !shootAbilityUsed && !seController.InOppArea())
								{
									shouldBeVisible = true;
								}
								break;
							case AbilityCatalogue.TRIGGER_ATTACKING_PLAYER_TO_PLAYER_ACTIVE:
								if (seController.IsInPossession() && !seController.IsInTacklePause() && !seController.IsInShootPause() && !GameManager.instance.gameData.mpData.isInteractiveTutorial) shouldBeVisible = true;
								break;
							case AbilityCatalogue.TRIGGER_ATTACKING_PLAYER_TO_PLAYER_PASSIVE:
								if (seController.IsInPossession() && !seController.IsInTacklePause() && !seController.IsInShootPause() && !GameManager.instance.gameData.mpData.isInteractiveTutorial) shouldBeVisible = true;
								break;
							case 4:
								if (seController.IsInPossession() && !seController.IsInShootPause() && !seController.IsFreeBall()) shouldBeVisible = true;
								break;
							case AbilityCatalogue.TRIGGER_DEFENDING_PLAYER_ACTIVE:
								if (seController.IsInTacklePause()) shouldBeVisible = true;
								break;
							case AbilityCatalogue.TRIGGER_DEFENDING_PLAYER_PASSIVE:
								if (!seController.IsInPossession() && !seController.IsInTacklePause() && !seController.IsFreeBall()) shouldBeVisible = true;
								break;
							case 7:
								if (seController.IsInPossession() && !seController.IsInTacklePause() && !seController.IsInShootPause()) shouldBeVisible = true;
								break;
							case AbilityCatalogue.TRIGGER_DEFENDING_INTERCEPT_PASSIVE:
								if (!seController.IsInPossession() && seController.IsInTacklePause()) shouldBeVisible = true;
								break;
							case 8:
								if (!seController.IsFreeBall() && !seController.IsInPossession() && !seController.IsInTacklePause()) shouldBeVisible = true;
								break;
							case AbilityCatalogue.TRIGGER_KEEPING_TRYSAVE_ACTIVE:
							case AbilityCatalogue.TRIGGER_KEEPING_TRYSAVE_PASSIVE:
								if (!seController.IsInPossession() && !seController.IsFreeBall() && !hideGoalkeeperAbility) shouldBeVisible = true;
								break;
							case 12:
							case 13:
								break;
							default:
								shouldBeVisible = true;
								break;
						}

						// A visible ability still needs its recharge at zero.
						if (shouldBeVisible && cp.abilitiesRecharge[i] == 0)
						{
							ShowAbility(abilityState);
						}
					}
				}

				currentPlayerID = playerShirtID;
				// The reset comes after drawing, so this redraw still used the old buttonUsed, and
				// the next redraw can show again.
				if (shootingDone) buttonUsed = false;
			}
        }
		// Cleared only after the checks above read them, so each suppresses one full redraw; the
		// early return leaves them set.
		if (shootAbilityUsed) shootAbilityUsed = false;
		if (hideGoalkeeperAbility) hideGoalkeeperAbility = false;
	}

	public void RedrawPlayerAbilities()
	{
		ShowPlayersAbilityButtons(currentPlayerID);
	}

	void ShowAbility(AbilityState abilityState)
	{
		// When used, the button is hidden with the "Use" animation if just clicked, and
		// buttonState is kept.
		if (buttonUsed == false)
		{
			abilityImageController.LoadAbilityImage(abilityState.abilityID, abilityImage.transform);
			keyboardButton.enabled = false;

			GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
			ConfigPowerCardData[] cardData = gameManager.configData.configPowerCards;
			// The ability ID indexes the config card array directly, so it must be in range.
			abilityText.text = cardData[abilityState.abilityID].abilityName;

			buttonState = abilityState;
			abilityUsageBubble.text = abilityState.uses.ToString();
			animator.SetBool("Show", true);
			abilityBtn.SetActive(true);

			// The y position is -245.1 normally and -209.1 during a tackle pause or when the fake
			// ability's ID equals TRIGGER_DEFENDING_PLAYER_ACTIVE.
			float yy = -245.1f;
			bool dontShow = false;

			if (seController.IsInTacklePause())
			{
				dontShow = true;
			}

			if (fakeAbility != null)
			{
				if (fakeAbility.GetAbilityID() == AbilityCatalogue.TRIGGER_DEFENDING_PLAYER_ACTIVE)
				{
					dontShow = true;
				}
			}

			if (dontShow)
			{
				yy = -209.1f;
			}
			buttonTransform.anchoredPosition = new Vector2(buttonTransform.anchoredPosition.x, yy);
			collider2D.enabled = true;
			collider.enabled = true;

			// Only the first show applies the AbilitySide preference: outside the interactive
			// tutorial, a value of 1 moves x to -143.4. Later shows keep x, so the choice
			// persists.
			if (!(hasShown))
			{
				hasShown = true;
				if (!(GameManager.instance.gameData.mpData.isInteractiveTutorial))
				{
					if (PlayerPrefs.GetInt("AbilitySide") == 1)
					{
						buttonTransform.anchoredPosition = new Vector2(-143.4f, buttonTransform.anchoredPosition.y);
					}
				}
			}
		}
		else
		{
			HideAbility(justUsedButton, true);
		}
	}

	/// <summary>
	/// Moves the button to y -500 and disables both colliders so it cannot be clicked. A used hide
	/// fires "Use" instead of clearing "Show", and keepState preserves buttonState.
	/// </summary>
	void HideAbility(bool used = false, bool keepState = false)
	{
		buttonTransform.anchoredPosition = new Vector2(buttonTransform.anchoredPosition.x, -500f);
		if (used)
		{
			animator.SetTrigger("Use");
			justUsedButton = false;
		}
		else
		{
			animator.SetBool("Show", false);
		}
		collider2D.enabled = false;
		collider.enabled = false;

		if (!keepState) buttonState = null;
	}

	void ShowHighlighted(int boxToHighlight)
	{
		highLightGO.SetActive(true);
		selectedButton = boxToHighlight;
	}

	void HideHighlighted(int boxToHighlight)
	{
		highLightGO.SetActive(false);
		selectedButton = -1;
	}

	public void HideAllHighlights()
	{
		for (int i = 0; i < TOTAL_BUTTONS - 3; i++)
		{
			HideHighlighted(i);
		}
		selectedButton = -1;
	}

	/// <summary>
	/// Skipped while the fake ability is shown so redraws cannot remove the tutorial button.
	/// </summary>
	public void HideAllAbilities()
	{
		if (!fakeAbilityShown)
		{
			for (int i = 0; i < TOTAL_BUTTONS; i++)
			{
				HideAbility(false, false);
			}
		}
	}

	/// <summary>
	/// Returns false when no ability is stored. Otherwise it shows the stored state, then hides
	/// with default arguments, which clears buttonState.
	/// </summary>
	public bool MoveAbility(int buttonTo, int buttonFrom) 
	{
		if (buttonState != null) {
			ShowAbility (buttonState);
		} else {
			return false;
		}
		HideAbility ();
		return true;
	}

	public void AbilityIconClicked()
	{
		if (fakeAbilityShown)
		{
			// The flag is cleared before the redraw so the fake button can be hidden and the real
			// abilities drawn.
			fakeAbilityShown = false;
			ShowPlayersAbilityButtons(lastPlayerDrawn);

			PhotonMultiplayer photon = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
			photon.SendTutorialAbilityPressedMessage();

			fakeAbility = null;
		}
		else
		{
			if (buttonState != null)
			{
				int triggerCase = AbilityCatalogue.GetAbilityTriggerState(buttonState.abilityID);
				// The trigger type and ability ID are stored on the actions handler before
				// dispatching.
				actions.requestedAbilityType = triggerCase;
				actions.requestedAbilityID = buttonState.abilityID;

				switch (triggerCase)
				{
					case AbilityCatalogue.TRIGGER_ATTACKING_SHOOT_PASSIVE:
						// The aimer opens only outside a shoot pause when shooting is valid;
						// shootingDone false then stops redraws from resetting buttonUsed.
						if (!seController.IsInShootPause() && seController.IsShootingValidCurrently()) {
							pitchInputHandler.ShowShootAimer (true);
							shootingDone = false;
						}

						if (AbilityCatalogue.IsPowerShot(buttonState.abilityID))
						{
							seController.ShowEffectOnShootingArrow(SeController.POWERSHOT);
						}
						
						// A positive returned time both triggers the accurate-shot display and
						// marks the arrow.
						float specialShotTime = AbilityCatalogue.IsAccurateShot(buttonState.abilityID);
						if (specialShotTime > 0)
						{
							seController.ShowAccurateShotHappening(specialShotTime);
							seController.ShowEffectOnShootingArrow(SeController.ACCURATESHOT);
						}

						seController.ShowSpecialShot(AbilityCatalogue.IsSpecialShot(buttonState.abilityID));

						if (seController.IsInShootPause())
						{
							actions.SetShootAbilityUsed();
						}
						shootAbilityUsed = true;
						break;

					case 8:
						if (!seController.IsInShootPause() && !seController.IsInPossession())
						{
							pitchInputHandler.TackleButtonLogic(0);
						}
						break;

					case AbilityCatalogue.TRIGGER_ATTACKING_PLAYER_TO_PLAYER_ACTIVE:
						pitchInputHandler.AbilityButtonLogic(AbilityCatalogue.TRIGGER_ATTACKING_PLAYER_TO_PLAYER_ACTIVE);
						break;

					case AbilityCatalogue.TRIGGER_ATTACKING_PLAYER_TO_PLAYER_PASSIVE:
						// With playerOnBall at 1 the forward player is targeted directly;
						// otherwise the generic ability logic picks the target.
						if (seController.sm.match.playerOnBall == 1) actions.SetTargetPlayerAction(pitchInputHandler.getForwardPlayer(), AbilityCatalogue.TRIGGER_ATTACKING_PLAYER_TO_PLAYER_PASSIVE);
						else pitchInputHandler.AbilityButtonLogic(AbilityCatalogue.TRIGGER_ATTACKING_PLAYER_TO_PLAYER_PASSIVE);
						break;

					case 7:
						pitchInputHandler.AbilityButtonLogic(7);
						break;

					case AbilityCatalogue.TRIGGER_DEFENDING_PLAYER_PASSIVE:
						pitchInputHandler.AbilityButtonLogic(AbilityCatalogue.TRIGGER_DEFENDING_PLAYER_PASSIVE);
						pitchInputHandler.StandingTackleButtonLogic(0);
						break;

					case AbilityCatalogue.TRIGGER_DEFENDING_INTERCEPT_PASSIVE:
						pitchInputHandler.AbilityButtonLogic(AbilityCatalogue.TRIGGER_DEFENDING_INTERCEPT_PASSIVE);
						break;

					case 4:
						pitchInputHandler.AbilityButtonLogic(4);
						break;

					case AbilityCatalogue.TRIGGER_KEEPING_TRYSAVE_ACTIVE:
						pitchInputHandler.AbilityButtonLogic(AbilityCatalogue.TRIGGER_KEEPING_TRYSAVE_ACTIVE, true);
						// Hides the keeper ability on the next redraw.
						hideGoalkeeperAbility = true;
						break;

					case AbilityCatalogue.TRIGGER_KEEPING_TRYSAVE_PASSIVE:
						pitchInputHandler.AbilityButtonLogic(AbilityCatalogue.TRIGGER_KEEPING_TRYSAVE_PASSIVE, true);
						float specialTime = AbilityCatalogue.IsKeeperReflexes(buttonState.abilityID);
						if (specialTime > 0)
						{
							seController.ShowKeeperReflexes(specialTime);
						}
						hideGoalkeeperAbility = true;
						break;

					case AbilityCatalogue.TRIGGER_DEFENDING_PLAYER_ACTIVE:
						pitchInputHandler.AbilityButtonLogic(AbilityCatalogue.TRIGGER_DEFENDING_PLAYER_ACTIVE);
						break;
				}
				// Marks the button used. During a shoot pause it redraws at once, so the button
				// hides with the "Use" animation.
				buttonUsed = true;
				justUsedButton = true;
				if (seController.IsInShootPause()) ShowPlayersAbilityButtons(lastPlayerDrawn);
			}
		}
	}


	public void ShowFakeAbility()
	{
		DrawFakeAbility();
		fakeAbilityShown = true;
	}

	/// <summary>
	/// Reads seController, which is set only by ShowPlayersAbilityButtons, so a redraw must come
	/// first. The ability ID indexes the config cards.
	/// </summary>
	public void GenerateFakeAbility(int abilityID)
	{
		GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		ConfigPowerCardData[] cardData = gameManager.configData.configPowerCards;
		fakeAbility = new PlayerAbility(abilityID, cardData[abilityID], 0, 0, seController.GetcPlayerReference(), 1, 1);
	}

	/// <summary>
	/// Hides and clears buttonUsed before the fake flag is set by ShowFakeAbility, so the hide runs
	/// and ShowAbility shows. fakeAbility must be generated first.
	/// </summary>
	void DrawFakeAbility()
	{
		HideAllAbilities();
		buttonUsed = false;

		AbilityState abilityState = fakeAbility.GetCurrentState();
		int triggerCase = AbilityCatalogue.GetAbilityTriggerState(abilityState.abilityID);
		ShowAbility(abilityState);			
	}

	/// <summary>
	/// Throws if the shirt ID is not registered or the slot is past the array.
	/// </summary>
	public PlayerAbility GetAbilityForPlayer(int shirtID, int slotID)
	{
		return abilityObjects[shirtID][slotID];
	}

	public int GetAbilityCountForPlayer(int shirtID)
	{
		return abilityObjects[shirtID].Length;
	}

	/// <summary>
	/// World position of the button object, not of its icon or collider.
	/// </summary>
	public Vector3 GetAbilityPosition()
	{
		return abilityBtn.transform.position;
	}
}
