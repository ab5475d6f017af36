/// <summary>
/// Where the player modal was opened from: anywhere else, the user's squad, the shop or the
/// transfer market (PlayerModal.FillPlayerModal).
/// </summary>
public enum PlayerModalType
{
	Normal,
	SquadPlayer,
	ShopPlayer,
	MarketPlayer
}
