using UnityEngine;
using Xunit;

// The rules of Util that the jobs rest on, read from the config data the server sends.
public class UtilTests
{
	// Nodes out of order, as the server may send them: arena 1 from 10 trophies (nodes 1 and 2),
	// arena 2 from 100, arena 3 from 300.
	static GameManager WithConfig(int gamePoints = 0)
	{
		GameManager gm = TestWorld.NewGameManager();
		gm.configData = new ConfigData {
			arenaLevelData = new[] {
				new ArenaLevelData { ArenaLevelID = 3, ArenaLevel = 2, NodeLevel = 100 },
				new ArenaLevelData { ArenaLevelID = 1, ArenaLevel = 1, NodeLevel = 10 },
				new ArenaLevelData { ArenaLevelID = 4, ArenaLevel = 3, NodeLevel = 300 },
				new ArenaLevelData { ArenaLevelID = 2, ArenaLevel = 1, NodeLevel = 60 },
			},
			configPackData = new[] {
				new ConfigPackData { buyPackAmount = new[] { 0, 0, 0 } },
				new ConfigPackData { buyPackAmount = new[] { 250, 300, 350 } },
			},
		};
		gm.gameData = new GameData { clubData = new ClubData { gamePoints = gamePoints } };
		return gm;
	}

	[Theory]
	[InlineData(0, 0, 0)]
	[InlineData(9, 0, 0)]
	[InlineData(10, 1, 1)]
	[InlineData(59, 1, 1)]
	[InlineData(60, 1, 2)]
	[InlineData(99, 1, 2)]
	[InlineData(100, 2, 3)]
	[InlineData(299, 2, 3)]
	[InlineData(300, 3, 4)]
	[InlineData(100000, 3, 4)]
	public void ArenaAndNodeFromGamePointsAtEachThreshold(int gamePoints, int arena, int node)
	{
		WithConfig();
		Assert.Equal(arena, Util.GetArenaLevel(gamePoints));
		Assert.Equal(node, Util.getArenaLevelNode(gamePoints));
	}

	[Theory]
	[InlineData(0, "0")]
	[InlineData(999, "999")]
	[InlineData(1000, "1,000")]
	[InlineData(1234567, "1,234,567")]
	[InlineData(-1500, "-1,500")]
	public void NumberFormatterGroupsThousands(int number, string text)
	{
		Assert.Equal(text, Util.NumberFormatter(number));
	}

	[Theory]
	[InlineData(999.49f, "999")]
	[InlineData(999.5f, "1,000")]
	[InlineData(-2.5f, "-3")]
	public void NumberFormatterRoundsHalvesAwayFromZero(float number, string text)
	{
		Assert.Equal(text, Util.NumberFormatter(number));
	}

	[Fact]
	public void HexToColourReadsSixOrEightDigitsWithOrWithoutHash()
	{
		Assert.Equal(new Color(1f, 128 / 255f, 0f, 1f), Util.HexToColour("ff8000"));
		Assert.Equal(new Color(0f, 1f, 0f, 128 / 255f), Util.HexToColour("#00FF0080"));
	}

	[Theory]
	[InlineData(0, 250)]
	[InlineData(1, 250)]
	[InlineData(2, 300)]
	[InlineData(3, 350)]
	[InlineData(9, 350)]
	public void BuyPackAmountIsThePriceOfTheArenaKeptInsideTheArray(int arena, int credits)
	{
		WithConfig();
		Assert.Equal(credits, Util.GetBuyPackAmount(1, arena));
	}

	// Level 1 counts down 5 seconds; the others their hours (3, 8, 12, 24, then 24 past the top).
	// Opening at once costs a credit per started ten minutes, at least one.
	[Theory]
	[InlineData(1, 5, 1)]
	[InlineData(2, 3 * 3600, 18)]
	[InlineData(3, 8 * 3600, 48)]
	[InlineData(5, 24 * 3600, 144)]
	[InlineData(9, 24 * 3600, 144)]
	public void PackOpenNowTimeAndCredits(int packLevel, int seconds, int credits)
	{
		WithConfig(150);
		Assert.Equal(seconds, Util.GetPackOpenNowTime(packLevel, 2));
		Assert.Equal(credits, Util.GetPackOpenNowCredits(packLevel));
	}
}
