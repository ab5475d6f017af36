using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// What a new club's user does before the squad and the packs are theirs (J5, J6): the host's start, the
// starting pack that opens over the menu revealed by taps, and the tutorial game that follows it skipped
// with its button, back to the menu.
static class Job05NewClub
{
	public const string Main = "GameCanvas/ScreenScroller/MainScreen";
	public const string Squad = "GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content";
	public const string ShopPacks = "GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content/CardPacksSection";

	public static JobWorld AtTheMenu()
	{
		var world = new JobWorld();
		Assert.True(world.Start());
		Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
		RevealPack();
		Assert.True(Actions.Until(() => GameObject.Find("SkipTutorialButton") != null, 15));
		Assert.True(Actions.Do("click SkipTutorialButton"));
		Assert.True(Actions.Until(() => world.Gm.gameData.clubData.tutorialComplete == 1
			&& SceneManager.GetActiveScene().name == "GeneratedMenu" && Scenes.MenuIsUp(), 15));
		Actions.Wait(0.5f);
		return world;
	}

	/// <summary>The pack scene, once open, tapped through (each card, the summary) until the menu is back.</summary>
	public static void RevealPack()
	{
		Assert.True(Actions.Until(() => GameObject.Find("PackSceneManager") != null, 10));
		for (int taps = 0; GameObject.Find("PackSceneManager") != null; taps++) {
			Assert.True(taps < 30, "the pack scene closes");
			Assert.True(Actions.Do("tap"));
		}
	}
}
