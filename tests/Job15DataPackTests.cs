using System.Linq;
using UnityEngine;
using Xunit;

// J15: data packs, from the settings modal by taps: the list fetched, the current pack liked once and a pack chosen;
// a club of manager level 8 makes its own pack in the editor.
public class Job15DataPackTests
{
	const string List = "OverlayCanvas/ModalPanel(Clone)/DatapackSelectModal3(Clone)/";
	const string Editor = "OverlayCanvas/ModalPanel(Clone)/DatapackEditModal(Clone)/";
	const string Row = Editor + "DPEPanel/DPERowPanel(Clone)/";
	const string FirstPack = List + "BottomPanel/PlayersScrollView/PlayersPanel/DataPackRow(Clone)";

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

			Assert.True(Actions.Do("click " + FirstPack));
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

	// At manager level 8 (clubData.level, as a club that has played long has it) the list's button creates a pack:
	// the editor names it, finds a player by the search field and renames him, and saves (checkPack, the confirm
	// panel, editDataPack); the list then shows the pack as the club's own ("Edit"), and chosen from it after
	// another pack, the card shows the new name again. Mistake: a picture link that is not a .png gets the code's toast.
	[Fact]
	public void ALevel8ClubMakesItsOwnPackAndChoosesIt()
	{
		using (var world = new JobWorld()) {
			world.Server.Seed["newClub"]["clubData"]["level"] = 8;
			Assert.True(world.Start());
			OpenTheList();
			Assert.Contains("Text: " + Translation.GetText("create"), Actions.Shown(List + "DPCurPackBtn"));
			Assert.True(Actions.Do("click " + List + "DPCurPackBtn"));
			Assert.True(world.Replied("ownPackDetails"));
			Assert.Contains("TitleText: " + Translation.GetText("pack-edit"), Actions.Shown(Editor));

			Assert.True(Actions.Do("type " + Editor + "DPEContPanel/DPENameField Harbour Legends"));
			Assert.True(Actions.Do("type " + Editor + "DPEContPanel/SearchPanel/DPEPlayerSearchField reed"));
			Assert.Equal(new[] { "NameText: T. Reed" }, Actions.Shown(Editor + "DPEPanel").Where(t => t.StartsWith("NameText")));
			Assert.True(Actions.Do("type " + Row + "FirstnameInput Tom"));
			Assert.True(Actions.Do("type " + Row + "SurnameInput Rider"));

			Assert.True(Actions.Do("click " + Row + "DPEPicture"));
			Assert.True(Actions.Do("type " + Editor + "DataPackEditImgPanel/DPEIImgURLAction http://example.com/tom.jpg"));
			Assert.True(Actions.Do("click " + Editor + "DataPackEditImgPanel/DPEICheckBtnAction"));
			Assert.True(JobWorld.ToastShown(Translation.GetText("dpiu-type")), "not a .png");
			Assert.True(Actions.Do("click " + Editor + "DataPackEditImgPanel/DPEICancelBtn"));

			Assert.True(Actions.Do("click " + Editor + "DPESaveBtn"));
			Assert.True(world.Replied("checkPack"));
			Assert.Contains("DPDesc: " + Translation.GetText("j-ow"), Actions.Shown(Editor + "DataPackEditConfPanel"));
			Assert.True(Actions.Do("click " + Editor + "DataPackEditConfPanel/DPEConfBtn"));
			Assert.True(Actions.Until(() => JobWorld.ToastShown(Translation.GetText("m-dpl")), 5), "saved");
			Assert.Equal(1, world.Count("editDataPack"));
			Assert.Contains("CardTemplate-Name: Rider", Actions.Shown("tactics101"));

			// Its own pack, liked, then another chosen; liked, the own pack heads the list drawn next.
			OpenTheList();
			Assert.Contains("Text: " + Translation.GetText("dp-edit"), Actions.Shown(List + "DPCurPackBtn"));
			Assert.Contains("NameText: Harbour Legends (" + Translation.GetText("j-ye") + ")", Actions.Shown(List + "BottomPanel"));
			Assert.True(Actions.Do("click " + List + "PackLike"));
			Assert.True(world.Replied("voteDataPack"));
			Assert.True(Actions.Do("click " + FirstPack));
			Assert.True(world.Replied("setDataPack"));
			Assert.Contains("CardTemplate-Name: Reed", Actions.Shown("tactics101"));

			OpenTheList();
			Assert.Contains("NameText: Harbour Legends (" + Translation.GetText("j-ye") + ")", Actions.Shown(FirstPack));
			Assert.True(Actions.Do("click " + FirstPack));
			Assert.True(world.Replied("setDataPack", 2));
			Assert.Contains("CardTemplate-Name: Rider", Actions.Shown("tactics101"));
			Assert.Equal("Harbour Legends", world.Gm.gameData.dataPackName);
		}
	}
}
