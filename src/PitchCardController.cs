/*
 * Holds the card the user has picked to play, either an ability card or a substitution, and
 * prepares the pitch for it. SetAbility or SetSub records the selection and raises the matching
 * flag on the PitchInputHandler. It then either highlights usable players through SeController or
 * sizes and shows a touch area with its box collider. A UseAbility overload spends the ability if
 * team power covers its cost, and ClearAbility or ClearSub undo the flags, highlights and area.
 * SeController is looked up lazily from "PitchHolder" and PitchInputHandler is found in Start, so
 * the clear methods need Start to have run.
 */
using UnityEngine;

public class PitchCardController : MonoBehaviour {

	/// <summary>
	/// A value of -1 means no substitution is selected; SubSet and SameSubSelected compare against
	/// it.
	/// </summary>
	private int playerIndex = -1;

	private int cardIndex;

	private PlayerAbility abilityToPlay;

	private PitchInputHandler pitchInput;

	//These are the default areas for playing cards
	private Vector3 middleSize = new Vector3(5f, 0f, 5f);
	/// <summary>
	/// In each preset, Size and Pos go to the box collider and Scale and Loc go to the first child.
	/// Scale is Size times 0.1 on x and z (5 becomes 0.5, 4.25 becomes 0.425) and Loc equals Pos,
	/// so keep that relationship when editing a preset.
	/// </summary>
	private Vector3 middlePos = new Vector3(0f, 0.003f, 0f);
	private Vector3 middleScale = new Vector3(0.5f, 1f, 0.5f);
	private Vector3 middleLoc = new Vector3(0f, 0.003f, 0f);

	private Vector3 yourHalfSize = new Vector3(5f, 0f, 4.25f);
	private Vector3 yourHalfPos = new Vector3(0f, 0.003f, 2.13f);
	private Vector3 yourHalfScale = new Vector3(0.5f, 1f, 0.425f);
	private Vector3 yourHalfLoc = new Vector3(0f, 0.003f, 2.13f);

	private Vector3 yourAreaSize = new Vector3(3.9f, 0f, 1.65f);
	private Vector3 yourAreaPos = new Vector3(0f, 0.003f, 3.374f);
	private Vector3 yourAreaScale = new Vector3(0.39f, 1f, 0.165f);
	private Vector3 yourAreaLoc = new Vector3(0f, 0.003f, 3.374f);

	private Vector3 fullPitchSize = new Vector3(5f, 0f, 8.6f);
	private Vector3 fullPitchPos = new Vector3(0f, 0.003f, -0.09f);
	private Vector3 fullPitchScale = new Vector3(0.5f, 1f, 0.86f);
	private Vector3 fullPitchLoc = new Vector3(0f, 0.003f, -0.09f);


	private SeController engineController;

	private SubCardElement subCardSource;

	private PowerCardElement abilityCardSource;


	// Use this for initialization
	void Start () {
		pitchInput = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();
	}

	public void SetAbility(PlayerAbility ability, int index, PowerCardElement sourceCard)
	{
		// Any pending substitution is dropped first, so only one kind of card is in play at once.
		ClearSub();

		pitchInput.abilityBeingPlayed = true;
		// Usage type 3 targets a player and types 1 and 2 target a point inside an area; any other
		// type only records the ability.
		int playType = ability.GetAbilityUsageType();
		pitchInput.abilityPlayType = playType;

		int playArea = ability.GetAbilityPlayArea();

		switch(playType)
		{
		case 3:
			//Toggle on the available players - considering what side the use is on
			switch(playArea)
			{
			// The play area maps to the two flags passed to ShowUsablePlayers: 1 gives true,true,
			// 3 gives false,true, and 2 or any other value gives true,false.
			case 1:
				engineController.ShowUsablePlayers(true, true);
				break;
			case 2:
				engineController.ShowUsablePlayers(true, false);
				break;
			case 3:
				engineController.ShowUsablePlayers(false, true);
				break;
			default:
				engineController.ShowUsablePlayers(true, false);
				break;
			}
			break;
		case 1:
		case 2:
			// Child 0 is the visible play area; it and this object's box collider are sized
			// together from one preset, and area codes other than 1 to 3 use the full pitch.
			Transform areaTransform = transform.GetChild(0).transform;
			Vector3 tSize = new Vector3();
			Vector3 tPos = new Vector3();
			Vector3 tScale = new Vector3();
			Vector3 tLoc = new Vector3();
			switch(playArea)
			{
			case 1:
				tSize = middleSize;
				tPos = middlePos;
				tScale = middleScale;
				tLoc = middleLoc;
				break;
			case 2:
				tSize = yourHalfSize;
				tPos = yourHalfPos;
				tScale = yourHalfScale;
				tLoc = yourHalfLoc;
				break;
			case 3:
				tSize = yourAreaSize;
				tPos = yourAreaPos;
				tScale = yourAreaScale;
				tLoc = yourAreaLoc;
				break;
			case 4:
				tSize = fullPitchSize;
				tPos = fullPitchPos;
				tScale = fullPitchScale;
				tLoc = fullPitchLoc;
				break;
			default:
				tSize = fullPitchSize;
				tPos = fullPitchPos;
				tScale = fullPitchScale;
				tLoc = fullPitchLoc;
				break;
			}
			//Apply the values...
			transform.GetComponent<BoxCollider>().size = tSize;
			transform.GetComponent<BoxCollider>().center = tPos;

			areaTransform.localScale = tScale;
			areaTransform.localPosition = tLoc;

			//Now display the area

			areaTransform.gameObject.SetActive(true);

			// The collider is enabled only while an area ability is selected; ClearAbility
			// disables it and hides child 0 again.
			transform.GetComponent<BoxCollider>().enabled = true;
			break;
		default:
			break;
		}

		abilityToPlay = ability;

		cardIndex = index;

		abilityCardSource = sourceCard;


		// The indicator is 25 units wide per cost point at a fixed height of 18, so a cost of 3
		// gives 75 by 18; ClearAbility sets the width back to 0.
		GameObject.Find ("PowerCostIndicator").GetComponent<RectTransform>().sizeDelta = new Vector2(25* abilityToPlay.GetAbilityCost(), 18f);
	}
	
