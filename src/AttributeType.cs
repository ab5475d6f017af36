/// <summary>
/// A player's attribute by its slot in PlayerAttributes.getPlayerAttributes, the numbering of
/// SeAttributes and of the match engine (cPlayer.fAttributes). Slots 10 to 16 hold keeper skills
/// for a goalkeeper and outfield skills otherwise, so those names say what the slot means for one
/// kind of player only: 10 CommandOfArea / marking, 11 Distribution / tackling, 12 Handling /
/// positioning, 13 OneOnOnes / creativity, 14 Movement / shot stopping, 15 Positioning /
/// finishing, 16 SavingPenalties / dribbling.
/// </summary>
public enum AttributeType
{
	Aggression = SeAttributes.CONST_ATTRIBUTE_AGGRESSION,
	Composure = SeAttributes.CONST_ATTRIBUTE_COMPOSURE,
	Concentration = SeAttributes.CONST_ATTRIBUTE_CONCENTRATION,
	Pace = SeAttributes.CONST_ATTRIBUTE_PACE,
	Strength = SeAttributes.CONST_ATTRIBUTE_STRENGTH,
	AerialAbility = SeAttributes.CONST_ATTRIBUTE_AERIALABILITY,
	Flair = SeAttributes.CONST_ATTRIBUTE_FLAIR,
	Leadership = SeAttributes.CONST_ATTRIBUTE_LEADERSHIP,
	CommandOfArea = SeAttributes.CONST_ATTRIBUTE_KEEPER_COMMANDOFAREA,
	Distribution = SeAttributes.CONST_ATTRIBUTE_KEEPER_DISTRIBUTION,
	Handling = SeAttributes.CONST_ATTRIBUTE_KEEPER_HANDLING,
	OneOnOnes = SeAttributes.CONST_ATTRIBUTE_KEEPER_ONEONONES,
	Movement = SeAttributes.CONST_ATTRIBUTE_MOVEMENT,
	Positioning = SeAttributes.CONST_ATTRIBUTE_KEEPER_POSITIONING,
	SavingPenalties = SeAttributes.CONST_ATTRIBUTE_KEEPER_SAVINGPENALTIES,
	LongShots = SeAttributes.CONST_ATTRIBUTE_LONGSHOTS,
	Crossing = SeAttributes.CONST_ATTRIBUTE_CROSSING,
	Control = SeAttributes.CONST_ATTRIBUTE_CONTROL,
	LongPassing = SeAttributes.CONST_ATTRIBUTE_LONGPASSING,
	Passing = SeAttributes.CONST_ATTRIBUTE_PASSING,
	Corners = SeAttributes.CONST_ATTRIBUTE_CORNERS,
	Freekicks = SeAttributes.CONST_ATTRIBUTE_FREEKICKS,
	Penalties = SeAttributes.CONST_ATTRIBUTE_PENALTIES,
	Stamina = SeAttributes.CONST_ATTRIBUTE_STAMINA,
	Workrate = SeAttributes.CONST_ATTRIBUTE_WORKRATE
}
