/// <summary>
/// Where a power card is shown: in the squad list or in the tactics lineup (PowerCard,
/// PowerCardDropDownController).
/// </summary>
public enum PowerCardType
{
	SquadPowerCard,
	TacticsPowerCard
}
