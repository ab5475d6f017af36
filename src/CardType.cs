/// <summary>
/// A player card's tier, as PlayerFunctions.GetPlayerCardType returns it. The number indexes
/// ConfigData.configPlayerUpgrades and the tier sprites: 0 standard ("good"), 1 superb, 2 elite,
/// 3 legend, 4 legacy (retired "Y").
/// </summary>
public enum CardType
{
	GoldCard = 0,
	SilverCard = 1,
	BronzeCard = 2,
	LegendCard = 3,
	LegacyCard = 4
}
