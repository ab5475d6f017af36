/// <summary>
/// The six skills shown for an outfield player. Each value is the skill's manager-level boost
/// slot (AttributeGroup), so one index serves managerLevelUnlocksData, the boost totals of
/// PlayerAttributeFunctions.calcManagerBoostAttributes and the grouped array of
/// PlayerAttributes.getGroupedPlayerAttributes alike. Slot 0 is the keepers' goalkeeping.
/// </summary>
public enum GroupedOutfieldAttributes
{
	Tackling = AttributeGroup.DefGroup,
	Passing = AttributeGroup.PasGroup,
	Dribbling = AttributeGroup.DriGroup,
	Shooting = AttributeGroup.AttGroup,
	Strength = AttributeGroup.StrGroup,
	Pace = AttributeGroup.PacGroup
}
