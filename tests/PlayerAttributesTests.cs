/*
 * Checks how player skills are formed from the comma-joined slot string. It covers the grouped
 * ratings, their scaling between two level ratings, boosted match attributes, ability stat lines
 * from power card config, and card types at rating bounds. Expected numbers are traced from the
 * Player helper's slots.
 */
using System.Collections.Generic;
using System.Linq;
using BRITEVEX.Player.PlayerFunctions;
using Xunit;

// How a player's skills are formed from the data the server sends, as the upgrade and match jobs read them.
public class PlayerAttributesTests
{
	// 29 slots at 10, except slots 10, 11, 12 (12, 14, 16) and pace, slot 4 (20).
	static PlayerData Player(int positionID, int rating = 50, int levelRating = 50)
	{
		double[] slots = Enumerable.Repeat(10.0, 29).ToArray();
		slots[10] = 12; slots[11] = 14; slots[12] = 16; slots[4] = 20;
		return new PlayerData {
			positionID = positionID, rating = rating, levelRating = levelRating,
			attrStr = string.Join(",", slots),
		};
	}

	[Fact]
	public void OutfieldAndKeeperSkillsAreTheirSlotsMeanTimesFive()
	{
		// Tackling is mean(12,14,16) = 14, and 14 x 5 = 70; the untouched groups are 10 x 5 = 50.
		int[] outfield = PlayerAttributes.Instance().getGroupedPlayerAttributes(Player(3));
		// GK, tackling (12,14,16), passing, dribbling, shooting, strength, pace.
		Assert.Equal(new[] { 0, 70, 50, 50, 50, 50, 100 }, outfield);

		// Goalkeeping is 68/6 = 11.33, and 11.33 x 5 = 56.7, which the expected 57 shows is
		// rounded to the nearest whole number.
		int[] keeper = PlayerAttributes.Instance().getGroupedPlayerAttributes(Player(1));
		// Goalkeeping is slots 10 and 12..16 (12+16+4*10)/6; passing is slot 11 (distribution).
		Assert.Equal(new[] { 57, 0, 70, 0, 0, 50, 100 }, keeper);
	}

	[Fact]
	public void AHigherLevelRatingRaisesEverySlotInProportionUpTo20()
	{
		PlayerData player = Player(3);
		// Ratings 50 and 60 give a factor of 1.2; pace 20 x 1.2 = 24 is cut back to 20.
		int[] upgraded = PlayerAttributes.Instance().getGroupedPlayerAttributes(player, Player(3, 50, 60));
		// x1.2: tackling 14 -> 16.8, the others 10 -> 12, pace 20 stays at the cap.
		Assert.Equal(new[] { 0, 84, 60, 60, 60, 60, 100 }, upgraded);
		// A rating of 0 leaves the values as sent.
		Assert.Equal(70, PlayerAttributes.Instance().getGroupedPlayerAttributes(Player(3, 0, 90))[1]);
	}

	[Fact]
	public void ManagerBoostsReachTheMatchPerGroupAndAreCappedAt20()
	{
		GameManager gm = TestWorld.NewGameManager();
		gm.gameData = new GameData { playerData = new PlayerData[0] };
		// Boost slots: 0 goalkeeping, 1 tackling, 2 passing, ... 6 pace; a boost of 15 adds 1.5.
		int[] boosts = { 10, 15, 0, 0, 0, 0, 5 };
		// Each boost is divided by ten and added to its group's slots: tackling's 15 turns slots
		// 12, 14, 16 into 13.5, 15.5, 17.5, and pace's 5 would take 20 past the cap.
		SeFixtureInfo.SeFixtureInfoTeamData team = new SeUtil().TEAM_loadToSE("Home", 1,
			new List<PlayerData> { Player(3), Player(1) }, new TacticsData { formationID = 1 }, boosts, "home");

		SeFixtureInfo.SePlayerInfo outfield = team.players[1], keeper = team.players[2];
		Assert.Equal(13.5f, outfield.marking);
		Assert.Equal(15.5f, outfield.tackling);
		Assert.Equal(17.5f, outfield.positioning);
		Assert.Equal(20f, outfield.pace);
		// The keeper's goalkeeping boost of 10 adds 1 to slots 10 and 12; distribution is slot 11
		// unchanged, as passing has no boost.
		Assert.Equal(13f, keeper.commandOfArea);
		Assert.Equal(17f, keeper.handling);
		Assert.Equal(14f, keeper.distribution);
		Assert.Equal(20f, keeper.pace);
	}

	[Fact]
	public void AbilityStatsShowTheLevelsDurationAndEffectsLeavingOutAZeroDuration()
	{
		GameManager gm = TestWorld.NewGameManager();
		gm.configData = new ConfigData {
			configPowerCards = new[] {
				new ConfigPowerCardData("Rage", "Rage", new[] { 0f, 5.5f },
					new Dictionary<int, float[]> { { AbilityCatalogue.EFFECT_PACE, new[] { 10f, -2.5f } } }),
			},
		};

		List<AbilityStatData> level1 = PlayerFunctions.GetAbilityStats(0, 1);
		AbilityStatData effect = Assert.Single(level1);
		// Level 1's duration of 0 leaves a single line: a positive whole effect with a + prefix
		// and no decimals.
		Assert.Equal((AbilityCatalogue.EFFECT_PACE, 10f, "+", 0), (effect.id, effect.value, effect.prefix, effect.numDP));

		List<AbilityStatData> level2 = PlayerFunctions.GetAbilityStats(0, 2);
		Assert.Equal(2, level2.Count);
		Assert.Equal(((int)AbilityStats.Duration, 5.5f, 1), (level2[0].type, level2[0].value, level2[0].numDP));
		// The negative fraction gets an empty prefix and one decimal, the same as the duration
		// before it.
		Assert.Equal((-2.5f, "", 1), (level2[1].value, level2[1].prefix, level2[1].numDP));
	}

	[Theory]
	[InlineData(69, "N", CardType.GoldCard)]
	[InlineData(70, "N", CardType.SilverCard)]
	[InlineData(84, "N", CardType.SilverCard)]
	[InlineData(85, "N", CardType.BronzeCard)]
	[InlineData(99, "N", CardType.BronzeCard)]
	[InlineData(100, "N", CardType.LegendCard)]
	[InlineData(50, "U", CardType.LegendCard)]
	[InlineData(100, "Y", CardType.LegacyCard)]
	public void CardTypeFromRatingAtTheConfigBoundaries(int rating, string retired, CardType type)
	{
		GameManager gm = TestWorld.NewGameManager();
		gm.configData = new ConfigData { configCardBoundaries = new[] { 70, 85 } };
		// Boundaries 70 and 85 give gold below 70, silver up to 84, bronze up to 99 and legend at
		// 100. Retired "U" gives legend even at 50, and "Y" at 100 gives legacy instead of legend.
		Assert.Equal((int)type, PlayerFunctions.GetPlayerCardType(rating, retired));
	}
}
