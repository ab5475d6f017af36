using System;
using System.Collections.Generic;

[Serializable]
public class ArenaLevelData
{
	public int ArenaLevelID;
	public int ArenaLevel;
	public int NodeLevel;
	public int Cash;
	public int Coins;
	public int PlayerDataID;
	public int ChallengeID;
}

[Serializable]
public class ConfigFloatArray
{
	public float[] requiredCards;
}

[Serializable]
public class ConfigPlayerUpgrades
{
	public int[] requiredCards;
	public int[] requriedGold;
	public int[] xpGained;
}

[Serializable]
public class BuyDataPackSlotResponse
{
	public int success;
	public int numPackEditSlots;
}

[Serializable]
public class ConfigDivisionsData
{
	public int leagueTypeID;
	public string name;
	public int bonusMultiplayer;
	public int order;
	public int numPromoted;
	public int numRelegated;
}

[Serializable]
public class ConfigPackData
{
	public int[] buyPackAmount;
	public int[] packCashRewardsLower;
	public int[] packCashRewardsHigher;
	public int[] packCardRewardsTotal;
	public int[] packCardRewardsGuaranteedSuperb;
	public int[] packCardRewardsGuaranteedElite;
	public int[] arenaData;
	public int[] chanceNewPlayer;
}

[Serializable]
public class ManagerCardData
{
	public int managerCardID;
	public int managerCardDataTypeID;
	public int managerCardType;
	public string managerCardName;
	public int managerCardAttribute;
	public int managerCardAttributeGroup;
	public int managerCardPosition;
	public int managerCardPlayerCardType;
	public int managerCardNumUses;
	public int managerCardBoost;
	public int managerCardLevel;
	public int managerCardSlot;
}

[Serializable]
public class ConfigPowerCardEffect
{
	public string name;
	public int id;
	public float[] amount;
}

[Serializable]
public class ConfigPowerCardData
{
	public string abilityName;
	public int abilityType;
	public int abilityDeployment;
	public int abilityAffected;
	public string abilityDesc;
	public int[] powerCardCost;
	public float[] powerCardEffect;
	public float[] powerCardDuration;
	public float[] powerCardDeployTime;
	public float[] powerCardCoolDown;
	public float[] powerCardRadius;
	public ConfigPowerCardEffect[] effects;

	/// <summary>
	/// Builds a power card entry from code instead of server data. Type, deployment and affected
	/// are fixed at 2, 3 and 1, and the effect, deploy time, cooldown and radius arrays stay null.
	/// </summary>
	public ConfigPowerCardData(string name, string description, float[] duration, Dictionary<int, float[]> configEffects)
	{
		abilityName = name;
		abilityType = 2;
		abilityDeployment = 3;
		abilityAffected = 1;
		abilityDesc = description;
		// Twenty entries, all zero; nothing here sets a cost.
		powerCardCost = new int[20];
		// Stored by reference, so later writes to the caller's array show up here.
		powerCardDuration = duration;

		// Copy every effect so the config data is not shared
		effects = new ConfigPowerCardEffect[configEffects.Count];
		// Effects are stored in the order the dictionary enumerates them. An empty dictionary
		// gives an empty array, not null.
		int effectIndex = 0;
		foreach (KeyValuePair<int, float[]> entry in configEffects)
		{
			// Only id and amount are set; name stays null.
			ConfigPowerCardEffect effect = new ConfigPowerCardEffect();
			effect.id = entry.Key;
			// A null array value in configEffects throws here.
			effect.amount = new float[entry.Value.Length];
			for (int i = 0; i < entry.Value.Length; i++)
			{
				effect.amount[i] = entry.Value[i];
			}
			effects[effectIndex] = effect;
			effectIndex++;
		}
	}
}

[Serializable]
public class ConfigLeaguePackData
{
	public int[] increaseLevel;
	public int[] totalLevel;
	public int[] cash;
	public float[] allXP;
	public float[] superbXP;
	public float[] eliteXP;
}

[Serializable]
public class ManagerLevelData
{
	public int[] xpNextLevel;
	public int[] goalWidth;
	public int[] goalHeight;
	public float[] fitnessRegain;
	public float[] abilityCooldown;
	public float[] playerPowerRecharge;
}

[Serializable]
public class AbilityStatData
{
	public int type;
	public string name;
	public int id;
	public float value;
	public int numDP;
	public string prefix;
	public string unit;
}

public class PlayerDataPackData
{
	public int playerDataID;
	public string forename;
	public string surname;
}

public class DataPackTextureInfo
{
	public string fileName;
	public int x;
	public int y;
	public int w;
	public int h;
}

/// <summary>
/// The game's settings as the server sends them with the game data (InitialDataDownload.configData).
/// </summary>
[Serializable]
public class ConfigData
{
	/// <summary>
	/// Rows of configPackData. Each row holds one value per arena in arenaData, read at arena
	/// level - 1. Rows 2 and 3 are the XP a request can ask for from a standard (good) and a
	/// superb card, rows 4 and 5 the XP one donation to a request can give from a standard and
	/// a higher card; row 6 is the XP a club member may donate in a day.
	/// </summary>
	public enum CONFIG_PACK
	{
		XP_DONATION_PER_REQUEST_NON_CHAMP = 4,
		XP_DONATION_PER_REQUEST_CHAMP = 5,
		CLAN_DONATION_PER_DAY_MAX = 6
	}

	/// <summary>
	/// Ratings below entry 0 make a standard card, below entry 1 a superb card, the rest elite
	/// (PlayerFunctions.GetPlayerCardType).
	/// </summary>
	public int[] configCardBoundaries;
	/// <summary>
	/// One entry per card tier (CardType): the cards, cash and XP of each level's upgrade.
	/// </summary>
	public ConfigPlayerUpgrades[] configPlayerUpgrades;
	public ConfigPackData[] configPackData;
	/// <summary>
	/// Indexed by ability id.
	/// </summary>
	public ConfigPowerCardData[] configPowerCards;
	public ConfigLeaguePackData configLeaguePackData;
	/// <summary>
	/// Arrays indexed by the manager (club) level.
	/// </summary>
	public ManagerLevelData configManagerLevel;
	public ArenaLevelData[] arenaLevelData;
	public ConfigDivisionsData[] configDivisionsData;
}
