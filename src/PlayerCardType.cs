/// <summary>
/// Where a player card is shown, which sets its layout and what a tap on it does (PlayerCard,
/// PlayerDropDownController). Standard, Premium and Elite are the card tiers 0, 1 and 2 as
/// PlayerFunctions.GetPlayerCardType returns them (the upgrade screen compares that number with
/// them); the kinds of card are numbered after them.
/// </summary>
public enum PlayerCardType
{
	Standard = 0,
	Premium = 1,
	Elite = 2,
	Normal,
	SquadPlayer,
	TacticsPlayer,
	ShopPlayer,
	PackPlayer,
	UpgradePlayer,
	DonationRequest,
	DonationCard,
	SmallCardTemplate,
	SummaryCard,
	MultiplayerLineup
}
