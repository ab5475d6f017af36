using System;

/// <summary>
/// What an opened pack gave (GameData.packData), as the server sends it: new players, XP for
/// players already owned, coins (credits), cash and a manager card. rewardCount is the number of
/// cards the pack shows.
/// </summary>
[Serializable]
public class PackData
{
	public int rewardCount;
	public int[] addedPlayers;					// playerDataIDs of the new players
	public int addedPlayersNum;
	public int[] levelProgressPlayers;			// playerDataIDs that gained XP ...
	public int[] levelProgressPlayersCount;		// ... and the XP each gained, index for index
	public int levelProgressPlayersNum;
	public int CreditBonus;
	public int CashBonus;
	public int addedManagerCard;
}
