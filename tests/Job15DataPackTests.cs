using UnityEngine;
using Xunit;

// J15: data packs, from the settings modal by taps: the list fetched, the current pack liked once and a pack chosen.
public class Job15DataPackTests
{
	const string List = "OverlayCanvas/ModalPanel(Clone)/DatapackSelectModal3(Clone)/";

	static void OpenTheList()
	{
		Assert.True(Actions.Until(Scenes.MenuIsUp, 10));
		Assert.True(Actions.Do("click GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Panel/SettingsButton (1)"));
		Assert.True(Actions.Do("click OverlayCanvas/ModalPanel(Clone)/SettingsModal(Clone)/BottomPanel/ScrollView/SettingsPanel/DataPackButton"));
		Assert.True(Actions.Until(() => Actions.Shown(List).Contains("NameText: Starter Names"), 5), "list drawn");
	}

	[Fact]
	public void TheListIsFetchedThePackLikedOnceAndAPackChosen()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			OpenTheList();
			Assert.Equal(1, world.Count("getDataPackList"));

			Assert.True(Actions.Do("click " + List + "PackLike"));
			Assert.True(Actions.Until(() => world.Gm.gameData.dataPackVote == 1, 5), "liked");
			Assert.Contains("PackRating: 100", Actions.Shown(List + "PackRating"));
			// The same vote again is not sent.
			Assert.True(Actions.Do("click " + List + "PackLike"));
			Assert.Equal(1, world.Count("voteDataPack"));

			Assert.True(Actions.Do("click " + List + "BottomPanel/PlayersScrollView/PlayersPanel/DataPackRow(Clone)"));
			Assert.True(Actions.Until(() => Actions.Shown("GeneralCanvas").Contains("ToastText(Clone): " + Translation.GetText("m-dpl")), 5), "pack loaded");
			Assert.Equal(1, world.Count("setDataPack"));
			Assert.Equal("Starter Names", world.Gm.gameData.dataPackName);
			Assert.Equal(1, world.Gm.gameData.dataPackChanged);
			Assert.NotEmpty(world.Gm.gameData.dataPackData);
			Assert.Null(GameObject.Find(List.TrimEnd('/')));
		}
	}

	// Editing a pack needs manager level 8: a new club's tap on the edit button shows the game's own toast.
	[Fact]
	public void ANewClubCannotEditAPack()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			OpenTheList();

			Assert.True(Actions.Do("click " + List + "DPCurPackBtn"));

			Assert.Contains("ToastText(Clone): " + Translation.GetText("dp-manager-level-req"), Actions.Shown("GeneralCanvas"));
			Assert.Null(GameObject.Find("DatapackEditModal(Clone)"));
		}
	}
}
