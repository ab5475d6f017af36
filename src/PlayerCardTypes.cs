namespace BRITEVEX.Player
{
	/// <summary>
	/// Card tiers by the names the upgrade screen gives them, numbered as
	/// PlayerFunctions.GetPlayerCardType returns them (see CardType): Basic 0, Rare 1, Epic 2,
	/// ElementalGold 3 (legend), ElementalBronze 4 (legacy).
	/// </summary>
	public enum PlayerCardTypes
	{
		Basic = 0,
		Rare = 1,
		Epic = 2,
		ElementalGold = 3,
		ElementalBronze = 4
	}
}
