using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Helpers shared by the whole game: logging, colours, number text, and lookups into the data the
/// server sends (GameManager.gameData / configData). Text goes through Translation.
/// </summary>
public static class Util
{
	//-----------------------
	// Logging, scenes, web
	//-----------------------

	public static void DebugLog(object message)
	{
		Debug.Log(message);
	}

	/// <summary>True when the download reached the server and the server answered without an HTTP error.</summary>
	public static bool WebRequestSuccessful(WWW www)
	{
		return string.IsNullOrEmpty(www.error);
	}

	/// <summary>Loads the active scene again (after a language change), one frame after it is asked for.</summary>
	public static IEnumerator ReloadScene()
	{
		yield return null;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	//-----------------------
	// Publishing builds: a publisher's build carries the publisher in its application identifier
	// (e.g. "com.example.gamelevelone"); any other identifier is the ordinary build, where every
	// check is false.
	//-----------------------

	public static bool IsSoccerManagerPublished()
	{
		return IdentifierContains("soccermanager");
	}

	public static bool IsGameLevelOnePublished()
	{
		return IdentifierContains("gamelevelone");
	}

	public static bool IsRussiaPublished()
	{
		return IdentifierContains("russia");
	}

	public static bool IsAlleVioPublished()
	{
		return IdentifierContains("allevio");
	}

	public static bool IsFenbeRoPublished()
	{
		return IdentifierContains("fenbero");
	}

	private static bool IdentifierContains(string publisher)
	{
		string identifier = Application.identifier;
		if (string.IsNullOrEmpty(identifier)) {
			return false;
		}
		return identifier.ToLowerInvariant().Contains(publisher);
	}

	//-----------------------
	// Colours and text
	//-----------------------

	/// <summary>
	/// "RRGGBB" or "RRGGBBAA", with or without a leading '#'. Six digits give an opaque colour.
	/// </summary>
	public static Color HexToColour(string hex)
	{
		if (hex.StartsWith("#")) {
			hex = hex.Substring(1);
		}
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = 255;
		if (hex.Length >= 8) {
			a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
		}
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	/// <summary>Perceived brightness (Rec. 601 luma) of a colour, 0 for black to 1 for white.</summary>
	private static float Brightness(Color colour)
	{
		return 0.299f * colour.r + 0.587f * colour.g + 0.114f * colour.b;
	}

	/// <summary>True for colours light enough that white-ish text on them needs a dark outline.</summary>
	public static bool IsColourTooBright(Color colour)
	{
		return Brightness(colour) > 0.7f;
	}

	/// <summary>True for colours dark enough that dark text on them cannot be read.</summary>
	public static bool IsColourTooDark(Color colour)
	{
		return Brightness(colour) < 0.3f;
	}

	/// <summary>Wraps text in a rich-text colour tag, e.g. ("#317610", "Good").</summary>
	public static string ChangeStringColour(string hexColour, string text)
	{
		return "<color=" + hexColour + ">" + text + "</color>";
	}

	/// <summary>Whole numbers with thousands separators: 1234567 gives "1,234,567".</summary>
	public static string NumberFormatter(int number)
	{
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>Rounded to the nearest whole number, then as the int version.</summary>
	public static string NumberFormatter(float number)
	{
		return Math.Round((double)number, MidpointRounding.AwayFromZero).ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>Decimal places the value needs (up to 5): 3 gives 0, 1.5 gives 1, 0.25 gives 2.</summary>
	public static int GetNumDecimalPlaces(float value)
	{
		string text = value.ToString("0.#####", CultureInfo.InvariantCulture);
		int point = text.IndexOf('.');
		if (point < 0) {
			return 0;
		}
		return text.Length - point - 1;
	}

	/// <summary>
	/// Starts GameManager's counting animation of a text from startAmount to endAmount over time
	/// seconds (GameManager.Update drives it).
	/// </summary>
	public static void updateIntTextAnimation(int startAmount, int endAmount, float time, GameObject component)
	{
		GameManager gm = GameManager.instance;
		gm.amountComponent = component;
		gm.amountStartAnimation = startAmount;
		gm.amountEndAnimation = endAmount;
		gm.amountStartTime = time;
		gm.tAnimation = 0f;
		gm.updateAmountAnimation = true;
	}

	/// <summary>The same for the coins (credits) text, which has its own animation so both can run at once.</summary>
	public static void updateIntTextAnimationCoins(int startAmount, int endAmount, float time, GameObject component)
	{
		GameManager gm = GameManager.instance;
		gm.amountComponentCoins = component;
		gm.amountStartAnimationCoins = startAmount;
		gm.amountEndAnimationCoins = endAmount;
		gm.amountStartTimeCoins = time;
		gm.tAnimationCoins = 0f;
		gm.updateAmountAnimationCoins = true;
	}

	public static string GetLoadingText()
	{
		return Translation.GetText("loading");
	}

	//-----------------------
	// Arenas and Way of the Arena nodes (configData.arenaLevelData)
	// Each node belongs to an arena (ArenaLevel) and sits at a trophy count (NodeLevel). A club has
	// reached every node whose trophy count is at or below its game points; its arena is the arena
	// of the highest node reached, 0 (training) before the first node.
	//-----------------------

	private static ArenaLevelData[] ArenaNodes()
	{
		return GameManager.instance.configData.arenaLevelData;
	}

	private static ArenaLevelData HighestNodeReached(int gamePoints)
	{
		ArenaLevelData reached = null;
		foreach (ArenaLevelData node in ArenaNodes()) {
			if (node.NodeLevel <= gamePoints && (reached == null || node.NodeLevel > reached.NodeLevel
				|| (node.NodeLevel == reached.NodeLevel && node.ArenaLevelID > reached.ArenaLevelID))) {
				reached = node;
			}
		}
		return reached;
	}

	/// <summary>The arena (1 and up) for a trophy count; 0 before the first node.</summary>
	public static int GetArenaLevel(int gamePoints)
	{
		ArenaLevelData node = HighestNodeReached(gamePoints);
		return node == null ? 0 : node.ArenaLevel;
	}

	/// <summary>The id of the highest node reached with this trophy count; 0 before the first node.</summary>
	public static int getArenaLevelNode(int gamePoints)
	{
		ArenaLevelData node = HighestNodeReached(gamePoints);
		return node == null ? 0 : node.ArenaLevelID;
	}

	/// <summary>The trophy count at which a node is reached; 0 for an unknown node.</summary>
	public static int getArenaNodeTrophies(int nodeID)
	{
		foreach (ArenaLevelData node in ArenaNodes()) {
			if (node.ArenaLevelID == nodeID) {
				return node.NodeLevel;
			}
		}
		return 0;
	}

	/// <summary>
	/// The trophies at which an arena starts: its lowest node. Past the last arena, the trophy
	/// count of the last node (where the arena scale ends).
	/// </summary>
	public static int GetArenaPointsLevel(int arenaLevel)
	{
		int start = int.MaxValue;
		int last = 0;
		foreach (ArenaLevelData node in ArenaNodes()) {
			if (node.ArenaLevel == arenaLevel && node.NodeLevel < start) {
				start = node.NodeLevel;
			}
			if (node.NodeLevel > last) {
				last = node.NodeLevel;
			}
		}
		return start == int.MaxValue ? (arenaLevel > 0 ? last : 0) : start;
	}

	/// <summary>The cash a win pays in an arena: row 0 of configPackData, one value per arena.</summary>
	public static int GetArenaLevelCashWin(int arenaLevel)
	{
		int[] perArena = GameManager.instance.configData.configPackData[CONFIG_PACK_ARENA_CASH_PER_WIN].arenaData;
		return perArena[ArenaIndex(arenaLevel, perArena.Length)];
	}

	// The configPackData row (a ConfigData.CONFIG_PACK row) holding the cash per win of each arena.
	private const int CONFIG_PACK_ARENA_CASH_PER_WIN = 0;

	/// <summary>"Arena 3": the arena's number as a label.</summary>
	public static string GetArenaLevelName(int arenaLevel)
	{
		return Translation.GetText("string-arena") + " " + arenaLevel;
	}

	/// <summary>The arena's own name; arena 0 is the training arena.</summary>
	public static string GetArenaName(int arenaLevel)
	{
		if (arenaLevel <= 0) {
			return Translation.GetText("arenaName-Training");
		}
		return Translation.GetText("arenaName-" + arenaLevel);
	}

	/// <summary>Index into a per-arena array (arena 1 is element 0), kept inside the array.</summary>
	private static int ArenaIndex(int arenaLevel, int length)
	{
		return Mathf.Clamp(arenaLevel - 1, 0, length - 1);
	}

	//-----------------------
	// Challenges (6 per arena; their arena is in arenaLevelData.ChallengeID)
	//-----------------------

	public static int GetChallengeArenaLevel(int challengeID)
	{
		foreach (ArenaLevelData node in ArenaNodes()) {
			if (node.ChallengeID == challengeID && node.ChallengeID > 0) {
				return node.ArenaLevel;
			}
		}
		// Not on a node: challenges come six to an arena, ids counted from 1.
		return (challengeID - 1) / 6 + 1;
	}

	public static string GetChallengeName(int challengeNum)
	{
		return Translation.GetText("challenge-name-" + challengeNum);
	}

	public static string GetChallengeManagersName(int challengeNum)
	{
		return Translation.GetText("challenge-manager-" + challengeNum);
	}

	//-----------------------
	// Packs (configData.configPackData, one entry per pack level, arrays per arena)
	//-----------------------

	private static ConfigPackData PackConfig(int packLevel)
	{
		return GameManager.instance.configData.configPackData[packLevel];
	}

	/// <summary>Credits to buy a pack of this level (arena 0 and 1 read the first price).</summary>
	public static int GetBuyPackAmount(int packLevel, int arenaLevel)
	{
		int[] prices = PackConfig(packLevel).buyPackAmount;
		return prices[ArenaIndex(arenaLevel, prices.Length)];
	}

	/// <summary>The card XP a pack of this level holds in an arena.</summary>
	public static int GetPackCardTotal(int packLevel, int arenaLevel)
	{
		int[] totals = PackConfig(packLevel).packCardRewardsTotal;
		return totals[ArenaIndex(arenaLevel, totals.Length)];
	}

	/// <summary>
	/// Seconds a slot pack takes to unlock. Level 1 packs count down 5 seconds; the wait of the
	/// other levels is PACK_UNLOCK_HOURS (no server data holds it).
	/// </summary>
	public static int GetPackOpenNowTime(int packLevel, int arenaLevel)
	{
		if (packLevel <= 1) {
			return 5;
		}
		int level = Mathf.Min(packLevel, PACK_UNLOCK_HOURS.Length - 1);
		return PACK_UNLOCK_HOURS[level] * 60 * 60;
	}

	private static readonly int[] PACK_UNLOCK_HOURS = { 0, 0, 3, 8, 12, 24 };

	/// <summary>
	/// Credits to open a pack at once, before it starts unlocking: one credit per started ten
	/// minutes of its whole wait, at least one (the same rule as the countdown).
	/// </summary>
	public static int GetPackOpenNowCredits(int packLevel)
	{
		int minutes = GetPackOpenNowTime(packLevel, GetArenaLevel(GameManager.instance.gameData.clubData.gamePoints)) / 60;
		return Mathf.Max(1, Mathf.CeilToInt(minutes / 10f));
	}

	/// <summary>The pack's name; with withPackWord the word "pack" follows it.</summary>
	public static string GetPackName(int packLevel, bool withPackWord)
	{
		string name = Translation.GetText("pack-name-" + packLevel);
		if (withPackWord) {
			name = name + " " + Translation.GetText("string-pack");
		}
		return name;
	}

	/// <summary>Shop cash bundles 1 to 3, named like the credit bundles ("credits1"...).</summary>
	public static string GetCashName(int cashLevel)
	{
		return Translation.GetText("cash" + cashLevel);
	}

	//-----------------------
	// Shop promotion (gameData.shopPromotionsData: one promotion type per arena, 0 for none)
	//-----------------------

	// The same object is handed back for an arena, so the start time the shop writes on it holds
	// for the session.
	private static Dictionary<int, ShopPromo> shopPromos = new Dictionary<int, ShopPromo>();

	public static ShopPromo GetShopPromotionData(int arenaLevel)
	{
		ShopPromo promo;
		if (shopPromos.TryGetValue(arenaLevel, out promo)) {
			return promo;
		}
		promo = new ShopPromo();
		ShopPromotionsData data = GameManager.instance.gameData.shopPromotionsData;
		int promotionType = 0;
		if (data != null && data.shop_PromotionType != null && arenaLevel >= 1 && arenaLevel <= data.shop_PromotionType.Length) {
			promotionType = data.shop_PromotionType[arenaLevel - 1];
		}
		if (promotionType > 0) {
			// The promotion type is its price point (special_offer_1..3) and picks the pack, coin
			// and cash bundle of the same rank.
			promo.showPromo = true;
			promo.arenaToShow = arenaLevel;
			promo.pricePoint = promotionType;
			promo.packRarity = promotionType;
			promo.coinLevel = promotionType;
			promo.cashLevel = promotionType;
		}
		shopPromos[arenaLevel] = promo;
		return promo;
	}

	//-----------------------
	// Manager level (configData.configManagerLevel)
	//-----------------------

	/// <summary>Manager points needed to go from this level to the next (level 1 reads the first entry).</summary>
	public static int GetNextManagerLevelXP(int managerLevel)
	{
		int[] xp = GameManager.instance.configData.configManagerLevel.xpNextLevel;
		return xp[Mathf.Clamp(managerLevel - 1, 0, xp.Length - 1)];
	}

	/// <summary>
	/// Special ability uses per match for a card type (0 good, 1 superb, 2 elite, 3 legend) at a
	/// manager level: one to start, one more every SPECIAL_USES_EVERY[cardType] levels.
	/// </summary>
	public static int GetSpecialAbilitiesUses(int cardType, int managerLevel)
	{
		int every = SPECIAL_USES_EVERY[Mathf.Clamp(cardType, 0, SPECIAL_USES_EVERY.Length - 1)];
		return 1 + Mathf.Max(0, managerLevel - 1) / every;
	}

	private static readonly int[] SPECIAL_USES_EVERY = { 4, 6, 8, 10 };

	/// <summary>Tactical changes per match at a manager level: one, and one more every 5 levels.</summary>
	public static int GetTacticalChangesUses(int managerLevel)
	{
		return 1 + Mathf.Max(0, managerLevel - 1) / 5;
	}

	//-----------------------
	// Players and formations
	//-----------------------

	/// <summary>
	/// Energy level 0..5 as a factor on the player's stats: 0.5 at 0 up to 1 at full energy (the
	/// same conversion the match uses for freshness).
	/// </summary>
	public static float getFitnessConversation(int fitnessLevel)
	{
		return fitnessLevel * 0.1f + 0.5f;
	}

	/// <summary>
	/// The position group of a position description (PlayerDescriptions), as the squad filter
	/// counts them: 1 goalkeeper, 2 defender (10s), 3 midfielder (20s and 30s), 4 forward (40s);
	/// 0 when none is set.
	/// </summary>
	public static int GetPlayerPosition(int positionDescription)
	{
		if (positionDescription <= 0) {
			return 0;
		}
		if (positionDescription < 10) {
			return 1;
		}
		if (positionDescription < 20) {
			return 2;
		}
		if (positionDescription < 40) {
			return 3;
		}
		return 4;
	}

	/// <summary>
	/// Formations 1..6 named by their outfield lines, back to front, as laid out on the tactics
	/// grid (Tactics.arenaFormations).
	/// </summary>
	public static string getFormationName(int formationID)
	{
		if (formationID < 1 || formationID > FORMATION_NAMES.Length) {
			return string.Empty;
		}
		return FORMATION_NAMES[formationID - 1];
	}

	private static readonly string[] FORMATION_NAMES = { "2-1-1", "1-2-1", "2-2", "1-1-2", "1-1-2", "2-1-1" };

	//-----------------------
	// Power cards (configData.configPowerCards, card ids from 1)
	//-----------------------

	private static ConfigPowerCardData PowerCard(int powerCardDataID)
	{
		return GameManager.instance.configData.configPowerCards[powerCardDataID - 1];
	}

	public static string getPowerCardName(int powerCardDataID)
	{
		return PowerCard(powerCardDataID).abilityName;
	}

	public static string getPowerCardDescription(int powerCardDataID)
	{
		return PowerCard(powerCardDataID).abilityDesc;
	}

	/// <summary>The power a card costs to play (its first cost, as the match charges it).</summary>
	public static int getPowerCardCost(int powerCardDataID)
	{
		return PowerCard(powerCardDataID).powerCardCost[0];
	}

	/// <summary>Seconds the card lasts at a level (from 1); past the top level, the top level's.</summary>
	public static float getPowerCardDuration(int powerCardDataID, int level)
	{
		float[] durations = PowerCard(powerCardDataID).powerCardDuration;
		return durations[Mathf.Clamp(level - 1, 0, durations.Length - 1)];
	}

	/// <summary>
	/// A power (0..11, see PlayerFunctions.powerCardPowers) is what the single-power card with id
	/// power + 1 does, so it is named after that card.
	/// </summary>
	public static string getPowerBoostInfo(int power)
	{
		return getPowerCardName(power + 1);
	}

	//-----------------------
	// Manager cards (gameData.clubData.managerCardData)
	//-----------------------

	/// <summary>The name the server gave the club's manager card of this data type and type.</summary>
	public static string GetmanagerCardName(int managerCardDataTypeID, int managerCardType)
	{
		ManagerCardData[] cards = GameManager.instance.gameData.clubData.managerCardData;
		if (cards != null) {
			foreach (ManagerCardData card in cards) {
				if (card.managerCardDataTypeID == managerCardDataTypeID && card.managerCardType == managerCardType) {
					return card.managerCardName;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>What the card does: "+boost" followed by the attribute-boost text.</summary>
	public static string getManagerCardDescription(int managerCardDataTypeID, int managerCardBoost)
	{
		return "+" + managerCardBoost + " " + Translation.GetText("attributes-boost");
	}

	/// <summary>The player card type (0 good .. 3 legend) the manager card applies to.</summary>
	public static string getManagerCardPlayers(int managerCardDataTypeID, int playerCardType)
	{
		if (playerCardType < 0 || playerCardType >= CARD_LEVEL_KEYS.Length) {
			return string.Empty;
		}
		return Translation.GetText(CARD_LEVEL_KEYS[playerCardType]);
	}

	private static readonly string[] CARD_LEVEL_KEYS = { "card-level-good", "card-level-superb", "card-level-elite", "card-level-legend" };

	//-----------------------
	// Divisions (configData.configDivisionsData, by leagueTypeID)
	//-----------------------

	private static ConfigDivisionsData Division(int leagueTypeID)
	{
		ConfigDivisionsData[] divisions = GameManager.instance.configData.configDivisionsData;
		if (divisions != null) {
			foreach (ConfigDivisionsData division in divisions) {
				if (division.leagueTypeID == leagueTypeID) {
					return division;
				}
			}
		}
		return null;
	}

	public static string GetDivisionName(int leagueTypeID)
	{
		ConfigDivisionsData division = Division(leagueTypeID);
		return division == null ? string.Empty : division.name;
	}

	/// <summary>How many places at the top of the division go up.</summary>
	public static int GetDivisionPromotion(int leagueTypeID)
	{
		ConfigDivisionsData division = Division(leagueTypeID);
		return division == null ? 0 : division.numPromoted;
	}

	/// <summary>How many places at the bottom of the division go down.</summary>
	public static int GetDivisionRelegated(int leagueTypeID)
	{
		ConfigDivisionsData division = Division(leagueTypeID);
		return division == null ? 0 : division.numRelegated;
	}

	//-----------------------
	// Clans and tournaments
	//-----------------------

	/// <summary>The club name of a member of the player's clan, by customer id; empty if not a member.</summary>
	public static string GetClubNameOfClanMember(string customerID)
	{
		ClanData clan = GameManager.instance.gameData.clanData;
		if (clan != null && clan.clanMembers != null) {
			foreach (ClanMembers member in clan.clanMembers) {
				if (member.customerID.ToString() == customerID) {
					return member.clubName;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>The World Cup side (0..7) a member plays as.</summary>
	public static string GetWorldCupName(int worldCupClubID)
	{
		return Translation.GetText("worldcup-team-" + (worldCupClubID + 1));
	}

	/// <summary>The clan badge drawn for a World Cup side: badges are numbered like the sides.</summary>
	public static int GetWorldCupBadge(int worldCupClubID)
	{
		return worldCupClubID;
	}

	/// <summary>The club (0..7) a member plays as in a club-style tournament.</summary>
	public static string GetTournamentClubName(int tournamentClubID)
	{
		return Translation.GetText("tournament-club-" + (tournamentClubID + 1));
	}
}
