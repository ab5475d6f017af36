/*
 * Holds one player's power-card ability during a match. A timer counts up to the card's duration
 * each frame, and once the duration is reached and the player's fitness is at least 99, the
 * ability becomes usable. Using it resets the timer and, for bots, sends an AbilityState snapshot
 * to the SeController. GetCurrentState builds that flat snapshot of ID, indexes, target and
 * coordinates. A new instance starts not usable, so the first use also waits out the duration.
 */
using UnityEngine;

using Newtonsoft.Json;

/// <summary>
/// Plain data copy of an ability, built fresh by GetCurrentState; its timePassed carries the
/// rounded seconds remaining, not the elapsed time.
/// </summary>
public class AbilityState {
	//These should mirror the ones in the PlayerAbility Class
	public float abilityFactor;

 	public float timerFillAmount;

 	public float playedAtX;
 	public float playedAtY;
 	public float playedAtZ;

 	public int timePassed;
 	public int abilityID;
 	public int teamIndex;
 	public int playerIndex;

	public int rarity;
	public int uses;

	public int abilityCost = 1;

 	public bool onCooldown;
 	public bool useCoords;

 	public int level = 1;

	public int playerID = -1;

 	public string name = string.Empty;
}

public class PlayerAbility
{
	//Ability Data
	private float cooldownTime;
	private int abilityID;
	private float abilityFactor;
	private int abilityCost;
	private bool useCoords;
	private int abilityRarity;
	private int activationType = 1; //1 is for dedicated buttons on player card, 0 is for global ability bar

	private float duration;
	private float radius;

	private float cooldownRemaining;
	private float timePassed;

	private float timerFill;

	private int currentValueDisplayed;

	private bool usable;

	private string abilityName = string.Empty;

	private Vector3 playedAt = new Vector3 (0.0f, 0.0f, 0.0f);

	private int playerShirtID = -1;
	private int playerIndex;
	private int teamIndex;

	private int abilityLevel = 1;

	//Current Player that has this ability
	private cPlayer currentPlayer;

	private int useCount;

	public void SetUses(int uses)
	{
		useCount = uses;
	}

	public int GetUses()
	{
		return useCount;
	}

	//Constructor
	public PlayerAbility(int ID, ConfigPowerCardData abilityData, int index, int teamID, cPlayer player, int uses, int level = 1)
	{
		// level is one-based: level 1 reads powerCardDuration[0], and level 0 would index -1 and
		// throw.
		abilityLevel = level;
		int lvlIndex = level - 1;
		abilityID = ID;
		abilityName = abilityData.abilityName;
		cooldownTime = 0.0f; 
		abilityCost = 0;
		activationType = abilityData.abilityDeployment;
		playerIndex = index;
		teamIndex = teamID;
		currentPlayer = player;
		duration = abilityData.powerCardDuration [lvlIndex];
		radius = 0.0f;
		useCount = uses;
		// Cost, cooldown time and radius are fixed at zero here, and the owning player's
		// rechargeSpeed is zeroed as a side effect.
		player.rechargeSpeed = 0.0f;

	}

	public void UpdateAbility()
	{
		// Only counts while not usable; a ready ability stays ready until UseAbility.
		if (!usable) {
			float currentFit = currentPlayer.getFitness ();

			timePassed += Time.deltaTime;

			if (timePassed >= duration) {
				// Reaching the duration is not enough: with fitness below 99 the fill drops to 0
				// and the check repeats each frame.
				if (currentFit >= 99f) {
					AbilityReady ();
				}else{	
					timerFill = 0.0f;
				}

			} else {

				// Example: duration 10 and timePassed 3.4 give round(6.6) = 7 seconds shown and a
				// fill of 0.66. Mathf.RoundToInt rounds halves to even, so 2.5 shows 2.
				int valToChange = Mathf.RoundToInt (duration - timePassed);

				if (valToChange != currentValueDisplayed)
				{
					currentValueDisplayed = valToChange;

				}
					
				timerFill = ((duration - timePassed) / duration);

			}
		}
						
	}

