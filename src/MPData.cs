/*
 * Holds one multiplayer match's state: mode flags, arena and node levels, results and rewards,
 * per-side statistics and the list of both clubs. Each lookup method scans the club list once and
 * returns the first entry that matches by club ID or home flag, or null when none does.
 */
using System;
using System.Collections.Generic;

public class MPMatchStats
{
	public int homeShots;
	public int awayShots;
	public int homePasses;
	public int awayPasses;
	public float homePossession;
	public float awayPossession;
	public int homeShotsOnTarget;
	public int awayShotsOnTarget;
	public int homeWonTackle;
	public int awayWonTackle;
}

[Serializable]
public class MPData
{
	/// <summary>
	/// -1 marks a match outside challenge mode.
	/// </summary>
	public int challengeID = -1; // Values 0+ if within challenge mode
	public int userClubID; // My club ID
	public bool isBotMatch; // Specifically against the AI
	public bool worldCup; // If the match is a world cup match

	public bool isMaster;
	public bool isFriendly;
	public bool isTournament;
	public bool isChallenge;

	public bool isRejoining;
	public bool initialDataReceived; // For new matches, receiving initial data from the server

	public bool isInteractiveTutorial;
	public bool interactiveTutorialComplete;
	public int interactiveTutorialStage;
	public int tutorialLevel; // Can be the first match tutorial or the world cup tutorial

	public bool isSpectating;
	public bool isTraining;
	public bool isReplay;

	public int friendlyArenaLevel;
	public int friendlyBetAmount;
	public int tournamentArenaLevel;
	public int replayArenaLevel;

	public int homeNodeID;
	public int awayNodeID;

	// Time based match state
	public bool matchEnd;		// End of match
	
	// Results and rewards
	public MatchResult result;	
	public int challengeResult; // Overall result of challenge (Outcome.NONE if match sim)
	public int gamePointsWon;
	public int packLevelWon;
	public int packSlot;
	public int cashWon;
	public int creditsWon;
	
	// MPClubData
	public List<MPClubData> clubData;
	/// <summary>
	/// Created together with the object, so a new instance has zeroed counters ready to write into.
	/// </summary>
	public MPMatchStats matchStats = new MPMatchStats();

	public int finalHomeScore;
	public int finalAwayScore;

	/// <summary>
	/// Looks for the entry whose clubID equals userClubID, so userClubID must be set before
	/// calling.
	/// </summary>
	public MPClubData GetUserClubData()
	{
		MPClubData myClubData = null;
		foreach (MPClubData mpClubData in clubData)
		{
			if (mpClubData.clubID == userClubID)
			{
				myClubData = mpClubData;
				break;
			}
		}
		return myClubData;
	}
	
	/// <summary>
	/// Returns the first entry with a different club ID, which is the opponent when the list holds
	/// two clubs.
	/// </summary>
	public MPClubData GetOpponentClubData()
	{
		MPClubData opponentClubData = null;
		foreach (MPClubData mpClubData in clubData)
		{
			if (mpClubData.clubID != userClubID)
			{
				opponentClubData = mpClubData;
				break;
			}
		}
		return opponentClubData;
	}
	
	/// <summary>
	/// isHomeTeam is an int flag: 1 marks the home side here, and 0 marks the away side in
	/// GetAwayClubData. A null list returns null instead of being scanned.
	/// </summary>
	public MPClubData GetHomeClubData()
	{
		MPClubData homeClubData = null;
		if (clubData != null)
		{
			foreach (MPClubData mpClubData in clubData)
			{
				if (mpClubData.isHomeTeam == 1)
				{
					homeClubData = mpClubData;
					break;
				}
			}
		}
		return homeClubData;
	}
	
	public MPClubData GetAwayClubData()
	{
		MPClubData awayClubData = null;
		if (clubData != null)
		{
			foreach (MPClubData mpClubData in clubData)
			{
				if (mpClubData.isHomeTeam == 0)
				{
					awayClubData = mpClubData;
					break;
				}
			}
		}
		return awayClubData;
	}
	
	/// <summary>
	/// Finds any club by ID; if IDs repeat, the first match wins.
	/// </summary>
	public MPClubData GetClubData(int clubID)
	{
		MPClubData foundClubData = null;
		
		foreach (MPClubData mpClubData in clubData)
		{
			if (mpClubData.clubID == clubID)
			{
				foundClubData = mpClubData;
				break;
			}
		}
		return foundClubData;
	}
}

[Serializable]
public class MPClubData
{
	public int clubID;
	public string clanName;
	public int clanID;
	public string clubName;
	public int gamePoints;
	public int managerLevel;
	public int clanBadgeID; // Used to be str
	/// <summary>
	/// 1 for the home side and 0 for the away side, as the home and away lookups read it.
	/// </summary>
	public int isHomeTeam;
	public int score;

	public TacticsData tacticsData;
	
	public List<PlayerData> playerData;
	public int[] attrBoosts;
	
	public int[] stats;
	public int[] playerLevels;
	public int[] playerFitness;
	
	public int[] managerCards;
	public int kitID;
}
