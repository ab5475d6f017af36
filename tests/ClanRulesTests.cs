/*
 * Each test builds a fresh game through TestWorld with the club's trophies set. It then steps one
 * frame so the scene's Clan has run its Start. After that it calls Clan's option-cycling,
 * join-condition and donation methods directly, and checks the indices left in its fields, the
 * values returned or the canDonate flag left on a donation message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Buttons = Clan.OptionButtons;

// The rules the clan job rests on: its option cycling, who may join, and the daily donation limit.
public class ClanRulesTests
{
	/// <summary>
	/// gamePoints becomes the club's trophy count, the value the join-condition and donation tests
	/// vary.
	/// </summary>
	static Clan NewClan(int gamePoints = 0)
	{
		GameManager gm = TestWorld.NewGameManager();
		gm.gameData = new GameData { clubData = new ClubData { gamePoints = gamePoints } };
		// Its Start finds what its Awake could not yet (the scene's objects wake one after another).
		Frames.Step();
		return GameObject.Find("Clan").GetComponent<Clan>();
	}

	[Fact]
	public void ClanTypeWrapsAtBothEndsKeepingCreateAndSettingsApart()
	{
		Clan clan = NewClan();
		// Settings is set to 1 first, so the last assert shows that cycling the create type leaves
		// it alone; create starts at 0, so leftButton wraps it to the last index and Increment
		// wraps it back to 0.
		clan.settingsClanType = 1;
		clan.CycleClanType(Buttons.leftButton, true);
		Assert.Equal(clan.clanTypes.Count - 1, clan.createClanType);
		clan.CycleClanType(Buttons.Increment, true);
		Assert.Equal(0, clan.createClanType);
		Assert.Equal(1, clan.settingsClanType);
	}

	/// <summary>
	/// The cases treat 10 as the last trophy index: Decrement from 0 gives 10, rightButton from 10
	/// gives 0, and the method returns the clanTrophies entry at the new index.
	/// </summary>
	[Theory]
	[InlineData(Buttons.Decrement, 0, 10)]
	[InlineData(Buttons.Decrement, 1, 0)]
	[InlineData(Buttons.rightButton, 9, 10)]
	[InlineData(Buttons.rightButton, 10, 0)]
	public void ClanTrophiesWrapAtBothEnds(Buttons button, int from, int to)
	{
		Clan clan = NewClan();
		clan.settingsClanTrophies = from;
		Assert.Equal(clan.clanTrophies[to], clan.CycleClanTrophies(button, false, false));
		Assert.Equal(to, clan.settingsClanTrophies);
	}

	[Fact]
	public void TrophySearchReadsTheSearchIndexButCreateIsWrittenFirst()
	{
		Clan clan = NewClan();
		clan.searchClanTrophies = 4;
		// Search flag alone: search goes from 4 to 5 while create and settings stay 0; with both
		// flags, create becomes 6, one above the search's 5, and search stays 5.
		clan.CycleClanTrophies(Buttons.Increment, false, true);
		Assert.Equal((5, 0, 0), (clan.searchClanTrophies, clan.createClanTrophies, clan.settingsClanTrophies));
		clan.CycleClanTrophies(Buttons.Increment, true, true);
		Assert.Equal((5, 6), (clan.searchClanTrophies, clan.createClanTrophies));
	}

	/// <summary>
	/// Steps of 500 kept within 0 and 200000: 0 stays 0, 500 drops to 0, 199500 rises to 200000,
	/// and 200000 stays.
	/// </summary>
	[Theory]
	[InlineData(Buttons.Decrement, 0, 0)]
	[InlineData(Buttons.Decrement, 500, 0)]
	[InlineData(Buttons.Increment, 199500, 200000)]
	[InlineData(Buttons.Increment, 200000, 200000)]
	public void MinimumTrophySearchStepsBy500Within0And200000(Buttons button, int from, int to)
	{
		Clan clan = NewClan();
		clan.minClanTrophySearch = from;
		Assert.Equal(to, clan.CycleMinClanTrophies(button));
	}

	/// <summary>
	/// Against a requirement of 1500, 1499 trophies fail and 1500 pass with type 0; even with 5000
	/// trophies, types 1 and 2 fail and type 3 passes.
	/// </summary>
	[Theory]
	[InlineData(1499, 0, false)]
	[InlineData(1500, 0, true)]
	[InlineData(5000, 1, false)]
	[InlineData(5000, 2, false)]
	[InlineData(5000, 3, true)]
	public void ClanConditionsNeedTheTrophiesAndAnOpenType(int gamePoints, int clanType, bool met)
	{
		Assert.Equal(met, NewClan(gamePoints).CheckClanConditionsMet(1500, clanType));
	}

	// Config row CLAN_DONATION_PER_DAY_MAX allows 20 a day in arena 1 (from 0 trophies) and 40 in
	// arena 2 (from 300). The donor owns the requested card with 30 XP.
	[Theory]
	[InlineData(299, 19, true)]
	[InlineData(299, 20, false)]
	[InlineData(300, 39, true)]
	[InlineData(300, 40, false)]
	public void DonatingStopsAtTheDailyLimitOfTheClubsArena(int gamePoints, int donatedDaily, bool canDonate)
	{
		Clan clan = NewClan(gamePoints);
		GameManager gm = clan.gm;
		var packRows = new List<ConfigPackData>();
		// Rows are made up to the donation row so it can be indexed; every other row allows 10 in
		// both arenas.
		for (int i = 0; i <= (int)ConfigData.CONFIG_PACK.CLAN_DONATION_PER_DAY_MAX; i++) {
			packRows.Add(new ConfigPackData { arenaData = new[] { 10, 10 } });
		}
		packRows[(int)ConfigData.CONFIG_PACK.CLAN_DONATION_PER_DAY_MAX].arenaData = new[] { 20, 40 };
		gm.configData = new ConfigData {
			configCardBoundaries = new[] { 80, 88 },
			configPlayerUpgrades = new[] { new ConfigPlayerUpgrades { requiredCards = new[] { 0, 50, 100 } } },
			configPackData = packRows.ToArray(),
			arenaLevelData = new[] {
				new ArenaLevelData { ArenaLevelID = 1, ArenaLevel = 1, NodeLevel = 0 },
				new ArenaLevelData { ArenaLevelID = 2, ArenaLevel = 2, NodeLevel = 300 },
			},
		};
		// Each pair sits one under and at its arena's limit: with 299 trophies, 19 and 20 against
		// 20; with 300, 39 and 40 against 40.
		gm.gameData.clubData.donatedDaily = donatedDaily;
		gm.gameData.playerDataIDs = new[] { 101 };
		gm.gameData.playerData = new[] { new PlayerData { playerDataID = 101, rating = 70, level = 1, levelProgress = 30 } };
		gm.gameData.donationData = new DonationData { clanMessageID = new List<int>(), xPSent = new List<int>(), playerRequestID = new List<int>() };

		// The donation message as the club screen holds it (the template the clan's messages are copied from).
		GameObject message = GameObject.Find("GameCanvas/ScreenScroller/ClubsScreen").transform
			.Find("Club-InClubScreen/ScrollView/Viewport/Content/MessageRequestPlayer/DonateCardMessage").gameObject;
		message.transform.Find("DonateCardTemplate").GetComponent<PlayerCard>().PlayerData =
			new PlayerData { playerDataID = 101, rating = 70, donateProgress = 10, donateTarget = 50 };

		clan.drawDonationCard(message, "2", "0", 7);

		Assert.Equal(canDonate, message.GetComponent<DonateCardData>().canDonate);
	}
}