	/// <summary>
	/// Records the substitution, raises PitchInputHandler's sub flag and highlights players. Both
	/// components are found here if still null, so this works even before Start has run.
	/// </summary>
	public void SetSub(int index, SubCardElement source)
	{
		playerIndex = index;

		if(pitchInput == null)
		{
			pitchInput = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();
		}

		pitchInput.subBeingPlayed = true;

		if(engineController == null)
		{
			engineController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}
		engineController.ShowUsablePlayers(true, false);

		subCardSource = source;
	}

	//Use ability now returns a bool - so we can set the state for playing next time!
	public bool UseAbility(Vector3 coords)
	{
		// The position is stored before the cost check, so it is set even when the ability ends up
		// unused.
		abilityToPlay.SetAbilityPos(coords);

		if(engineController == null)
		{
			engineController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		float powerAvailable = engineController.GetCurrentPlayersTeamPower();

		// The cost must be no more than the current team power, e.g. cost 3 against power 3
		// passes. A failed use keeps the selection and returns false.
		if(abilityToPlay.GetCurrentState().abilityCost <= powerAvailable)
		{
			bool successfulUse = abilityToPlay.UseAbility(null, false);

			if(successfulUse)
			{
				//This is where we remove card from components - with changes
				ClearAbility();
				return true;
			}

			return false;
		}

		// Reached only when power falls short: the energy toast is shown and the selection is
		// kept.
		GameObject.Find ("EnergyToastText").GetComponent<Animator>().SetTrigger("Show");
	
		return false;
	}

	/// <summary>
	/// Same flow as the position overload, but aims the ability at a player ID instead of a point.
	/// </summary>
	public bool UseAbility(int playerID)
	{
		abilityToPlay.SetTargetPlayer(playerID);

		if(engineController == null)
		{
			engineController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}
		float powerAvailable = engineController.GetCurrentPlayersTeamPower();
		
		if(abilityToPlay.GetCurrentState().abilityCost <= powerAvailable)
		{
			bool successfulUse = abilityToPlay.UseAbility(null, false);

			if(successfulUse)
			{
				//This is where we remove card from components - with changes
				ClearAbility();
				return true;
			}
			else
			{
				return false;
			}
		}

		GameObject.Find ("EnergyToastText").GetComponent<Animator>().SetTrigger("Show");

		return false;
	}


	/// <summary>
	/// Ends the substitution by calling ClearSub.
	/// </summary>
	public void UseSub(int playerClicked)
	{
		SeController engineController = GameObject.Find("PitchHolder").GetComponent<SeController>();

		ClearSub();
	}
	
	/// <summary>
	/// Undoes SetAbility: hides child 0, disables the collider, clears the ability flag and the
	/// player highlights, empties the cost indicator and sets cardIndex back to -1.
	/// </summary>
	public void ClearAbility()
	{
		abilityToPlay = null;

		transform.GetChild(0).gameObject.SetActive(false);
		transform.GetComponent<BoxCollider>().enabled = false;
		
		pitchInput.abilityBeingPlayed = false;

		cardIndex = -1;

		abilityCardSource = null;

		if(engineController == null)
		{
			engineController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		engineController.HideUsablePlayers();

		GameObject.Find ("PowerCostIndicator").GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 18f);
	}

	
	/// <summary>
	/// Needs pitchInput from Start or SetSub, since it is not looked up here; SetAbility also calls
	/// this.
	/// </summary>
	public void ClearSub()
	{
		pitchInput.subBeingPlayed = false;

		playerIndex = -1;

		subCardSource = null;

		if(engineController == null)
		{
			engineController = GameObject.Find("PitchHolder").GetComponent<SeController>();
		}

		engineController.HideUsablePlayers();
	}

	public bool AbilitySet()
	{
		if(abilityToPlay == null)
		{
			return false;
		}
		return true;
	}

	public bool SubSet()
	{
		if(playerIndex == -1)
		{
			return false;
		}
		return true;
	}
	
	//So we can clear state if we select the card again...?
	public bool SameAbilitySelected(PlayerAbility newAbility)
	{
		if(abilityToPlay.Equals(newAbility))
		{
			return true;
		}
		
		return false;
	}
	
	public PowerCardElement GetAbilitySource()
	{
		return abilityCardSource;
	}
	
	public bool SameSubSelected(int playerID)
	{
		if(playerID == playerIndex)
		{
			return true;
		}
		return false;
	}
	
	public SubCardElement GetSubSource()
	{
		return subCardSource;
	}
}
