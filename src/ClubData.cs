/*
 * Holds data only: every field is a public int, string or array that Unity's serializer reads and
 * writes by name, grouped by club, clan, tutorial, packs, league and match record.
 */
using System;

/// <summary>
/// The user's club as the server sends it (GameData.clubData), and another club's profile
/// (GameData.viewedProfileClubData). Dates are unix times in seconds.
/// </summary>
[Serializable]
public class ClubData
{
	public int clubID;
	public int customerID;
	public string clubName;
	public int changeNameCounter;
	public int level;
	public int managerPoints;
	public int cash;
	public int credits;
	public int gamePoints;
	public int highestGamePoints;
	public int numPlayers;
	public int deckIDInUse;		// 1-based index into GameData.tacticsDataDecks

	// Clan
	public int clanID;
	public string clanName;
	public int clanBadgeID;
	public int clanRoleID;
	public int clanLeaveDate;
	public int donatedDaily;
	public int donatedTotal;
	public int messagesSinceLastLogin;

	// Tutorial
	public int tutorialComplete;
	public int tutorialStage;
	public int tutorialWins;
	public int forceTutorial;

	// Packs
	public int freePackDate;
	public int goalPackLevel;
	public int goalPackDate;
	public int playerRequestTime;
	/// <summary>
	/// The four pack slots each keep the same trio of date, level and arena in fields numbered 1 to
	/// 4, so a change to how one slot is handled needs the same change in the other three.
	/// </summary>
	public int slot1PackDate;
	public int slot1PackLevel;
	public int slot1PackArena;
	public int slot2PackDate;
	public int slot2PackLevel;
	public int slot2PackArena;
	public int slot3PackDate;
	public int slot3PackLevel;
	public int slot3PackArena;
	public int slot4PackDate;
	public int slot4PackLevel;
	public int slot4PackArena;
	public int newPlayerCount;
	public int newPlayerUpgrades;

	// League (division) and tournaments
	public int leagueTypeID;
	public int oldleagueTypeID;
	public int leaguePosition;
	public int leagueStartDate;
	public int bestSeason;
	public int previousSeason;
	public int legendTrophies;
	public int tournamentID;
	public int tournamentTypeID;
	public int tournamentsPlayed;
	public int tournamentsWon;

	// Match record
	public int matchesPlayed;
	public int wins;
	public int winsThreeGoal;
	public int consecutiveWin;
	public int consecutiveWinsThreeGoal;
	public int cleanSheets;
	public int consecutiveCleanSheets;

	public int infoViewedDate;
	/// <summary>
	/// Unity serializes this array only when ManagerCardData is itself marked Serializable.
	/// </summary>
	public ManagerCardData[] managerCardData;
}
