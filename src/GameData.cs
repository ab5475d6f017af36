using System;
using System.Collections;
using System.Collections.Generic;

/// Holds all of the data pertinent to the game
[System.Serializable]
public class GameData
{
	/// <summary>
	/// Starts as an empty array, not null.
	/// </summary>
	public int[] onlineAssociates = new int[0];
	public int[] playerDataIDs;		//which players are selected for the tactics
	
	public ClubData clubData;
	public MPData mpData;
	public ClubData viewedProfileClubData;
	public PlayerData[] viewedProfileplayerData;
	public TacticsData viewedProfileTacticsData;

	public ClanData clanData;
	public ServerAchievement[] achievementsData;
	public ArenaLevelCustomerData[] arenaLevelCustomerData;
	public int[] managerLevelUnlocksData;
	public int[] viewedManagerLevelUnlocksData;
	public PlayerData[] playerData;			//all player data
	public PlayerData[] allPlayerData;		//all player data
	public PlayerData[] transferData;			
	public TacticsData[] tacticsDataDecks;	//all tacticsdata
	public TacticsData tacticsData;			//just the selected tactics data
	public TacticsData matchTacticsData = new TacticsData();	//the tactics as sent to the server at match start; Unity's serializer never leaves it null, its lineup stays null until a match
	public TacticsData matchTacticsDataSnapshot;	//the local tactics at match start
	public Hashtable playerToShirtLookup;	//when players swap around, they make the server side tactics lineup incorrect, we have to change them back
	public PowerCardData powercardData;

	public PackData packData;
	public int success;

	public DonationData donationData;
	
	public ShopPromotionsData shopPromotionsData; // Show promos on the shop using this
    
    // Shop Price data
    public float[] shopPricesData; // Not stored in config - base prices
    public int[] shopCreditAmounts; // stored in config - amounts for credit packs
    public string currencyCode; // Server side currency
	public float facebookCurrencyOffset;
	public float facebookUsdExchangeInverse;
	public string facebookDisplayPrice;

	public DonationMessageData donationMessageData;
	public FixtureData[] fixtureData;
	public FixtureData[] tvFixtureData;
	public InfoData[] infoData;
	public PlayerChangesData[] playerChangesData;
	public ClanInviteData[] clanInviteData;
	public DataPackData[] dataPackData;

	public int dataPackID;
	public string dataPackName;
	public int dataPackVote;
	public int dataPackRating;
	public int dataPackChanged;

	public int numPackEditSlots;

	public int numSupportMsgs;
	public int serverTime;
	public int offerTime;
	public int rewardOffersOn;
	public FacebookIncentiveData facebookIncentiveData;
	
	public int extraInfo;	// Can be used as a catch all at different times (like to return error string)
	public ChallengeData[] challengeData;
	public ClanData[] bestSuitedClans;
	
	public SettingsData settingsData;
	public KitData[] kitData;
	public int[] clubKits;
	public int[] selectedClubKits;
	
	public int[] worldCupWins;
    
    public int lastOnlineDateTS;
    public int dailyLoginCount;
    public int claimedDailyLoginToday;

    public PackRewardData[] packRewardData;
    public TournamentTypeData[] tournamentList;

	public DirectFriendlyData activeDirectFriendlyRequest;
	public int isTestAccount;

	public FriendData[] friendsList;
	public FriendInviteData[] friendInviteData;
	
	
	//helper method to take in a snapshot of the match tactics set (formation, lineup, squad, powercards) for a n AI or test match (for when the lineup gets jumbled from substitutions etc)
	public void SetMatchTacticsSnapshot(TacticsData data)
	{
		// The lineup is copied element by element, but powerCards is shared with data. Later
		// changes to either card array show in both.
		TacticsData newTacticsData = new TacticsData();
		newTacticsData.formationID = data.formationID;
		int[] newLineup = new int[data.lineup.Length];
		for (int i = 0; i < data.lineup.Length; i++) {
			newLineup[i] = data.lineup[i];
		}
		newTacticsData.lineup = newLineup;
		newTacticsData.powerCards = data.powerCards;
		
		matchTacticsDataSnapshot = newTacticsData;
	}


	// Update tacticsDataDecks with current tacticsData
	public void UpdateTacticsDataDeck()
	{
		// Saves a copy, so later lineup edits don't alter the stored deck; powerCards stays
		// shared.
		TacticsData newTacticsData = new TacticsData();
		newTacticsData.formationID = tacticsData.formationID;
		int[] newLineup = new int[tacticsData.lineup.Length];
		for (int i = 0; i < tacticsData.lineup.Length; i++) {
			newLineup[i] = tacticsData.lineup[i];
		}
		newTacticsData.lineup = newLineup;
		newTacticsData.powerCards = tacticsData.powerCards;
		
		// deckIDInUse is 1-based: deck 1 is stored at index 0.
		tacticsDataDecks[clubData.deckIDInUse - 1] = newTacticsData;
	}

