/*
 * Builds one hidden UI card per player shirt ID from that player's abilities, and shows a card by
 * setting its CanvasGroup alpha to 1 while setting the previously shown card's alpha to 0.
 * AddAbility must run for a shirt ID before SetInitialCard or ShowCard use it, because both index
 * the dictionaries filled there. Update ticks the abilities of every registered player each frame.
 * UpdateCardRechargeFill reads one player's recharge values per call and starts, greys out or
 * finishes that player's card timers, but only for players on the side SeController reports as
 * local.
 */
using System ;
using System.Collections.Generic ;

using UnityEngine ;
using UnityEngine.Events ;
using UnityEngine.EventSystems ;
using UnityEngine.UI ;

public class MatchCardCycler : MonoBehaviour
{
	public GameObject powerCardPrefab ;
	public GameObject powerCardPrefabTwo ;

	/// <summary>
	/// Holds a shirt ID key, not a list position, and stays 0 until SetInitialCard or ShowCard
	/// changes it.
	/// </summary>
	int currentDisplayedCardIndex ;
	/// <summary>
	/// All four dictionaries share the same shirt ID keys and are filled together in AddAbility, so
	/// a repeated ID makes Add throw ArgumentException.
	/// </summary>
	Dictionary < int, GameObject > cardObjects = new Dictionary < int, GameObject > () ;
	Dictionary < int, CanvasGroup > cardCGs = new Dictionary < int, CanvasGroup > () ;
	Dictionary < int, AbilityObjectTimer > timerObjects = new Dictionary < int, AbilityObjectTimer > () ;
	Dictionary < int, PlayerAbility [] > abilityObjects = new Dictionary < int, PlayerAbility [] > () ;
	PlayerAbility [] currentAbilities ;
	SeController seController ;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Abilities are ticked for every registered player, whether or not their card is the one
		// shown.
		foreach ( int objectKey in abilityObjects.Keys )
			for ( int i = 0; i < abilityObjects [ objectKey ].Length; i ++ )
				abilityObjects [ objectKey ] [ i ].UpdateAbility () ;
	}

	public void SetInitialCard ( int playerShirtID )
	{
		cardCGs [ playerShirtID ].alpha = 1f ;
		// The index is set before ShowCard runs, so ShowCard returns false at its first check and
		// currentAbilities is not set here; UpdateCardRechargeFill sets it later.
		currentDisplayedCardIndex = playerShirtID ;
		ShowCard ( playerShirtID ) ;
	}

	public void AddAbility ( PlayerAbility [] newAbilities, int playerShirtID )
	{
        // Generate new status object and display data.
		abilityObjects.Add ( playerShirtID, newAbilities ) ;

		// The card is built from the abilities' state at this moment and starts with alpha 0; its
		// timer and CanvasGroup components are cached under the same ID.
		cardObjects.Add ( playerShirtID, GenerateNewPlayerCard ( newAbilities ) ) ;
		timerObjects.Add ( playerShirtID, cardObjects [ playerShirtID ].GetComponent < AbilityObjectTimer > () ) ;
		cardCGs.Add ( playerShirtID, cardObjects [ playerShirtID ].GetComponent < CanvasGroup > () ) ;
	}

	GameObject GenerateNewPlayerCard ( PlayerAbility [] abilities )
	{
		AbilityState [] abilityStates = new AbilityState [ abilities.Length ] ;
		int i = 0 ;
		for ( i = 0; i < abilities.Length; i ++ )
			abilityStates [ i ] = abilities [ i ].GetCurrentState () ;

		// Exactly one ability uses the single-ability prefab; any other count uses the two-ability
		// layout, which reads entries 0 and 1 and so needs at least two.
		if ( abilityStates.Length == 1 )
		{
			GameObject cardPlayer = GameObject.Instantiate ( powerCardPrefab, transform, false ) ;

			// Set content return.
			Transform background = cardPlayer.transform.Find ( "BackgroundPanel" ) ;

			// Name.
			Transform name = background.Find ( "NamePanel" ) ;
			name.Find ( "NameText" ).GetComponent < Text > ().text = abilityStates [ 0 ].name ;

			// Level.
			string levelText = Translation.GetText ( "card-level-num" ) ;
			// The translated template's {1} placeholder is replaced with the level, so for level 3
			// the {1} in the template becomes 3.
			levelText = levelText.Replace ( "{1}", abilityStates [ 0 ].level.ToString () ) ;

			Transform level = background.Find ( "LevelPanel" ) ;
			level.Find ( "LevelText" ).GetComponent < Text > ().text = levelText ;

			// Icon.
			PlayerAbilityImageController controller = GameObject.Find ( "MenuGlobals" ).GetComponent < PlayerAbilityImageController > () ;
			// The same ability image fills the icon and both cooldown overlays, so the grey timer
			// layers match the icon.
			controller.LoadAbilityImage ( abilityStates [ 0 ].abilityID, background.Find ( "AbilityIcon" ) ) ;
			controller.LoadAbilityImage ( abilityStates [ 0 ].abilityID, cardPlayer.transform.Find ( "CooldownGreyLayer1" ) ) ;
			controller.LoadAbilityImage ( abilityStates [ 0 ].abilityID, cardPlayer.transform.Find ( "CooldownGreyTimer1" ) ) ;

			// Background Colour.
			int Rarity = abilityStates [ 0 ].rarity ;
			Color backgroundColour = Color.white ;

			// Rarity 0, 1 and 2 pick gold, blue and purple; any other value leaves the background
			// white.
			switch ( Rarity )
			{
			case 0 : ColorUtility.TryParseHtmlString ( "#FFD62CFF", out backgroundColour ) ; break ;	// Gold.
			case 1 : ColorUtility.TryParseHtmlString ( "#00DFFFFF", out backgroundColour ) ; break ;	// Blue.
			case 2 : ColorUtility.TryParseHtmlString ( "#B100FFFF", out backgroundColour ) ; break ;	// Purple.
			}
			background.GetComponent < Image > ().color = backgroundColour ;

            // Return.
            cardPlayer.GetComponent < CanvasGroup > ().alpha = 0f ;
			return cardPlayer ;
		}
		else
		{
			GameObject cardPlayer = GameObject.Instantiate ( powerCardPrefabTwo, transform, false ) ;

			// Set content return.
			Transform background = cardPlayer.transform.Find ( "BackgroundPanel" ) ;

			// Level.
			string levelText = Translation.GetText ( "card-level-num" ) ;
			// The two-ability card shows only the first ability's level and sets no name text.
			levelText = levelText.Replace ( "{1}", abilityStates [ 0 ].level.ToString () ) ;

			Transform level = background.Find ( "LevelPanel" ) ;
			level.Find ( "LevelText" ).GetComponent < Text > ().text = levelText ;

			// Icon.
			PlayerAbilityImageController controller = GameObject.Find ( "MenuGlobals" ).GetComponent < PlayerAbilityImageController > () ;
			controller.LoadAbilityImage ( abilityStates [ 0 ].abilityID, background.Find ( "AbilityIcon1" ) ) ;
			controller.LoadAbilityImage ( abilityStates [ 0 ].abilityID, cardPlayer.transform.Find ( "CooldownGreyLayer1" ) ) ;
			controller.LoadAbilityImage ( abilityStates [ 0 ].abilityID, cardPlayer.transform.Find ( "CooldownGreyTimer1" ) ) ;
			controller.LoadAbilityImage ( abilityStates [ 1 ].abilityID, background.Find ( "AbilityIcon2" ) ) ;
			controller.LoadAbilityImage ( abilityStates [ 1 ].abilityID, cardPlayer.transform.Find ( "CooldownGreyLayer2" ) ) ;
			controller.LoadAbilityImage ( abilityStates [ 1 ].abilityID, cardPlayer.transform.Find ( "CooldownGreyTimer2" ) ) ;

            // Return.
            cardPlayer.GetComponent < CanvasGroup > ().alpha = 0f ;
			return cardPlayer ;
		}
	}

	/// <summary>
	/// Returns false if the ID is already shown or either ID is unregistered; if 7 is shown and 10
	/// is registered, ShowCard(10) makes 10 visible, hides 7 and returns true.
	/// </summary>
	public bool ShowCard ( int playerShirtID )
	{
		if ( playerShirtID == currentDisplayedCardIndex )
			return false ;

		if ( ( cardObjects.ContainsKey ( playerShirtID ) ) && ( cardObjects.ContainsKey ( currentDisplayedCardIndex ) ) )
		{
			cardCGs [ playerShirtID ].alpha = 1f ;
			cardCGs [ currentDisplayedCardIndex ].alpha = 0f ;
			currentDisplayedCardIndex = playerShirtID ;
			currentAbilities = abilityObjects [ currentDisplayedCardIndex ] ;

			return true ;
		}
		else
			return false ;
	}

	public void UpdateCardRechargeFill ( cPlayer currentPlayer )
	{
		// This lookup is outside the try block, so an unregistered current ID raises
		// KeyNotFoundException to the caller.
		if ( currentAbilities == null )
			currentAbilities = abilityObjects [ currentDisplayedCardIndex ] ;

		// Any exception raised inside, such as a missing PitchHolder object or player key, is
		// caught and ignored, so the call leaves the cards unchanged for that frame.
		try
		{
            if ( currentAbilities != null )
			{
				if ( seController == null )
					seController = GameObject.Find ( "PitchHolder" ).GetComponent < SeController > () ;

				if ( seController != null )
				{
					if ( ( currentPlayer.team.homeAway == "home" && seController.IsHome ) || ( currentPlayer.team.homeAway == "away" && ! seController.IsHome ) )
					{
						for ( int i = 0; i < currentPlayer.abilitiesRecharge.Length; i ++ )
						{
							// A recharge of 0.5 or more starts slot i's timer once, with
							// IsCounting preventing a restart; if ability 0 has no uses left, the
							// whole card is greyed out.
							if ( ! ( currentPlayer.abilitiesRecharge [ i ] < 0.5f ) )
							{
								if ( ! timerObjects [ currentPlayer.playerNum ].IsCounting ( i ) )
									cardObjects [ currentPlayer.playerNum ].GetComponent < AbilityObjectTimer > ().StartTimer ( i ) ;
								if ( seController.GetAbilityObject ( currentPlayer.playerNum, 0 ).GetUses () == 0 )
									cardObjects [ currentPlayer.playerNum ].GetComponent < AbilityObjectTimer > ().SetGreyedOut () ;
							}

							// Only an exact 0 finishes a running timer early; a value such as 0.3
							// neither starts nor finishes one.
							if ( ( currentPlayer.abilitiesRecharge [ i ] == 0 ) && ( timerObjects [ currentPlayer.playerNum ].IsCounting ( i ) ) )
								cardObjects [ currentPlayer.playerNum ].GetComponent < AbilityObjectTimer > ().ForceFinish ( i ) ;
						}
					}
				}
			}
		}
		catch ( Exception )
		{
		}
	}

	/// <summary>
	/// Returns null until ShowCard succeeds or UpdateCardRechargeFill fills the field.
	/// </summary>
	public PlayerAbility [] GetCurrentAbilities ()
	{
		return currentAbilities ;
	}
}