	//Ability is used
	public bool UseAbility(PlayerAbilityButton buttonUsedToActivate = null, bool isBotAction = false)
	{
		// A bot action skips the usable check, so it fires even while the timer is still counting.
		if (usable || isBotAction == true) {

			if (isBotAction) {
				SeController engineController = GameObject
				.Find ("PitchHolder")
				.GetComponent<SeController> ();

				// The engine receives a snapshot taken before the reset below, so it still carries
				// the pre-use timer values.
				engineController.UsePlayerAbility (this.GetCurrentState ());
			} else {

				GameObject npObject = GameObject.Find("NetworkedPlayer(Clone)");
			}
				
			// With cooldownTime fixed at zero the display restarts at 0; the next UpdateAbility
			// replaces it with the remaining duration.
			currentValueDisplayed = Mathf.RoundToInt (cooldownTime);
			timePassed = 0.0f;
			timerFill = 1.0f;

			//Deselect button
			if (buttonUsedToActivate != null) {
				buttonUsedToActivate.playerButton.DeselectPlayer (false);
			}
				

			// Clearing usable restarts the countdown in UpdateAbility.
			usable = false;
			return true;
		} else {
			return false;
		}

	}

	//Ability is ready to fire
	private void AbilityReady()
	{
		usable = true;
	}

	public AbilityState GetCurrentState()
	{
		return new AbilityState(){
			timePassed = currentValueDisplayed,
			abilityID = this.abilityID,
			abilityFactor = this.abilityFactor,
			abilityCost = this.abilityCost,
			timerFillAmount = this.timerFill,
			onCooldown = !usable,
			name = this.abilityName,
			teamIndex = this.teamIndex,
			playerIndex = this.playerIndex,
			useCoords = useCoords,
			playedAtX = playedAt.x,
			playedAtY = playedAt.y,
			playedAtZ = playedAt.z,
			playerID = playerShirtID,
			rarity = abilityRarity,
			level = abilityLevel,
			uses = useCount
		};
	}

	public void SetAbilityPos(Vector3 pitchCoords)
	{
		playedAt = pitchCoords;
		// No method in this class sets useCoords back to false.
		useCoords = true;
	}

	public void SetTargetPlayer(int playerID)
	{
		playerShirtID = playerID;
	}

	public int GetAbilityUsageType()
	{
		return activationType;
	}

	public int GetAbilityCost()
	{
		return abilityCost;
	}

	public void SetCardRarity(int rarity)
	{
		abilityRarity = rarity;
	}

	/// <summary>
	/// Maps an ability ID to a play-area code. Most IDs give 1; IDs 20 to 23, 26, 27, 31, 34 and 36
	/// give 2; IDs 24 and 25 give 3; ID 33 gives 4. Any other ID falls back to 1.
	/// </summary>
	public int GetAbilityPlayArea()
	{
		//The order of these magic numbers is determined by the order we iterate over the ability battle data array on initialisation 
		switch (abilityID)
		{
			case 0://GrittySlide
				return 1;
			case 1://StrongStride
				return 1;
			case 2://PinpointPass
				return 1;
			case 3://SouthpawPower 
				return 1;
			case 4://SwitchUp
				return 1;
			case 5://IWillStay
				return 1;
			case 6://Quick Reactions
				return 1;
			case 7://WorkForce
				return 1;
			case 8://Determination
				return 1;
			case 9://OneMoreTime
				return 1;
			case 10://FinalDesperation
				return 1;
			case 11://DefenceBoost
				return 1;
			case 12://Perseverance
				return 1;
			case 13://HighHopes
				return 1;
			case 14://KickStart 
				return 1;
			case 15://AnyoneCanScore
				return 1;
			case 16://Technique
				return 1;
			case 17://EmptyTank
				return 1;
			case 18://Timewasting
				return 1;
			case 19://Cramp
				return 1;
			case 20://RiskyTackle
				return 2;
			case 21://RedCardChallenge
				return 2;
			case 22://HomeTown
				return 2;
			case 23://HeatTheBall
				return 2;
			case 24://boys of summer
				return 3;
			case 25://RapidReinforcements
				return 3;
			case 26://rabona
				return 2;
			case 27://RockSolidDefence
				return 2;
			case 28://EngineChecker
				return 1;
			case 29://HomeCrowd
				return 1;
			case 30://Clarity
				return 1;
			case 31://BallControl
				return 2;
			case 32://StellarPerformance
				return 1;
			case 33://Fortitude
				return 4;
			case 34://TrashTalk
				return 2;
			case 35:
				return 1;
			case 36:
				return 2;

			default:
				return 1;
		}
	}

	//Getters
	public bool Ready()
	{
		return usable;
	}

	public float GetCooldownValue()
	{
		return timerFill;
	}

	public int GetAbilityID()
	{
		return abilityID;
	}

	public string GetAbilityName()
	{
		return abilityName;
	}

	public float GetAbilityRadius()
	{
		return radius;
	}

	public cPlayer GetCurrentPlayer()
	{
		return currentPlayer;
	}
}
