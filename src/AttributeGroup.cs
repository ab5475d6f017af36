/// <summary>
/// The seven manager-level boost slots, in the order of GameData.managerLevelUnlocksData and of
/// PlayerAttributeFunctions.GetManagerLevelAttributeBoost: 0 goalkeeping, 1 tackling (defence),
/// 2 passing, 3 dribbling, 4 shooting (attack), 5 strength, 6 pace. GroupCount is the number of
/// slots.
/// </summary>
public enum AttributeGroup
{
	GkGroup = 0,
	DefGroup = 1,
	PasGroup = 2,
	DriGroup = 3,
	AttGroup = 4,
	StrGroup = 5,
	PacGroup = 6,
	GroupCount = 7
}
