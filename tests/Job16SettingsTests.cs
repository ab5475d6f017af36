using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J16: settings, through the game's Settings and Translation against the server stand-in.
public class Job16SettingsTests
{
	// The first change of the club name is free, the next costs the price the change-name modal shows.
	[Fact]
	public void TheClubNameIsChangedFreeOnceThenForCredits()
	{
		using (var w = new JobWorldB()) {
			GameManager gm = w.Gm;
			Settings settings = GameObject.Find("Settings").GetComponent<Settings>();
			JobWorldB.Need("Name", typeof(Text)).GetComponent<Text>().text = gm.gameData.clubData.clubName;
			int credits = gm.gameData.clubData.credits;

			settings.ChangeNameRequest("Harbour Town", 0);
			Assert.True(JobWorldB.StepUntil(() => gm.gameData.clubData.clubName == "Harbour Town"), "renamed");
			Assert.Equal((1, credits), (gm.gameData.clubData.changeNameCounter, gm.gameData.clubData.credits));

			settings.ChangeNameRequest("Harbour United", 100);
			Assert.True(JobWorldB.StepUntil(() => gm.gameData.clubData.clubName == "Harbour United"), "renamed again");
			Assert.Equal((2, credits - 100), (gm.gameData.clubData.changeNameCounter, gm.gameData.clubData.credits));
			Assert.Equal(credits - 100, w.ServerCredits());
		}
	}

	// The language chosen is saved, sent, and the game reloads signed in with it.
	[Fact]
	public void TheLanguageChosenIsSavedAndTheGameReloadsInIt()
	{
		using (var w = new JobWorldB()) {
			Translation translation = Object.FindObjectOfType<Translation>();

			translation.UpdateLanguage("Deutsch", "Deutsch");

			Assert.True(w.StepUntilServed("updatelang"));
			Assert.True(JobWorldB.StepUntil(() => GameManager.Instance() != w.Gm && JobWorldB.SignedIn()), "reloaded");
			Assert.Equal("Deutsch", PlayerPrefs.GetString("ASDFLKJASFD2321-O3000zk"));
			Assert.Equal("Deutsch", PlayerPrefs.GetString("ASDFLKJASFD2321-S05zk"));
		}
	}

	// A code the server does not know shows the wrong-code toast; nothing is opened.
	[Fact]
	public void AnUnknownRedeemCodeShowsTheWrongCodeToast()
	{
		using (var w = new JobWorldB()) {
			GameObject.Find("Settings").GetComponent<Settings>().ClaimRedeemCode("NOSUCHCODE");

			Assert.True(JobWorldB.StepUntil(() => GameObject.Find("GeneralCanvas").GetComponentsInChildren<Text>().Any(t => t.text == Translation.GetText("link-wrong-code"))), "toast shown");
		}
	}
}
