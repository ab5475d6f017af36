/*
 * Holds the fixed integer codes for a football game's player abilities, animations, events, action
 * buttons, action states and stat effects, along with the lookups built on them. Switch-based
 * helpers take an ability ID and return the button that fires it, the action state it triggers,
 * shot and keeper factors, and localized name and description text fetched through
 * Translation.GetText. SetupAbilityConfig builds a ConfigPowerCardData table indexed directly by
 * ability ID. Each slot gets the family's name and description, a per-level value array, and a map
 * from effect code to per-level magnitudes. GetConstantName turns any code back into a constant
 * name by reflection. No state is kept between calls; every method is static and builds its result
 * fresh.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Only constants and static methods live here. Ability IDs double as array indices in
/// SetupAbilityConfig, so each ability ID must be unique and no larger than ULTIMATE_THROUGH_BALL.
/// </summary>
public static class AbilityCatalogue
{
	// NOTE: Ability ID numbers cannot be changed because they are used in the database for defining player power card abilities
	//		 These are constant values because they define a specific ability in a game
	
	public const int POWER_SHOT = 1;
	public const int ACCURATE_SHOT = 4;
	public const int SUPER_POWER_SHOT = 14;
	public const int ULTIMATE_POWER_SHOT = 19;
	public const int ROCKET_SHOT = 20;
	public const int SUPER_ACCURATE_SHOT = 25;
	public const int ULTIMATE_ACCURATE_SHOT = 30;
	public const int SUPER_ROCKET_SHOT = 31;
	public const int ULTIMATE_ROCKET_SHOT = 32;
	public const int QUICK_LONG_PASS = 17;
	public const int SUPER_LONG_PASS = 27;
	public const int ULTIMATE_LONG_PASS = 28;
	public const int VISION = 22;
	public const int SUPER_VISION = 10;
	public const int ULTIMATE_VISION = 23;
	public const int QUICK_TACKLE = 3;
	public const int STRONG_TACKLE = 8;
	public const int SUPER_TACKLE = 9;
	public const int ULTIMATE_TACKLE = 11;
	public const int CRUNCHING_TACKLE = 12;
	public const int TOUGH_TACKLE = 15;
	/// <summary>
	/// ID 0 is a real ability, so 0 cannot mark "no ability" in an ability-ID field. It is also
	/// numerically equal to UNKNOWN_BUTTON and ACTION_UNKNOWN.
	/// </summary>
	public const int ULTIMATE_RAGE = 0;
	public const int SUPER_RAGE = 7;
	public const int RAGE = 13;
	public const int SUPER_KEEPER_BOOST = 2;
	public const int KEEPER_BOOST = 16;
	public const int ULTIMATE_KEEPER_BOOST = 21;
	public const int ULTIMATE_DRIBBLE = 5;
	public const int SUPER_DRIBBLE = 6;
	public const int QUICK_DRIBBLE = 24;
	public const int SUPER_PACE = 18;
	public const int QUICK_PACE = 26;
	public const int ULTIMATE_PACE = 29;
	public const int STRENGTH = 33;
	public const int SUPER_STRENGTH = 34;
	public const int ULTIMATE_STRENGTH = 35;
	public const int STAMINA = 36;
	public const int SUPER_STAMINA = 37;
	public const int ULTIMATE_STAMINA = 38;
	public const int KEEPER_CHARGE = 39;
	public const int SUPER_KEEPER_CHARGE = 40;
	public const int ULTIMATE_KEEPER_CHARGE = 41;
	public const int MOVEMENT = 42;
	public const int SUPER_MOVEMENT = 43;
	public const int ULTIMATE_MOVEMENT = 44;
	public const int THROUGH_BALL = 45;
	public const int SUPER_THROUGH_BALL = 46;
	/// <summary>
	/// This is the highest ability ID. The 48 values from 0 to 47 are each used exactly once above,
	/// and SetupAbilityConfig sizes its array as this value plus one, so it must stay the maximum.
	/// </summary>
	public const int ULTIMATE_THROUGH_BALL = 47;

	// Animations
	public const int PLAYER_TACKLE_ANIM = 101;
	/// <summary>
	/// The animation codes 101 to 116 and the event codes 200 and 201 share no value with any other
	/// constant here, so GetConstantName maps each of them to exactly one name. Codes below 48
	/// usually match several constants.
	/// </summary>
	public const int PLAYER_ROLL_ANIM = 102;
	public const int KEEPER_DIVE_LEFT_ANIM = 103;
	public const int KEEPER_DIVE_RIGHT_ANIM = 104;
	public const int PLAYER_CELEBRATE_ANIM = 105;
	public const int PLAYER_SHOOT_ANIM = 106;
	public const int PLAYER_PASS_ANIM = 107;
	public const int PLAYER_LOB_ANIM = 108;
	public const int PLAYER_DRIBBLE_ANIM = 109;
	public const int PLAYER_PAUSE_ALL_ANIMATIONS = 110;
	public const int PLAYER_RESUME_ALL_ANIMATIONS = 111;
	public const int KEEPER_DIVE_LEFT_LOW_ANIM = 112;
	public const int KEEPER_DIVE_RIGHT_LOW_ANIM = 113;
	public const int KEEPER_STANDING_CATCH = 114;
	public const int KEEPER_JUMPING_CATCH = 115;
	public const int PLAYER_CELEBRATE_PENALTIES = 116;

	// Events
	public const int WIN_TACKLE = 200;
	public const int LOSE_TACKLE = 201;
	
	
	// Action buttons
	public enum SpecialShot { NOT_SPECIAL, ACCURATE, ROCKET, POWER };
	/// <summary>
	/// Button codes are what GetAbilityTriggerButton returns, with 0 as its fallback for any
	/// ability that has no button mapping.
	/// </summary>
	public const int UNKNOWN_BUTTON = 0;
	public const int SHOOT_BUTTON = 1;
	public const int PASS_BUTTON = 2;
	public const int TACKLE_BUTTON = 3;
	public const int SPECIAL_BUTTON = 4;
	public const int DRIBBLE_BUTTON = 5;
	public const int RUN_BUTTON = 6;
	public const int STANDING_TACKLE_BUTTON = 7;
	public const int KEEPER_CHARGE_BUTTON = 8;

	/// <summary>
	/// Action codes are what GetAbilityTriggerState returns, with ACTION_UNKNOWN (0) as its
	/// fallback. Eight of them are reused by the TRIGGER_ aliases below.
	/// </summary>
	public const int ACTION_UNKNOWN = 0;
	public const int ACTION_SHOOTING = 1;
	public const int ACTION_PASSING = 2;
	public const int ACTION_TACKLING = 3;
	public const int ACTION_DRIBBLING = 4;
	public const int ACTION_GOALKEEPER = 5;
	public const int ACTION_CLOSING_DOWN = 6;
	public const int ACTION_RUNNING = 7;
	public const int ACTION_SLIDING_TACKLE = 8;
	public const int ACTION_CHALLENGE = 9;
	public const int ACTION_PASSING_BOOST = 10;		// effects passing and pass speed
	public const int ACTION_GOALKEEPER_2 = 11;
	public const int ACTION_THROUGH_BALL = 12;
	public const int ACTION_MOVEMENT = 13;			// effects pace and pass speed

	// The ability buttons name the trigger states by when they apply; each is one of the action
	// codes above that GetAbilityTriggerState returns.
	public const int TRIGGER_ATTACKING_SHOOT_PASSIVE = ACTION_SHOOTING;
	public const int TRIGGER_ATTACKING_PLAYER_TO_PLAYER_ACTIVE = ACTION_PASSING;
	public const int TRIGGER_ATTACKING_PLAYER_TO_PLAYER_PASSIVE = ACTION_PASSING_BOOST;
	public const int TRIGGER_DEFENDING_PLAYER_ACTIVE = ACTION_TACKLING;
	public const int TRIGGER_DEFENDING_PLAYER_PASSIVE = ACTION_CLOSING_DOWN;
	public const int TRIGGER_DEFENDING_INTERCEPT_PASSIVE = ACTION_CHALLENGE;
	public const int TRIGGER_KEEPING_TRYSAVE_ACTIVE = ACTION_GOALKEEPER;
	public const int TRIGGER_KEEPING_TRYSAVE_PASSIVE = ACTION_GOALKEEPER_2;

	// Action effects
	public const int EFFECT_GOALKEEPING = 1;
	public const int EFFECT_PACE = 2;
	public const int EFFECT_REDUCE_OPP = 3;				// for all reductions of opposition
	public const int EFFECT_REDUCE_OPP_PACE = 4;		// not sure if this is used
	public const int EFFECT_REDUCE_OPP_POWER = 5;		// not sure if this is used
	/// <summary>
	/// Effect codes are the keys of the per-card effect maps built in SetupAbilityConfig and the
	/// inputs of GetAbilityEffectName. Codes 3, 4 and 5 are keys in no card and have no case in
	/// that name lookup, so it returns an empty string for them.
	/// </summary>
	public const int EFFECT_TACKLING = 6;				
	public const int EFFECT_STRENGTH = 7;				
	public const int EFFECT_PASSING = 8;				
	public const int EFFECT_PASS_SPEED = 9;				
	public const int EFFECT_DRIBBLING = 10;				
	public const int EFFECT_SHOOTING = 11;				
	public const int EFFECT_SHOT_SPEED = 12;			// means all shots, not just power shots because thats what the user asked for
	public const int EFFECT_SHOT_ACCURACY = 13;			// means all shots and the magnitude is a positive double (0.55 would be 55% or slightly more accurate)

	/// <summary>
	/// Reverse lookup from a numeric code to the name of a public constant with that value, for
	/// example 105 gives "PLAYER_CELEBRATE_ANIM". A code that matches nothing returns string.Empty.
	/// </summary>
	public static string GetConstantName(int code)
	{
		// GetFields() with no binding flags yields public fields only; here those are exactly the
		// public const ints. The nested SpecialShot enum is a type, not a field, so it is not part
		// of the array.
		FieldInfo[] fieldinfos = (typeof(AbilityCatalogue)).GetFields();

		foreach ( FieldInfo fieldinfo in fieldinfos )
		{
			// GetValue(null) works because const fields are static. The unboxing cast needs every
			// public field of this class to be an int; a public field of any other type would
			// throw InvalidCastException here. Many values are shared, for example 1 is
			// POWER_SHOT, SHOOT_BUTTON, ACTION_SHOOTING, TRIGGER_ATTACKING_SHOOT_PASSIVE and
			// EFFECT_GOALKEEPING, so the first match reflection yields wins and the caller cannot
			// pick the group.
			if ( (int)fieldinfo.GetValue(null) == code )
				return fieldinfo.Name.ToString ();
		}

		return string.Empty;  // not found
	}
	
	/// <summary>
	/// Maps an ability ID to the button code that fires it. The result is SHOOT, PASS, TACKLE,
	/// STANDING_TACKLE, DRIBBLE or KEEPER_CHARGE. Anything else returns UNKNOWN_BUTTON, including
	/// the keeper boost, movement and through ball families and any ID outside 0 to 47.
	/// </summary>
	public static int GetAbilityTriggerButton(int abilityID)
	{
		switch (abilityID)
		{
		// SHOOT BUTTON
		case POWER_SHOT:
		case ACCURATE_SHOT:
		case SUPER_POWER_SHOT:
		case ULTIMATE_POWER_SHOT:
		case ROCKET_SHOT:
		case SUPER_ACCURATE_SHOT:
		case ULTIMATE_ACCURATE_SHOT:
		case SUPER_ROCKET_SHOT:
		case ULTIMATE_ROCKET_SHOT:
		
			return SHOOT_BUTTON;
			
		// PASS BUTTON
		case SUPER_VISION:
		case QUICK_LONG_PASS:
		case VISION:
		case ULTIMATE_VISION:
		case SUPER_LONG_PASS:
		case ULTIMATE_LONG_PASS:
			
			return PASS_BUTTON;
			
		// TACKLE BUTTON
		case STRONG_TACKLE:
		case CRUNCHING_TACKLE:
		case TOUGH_TACKLE:
			
			return TACKLE_BUTTON;

		// STANDING TACKLE BUTTON
		case ULTIMATE_RAGE:
		case QUICK_TACKLE:
		case SUPER_RAGE:
		case SUPER_TACKLE:
		case ULTIMATE_TACKLE:
		case RAGE:
			
			return STANDING_TACKLE_BUTTON;
			
		// DRIBBLE BUTTON
		case ULTIMATE_DRIBBLE:
		case SUPER_DRIBBLE:
		case SUPER_PACE:
		case QUICK_DRIBBLE:
		case QUICK_PACE:
		case ULTIMATE_PACE:
		case STRENGTH:
		case SUPER_STRENGTH:
		case ULTIMATE_STRENGTH:
		case STAMINA:
		case SUPER_STAMINA:
		case ULTIMATE_STAMINA:
			
			return DRIBBLE_BUTTON;

		// GK CHARGE
		case KEEPER_CHARGE:
		case SUPER_KEEPER_CHARGE:
		case ULTIMATE_KEEPER_CHARGE:
			
			return KEEPER_CHARGE_BUTTON;

		default:
			break;
		}
		
		return UNKNOWN_BUTTON;
	}
	

	/// <summary>
	/// Maps an ability ID to the ACTION_ state in which it applies; the TRIGGER_ aliases name the
	/// same values by when they apply. For example SUPER_RAGE (7) gives ACTION_CLOSING_DOWN (6),
	/// which is TRIGGER_DEFENDING_PLAYER_PASSIVE.
	/// </summary>
	public static int GetAbilityTriggerState(int abilityID)
	{
		switch (abilityID)
		{
		// SHOOTING
		case POWER_SHOT:
		case ACCURATE_SHOT:
		case SUPER_POWER_SHOT:
		case ULTIMATE_POWER_SHOT:
		case ROCKET_SHOT:
		case SUPER_ACCURATE_SHOT:
		case ULTIMATE_ACCURATE_SHOT:
		case SUPER_ROCKET_SHOT:
		case ULTIMATE_ROCKET_SHOT:
			return ACTION_SHOOTING;
			
		// PASSING BUFF
		case QUICK_LONG_PASS:
		case SUPER_LONG_PASS:
		case ULTIMATE_LONG_PASS:
			return ACTION_PASSING_BOOST;
		
		// PASSING
		case SUPER_VISION:
		case VISION:
		case ULTIMATE_VISION:
			return ACTION_PASSING;
		
		// SLIDING TACKLE
		case STRONG_TACKLE:
		case CRUNCHING_TACKLE:
		case TOUGH_TACKLE:
			return ACTION_SLIDING_TACKLE;
			
		// MOVEMENT
		case SUPER_PACE:
		case QUICK_PACE:
		case ULTIMATE_PACE:
			return ACTION_RUNNING;

		// DRIBBLE
		case ULTIMATE_DRIBBLE:
		case SUPER_DRIBBLE:
		case QUICK_DRIBBLE:
			return ACTION_DRIBBLING;
			
		// TACKLING
		case QUICK_TACKLE:
		case SUPER_TACKLE:
		case ULTIMATE_TACKLE:
			return ACTION_TACKLING;
			
		// STRENGTH
		case STRENGTH:
		case SUPER_STRENGTH:
		case ULTIMATE_STRENGTH:
			return ACTION_CHALLENGE;
			
		// RAGE
		case ULTIMATE_RAGE:
		case SUPER_RAGE:
		case RAGE:
			return ACTION_CLOSING_DOWN;
			
		// KEEPER BOOST
		case KEEPER_BOOST:
		case ULTIMATE_KEEPER_BOOST:
		case SUPER_KEEPER_BOOST:
			return ACTION_GOALKEEPER;

		// KEEPER CHARGE
		case KEEPER_CHARGE:
		case SUPER_KEEPER_CHARGE:
		case ULTIMATE_KEEPER_CHARGE:
			return ACTION_GOALKEEPER_2;

		// THROUGH BALL
		case THROUGH_BALL:
		case SUPER_THROUGH_BALL:
		case ULTIMATE_THROUGH_BALL:
			return ACTION_THROUGH_BALL;

		// MOVEMENT
		case MOVEMENT:
		case SUPER_MOVEMENT:
		case ULTIMATE_MOVEMENT:
			return ACTION_MOVEMENT;
			
		default:
			break;
		}
		
		// Reached for the three stamina tiers and for any ID with no case above.
		return ACTION_UNKNOWN;
	}
	
	/// <summary>
	/// Returns true for all three power shot tiers and all three rocket shot tiers; accurate shots
	/// return false. IsSpecialShot instead reports rocket shots as ROCKET rather than POWER, so
	/// code that must tell rocket from power has to use that method.
	/// </summary>
	public static bool IsPowerShot(int abilityID)
	{
		switch (abilityID)
		{
			case ULTIMATE_POWER_SHOT:
			
			case ROCKET_SHOT:
			case SUPER_ROCKET_SHOT:
			case ULTIMATE_ROCKET_SHOT:
			
			case POWER_SHOT:
			case SUPER_POWER_SHOT:
		
				return true;
		}
		
		return false;
	}
	
	// return the accuracy factor of the shot, 0.0 means shot has no accuracy bonus
	public static float IsAccurateShot(int abilityID)
	{
		// Despite the name, this returns a float rather than a bool. The factor falls as the tier
		// rises: 0.85 for ACCURATE_SHOT (4), 0.7 for SUPER_ACCURATE_SHOT (25) and 0.65 for
		// ULTIMATE_ACCURATE_SHOT (30). Rocket shots get 0.0 here even though SetupAbilityConfig
		// gives them EFFECT_SHOT_ACCURACY.
		switch (abilityID)
		{
			case ACCURATE_SHOT:
				return 0.85f; 
			
			case SUPER_ACCURATE_SHOT:
				return 0.7f;
			
			case ULTIMATE_ACCURATE_SHOT:
				return 0.65f;
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// Classifies a shot ability into its family regardless of tier, for example SUPER_ROCKET_SHOT
	/// (31) gives ROCKET. Every non-shot ID gives NOT_SPECIAL, which as the first enum member is
	/// also the value of a default SpecialShot.
	/// </summary>
	public static SpecialShot IsSpecialShot(int abilityID)
	{
		switch (abilityID)
		{
			case ULTIMATE_ACCURATE_SHOT:
			case ACCURATE_SHOT:
			case SUPER_ACCURATE_SHOT:

				return SpecialShot.ACCURATE;
			
			case POWER_SHOT:
			case ULTIMATE_POWER_SHOT:
			case SUPER_POWER_SHOT:
			
				return SpecialShot.POWER;
			
			case ULTIMATE_ROCKET_SHOT:
			case SUPER_ROCKET_SHOT:
			case ROCKET_SHOT:
			
				return SpecialShot.ROCKET;
		}
		
		return SpecialShot.NOT_SPECIAL;
	}

	// return the reflexes factor, 0.0 means no reflexes bonus
	public static float IsKeeperReflexes(int abilityID)
	{
		// The factor rises with tier: 0.5, 0.55 and 0.6 for the three keeper charge tiers. The
		// keeper boost tiers get 0.0 here like every other ID.
		switch (abilityID)
		{
		case KEEPER_CHARGE:
			return 0.5f;
		
		case SUPER_KEEPER_CHARGE:
			return 0.55f;
			
		case ULTIMATE_KEEPER_CHARGE:
			return 0.6f;
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// Returns true only for IDs 45, 46 and 47. The same three IDs map to ACTION_THROUGH_BALL in
	/// GetAbilityTriggerState and to UNKNOWN_BUTTON in GetAbilityTriggerButton.
	/// </summary>
	public static bool IsThroughBall(int abilityID)
	{
		switch (abilityID)
		{
		case THROUGH_BALL:
		case SUPER_THROUGH_BALL:
		case ULTIMATE_THROUGH_BALL:
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns true only for the movement tiers 42, 43 and 44. The pace tiers return false even
	/// though SetupAbilityConfig also gives them EFFECT_PACE.
	/// </summary>
	public static bool IsMovementRun(int abilityID)
	{
		switch (abilityID)
		{
		case MOVEMENT:
		case SUPER_MOVEMENT:
		case ULTIMATE_MOVEMENT:
			return true;
		}

		return false;
	}

	/// <summary>
	/// Builds numVals values starting at startVal and stepping by increment. For example (3.0, 0.5,
	/// 4) gives 3.0, 3.5, 4.0, 4.5, and (0, 0, n) gives n zeros. A numVals of 0 gives an empty
	/// array, and a negative count makes the allocation throw OverflowException.
	/// </summary>
	public static float[] CreateSequentialValueFloatArray(float startVal, float increment, int numVals)
	{
		float[] ret = new float[numVals];
		float currentVal = startVal;
		for (int v = 0; v < numVals; v++)
		{
			ret [v] = currentVal;
			// Values accumulate by repeated float addition rather than startVal + v * increment.
			// Steps such as 0.1 therefore drift slightly: the tenth value of (1.5, 0.1, 10) is
			// close to 2.4 but not exactly 2.4.
			currentVal += increment;
		}
		return ret;
	}

	/// <summary>
	/// Builds the power card table in which index equals ability ID. Each entry gets the family's
	/// translated name and description, a per-level array, and a map from EFFECT_ code to one
	/// magnitude per upgrade level. Base tiers have 10 levels, super tiers 8 and ultimate tiers 5.
	/// In every entry each effect array has exactly that many values, for example SUPER_RAGE has 8
	/// pace values and 8 strength values.
	/// </summary>
	public static ConfigPowerCardData[] SetupAbilityConfig()
	{
		// Sized ULTIMATE_THROUGH_BALL + 1 = 48 because the IDs run from 0 to 47 with no gaps, and
		// every one of the 48 slots is assigned below. Assigning a new ID above 47 without
		// enlarging this array throws IndexOutOfRangeException.
		ConfigPowerCardData[] ret = new ConfigPowerCardData[AbilityCatalogue.ULTIMATE_THROUGH_BALL + 1];

		// Level counts per tier: index 0 is the base tier (10), 1 the super tier (8) and 2 the
		// ultimate tier (5). These counts fix the length of every generated scale and every
		// all-zero array below.
		int[] numUpgradeLevels = new int[3];
		numUpgradeLevels [0] = 10;
		numUpgradeLevels [1] = 8;
		numUpgradeLevels [2] = 5;

		// abilities increase in value by their type at different increments
		Dictionary<int, float[]> mainLevelsUtility = new Dictionary<int, float[]>()
		{
			{ 0, CreateSequentialValueFloatArray(3.0f, 0.5f, numUpgradeLevels [0]) },
			{ 1, CreateSequentialValueFloatArray(4.0f, 0.5f, numUpgradeLevels [1]) },
			{ 2, CreateSequentialValueFloatArray(5.0f, 0.5f, numUpgradeLevels [2]) }
		};
		// All three scales use keys 0, 1 and 2 for the tiers. Utility runs from 3.0 to 7.5, 4.0 to
		// 7.5 and 5.0 to 7.0 in 0.5 steps, and only the keeper boost and keeper charge cards use
		// it. Skill runs from 1.5 to 2.4, 1.8 to 2.5 and 2.1 to 2.5 in 0.1 steps, for the rage,
		// pace, dribble and strength tiers.
		Dictionary<int, float[]> mainLevelsSkill = new Dictionary<int, float[]>()
		{
			{ 0, CreateSequentialValueFloatArray(1.5f, 0.1f, numUpgradeLevels [0]) },
			{ 1, CreateSequentialValueFloatArray(1.8f, 0.1f, numUpgradeLevels [1]) },
			{ 2, CreateSequentialValueFloatArray(2.1f, 0.1f, numUpgradeLevels [2]) }
		};
		// The pace scale runs from 2.0 to 2.9, 2.2 to 2.9 and 2.5 to 2.9 in 0.1 steps; only the
		// stamina tiers use it.
		Dictionary<int, float[]> mainLevelsPace = new Dictionary<int, float[]>()
		{
			{ 0, CreateSequentialValueFloatArray(2.0f, 0.1f, numUpgradeLevels [0]) },
			{ 1, CreateSequentialValueFloatArray(2.2f, 0.1f, numUpgradeLevels [1]) },
			{ 2, CreateSequentialValueFloatArray(2.5f, 0.1f, numUpgradeLevels [2]) }
		};

		// goalkeeper
		ret[KEEPER_BOOST] = new ConfigPowerCardData (GetAbilityName(KEEPER_BOOST), GetAbilityDescription(KEEPER_BOOST), mainLevelsUtility[0], new Dictionary<int, float[]>()
			{
				// % increase in speed per level for 10 levels (4,8,12,16,20,24,28,32,36,40)
				{ AbilityCatalogue.EFFECT_GOALKEEPING, new float[]{ 4, 8, 12, 16, 20, 24, 28, 32, 36, 40 } }
			});
		ret[SUPER_KEEPER_BOOST] = new ConfigPowerCardData (GetAbilityName(SUPER_KEEPER_BOOST), GetAbilityDescription(SUPER_KEEPER_BOOST), mainLevelsUtility[1], new Dictionary<int, float[]>()
			{
				// % increase in speed per level for 8 levels (25,30,35,40,45,50,55,60)
				{ AbilityCatalogue.EFFECT_GOALKEEPING, new float[]{ 25, 30, 35, 40, 45, 50, 55, 60 } }
			});
		ret[ULTIMATE_KEEPER_BOOST] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_KEEPER_BOOST), GetAbilityDescription(ULTIMATE_KEEPER_BOOST), mainLevelsUtility[2], new Dictionary<int, float[]>()
			{
				// % increase in speed per level for 5 levels (60,65,70,75,80)
				{ AbilityCatalogue.EFFECT_GOALKEEPING, new float[]{ 60, 65, 70, 75, 80 } }
			});
		// Reuses mainLevelsUtility[0], the same array object already passed to KEEPER_BOOST,
		// whereas each dictionary holds a new float[] per card. Keeper charge's effect is
		// EFFECT_PACE, not EFFECT_GOALKEEPING.
		ret[KEEPER_CHARGE] = new ConfigPowerCardData (GetAbilityName(KEEPER_CHARGE), GetAbilityDescription(KEEPER_CHARGE), mainLevelsUtility[0], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 2.0f, 2.2f, 2.4f, 2.6f, 2.8f, 3.0f, 3.2f, 3.4f, 3.6f, 4.0f } }
			});
		ret[SUPER_KEEPER_CHARGE] = new ConfigPowerCardData (GetAbilityName(SUPER_KEEPER_CHARGE), GetAbilityDescription(SUPER_KEEPER_CHARGE), mainLevelsUtility[1], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 4.0f, 4.2f, 4.4f, 4.6f, 4.8f, 5.0f, 5.5f, 6.0f } }
			});
		ret[ULTIMATE_KEEPER_CHARGE] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_KEEPER_CHARGE), GetAbilityDescription(ULTIMATE_KEEPER_CHARGE), mainLevelsUtility[2], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 6.0f, 6.5f, 7.0f, 7.5f, 8.0f } }
			});

		// tough, strong, quick tackle, brutal tackle
		ret[RAGE] = new ConfigPowerCardData (GetAbilityName(RAGE), GetAbilityDescription(RAGE), mainLevelsSkill[0], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 2.0f, 2.2f, 2.4f, 2.6f, 2.8f, 3.0f, 3.2f, 3.4f, 3.6f, 4.0f } },
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 4.0f, 6.0f, 8.0f, 12.0f, 16.0f, 20.0f, 25, 30, 35, 40 } }
			});
		// Rage tiers carry two effects, pace and strength, each keyed once. These collection
		// initializers call Dictionary.Add, so a duplicate effect key in one card would throw
		// ArgumentException during setup.
		ret[SUPER_RAGE] = new ConfigPowerCardData (GetAbilityName(SUPER_RAGE), GetAbilityDescription(SUPER_RAGE), mainLevelsSkill[1], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 4.0f, 4.2f, 4.4f, 4.6f, 4.8f, 5.0f, 5.5f, 6.0f } },
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 20.0f, 25.0f, 30.0f, 35.0f, 40.0f, 45, 50, 65 } }
			});
		ret[ULTIMATE_RAGE] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_RAGE), GetAbilityDescription(ULTIMATE_RAGE), mainLevelsSkill[2], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 6.0f, 6.5f, 7.0f, 7.5f, 8.0f } },
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 50.0f, 55.0f, 60.0f, 65.0f, 70.0f } }
			});
		// Tackle cards take an all-zero level array from CreateSequentialValueFloatArray(0, 0, n)
		// instead of a scale, with n matching the tier: 10 here, 8 for STRONG_TACKLE and 5 for
		// CRUNCHING_TACKLE. The quick, super and ultimate tackle cards below repeat these effect
		// values exactly, tier for tier.
		ret[TOUGH_TACKLE] = new ConfigPowerCardData (GetAbilityName(TOUGH_TACKLE), GetAbilityDescription(TOUGH_TACKLE), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [0]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_TACKLING, new float[]{ 6.0f, 8.0f, 10.0f, 12.0f, 16.0f, 20.0f, 25, 30, 35, 40 } },
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 6.0f, 8.0f, 10.0f, 12.0f, 16.0f, 20.0f, 25, 30, 35, 40 } }
			});
		ret[STRONG_TACKLE] = new ConfigPowerCardData (GetAbilityName(STRONG_TACKLE), GetAbilityDescription(STRONG_TACKLE), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [1]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_TACKLING, new float[]{ 20.0f, 25.0f, 30.0f, 35.0f, 40.0f, 45, 50, 55 } },
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 20.0f, 25.0f, 30.0f, 35.0f, 40.0f, 45, 50, 55 } }
			});
		ret[CRUNCHING_TACKLE] = new ConfigPowerCardData (GetAbilityName(CRUNCHING_TACKLE), GetAbilityDescription(CRUNCHING_TACKLE), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [2]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_TACKLING, new float[]{ 50.0f, 55.0f, 60.0f, 65.0f, 70.0f } },
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 50.0f, 55.0f, 60.0f, 65.0f, 70.0f } }
			});
		ret[QUICK_TACKLE] = new ConfigPowerCardData (GetAbilityName(QUICK_TACKLE), GetAbilityDescription(QUICK_TACKLE), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [0]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_TACKLING, new float[]{ 6.0f, 8.0f, 10.0f, 12.0f, 16.0f, 20.0f, 25, 30, 35, 40 } },
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 6.0f, 8.0f, 10.0f, 12.0f, 16.0f, 20.0f, 25, 30, 35, 40 } }
			});
		ret[SUPER_TACKLE] = new ConfigPowerCardData (GetAbilityName(SUPER_TACKLE), GetAbilityDescription(SUPER_TACKLE), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [1]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_TACKLING, new float[]{ 20.0f, 25.0f, 30.0f, 35.0f, 40.0f, 45, 50, 55 } },
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 20.0f, 25.0f, 30.0f, 35.0f, 40.0f, 45, 50, 55 } }
			});
		ret[ULTIMATE_TACKLE] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_TACKLE), GetAbilityDescription(ULTIMATE_TACKLE), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [2]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_TACKLING, new float[]{ 50.0f, 55.0f, 60.0f, 65.0f, 70.0f } },
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 50.0f, 55.0f, 60.0f, 65.0f, 70.0f } }
			});

		// vision, accurate vision, top vision, quick long pass, through pass
		ret[VISION] = new ConfigPowerCardData (GetAbilityName(VISION), GetAbilityDescription(VISION), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [0]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PASSING, new float[]{ 5.0f, 6.0f, 7.0f, 8.0f, 9.0f, 10.0f, 15, 20, 25, 30 } },
				{ AbilityCatalogue.EFFECT_PASS_SPEED, new float[]{ 10, 12, 14, 16, 18, 20, 22.5f, 25, 27.5f, 30 } }
			});
		ret[SUPER_VISION] = new ConfigPowerCardData (GetAbilityName(SUPER_VISION), GetAbilityDescription(SUPER_VISION), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [1]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PASSING, new float[]{ 5.0f, 10.0f, 15, 20, 25, 30, 35, 40 } },
				{ AbilityCatalogue.EFFECT_PASS_SPEED, new float[]{ 67.5f, 70.0f, 72.5f, 75, 77.5f, 80, 82.5f, 85 } },
			});
		ret[ULTIMATE_VISION] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_VISION), GetAbilityDescription(ULTIMATE_VISION), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [2]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PASSING, new float[]{ 30.0f, 35.0f, 40.0f, 45, 50 } },
				{ AbilityCatalogue.EFFECT_PASS_SPEED, new float[]{ 90, 92.5f, 95, 97.5f, 100 } }
			});
		// Vision, long pass and through ball cards carry the same EFFECT_PASS_SPEED arrays and,
		// from the super tier up, the same EFFECT_PASSING arrays. The only difference is that base
		// VISION's first five passing values are each one higher than those of QUICK_LONG_PASS and
		// THROUGH_BALL. The families are told apart by GetAbilityTriggerState and IsThroughBall,
		// not by their numbers.
		ret[QUICK_LONG_PASS] = new ConfigPowerCardData (GetAbilityName(QUICK_LONG_PASS), GetAbilityDescription(QUICK_LONG_PASS), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [0]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PASSING, new float[]{ 4.0f, 5.0f, 6.0f, 7.0f, 8.0f, 10.0f, 15, 20, 25, 30 } },
				{ AbilityCatalogue.EFFECT_PASS_SPEED, new float[]{ 10, 12, 14, 16, 18, 20, 22.5f, 25, 27.5f, 30 } }
			});
		ret[SUPER_LONG_PASS] = new ConfigPowerCardData (GetAbilityName(SUPER_LONG_PASS), GetAbilityDescription(SUPER_LONG_PASS), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [1]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PASSING, new float[]{ 5.0f, 10.0f, 15, 20, 25, 30, 35, 40 } },
				{ AbilityCatalogue.EFFECT_PASS_SPEED, new float[]{ 67.5f, 70.0f, 72.5f, 75, 77.5f, 80, 82.5f, 85 } }
			});
		ret[ULTIMATE_LONG_PASS] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_LONG_PASS), GetAbilityDescription(ULTIMATE_LONG_PASS), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [2]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PASSING, new float[]{ 30.0f, 35.0f, 40.0f, 45, 50 } },
				{ AbilityCatalogue.EFFECT_PASS_SPEED, new float[]{ 90, 92.5f, 95, 97.5f, 100 } }
			});

		// movement, super movement, uber movement
		ret[MOVEMENT] = new ConfigPowerCardData (GetAbilityName(MOVEMENT), GetAbilityDescription(MOVEMENT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [0]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 2, 2.2f, 2.4f, 2.6f, 2.8f, 3, 3.2f, 3.4f, 3.6f, 4 } }
			});
		// Movement tiers hold only EFFECT_PACE, with the same magnitudes as the keeper charge,
		// rage and stamina tiers: 2 to 4, 4 to 6 and 6 to 8 across the three tiers.
		ret[SUPER_MOVEMENT] = new ConfigPowerCardData (GetAbilityName(SUPER_MOVEMENT), GetAbilityDescription(SUPER_MOVEMENT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [1]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 4, 4.2f, 4.4f, 4.6f, 4.8f, 5, 5.5f, 6 } }
			});
		ret[ULTIMATE_MOVEMENT] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_MOVEMENT), GetAbilityDescription(ULTIMATE_MOVEMENT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [2]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 6, 6.5f, 7, 7.5f, 8 } }
			});

		// through balls
		ret[THROUGH_BALL] = new ConfigPowerCardData (GetAbilityName(THROUGH_BALL), GetAbilityDescription(THROUGH_BALL), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [0]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PASSING, new float[]{ 4.0f, 5.0f, 6.0f, 7.0f, 8.0f, 10.0f, 15, 20, 25, 30 } },
				{ AbilityCatalogue.EFFECT_PASS_SPEED, new float[]{ 10, 12, 14, 16, 18, 20, 22.5f, 25, 27.5f, 30 } }
			});
		ret[SUPER_THROUGH_BALL] = new ConfigPowerCardData (GetAbilityName(SUPER_THROUGH_BALL), GetAbilityDescription(SUPER_THROUGH_BALL), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [1]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PASSING, new float[]{ 5.0f, 10.0f, 15, 20, 25, 30, 35, 40 } },
				{ AbilityCatalogue.EFFECT_PASS_SPEED, new float[]{ 67.5f, 70.0f, 72.5f, 75, 77.5f, 80, 82.5f, 85 } }
			});
		ret[ULTIMATE_THROUGH_BALL] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_THROUGH_BALL), GetAbilityDescription(ULTIMATE_THROUGH_BALL), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [2]), new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PASSING, new float[]{ 30.0f, 35.0f, 40.0f, 45, 50 } },
				{ AbilityCatalogue.EFFECT_PASS_SPEED, new float[]{ 90, 92.5f, 95, 97.5f, 100 } }
			});

		// quick pace, super pace, ultimate pace
		ret[QUICK_PACE] = new ConfigPowerCardData (GetAbilityName(QUICK_PACE), GetAbilityDescription(QUICK_PACE), mainLevelsSkill[0], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 3, 3.2f, 3.4f, 3.6f, 3.8f, 4, 4.2f, 4.4f, 4.6f, 5 } }
			});
		// Pace tiers use higher pace magnitudes than movement, 3 to 5, 6 to 8 and 9 to 11 across
		// the three tiers, and the skill scale as the level array.
		ret[SUPER_PACE] = new ConfigPowerCardData (GetAbilityName(SUPER_PACE), GetAbilityDescription(SUPER_PACE), mainLevelsSkill[1], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 6, 6.2f, 6.4f, 6.6f, 6.8f, 7, 7.5f, 8 } }
			});
		ret[ULTIMATE_PACE] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_PACE), GetAbilityDescription(ULTIMATE_PACE), mainLevelsSkill[2], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 9, 9.5f, 10, 10.5f, 11 } }
			});

		// quick dribble, super dribble, ultimatedribble
		ret[QUICK_DRIBBLE] = new ConfigPowerCardData (GetAbilityName(QUICK_DRIBBLE), GetAbilityDescription(QUICK_DRIBBLE), mainLevelsSkill[0], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_DRIBBLING, new float[]{ 5, 6, 7, 8, 10, 11, 12.5f, 15, 17.5f, 20 } }
			});
		ret[SUPER_DRIBBLE] = new ConfigPowerCardData (GetAbilityName(SUPER_DRIBBLE), GetAbilityDescription(SUPER_DRIBBLE), mainLevelsSkill[1], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_DRIBBLING, new float[]{ 7.5f, 10, 12.5f, 15, 17.5f, 20, 22.5f, 25 } }
			});
		ret[ULTIMATE_DRIBBLE] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_DRIBBLE), GetAbilityDescription(ULTIMATE_DRIBBLE), mainLevelsSkill[2], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_DRIBBLING, new float[]{ 20, 22.5f, 25, 27.5f, 30 } }
			});

		// strength, super strength, ultimate strength
		ret[STRENGTH] = new ConfigPowerCardData (GetAbilityName(STRENGTH), GetAbilityDescription(STRENGTH), mainLevelsSkill[0], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 10, 15, 20, 25, 30, 35, 40, 45, 50, 55 } }
			});
		// SUPER_STRENGTH steps by 5 except for the jump from 40 to 50 at its fifth level.
		ret[SUPER_STRENGTH] = new ConfigPowerCardData (GetAbilityName(SUPER_STRENGTH), GetAbilityDescription(SUPER_STRENGTH), mainLevelsSkill[1], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 25, 30, 35, 40, 50, 55, 60, 65 } }
			});
		ret[ULTIMATE_STRENGTH] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_STRENGTH), GetAbilityDescription(ULTIMATE_STRENGTH), mainLevelsSkill[2], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_STRENGTH, new float[]{ 50, 55, 60, 65, 70 } }
			});
		// Stamina tiers are the only users of mainLevelsPace, and their effect values match the
		// movement tiers exactly.
		ret[STAMINA] = new ConfigPowerCardData (GetAbilityName(STAMINA), GetAbilityDescription(STAMINA), mainLevelsPace[0], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 2.0f, 2.2f, 2.4f, 2.6f, 2.8f, 3.0f, 3.2f, 3.4f, 3.6f, 4.0f } }
			});
		ret[SUPER_STAMINA] = new ConfigPowerCardData (GetAbilityName(SUPER_STAMINA), GetAbilityDescription(SUPER_STAMINA), mainLevelsPace[1], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 4.0f, 4.2f, 4.4f, 4.6f, 4.8f, 5.0f, 5.5f, 6.0f } }
			});
		ret[ULTIMATE_STAMINA] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_STAMINA), GetAbilityDescription(ULTIMATE_STAMINA), mainLevelsPace[2], new Dictionary<int, float[]>()
			{
				{ AbilityCatalogue.EFFECT_PACE, new float[]{ 6.0f, 6.5f, 7.0f, 7.5f, 8.0f } }
			});

		// power, accurate, rocket
		ret[POWER_SHOT] = new ConfigPowerCardData (GetAbilityName(POWER_SHOT), GetAbilityDescription(POWER_SHOT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [0]), new Dictionary<int, float[]>()
			{
				// power/shooting increase by % per level from level 10 for 10 levels (2,3,4,6,8,10,15,20,25,30)
				// shot speed increase by % per level from level 10 for 10 levels (4,8,12,16,20,25,30,35,40,45)
				{ AbilityCatalogue.EFFECT_SHOOTING, new float[]{ 2, 3, 4, 6, 8, 10, 15, 20, 25, 30 } },
				{ AbilityCatalogue.EFFECT_SHOT_SPEED, new float[]{ 4, 8, 12, 16, 20, 25, 30, 35, 40, 45 } }
			});
		ret[SUPER_POWER_SHOT] = new ConfigPowerCardData (GetAbilityName(SUPER_POWER_SHOT), GetAbilityDescription(SUPER_POWER_SHOT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [1]), new Dictionary<int, float[]>()
			{
				// power/shooting increase by % per level from level 10 for 8 levels (5,10,15,20,25,30,35,40)
				// shot speed increase by % per level from level 10 for 8 levels (35,40,45,50,55,60,65,70)
				{ AbilityCatalogue.EFFECT_SHOOTING, new float[]{ 5, 10, 15, 20, 25, 30, 35, 40 } },
				{ AbilityCatalogue.EFFECT_SHOT_SPEED, new float[]{ 35, 40, 45, 50, 55, 60, 65, 70 } }
			});
		ret[ULTIMATE_POWER_SHOT] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_POWER_SHOT), GetAbilityDescription(ULTIMATE_POWER_SHOT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [2]), new Dictionary<int, float[]>()
			{
				// power/shooting increase by % per level from level 10 for 5 levels (30,35,40,45,50)
				// shot speed increase by % per level from level 10 for 5 levels (75,80,85,90,95)
				{ AbilityCatalogue.EFFECT_SHOOTING, new float[]{ 30, 35, 40, 45, 50 } },
				{ AbilityCatalogue.EFFECT_SHOT_SPEED, new float[]{ 75, 80, 85, 90, 95 } }
			});
		ret[ACCURATE_SHOT] = new ConfigPowerCardData (GetAbilityName(ACCURATE_SHOT), GetAbilityDescription(ACCURATE_SHOT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [0]), new Dictionary<int, float[]>()
			{
				// power/shooting increase by % per level from level 10 for 10 levels (2,4,6,8,10,12,15,20,25,30)
				// accuracy increase by % per level from level 10 for 10 levels (4,8,12,16,20,25,30,35,40,45)
				{ AbilityCatalogue.EFFECT_SHOOTING, new float[]{ 2, 4, 6, 8, 10, 12, 15, 20, 25, 30 } },
				{ AbilityCatalogue.EFFECT_SHOT_ACCURACY, new float[]{ 4, 8, 12, 16, 20, 25, 30, 35, 40, 45 } }
			});
		ret[SUPER_ACCURATE_SHOT] = new ConfigPowerCardData (GetAbilityName(SUPER_ACCURATE_SHOT), GetAbilityDescription(SUPER_ACCURATE_SHOT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [1]), new Dictionary<int, float[]>()
			{
				// power/shooting increase by % per level from level 10 for 8 levels (5,10,15,20,25,30,35,40)
				// accuracy increase by % per level from level 10 for 8 levels (35,40,45,50,55,60,65,70)
				{ AbilityCatalogue.EFFECT_SHOOTING, new float[]{ 5, 10, 15, 20, 25, 30, 35, 40 } },
				{ AbilityCatalogue.EFFECT_SHOT_ACCURACY, new float[]{ 35, 40, 45, 50, 55, 60, 65, 70 } }
			});
		ret[ULTIMATE_ACCURATE_SHOT] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_ACCURATE_SHOT), GetAbilityDescription(ULTIMATE_ACCURATE_SHOT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [2]), new Dictionary<int, float[]>()
			{
				// power/shooting increase by % per level from level 10 for 5 levels (30,35,40,45,50)
				// accuracy increase by % per level from level 10 for 5 levels (75,80,85,90,95)
				{ AbilityCatalogue.EFFECT_SHOOTING, new float[]{ 30, 35, 40, 45, 50 } },
				{ AbilityCatalogue.EFFECT_SHOT_ACCURACY, new float[]{ 75, 80, 85, 90, 95 } }
			});
		// Rocket tiers are the only cards with three effects, adding EFFECT_SHOT_ACCURACY to
		// shooting and shot speed.
		ret[ROCKET_SHOT] = new ConfigPowerCardData (GetAbilityName(ROCKET_SHOT), GetAbilityDescription(ROCKET_SHOT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [0]), new Dictionary<int, float[]>()
			{
				// power/shooting increase by % per level from level 10 for 10 levels (4,5,6,7,8,10,15,20,25,30)
				// accuracy increase by % per level from level 10 for 10 levels (10,12,14,16,18,20,25,30,35,40)
				// shot speed increase by % per level from level 10 for 10 levels (10,12,14,16,18,20,25,30,35,40)
				{ AbilityCatalogue.EFFECT_SHOOTING, new float[]{ 4, 5, 6, 7, 8, 10, 15, 20, 25, 30 } },
				{ AbilityCatalogue.EFFECT_SHOT_SPEED, new float[]{ 10, 12, 14, 16, 18, 20, 25, 30, 35, 40 } },
				{ AbilityCatalogue.EFFECT_SHOT_ACCURACY, new float[]{ 10, 12, 14, 16, 18, 20, 25, 30, 35, 40 } }
			});
		ret[SUPER_ROCKET_SHOT] = new ConfigPowerCardData (GetAbilityName(SUPER_ROCKET_SHOT), GetAbilityDescription(SUPER_ROCKET_SHOT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [1]), new Dictionary<int, float[]>()
			{
				// power/shooting increase by % per level from level 10 for 8 levels (5,10,15,20,25,30,35,40)
				// accuracy increase by % per level from level 10 for 8 levels (25,30,35,40,45,50,55,60)
				// shot speed increase by % per level from level 10 for 8 levels (25,30,35,40,45,50,55,60)
				{ AbilityCatalogue.EFFECT_SHOOTING, new float[]{ 5, 10, 15, 20, 25, 30, 35, 40 } },
				{ AbilityCatalogue.EFFECT_SHOT_SPEED, new float[]{ 25, 30, 35, 40, 45, 50, 55, 60 } },
				{ AbilityCatalogue.EFFECT_SHOT_ACCURACY, new float[]{ 25, 30, 35, 40, 45, 50, 55, 60 } }
			});
		ret[ULTIMATE_ROCKET_SHOT] = new ConfigPowerCardData (GetAbilityName(ULTIMATE_ROCKET_SHOT), GetAbilityDescription(ULTIMATE_ROCKET_SHOT), CreateSequentialValueFloatArray(0, 0, numUpgradeLevels [2]), new Dictionary<int, float[]>()
			{
				// power/shooting increase by % per level from level 10 for 5 levels (30,35,40,45,50)
				// accuracy increase by % per level from level 10 for 5 levels (60,65,70,75,80)
				// shot speed increase by % per level from level 10 for 5 levels (60,65,70,75,80)
				{ AbilityCatalogue.EFFECT_SHOOTING, new float[]{ 30, 35, 40, 45, 50 } },
				{ AbilityCatalogue.EFFECT_SHOT_SPEED, new float[]{ 60, 65, 70, 75, 80 } },
				{ AbilityCatalogue.EFFECT_SHOT_ACCURACY, new float[]{ 60, 65, 70, 75, 80 } }
			});
		// Every slot from 0 to 47 has been assigned at this point, so a caller can index by any
		// ability ID in that range and get an entry.
		return ret;
	}

	/// <summary>
	/// Returns the translated family name, so all three tiers of a family share one string. For
	/// example, STRONG_TACKLE and CRUNCHING_TACKLE both read "ability-tough-tackle". These calls
	/// run while SetupAbilityConfig builds each card.
	/// </summary>
	public static string GetAbilityName(int abilityId)
	{
		switch(abilityId) {
		case KEEPER_BOOST:
		case SUPER_KEEPER_BOOST:
		case ULTIMATE_KEEPER_BOOST:
			return Translation.GetText ("ability-keeper-boost");
		case KEEPER_CHARGE:
		case SUPER_KEEPER_CHARGE:
		case ULTIMATE_KEEPER_CHARGE:
			return Translation.GetText ("ability-keeper-charge");
		
		case RAGE:
		case SUPER_RAGE:
		case ULTIMATE_RAGE:
			return Translation.GetText ("ability-rage");

		case TOUGH_TACKLE:
		case STRONG_TACKLE:
		case CRUNCHING_TACKLE:
			return Translation.GetText ("ability-tough-tackle");
			
		case QUICK_TACKLE:
		case SUPER_TACKLE:
		case ULTIMATE_TACKLE:
			return Translation.GetText ("ability-quick-tackle");

		case VISION:
		case SUPER_VISION:
		case ULTIMATE_VISION:
			return Translation.GetText ("ability-vision");
			
		case QUICK_LONG_PASS:
		case SUPER_LONG_PASS:
		case ULTIMATE_LONG_PASS:
			return Translation.GetText ("ability-quick-long-pass");

		case MOVEMENT:
		case SUPER_MOVEMENT:
		case ULTIMATE_MOVEMENT:
			return Translation.GetText ("ability-movement");

		case THROUGH_BALL:
		case SUPER_THROUGH_BALL:
		case ULTIMATE_THROUGH_BALL:
			return Translation.GetText ("ability-through-ball");

		case QUICK_PACE:
		case SUPER_PACE:
		case ULTIMATE_PACE:
			return Translation.GetText ("ability-quick-pace");
		
		case QUICK_DRIBBLE:
		case SUPER_DRIBBLE:
		case ULTIMATE_DRIBBLE:
			return Translation.GetText ("ability-quick-dribble");

		case STRENGTH:
		case SUPER_STRENGTH:
		case ULTIMATE_STRENGTH:
			return Translation.GetText ("ability-strength");

		case STAMINA:
		case SUPER_STAMINA:
		case ULTIMATE_STAMINA:
			return Translation.GetText ("ability-stamina");

		case POWER_SHOT:
		case SUPER_POWER_SHOT:
		case ULTIMATE_POWER_SHOT:
			return Translation.GetText ("ability-power-shot");
			
		case ACCURATE_SHOT:
		case SUPER_ACCURATE_SHOT:
		case ULTIMATE_ACCURATE_SHOT:
			return Translation.GetText ("ability-accurate-shot");

		case ROCKET_SHOT:
		case SUPER_ROCKET_SHOT:
		case ULTIMATE_ROCKET_SHOT:
			return Translation.GetText ("ability-rocket-shot");
		}

		// Any ID without a case, such as a negative number or 48 and above, falls back to the
		// keeper boost name. GetConstantName and GetAbilityEffectName return an empty string in
		// that situation instead.
		return Translation.GetText ("ability-keeper-boost");
	}

	/// <summary>
	/// Mirrors GetAbilityName family by family, using the same translation key with "-desc"
	/// appended.
	/// </summary>
	public static string GetAbilityDescription(int abilityId)
	{
		switch(abilityId) {

		case KEEPER_BOOST:
		case SUPER_KEEPER_BOOST:
		case ULTIMATE_KEEPER_BOOST:
			return Translation.GetText ("ability-keeper-boost-desc");
		
		case KEEPER_CHARGE:
		case SUPER_KEEPER_CHARGE:
		case ULTIMATE_KEEPER_CHARGE:
			return Translation.GetText ("ability-keeper-charge-desc");

		case RAGE:
		case SUPER_RAGE:
		case ULTIMATE_RAGE:
			return Translation.GetText ("ability-rage-desc");

		case TOUGH_TACKLE:
		case STRONG_TACKLE:
		case CRUNCHING_TACKLE:
			return Translation.GetText ("ability-tough-tackle-desc");
			
		case QUICK_TACKLE:
		case SUPER_TACKLE:
		case ULTIMATE_TACKLE:
			return Translation.GetText ("ability-quick-tackle-desc");

		case VISION:
		case SUPER_VISION:
		case ULTIMATE_VISION:
			return Translation.GetText ("ability-vision-desc");
			
		case QUICK_LONG_PASS:
		case SUPER_LONG_PASS:
		case ULTIMATE_LONG_PASS:
			return Translation.GetText ("ability-quick-long-pass-desc");
			
		case MOVEMENT:
		case SUPER_MOVEMENT:
		case ULTIMATE_MOVEMENT:
			return Translation.GetText ("ability-movement-desc");
			
		case THROUGH_BALL:
		case SUPER_THROUGH_BALL:
		case ULTIMATE_THROUGH_BALL:
			return Translation.GetText ("ability-through-ball-desc");

		case QUICK_PACE:
		case SUPER_PACE:
		case ULTIMATE_PACE:
			return Translation.GetText ("ability-quick-pace-desc");
		
		case QUICK_DRIBBLE:
		case SUPER_DRIBBLE:
		case ULTIMATE_DRIBBLE:
			return Translation.GetText ("ability-quick-dribble-desc");

		case STRENGTH:
		case SUPER_STRENGTH:
		case ULTIMATE_STRENGTH:
			return Translation.GetText ("ability-strength-desc");
			
		case STAMINA:
		case SUPER_STAMINA:
		case ULTIMATE_STAMINA:
			return Translation.GetText ("ability-stamina-desc");
			
		case POWER_SHOT:
		case SUPER_POWER_SHOT:
		case ULTIMATE_POWER_SHOT:
			return Translation.GetText ("ability-power-shot-desc");
			
		case ACCURATE_SHOT:
		case SUPER_ACCURATE_SHOT:
		case ULTIMATE_ACCURATE_SHOT:
			return Translation.GetText ("ability-accurate-shot-desc");

		case ROCKET_SHOT:
		case SUPER_ROCKET_SHOT:
		case ULTIMATE_ROCKET_SHOT:
			return Translation.GetText ("ability-rocket-shot-desc");
		}
		
		// Uses the same fallback as GetAbilityName: unknown IDs get the keeper boost description.
		return Translation.GetText ("ability-keeper-boost-desc");
	}
	
	/// <summary>
	/// Translates an EFFECT_ code into a display label. Each of the ten effect codes used as
	/// dictionary keys in SetupAbilityConfig has a case here.
	/// </summary>
	public static string GetAbilityEffectName(int effectId)
	{
		switch (effectId) {
		case AbilityCatalogue.EFFECT_GOALKEEPING:
			return Translation.GetText ("ability-effect-goalkeeping");
		case AbilityCatalogue.EFFECT_PACE:
			return Translation.GetText ("ability-effect-pace");
		case AbilityCatalogue.EFFECT_TACKLING:
			return Translation.GetText ("ability-effect-tackling");
		case AbilityCatalogue.EFFECT_STRENGTH:
			return Translation.GetText ("ability-effect-strength");
		case AbilityCatalogue.EFFECT_PASSING:
			return Translation.GetText ("ability-effect-passing");
		case AbilityCatalogue.EFFECT_PASS_SPEED:
			return Translation.GetText ("ability-effect-pass-speed");
		case AbilityCatalogue.EFFECT_DRIBBLING:
			return Translation.GetText ("ability-effect-dribbling");
		case AbilityCatalogue.EFFECT_SHOOTING:
			return Translation.GetText ("ability-effect-shooting");
		case AbilityCatalogue.EFFECT_SHOT_SPEED:
			return Translation.GetText ("ability-effect-shot-speed");
		case AbilityCatalogue.EFFECT_SHOT_ACCURACY:
			return Translation.GetText ("ability-effect-shot-accuracy");
		}

		// EFFECT_REDUCE_OPP, EFFECT_REDUCE_OPP_PACE, EFFECT_REDUCE_OPP_POWER and any other
		// unmatched value get an empty string, so a caller showing labels needs to handle an empty
		// one.
		return string.Empty;
	}
}
