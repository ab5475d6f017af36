/// <summary>
/// The kinds of stat an ability shows (AbilityStatData.type). They are 1-based because
/// PlayerAbilityImageController.LoadAbilityStatImage loads sprite type - 1; 0 is left for the
/// effect rows (AbilityStatType.Custom). PlayerAbilityController shows type 5 as the affected
/// players and skips type 7.
/// </summary>
public enum AbilityStats
{
	DeployTime = 1,
	Duration = 2,
	Radius = 3,
	PlayerEffect = 4,
	AbilityAffected = 5,
	Cooldown = 6,
	PlayerStats = 7
}
