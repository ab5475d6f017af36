/// <summary>
/// The four skills shown for a goalkeeper, numbered by their manager-level boost slot
/// (AttributeGroup) like GroupedOutfieldAttributes: goalkeeping 0, passing 2, strength 5, pace 6.
/// </summary>
public enum GroupedGKAttributes
{
	Goalkeeping = AttributeGroup.GkGroup,
	Passing = AttributeGroup.PasGroup,
	Strength = AttributeGroup.StrGroup,
	Pace = AttributeGroup.PacGroup
}