	// Override tacticsData with snapshot data
	public void SetTacticsDataFromDeck(TacticsData snapshot)
	{
		// Replaces tacticsData with a lineup copy; powerCards stays shared with snapshot.
		TacticsData newTacticsData = new TacticsData();
		newTacticsData.formationID = snapshot.formationID;
		int[] newLineup = new int[snapshot.lineup.Length];
		for (int i = 0; i < snapshot.lineup.Length; i++) {
			newLineup[i] = snapshot.lineup[i];
		}
		newTacticsData.lineup = newLineup;
		newTacticsData.powerCards = snapshot.powerCards;

		tacticsData = newTacticsData;
	}
	
	
	//helper method to take a snapshot of the match tactics set (revert back to local state on network mess up instead of re-sending lineup and messing up server side)
	public void RevertTacticsToSnapshot(TacticsData snapshot)
	{
		// Same copy as above, but it replaces matchTacticsData, the lineup the server was sent.
		TacticsData newTacticsData = new TacticsData();
		newTacticsData.formationID = snapshot.formationID;
		int[] newLineup = new int[snapshot.lineup.Length];
		for (int i = 0; i < snapshot.lineup.Length; i++) {
			newLineup[i] = snapshot.lineup[i];
		}
		newTacticsData.lineup = newLineup;
		newTacticsData.powerCards = snapshot.powerCards;
		
		matchTacticsData = newTacticsData;
	}
	
	
	//helper method to store the details of how the server thinks the lineup looks
	public void ConvertTacticsLineupToShirtNums()
	{
		// Rebuilt on every call, mapping player id to shirt number, e.g. lineup {42, 17, 9} gives
		// 42->1, 17->2, 9->3. An id appearing twice makes Hashtable.Add throw.
		playerToShirtLookup = new Hashtable();
		
		//start index at 1 because we are using shirt nums here
		for(int i = 1; i <= matchTacticsData.lineup.Length; i ++)
		{
			//seen as the server doesn't know about our actual lineup, what the server knows to be the user's lineup is a predefined one, so 
			//what we are doing here is getting the player dataID that the server wants to be at that position, due to substitutions, we are 
			//reordering what the lineup thinks is actually on the pitch. The index of this array is just the shirt number of the player
			playerToShirtLookup.Add(matchTacticsData.lineup[i - 1], i);
		}
	}
	
	//helper method to translate the server lineup back into shirt ids
	public int[] GetShirtIDsForServerLineup(bool fullLineup = false)
	{
		// 5 players normally, 7 for the full lineup. The lineup must hold at least this many ids.
		int maxPlayers = 5;
		
		//if we are feeding the server our full player lineup, this will be needed for world cup matches
		if(fullLineup)
		{
			maxPlayers = 7;
		}
		
		int[] shirtIndeces = new int[maxPlayers];
		
		if(matchTacticsData.lineup == null) //lineup is null, probably someone entered an app and connected while the match was going on
		{
			// Only this path rebuilds playerToShirtLookup. Otherwise it must already exist from an
			// earlier ConvertTacticsLineupToShirtNums call.
			matchTacticsData.formationID = tacticsData.formationID;
			matchTacticsData.lineup = new int[tacticsData.lineup.Length];
			
			for (int i = 0; i < tacticsData.lineup.Length; i++) {
				matchTacticsData.lineup[i] = tacticsData.lineup[i];
			}
			
			ConvertTacticsLineupToShirtNums(); //store the server format of the lineup
		}
		
		for(int i = 0; i < maxPlayers; i ++)
		{	
			// A lineup id missing from the lookup yields null, and the cast to int throws.
			shirtIndeces[i] = (int)playerToShirtLookup[matchTacticsData.lineup[i]];
		}
		
		return shirtIndeces;
	}
}

[Serializable]
public class PackRewardData
{
    public int PackLevel;
    public int Credits;
    public int Cash;
    public int GoodXP;
    public int SuperbXP;
    public int UltimateXP;
    public int NewPlayerChance;
}

[Serializable]
public class DonationMessageData
{
	public int[] dm_PlayerDataID;
	public int[] dm_XPSent; // Different on server and make it easier to serialise
	public int[] dm_CustomerID;
	public string[] dm_ClubName;
	public int[] dm_XPMax;
}

[Serializable]
public class ShopPromotionsData
{
	public int[] shop_PromotionType;
}

[Serializable]
public class FacebookIncentiveData
{
	public bool hasConnectedFacebook;
	public bool connectFreePackAvailable;
	public bool connectFreePackUnlocked;
	public bool connectFreePackClaimed;
	
	public FacebookAcceptedInvites acceptedInvites;
}

[Serializable]
public class FacebookAcceptedInvites
{
	public List<string> requestID;
	public List<string> facebookID;
}

[Serializable]
public class DonationData
{
	public List<int> clanMessageID;
	public List<int> xPSent;
	public List<int> playerRequestID;
}

[Serializable]
public class DataPackData 
{
	public int PlayerDataID;
	public string Forename;
	public string Surname;
	public string Nickname;
	public string ImageURL;
	public string ImageURLAction;
}

[Serializable]
public class ShopPromo
{
	public bool showPromo;
	public int arenaToShow;
	public int promoStart;
	public int promoEnd;
	public int packRarity;
	public int coinLevel;
	public int cashLevel;
	public int pricePoint;
	public bool showStar = true;
	public int valueStar = 1;
}
