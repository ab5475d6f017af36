/*
 * Plain serializable data holders with public fields and almost no logic, so instances can be
 * filled from or written to serialized data field by field. Several classes nest others: ClanData
 * holds a ClanMembers array and lists of ClanMessages and RoomInfo, ClanMessages and
 * PlayerDataArray carry PlayerData, and DPTextureDataList holds DPTextureData entries that each
 * hold a DPTextureElem. The only behaviour is ParsedFixtureID, defined the same way in FixtureData
 * and ClanMessages to turn a string fixture ID into a number, and PlayerData.Clone, which copies a
 * player record.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class ArenaLevelCustomerData
{
    public int ArenaLevelID, claimed, achieved;
}

[Serializable]
public class ServerAchievement
{
    public int achievementType, achieved, claimed;
}

[Serializable]
public class ChallengeData
{
    public int progress;
    public int completed;
    public string form;
}

[Serializable]
public class InfoData
{
    public int InfoDate;
    public string InfoTitle;
    public string InfoMessage;
    public string ImageURL;
    public string LinkURL;
    public string VideoImageURL;
    public int BoxType;
    public string Category;
}

[Serializable]
public class PlayerChangesData
{
    public int ViewedDate;
    public int PlayerDataID;
    public int ChangeType;
    public int IsUpgrade;
}

[Serializable]
public class ClanInviteData
{
    public int ClanID;
    public string SenderClubName, ClanName;
    public int Date;
}

[Serializable]
public class KitData
{
    public int KitID;
    public string Colour1, Colour2, TextColour;
    public int CoinAmount, IsAvailableInShop;
}

[Serializable]
public class FixtureData
{
    public string FixtureID;
    public int	HomeClubID;
    public int	AwayClubID;
    public int	HomeScore;
    public int	AwayScore;
    public int	HomeClanID;
    public int	AwayClanID;
    public string	HomeClanName;
    public string	AwayClanName;
    public string	HomeManagerName;
    public string	AwayManagerName;
    public int	HomeGamePoints;
    public int	AwayGamePoints;
    public int	HomeManagerLevel;
    public int	AwayManagerLevel;
    public int	FixtureTime;
    public int	BotManager;
    public int MatchSeed;
	public int	MatchVersion;
	public int	ArenaLevel;
	/// <summary>
	/// These per-side player ID and rating lists are each held as one string rather than an array,
	/// and nothing in this class splits or parses them.
	/// </summary>
	public string	HomePlayerDataIDs;
	public string	AwayPlayerDataIDs;
	public string	HomePlayerRatings;
	public string	AwayPlayerRatings;
	public int	HomeFormationID;
	public int	AwayFormationID;
	public int	HomeBadgeID;
	public int	AwayBadgeID;
    /// <summary>
    /// HomeKitID and AwayKitID are plain integers, not KitData references.
    /// </summary>
    public string RoomID;
    public int HomeKitID;
    public int AwayKitID;

    /// <summary>
    /// Returns the fixture ID as a long, or 0 when it cannot be read. TryParse writes 0 to id on
    /// failure, so "12345" gives 12345, while "abc", a value too large for a long, or null all give
    /// 0.
    /// </summary>
    public long ParsedFixtureID { get {
            long id = 0;
            // An empty string would also fail to parse and give 0, so this check only skips the
            // call. Null is not equal to string.Empty, so a null ID still reaches TryParse, which
            // returns false.
            if (FixtureID != string.Empty)
            {
                long.TryParse(FixtureID, out id);
            }
            return id;
        }
    }
}

[Serializable]
public class ClanData
{
    public int	clanID;
	public string	clanName;
	public string	clanTag;
	public int	numClanMembers;
	public int	clanScore;
	public int	clanType;
	public int	requiredTrophies;
	public int	weeklyDonations;
	public string	description;
	public int	countryCode;
	public int	badgeID;
	public int	homeKitID;
    public int onlineCount;
    /// <summary>
    /// This array has no initializer, so it stays null until something assigns it.
    /// </summary>
    public ClanMembers[] clanMembers;
	public int	goalCountTotal;
	public int	goalCountTime;
    public int goalCount;
    public int goalCountClaimed;
    /// <summary>
    /// These initializers give every newly constructed ClanData empty lists rather than null ones.
    /// </summary>
    public List<ClanMessages> clanMessages = new List<ClanMessages>();
    public List<RoomInfo> hostedFriendlies = new List<RoomInfo>();
}

[Serializable]
public class ClanMembers
{
    public int clubID;
    public string clubName;
    public int customerID;
    public int level;
    public int gamePoints;
    public int clanRoleID;
    public int offlineStatus;
    public int goalCount, goalCountClaimed;
}

[Serializable]
public class ClanMessages
{
    public string message;
    public int customerID;
    public string clubName;
    public int clubID;
    public int date;
    public int type;
    public int messageDataID;
    public int clanMessageID;
    public PlayerData requestedPlayer;
    public int betAmount;
    public string homeClubName;
    public string awayClubName;
    /// <summary>
    /// Scores are strings here, while FixtureData stores them as int.
    /// </summary>
    public string homeScore;
    public string awayScore;
    public string homeClanName;
    public string awayClanName;
    public int homeBadgeID;
    public int awayBadgeID;
    public int homeKitID;
    public int awayKitID;
    public string roomID;
    public int gamePoints;
    public string fixtureID;
    public string fixtureDate;

    public int views;

    /// <summary>
    /// Sets only the core message fields. Every other field keeps its default, null for strings and
    /// 0 for ints. betAmount is 0 when the caller omits it.
    /// </summary>
    public ClanMessages(string message, int customerID,int messageDataID, string clubName,  int date, int type, PlayerData playerData, int betAmount = 0)
	{
		this.message = message;
        this.customerID = customerID;
        this.messageDataID = messageDataID;
		this.clubName = clubName;
		this.date = date;
		this.type = type;
        requestedPlayer = playerData;
        this.betAmount = betAmount;
	}
    public long ParsedFixtureID
    {
        get
        {
            long id = 0;
            // The constructor never sets fixtureID, so on a freshly constructed message it is
            // null, TryParse fails, and the property returns 0.
            if (fixtureID != string.Empty)
            {
                long.TryParse(fixtureID, out id);
            }
            return id;
        }
    }

}

[Serializable]
public class PowerCardData
{
    /// <summary>
    /// The empty constructor leaves all three arrays null until they are assigned.
    /// </summary>
    public int[] powerCardDataID;
    public int[] level;
    public int[] levelProgress;

    public PowerCardData()
    {
    }
}

[Serializable]
public class TacticsData
{
    public int formationID;
    public int[] lineup;
    public int[] powerCards;
    /// <summary>
    /// As with PowerCardData, lineup and powerCards stay null until assigned.
    /// </summary>
    public TacticsData()
    { 
    }
}

[Serializable]
public class PlayerDataArray
{
	/// <summary>
	/// Wraps a PlayerData array inside an object, so the array travels as a named field of a
	/// containing object.
	/// </summary>
	public PlayerData[] PlayerData;
}

[System.Serializable]
public class PlayerData : ICloneable
{
    public int playerDataID;
    public int playerFitness;
    public string forename;
    public string surname;
	public string playerName;
	public int level;
    public int levelProgress;
    public int levelTarget;
	public int rating;
    public int playerCost;
    public int newPlayer;
    public int levelRating;
    public int potential;
	public string playerPhotoFilename;
    public int chairmanValue;
    public string positionString;
    public string positionStringFull;
	public int positionID;
    public int positionFormationID;
    public int positionDescription;
	public string countryDataID;
	public string countryName;
	public short foot;
	public short age;
	public string retired;
	public int height;
	public int weight;
	public int attrNumVotes;
	public string attrStr;
	public short attrAge;
	public int clubDataID;
	public string clubDataName;
	public string clubImage;
	public int[] abilities;
    public int TransferTime;
    public int coinValue;
    public int hairColour;
    public int hairstyle;
    public int skinColour;
    public int facialHair;
    public int donateProgress;
    public int donateTarget;
    public int donatePlayerRequestID;
    public int arenaLevel;

    /// <summary>
    /// MemberwiseClone makes a shallow copy. Value fields and string references are copied, and
    /// strings are immutable, but the abilities array is the same object in both copies, so writing
    /// clone.abilities[0] also changes the original's abilities[0]. Callers must cast the returned
    /// object back to PlayerData.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}

[Serializable]
public class DirectFriendlyData
{
    public int customerID;
    public int clubID;
    public int gamePoints;
    public string clubName;
    public int betAmount;
    public string roomID;
}

[Serializable]
public class InitialDataDownload
{
    public ConfigData configData;
    public GameData gameData;
    public int success;
}

[Serializable]
public class DPTextureElem
{
    public int x;
    public int y;
    public int w;
    public int h;
}

[Serializable]
public class DPTextureData
{
    public string filename;
    /// <summary>
    /// Each named entry carries its own DPTextureElem, which holds the x, y, w and h integers.
    /// </summary>
    public DPTextureElem frame;

}
[Serializable]
public class DPTextureDataList
{
    public DPTextureData[] frames;
}

[Serializable]
public class PackSlotDataDownload
{
    public int playerRequestTime;
    public int freePackDate;
    /// <summary>
    /// The four pack slots use a fixed set of separate Date, Level and Arena fields each, not an
    /// array. Adding a slot means adding three new fields.
    /// </summary>
    public int goalPackLevel;
    public int goalPackDate;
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
    public int success;
}

[Serializable]
public class SettingsData
{
    public int ClanCreatePrice;
    public int MatchMakingUpperLimitPercent;
    public int PurchaseLimit;
    public int CrossPromoPopup;
    public string PhotonAddress;
    public int MaintenanceModeSoon;
    /// <summary>
    /// Unlike the other settings, these two bonuses are floats, so they can hold fractional values.
    /// </summary>
    public float VideoWinTrophyBonus;
    public float VideoLoseTrophyBonus;
}

[Serializable]
public class FriendData
{
    public string ClanName;
    public int CustomerID;
    public int ClanBadgeID;
    public string FacebookID;
    public string Name;
    public string PlatformUsername;
    public int Level;
    public int GamePoints;
}

[Serializable]
public class FriendInviteData
{
    public int ReceiverCustomerID;
    public int SenderCustomerID;
    public string SenderClubName;
    public int Date;
}
