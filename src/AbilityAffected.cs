/// <summary>
/// Whom an ability acts on (ConfigPowerCardData.abilityAffected): this player, the user's own
/// players, or the opponent's players. 1-based: ConfigPowerCardData's constructor makes a player
/// ability with abilityAffected = 1, the player himself.
/// </summary>
public enum AbilityAffected
{
	Yours = 1,
	Own = 2,
	Opponent = 3
}
