using System.Linq;
using UnityEngine;
using Xunit;

// J16, settings, by taps from the host's start: the settings button opens the settings modal; the club
// name is changed free once, then for credits (changeClubName); music and sound are switched; the help
// button shows the FAQ (getFAQ); a language is chosen (updatelang) and the game reloads in it; a redeem
// code opens its pack (claimRedeemCode).
public class Job16SettingsTests
{
	const string Panel = "SettingsModal(Clone)/BottomPanel/ScrollView/SettingsPanel/";
	const string SettingsButton = "GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Panel/SettingsButton (1)";

	[Fact]
	public void TheClubNameSoundFaqAndLanguageAreSetFromTheSettingsModal()
	{
		using (var world = new JobWorld()) {
			Assert.True(world.Start());
			Assert.True(Actions.Until(Scenes.MenuIsUp, 20));
			GameManager gm = world.Gm;
			int credits = gm.gameData.clubData.credits;
			Assert.True(Actions.Click(SettingsButton));

			// The first change is free, the second costs the price the save button shows.
			foreach (string name in new[] { "Harbour Town", "Harbour United" }) {
				Assert.True(Actions.Click(Panel + "ChangeNameButton"));
				Assert.True(Actions.Type("ChangeNameModal(Clone)/BottomPanel/NameInput", name));
				Assert.Contains("AmountText: " + (name == "Harbour Town" ? 0 : 100), Actions.Shown("ChangeNameModal(Clone)/BottomPanel/SaveButton"));
				Assert.True(Actions.Click("ChangeNameModal(Clone)/BottomPanel/SaveButton"));
				Assert.True(Actions.Until(() => GameObject.Find("ChangeNameModal(Clone)") == null, 10), "renamed " + name);
				Assert.Contains("Name: " + name, Actions.Shown("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info"));
			}
			Assert.Equal(credits - 100, gm.gameData.clubData.credits);
			Assert.True(Actions.Until(() => Actions.Shown("TopBar2(Clone)/TopBarLayer2").Contains("TopBarCoinsText: " + (credits - 100)), 5));

			Assert.True(Actions.Click(Panel + "MusicButton"));
			Assert.True(Actions.Click(Panel + "SfxButton"));
			Assert.Contains("MusicEnabledText: " + Translation.GetText("settings-on"), Actions.Shown(Panel + "MusicButton"));
			Assert.Contains("SfxEnabledText: " + Translation.GetText("settings-on"), Actions.Shown(Panel + "SfxButton"));
			Assert.Equal(0.5f, GameObject.Find("MainScreen/Audio Source").GetComponent<AudioSource>().volume);

			Assert.True(Actions.Click(Panel + "HelpButton"));
			Assert.True(Actions.Until(() => Actions.Shown("HelpScreen(Clone)/BottomPanel").Contains("TitleText: How often is there a free pack?"), 10), "the FAQ shown");

			Assert.True(Actions.Click(SettingsButton));
			Assert.True(Actions.Click(Panel + "LanguageButton"));
			Assert.True(Actions.Click("LanguagesModal(Clone)/BottomPanel/ScrollView/LanguagesPanel/Deutsch"));
			Assert.True(Actions.Until(() => GameManager.Instance() != gm && Scenes.MenuIsUp(), 20), "reloaded");
			Assert.Equal(1, world.Count("updatelang"));
			Assert.True(Actions.Click(SettingsButton));
			Assert.Contains("LanguageSetText: Deutsch", Actions.Shown(Panel + "LanguageButton"));
		}
	}

	// Redeem codes from the settings: one the server does not know shows the code's wrong-code toast and opens no
	// pack; the seed's code opens its pack in the pack scene, tapped through to the menu; the same code again is
	// refused with the same toast.
	[Fact]
	public void ARedeemCodeOpensItsPackOnceAndAWrongOneShowsTheWrongCodeToast()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			string wrong = "ToastText(Clone): " + Translation.GetText("link-wrong-code");
			Redeem(true, "NOSUCHCODE");
			Assert.True(Actions.Until(() => Actions.Shown("GeneralCanvas").Contains(wrong), 10), "toast shown");
			Assert.Equal(1, world.Count("claimRedeemCode"));
			Assert.NotNull(GameObject.Find("CDKeyModal(Clone)"));
			Assert.Null(GameObject.Find("PackSceneManager"));

			int xp = world.Gm.gameData.playerData.Sum(p => p.levelProgress);
			Redeem(false, "WELCOME");
			Job05NewClub.RevealPack();
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			Assert.True(world.Gm.gameData.playerData.Sum(p => p.levelProgress) > xp, "the pack's cards");
			Actions.Wait(2.5f);

			Redeem(true, "WELCOME");
			Assert.True(Actions.Until(() => Actions.Shown("GeneralCanvas").Contains(wrong), 10), "toast shown again");
			Assert.Equal(3, world.Count("claimRedeemCode"));
		}
	}

	// The code typed into the settings' redeem modal (opened first from the settings button where open holds) and sent.
	static void Redeem(bool open, string code)
	{
		if (open) {
			Assert.True(Actions.Click(SettingsButton));
			Assert.True(Actions.Click(Panel + "CdkeyButton"));
		}
		Assert.True(Actions.Type("CDKeyModal(Clone)/BottomPanel/CodeInput", code));
		Assert.True(Actions.Click("CDKeyModal(Clone)/BottomPanel/SubmitButton"));
	}
}
